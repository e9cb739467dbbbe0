/*
 * Copies Unity's Horizontal and Vertical axes into cached smoothed and raw vectors in Update, and
 * GetAxis and GetAxisRaw return from that cache, so they report the last Update's values. Only the
 * axis name's first character is checked: 'H' gives x, and any other name gives y.
 */
using UnityEngine;

public class ComputerInput : InputManager
{
    public override void Update()
    {
        this.axisValue.x = Input.GetAxis("Horizontal");
        this.axisValue.y = Input.GetAxis("Vertical");

        this.rawAxisValue.x = Input.GetAxisRaw("Horizontal");
        this.rawAxisValue.y = Input.GetAxisRaw("Vertical");
    }

	public override float GetAxis(string axis)
    {
        if (axis[0] == 'H')
            return this.axisValue.x;
        return this.axisValue.y;
	}
    
    public override float GetAxisRaw(string axis)
    {
        if (axis[0] == 'H')
            return this.rawAxisValue.x;
        return this.rawAxisValue.y;
    }
	
    /// <summary>
    /// Each button query maps the Button value to an axis name through GetString and asks Unity's
    /// Input directly, with no caching.
    /// </summary>
    public override bool GetButton(Button button)
    {
        return Input.GetButton(this.GetString(button));
    }

    public override bool GetButtonDown(Button button)
    {
        return Input.GetButtonDown(this.GetString(button));
    }

    public override bool GetButtonUp(Button button)
    {
        return Input.GetButtonUp(this.GetString(button));
    }

    public override void ResetInput()
    {
        
    }
}
