using UnityEngine;

/// <summary>
/// The runes panel on a level-select item. The item only holds a reference to it; nothing here
/// changes what the panel's widgets show.
/// </summary>
public class UIRunesGUI : MonoBehaviour
{
}
