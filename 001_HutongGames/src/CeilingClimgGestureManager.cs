/*
 * Turns touch, joystick or keyboard state into jump presses and a horizontal axis while the
 * character hangs from a ceiling. Update refreshes input and GUI fade, then branches to the
 * keyboard or touch handler. Each handler installs a new BaseGestureManager and returns it when
 * the controller leaves both ceiling-climb states or a camera switch is requested; otherwise it
 * returns this manager so it stays active.
 */
using UnityEngine;

public class CeilingClimgGestureManager : GestureManager
{
	bool	mvTapDown;
	float	mvTapDownTime;
	float mvContinuousModeMinDownTime = 0.3f;
	
	bool mvTargetReached = true;
	
	public	CeilingClimgGestureManager(Vector3 newTarget) : base()
	{
		worldTargetPosition = newTarget;
	}
	
	public override GestureManager Update(ref TouchscreenInput.ButtonsStruct buttons, ref Vector2 axis)
	{
		UpdateInput();
		UpdateGUIFade();	
		
		if(UniversalInputManager.CurrentInputType == UniversalInputManager.InputType.Keyboard)
		{
			return DesktopHandle(ref buttons, ref axis);
		}
		
		return MobileHandle(ref buttons, ref axis);
	}
	
	GestureManager HandleSwipe(ref Vector2 axis, ref TouchscreenInput.ButtonsStruct buttons, PlatformerController pc)
	{
		//if the angle of the swipe is more than a minimum limit, jump towards the given direction
		var length = endTap[0].tapPosition - startTap[0].tapPosition;

		// Swipe steepness as |dy/dx|: (10, 5) gives 0.5 and jumps, while (10, 4) gives 0.4 and can
		// only walk. A purely vertical swipe divides by zero, gives infinity and also counts as
		// steep.
		if(Mathf.Abs(length.y/length.x) > 0.45f) 
		{
			buttons.jumpButtonDown = true;
			
			BaseGestureManager manager = new BaseGestureManager();
			GestureManager.SetManager(manager);
			return manager;
		}
		else if(length.x != 0 && ((pc.GetLookingDirection() > 0) == (length.x > 0)))
		{
			// A shallow swipe moves the character only in the direction it already faces; a swipe
			// the other way leaves axis unchanged.
			axis.x = pc.GetLookingDirection();
		}
		
		return null;
	}
	
	void HandleContinuous(ref Vector2 axis, ref TouchscreenInput.ButtonsStruct buttons, PlatformerController pc)
	{
		float direction = GetTargetPosition().x - pc.myTransform.position.x;
		
		// Unity's Mathf.Sign returns 1 for zero, so standing exactly on the target still yields a
		// rightward axis.
		axis.x = Mathf.Sign(direction);
	}
	void HandleSingleTap()
	{
		worldTargetPosition = GetTargetPosition();
	}
	void HandleSwipe(ref TouchscreenInput.ButtonsStruct buttons)
	{
		if((endTap[0].tapPosition.y - startTap[0].tapPosition.y) < 0)
		{
			buttons.jumpButtonDown = true;
		}
	}
	
	void UpdateAxis(ref Vector2 axis, PlatformerController pc)
	{
		var diff = pc.myTransform.position.x - worldTargetPosition.x;
		// Dead zone of 0.1: at x 5.0 with target 4.8 the difference is 0.2 and axis becomes -1;
		// within ±0.1 the axis keeps its previous value.
		if(diff > 0.1f)
		{
			axis.x = -1;
		}
		else if(diff < -0.1f)
		{
			axis.x = +1;
		}
	}
	
	GestureManager MobileHandle(ref TouchscreenInput.ButtonsStruct buttons, ref Vector2 axis)
	{
		PlatformerController pc = PlatformerController.GetControlled();
		
		// This jump is emitted before the state check, so it still goes out on a frame where the
		// manager switches away; the axis points opposite the facing direction.
		if(UniversalInput.key.down.Action)
		{
			buttons.jumpButtonDown = true;
			axis.x = -pc.GetLookingDirection();
		}
		
		if(pc.GetState() != PlatformerController.State.CeilingClimb && 
		   pc.GetState() != PlatformerController.State.CeilingClimbIdle)
		{
			BaseGestureManager manager = new BaseGestureManager();
			GestureManager.SetManager(manager);
			return manager;
		}
		
		Joystick j = TouchscreenInput.GetMovementJoystick();
		
		HUDManager.SetJoystick(j.Value);
		
		if(DidCameraSwitch() || (UniversalInput.key.down.Switch && !PlatformerController.GetSwitchingBlock()))
		{				
			buttons.cameraSwitchButton = true;
			BaseGestureManager manager = new BaseGestureManager();
			GestureManager.SetManager(manager);
			return manager;
		}
		
		// A press held longer than mvContinuousModeMinDownTime (0.3 s) clears mvTapDown, so its
		// release counts as neither a tap nor a swipe.
		if(movementPress.Phase == TouchPhase.Began)
		{
			mvTargetReached = true;
			mvTapDown = true;
			mvTapDownTime = Time.time;
		}
		else if((movementPress.Phase == TouchPhase.Moved || movementPress.Phase == TouchPhase.Stationary) 
			&& (Time.time - mvTapDownTime) > mvContinuousModeMinDownTime)
		{
			mvTapDown = false;
		}
		
		if(mvTapDown)
		{
			if(movementPress.Phase == TouchPhase.Ended)
			{
				mvTapDown = false;
				
				if(!DidSwipe())
				{
					HandleSingleTap();
				}
				else
				{
					HandleSwipe(ref buttons);				
				}
			}
		}
	
	
	
		Debug.Log("CEILING2: "  + (Mathf.Abs(j.Value.x) > 0.0f) + " " +  j.Value.x);
		// The joystick moves the character only when |x| exceeds 0.1 and x points the way it
		// faces. Otherwise axis is zeroed, except on an Action frame, where the reversed axis set
		// above is kept.
		if(Mathf.Abs(j.Value.x) > 0.1f && ((j.Value.x > 0.0f) == (pc.GetLookingDirection() > 0)))
		{		
			axis.x = Mathf.Sign(j.Value.x);
		}
		else if(!UniversalInput.key.down.Action)
		{
			axis.x = 0;
		}
		
		return this;
	}
	
	GestureManager DesktopHandle(ref TouchscreenInput.ButtonsStruct buttons, ref Vector2 axis)
	{
		PlatformerController pc = PlatformerController.GetControlled();
		
		if(DidCameraSwitch() || (UniversalInput.key.down.Switch && !PlatformerController.GetSwitchingBlock()))
		{				
			buttons.cameraSwitchButton = true;
			BaseGestureManager manager = new BaseGestureManager();
			GestureManager.SetManager(manager);
			return manager;
		}
		
		if(pc.GetState() != PlatformerController.State.CeilingClimb && 
		   pc.GetState() != PlatformerController.State.CeilingClimbIdle)
		{
			BaseGestureManager manager = new BaseGestureManager();
			GestureManager.SetManager(manager);
			return manager;
		}
		
		// A wins when both A and D are held; a later S press overrides either with a jump and zero
		// axis.
		if(UniversalInput.key.A)
		{
			axis.x = -1;
		}
		else if(UniversalInput.key.D)
		{
			axis.x = 1;
		}
		
		if(UniversalInput.key.down.S)
		{
			buttons.jumpButtonDown = true;
			axis.x = 0;
		}
		
		return this;
	}
}
