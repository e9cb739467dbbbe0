/*
 * Defines the base input interface the game reads buttons, axes, swipes and pointer positions
 * through, held in one static instance. CreateInputManager records the requested input type and
 * forces Touch on handheld devices, but it always stores and returns a TouchscreenInput. Whatever
 * the type, that object's overrides replace these neutral defaults of zero axes, unpressed buttons
 * and empty swipe data. The default pointer queries read the mouse and the main camera directly.
 */
using UnityEngine;

public class InputManager
{
    protected Vector2 axisValue = Vector2.zero;
    protected Vector2 rawAxisValue = Vector2.zero;
    /// <summary>
    /// Stays null until CreateInputManager runs, so GetInstance returns null before that.
    /// </summary>
    protected static InputManager instance = null;

    public const string STR_ACTION = "Action";
    public const string STR_CAMERA_SWITCH = "Switch";
    /// <summary>
    /// CLIMB, FIRE and JUMP reuse the ACTION name, so GetString gives all four buttons one binding.
    /// </summary>
    public const string STR_CLIMB = "Action";
    public const string STR_CLIMB_DOWN = "ClimbDown";
    public const string STR_FIRE = "Action";
    public const string STR_JUMP = "Action";
    public const string STR_START = "Start";
	
    public static InputManager GetInstance()
    {
        return instance;
    }

    public static InputManager CreateInputManager(UniversalInputManager.InputType it)
    {

        UniversalInputManager.CurrentInputType = it;
        if (SystemInfo.deviceType == DeviceType.Handheld)
        {
            UniversalInputManager.CurrentInputType = UniversalInputManager.InputType.Touch;
        }

            instance = new TouchscreenInput();

        return instance;
    }

	public static Vector3 WorldMousePosition
	{
		get {
			Vector3 mousePos = Input.mousePosition;
			// Sets the depth to the camera's distance from the z = 0 plane, so for a camera at z =
			// -10 facing along +z the returned point lies at world z = 0.
			mousePos.z = - Camera.main.transform.position.z;
			return Camera.main.ScreenToWorldPoint(mousePos);	
		}
	}
	
	public virtual void Update()
    {
    }

    public virtual float GetAxis(string axis)
    {
        return 0;
    }

    public virtual float GetAxisRaw(string axis)
    {
        return 0;
    }

    public virtual bool GetButtonDown(Button button)
    {
        return false;
    }

    public virtual bool GetButton(Button button)
    {
        return false;
    }

    public virtual bool GetButtonUp(Button button)
    {
        return false;
    }

    public virtual GestureManager.SwipeData GetSwipeInformation()
    {
        return new GestureManager.SwipeData();
    }

    public virtual GestureManager.SwipeData GetVirtualWorldSwipeInformation()
    {
        return new GestureManager.SwipeData();
    }

    public virtual bool DidSwipe()
    {
        return false;
    }

    public virtual Vector3 GetPointerScreenPosition()
    {
        return Input.mousePosition;
    }

    public virtual Vector3 GetTargetPosition()
    {
        // The mouse position's z is zero here, so the point is taken at the camera's own depth.
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    /// <summary>
    /// Maps a button to its input name; POWER_PUNCH has no case and falls to the default.
    /// </summary>
    protected string GetString(Button button )
    {
        switch ( button )
        {
            case Button.ACTION:
                return STR_ACTION;
            case Button.CAMERA_SWITCH:
            Debug.Log("Check Button SWITCH");
                return STR_CAMERA_SWITCH;
            case Button.CLIMB:
                return STR_CLIMB;
            case Button.CLIMB_DOWN:
                return STR_CLIMB_DOWN;
            case Button.FIRE:
                return STR_FIRE;
            case Button.JUMP:
                return STR_JUMP;
            case Button.START:
                return STR_START;
            default:
                return string.Empty;
        }
    }

    public virtual void ResetInput()
    {
    }

    public virtual void Reset()
    {
    }
    public virtual void WaitForTapUp( bool reset ) 
    {
    }

    /// <summary>
    /// POWER_PUNCH is answered by TouchscreenInput's getters but has no name in GetString.
    /// </summary>
    public enum Button
    {
        CAMERA_SWITCH,
        JUMP,
        ACTION,
        CLIMB,
        CLIMB_DOWN,
        FIRE,
        START,
		POWER_PUNCH,
    }

    public virtual void SetStatus(bool enabled) {
    }

    public virtual Vector2 GetJumpIntensity() {
        return Vector2.one;
    }

    public enum InputTarget {
        NORMAL, CALTALORCOMET, CALTALORTELEPORT, ONLYSWITCH
    }

    public virtual void SwitchInputTarget(InputTarget target) {
    }

    public virtual bool GotAnyInputDown() {
        return Input.anyKeyDown;
    }

    public virtual bool GotAnyInput() {
        return Input.anyKey;
    }

    /// <summary>
    /// Reads the action through UniversalKey rather than through this instance's overridable
    /// getters.
    /// </summary>
    public bool Press()
    {
        if ( UniversalKey.GetButton(GameInputs.ACTION) )
            return true;
        return false;
    }
}
