/*
 * Turns a tracked press into a stick value inside the unit circle. The value is the drag from
 * where the press began, divided by a width. It has a dead zone and eases back to zero when no
 * press is active. Update must run every frame, and while the HUD is paused the value is left
 * frozen.
 */
using UnityEngine;

public class Joystick
{
	#region Private Variables
    Press startPress;
    Vector2 startPos;
    float width;
	#endregion

    const float JOYSTICK_MIN_INPUT = 0.05f;

    public Joystick(Press press, float width)
    {
        this.startPress = press;
        this.width = width; 
    }

    public Vector2 Value
    {
        get; private set;
    }

    public void Update()
    {
		if (HUDManager.Paused)
		{
			return;
		}
        if (startPress.Phase.HasValue && startPress.Phase != TouchPhase.Ended)
        {
            switch (startPress.Phase.Value)
            {
                case TouchPhase.Began:
                    startPos = startPress.Position;
                    break;
                case TouchPhase.Moved:
                case TouchPhase.Canceled:
					// With width 100, a drag of (80, 80) gives (0.8, 0.8), magnitude about 1.13,
					// scaled to about (0.71, 0.71); Canceled is handled like Moved.
					Vector2 tempVal = Clamp((startPress.Position - startPos)/width);
					if(tempVal.magnitude > JOYSTICK_MIN_INPUT)
                    	Value = tempVal;
                    break;
            }
        }
        else
        {
            // With no active press each frame closes 8 × deltaTime of the remaining gap toward
            // zero.
            Value = Vector2.Lerp(Value, Vector2.zero, Time.deltaTime * 8);
        }

        #region Snap
        // Snaps to zero only when both axes are under 0.05.
        if( Mathf.Abs(Value.x) < JOYSTICK_MIN_INPUT )
		{
			if( Mathf.Abs(Value.y) < JOYSTICK_MIN_INPUT)
			{
				Value = Vector2.zero;	
			}
		}
        #endregion
    }
    Vector2 Clamp(Vector2 IN)
    {
        return Vector2.ClampMagnitude(new Vector2(Mathf.Clamp(IN.x, -1f, 1f), Mathf.Clamp(IN.y, -1f, 1f)), 1f);
    }

}
