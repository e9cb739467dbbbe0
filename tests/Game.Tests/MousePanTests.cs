/*
 * Drives a mousepan component through a press, a drag and a release, checking that its position
 * follows mouse movement only while button 0 is held.
 */
using UnityEngine;
using Xunit;

public class MousePanTests : GameTest
{
    [Fact]
    public void DragMovesByTheMouseDeltaTimesSensitivityWithoutAJumpOnThePress()
    {
        mousepan pan = new GameObject("pan").AddComponent<mousepan>();
        pan.mouseSensitivity = 0.5f;
        Host.Step();

        Host.SetMouse(new Vector3(100, 100, 0));
        Host.SetMouseButton(0, true);
        Host.Step();
        Assert.Equal(Vector3.zero, pan.transform.position);

        Host.SetMouse(new Vector3(120, 90, 0));
        Host.Step();
        // The mouse moved (20, -10) since the press, and times 0.5 that gives (10, -5).
        Assert.Equal(new Vector3(10, -5, 0), pan.transform.position);

        Host.SetMouseButton(0, false);
        Host.SetMouse(new Vector3(300, 300, 0));
        Host.Step();
        Assert.Equal(new Vector3(10, -5, 0), pan.transform.position);
    }
}
