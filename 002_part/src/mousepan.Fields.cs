using UnityEngine;

public partial class mousepan : MonoBehaviour
{
    /// <summary>
    /// World units the object moves per pixel dragged.
    /// </summary>
    public float mouseSensitivity;

    /// <summary>
    /// Mouse position at the previous drag frame.
    /// </summary>
    private Vector3 lastPosition;
}
