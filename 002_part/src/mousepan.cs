/*
 * Drags the object with the mouse: while the left button is held, each frame moves it along its
 * own x and y by the pointer's pixel movement times a sensitivity.
 */
using System;
using UnityEngine;

[Serializable]
public partial class mousepan : MonoBehaviour
{
    public mousepan()
    {
        this.mouseSensitivity = 1f;
    }
    public virtual void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Resetting on press makes the first drag frame's delta zero, so the object doesn't
            // jump.
            lastPosition = Input.mousePosition;
        }
        if (Input.GetMouseButton(0))
        {
            Vector3 mouseDelta = Input.mousePosition - lastPosition;
            // Translate uses local space by default; a 10-pixel move right at sensitivity 1 shifts
            // the object 10 units along its own x axis.
            this.transform.Translate(mouseDelta.x * this.mouseSensitivity, mouseDelta.y * this.mouseSensitivity, 0f);
            lastPosition = Input.mousePosition;
        }
    }
    public virtual void Main()
    {
    }
}
