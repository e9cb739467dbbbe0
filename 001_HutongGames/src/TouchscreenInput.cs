/*
 * Implements the game's input through gesture managers. Each frame it updates the movement
 * joystick and clears all button flags and axes. It then passes them by reference to the current
 * gesture manager, which fills them and returns the manager to use next. The Get* methods only
 * read what that pass stored, so Down and Up flags last a single frame. WaitForTapUp suspends this
 * pass until the gesture manager sees a tap release, and SetStatus can turn it off.
 */
using System;
using UnityEngine;

public class TouchscreenInput : InputManager
{
	/// <summary>
	/// Kept as a field and passed with ref because ButtonsStruct is a value type; a plain argument
	/// would let gesture managers write only to a copy.
	/// </summary>
	private ButtonsStruct buttons;
	private GestureManager currentGestureManager;
	private bool mWaitingForTapUp = false;
	private Press press0;

	[Serializable]
	public struct ButtonsStruct {
		public bool actionButtonDown, actionButtonUp, actionButton;
		public bool jumpButtonDown
		{
			get { return _jumpButtonDown; }
			set
			{
				_jumpButtonDown = value;
				if (value)
				{
					// Logs the call stack each time the jump-down flag is set true.
					Debug.Log("SETJUMP " + Environment.StackTrace);
				}
			}
		}
		public bool _jumpButtonDown, jumpButtonUp, jumpButton;
		public bool powerPunchButtonDown, powerPunchButton, powerPunchButtonUp;
		public bool climbButton;
		public bool cameraSwitchButton;
	}

	public TouchscreenInput() 
    {
        buttons = new ButtonsStruct();
        ResetButtons();
		currentGestureManager = GestureManager.GetCurrent();
		press0 = UniversalInputManager.GetPress(0);
		press0.SensitivityArea = HUDManager.GetJoystickArea();
		// Full stick deflection needs a drag of one sixteenth of the screen width, e.g. 120 pixels
		// on a 1920-pixel-wide screen.
		movementJoystick = new Joystick(press0, Screen.width/16f);
	}

	/// <summary>
	/// Static, so the joystick built by the most recently constructed instance is the one
	/// GetMovementJoystick returns to gesture managers.
	/// </summary>
	static Joystick movementJoystick;

	public static Joystick GetMovementJoystick()
	{
		return movementJoystick;
	}
	
	public override void Update()
    {
		movementJoystick.Update();
		if (mWaitingForTapUp)
		{
			CheckTapUp();
			// Skips clearing, so the flags and axes from the last processed frame stay readable
			// while waiting.
			return;
		}

		ResetInput();
		// When disabled, the flags were just cleared, so every button reads false and the axes
		// read zero.
		if (isEnabled)
		{
			currentGestureManager = currentGestureManager.Update(ref buttons, ref axisValue);
			// The raw axis takes the same value as the smoothed one.
			rawAxisValue = axisValue;
		}
	}

	public override float GetAxis(string axis)
    {
        // Only the first character matters: "Horizontal" reads x and anything else reads y; an
        // empty string throws IndexOutOfRangeException.
        return axis[0] == 'H' ? axisValue.x : axisValue.y;
    }

    public override float GetAxisRaw(string axis)
    {
        return axis[0] == 'H' ? rawAxisValue.x : rawAxisValue.y;
    }

	public override bool GetButton(Button button)
	{
		switch (button)
		{
		case Button.ACTION:
			return buttons.actionButton;
		case Button.CAMERA_SWITCH:
			// Camera switch is a single flag, so GetButton, GetButtonDown and GetButtonUp all
			// return it.
			return buttons.cameraSwitchButton;
		case Button.CLIMB:
			return false;
		case Button.CLIMB_DOWN:
			return false;
		case Button.FIRE:
			return false;
		case Button.JUMP:
			return buttons.jumpButton;
		case Button.START:
			return false;
		case Button.POWER_PUNCH:
			return buttons.powerPunchButton;
		default:
			return false;
		}
	}
	

	public override bool GetButtonDown(Button button)
    {
		switch (button)
		{
		case Button.ACTION:
			return buttons.actionButtonDown;
		case Button.CAMERA_SWITCH:
			return buttons.cameraSwitchButton;
		case Button.CLIMB:
			return false;
		case Button.CLIMB_DOWN:
			return false;
		case Button.FIRE:
			return false;
		case Button.JUMP:
			return buttons.jumpButtonDown;
		case Button.START:
			return false;
		case Button.POWER_PUNCH:
			return buttons.powerPunchButtonDown;
		default:
			return false;
		}
	}
	
	
	public override bool GetButtonUp(Button button)
	{
		switch (button)
		{
		case Button.ACTION:
			return buttons.actionButtonUp;
		case Button.CAMERA_SWITCH:
			return buttons.cameraSwitchButton;
		case Button.CLIMB:
			return false;
		case Button.CLIMB_DOWN:
			return false;
		case Button.FIRE:
			return false;
		case Button.JUMP:
			return buttons.jumpButtonUp;
		case Button.START:
			return false;
		case Button.POWER_PUNCH:
			return buttons.powerPunchButtonUp;
		default:
			return false;
		}

	}
	
	public override GestureManager.SwipeData GetSwipeInformation()
    {
        return currentGestureManager.GetSwipeInformation();
    }

    public override GestureManager.SwipeData GetVirtualWorldSwipeInformation()
    {
        return currentGestureManager.GetVirtualWorldSwipeInformation();
    }

    public override bool DidSwipe()
    {
        return currentGestureManager.DidSwipe();
    }

    public override Vector3 GetPointerScreenPosition()
    {
        return currentGestureManager.GetPointerScreenPosition();
    }
    
	public override Vector3 GetTargetPosition()
    {
        return currentGestureManager.GetTargetPosition();
    }
	
	public override void ResetInput()
	{
		ResetButtons();
		axisValue = rawAxisValue = Vector2.zero;
	}
	
	public void ResetButtons()
	{
		buttons.actionButton = false;
		buttons.actionButtonDown = false;
		buttons.actionButtonUp = false;
		buttons.jumpButton = false;
		buttons.jumpButtonDown = false;
		buttons.jumpButtonUp = false;
		buttons.powerPunchButton = false;
		buttons.powerPunchButtonDown = false;
		buttons.powerPunchButtonUp = false;
		buttons.climbButton = false;
		buttons.cameraSwitchButton = false;

	}

	public override void Reset() 
	{
		// Exact type check: any other manager, a subclass included, is swapped for a fresh
		// BaseGestureManager that is also registered with GestureManager; an existing
		// BaseGestureManager is only reset.
		if (currentGestureManager.GetType () != typeof(BaseGestureManager)) {
			BaseGestureManager manager = new BaseGestureManager ();
			currentGestureManager = manager;
			GestureManager.SetManager (manager);
		} else {
			currentGestureManager.Reset ();
		}
		ResetButtons();
		axisValue = rawAxisValue = Vector2.zero;
	}

	public override void WaitForTapUp( bool reset ) {
		if ( reset ) {
			currentGestureManager.Reset();
			ResetButtons();
			axisValue = rawAxisValue = Vector2.zero;
		}
		mWaitingForTapUp = true;
	}

	protected void CheckTapUp() {
		if ( currentGestureManager.TapUp(0) ) {
			PlatformerController pc = PlatformerController.GetControlled();
			// Releasing the tap also ends balancing on the controlled character, if there is one.
			if ( pc && pc.Balancing == true ) {
				pc.Balancing = false;
			}
			mWaitingForTapUp = false;
		}
	}

	private bool isEnabled = true;

    public override void SetStatus(bool enabled)
    {
        this.isEnabled = enabled;
    }

    public override Vector2 GetJumpIntensity() {
        return currentGestureManager.GetJumpIntensity();
    }

    /// <summary>
    /// Replaces only this instance's manager; unlike Reset, it does not call
    /// GestureManager.SetManager.
    /// </summary>
    public override void SwitchInputTarget(InputTarget target) {
        switch (target) {
            case InputTarget.NORMAL:
                currentGestureManager = new BaseGestureManager();
                break;
            case InputTarget.CALTALORCOMET:
                currentGestureManager = new CaltaLorCometGestureManager();
                break;
            case InputTarget.CALTALORTELEPORT:
                currentGestureManager = new CaltaLorTeleportGestureManager();
                break;
            case InputTarget.ONLYSWITCH:
                currentGestureManager = new OnlySwitchGestureManager();
                break;
            default:
                currentGestureManager = new BaseGestureManager();
                break;
        }
    }

    public override bool GotAnyInputDown() {
        // Only the first touch in the list is checked for a new contact.
        return Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began);
    }

    public override bool GotAnyInput() {
        return Input.GetMouseButton(0) || (Input.touchCount > 0 && (Input.touches[0].phase == TouchPhase.Stationary || Input.touches[0].phase == TouchPhase.Moved));
    }
}
