using UnityEngine;

/// <summary>
/// Common base of the game's own behaviours, such as Enemy. It adds nothing to MonoBehaviour, so
/// subclasses declare their own Start and Update.
/// </summary>
public class CustomMonoBehaviour : MonoBehaviour
{
}
