/*
 * Drives side-wall climbing by stopping any slide each frame, then turning touch or keyboard input
 * into action, jump and axis values that move the character toward worldTargetPosition. The target
 * is snapped to whole climb steps measured from the character, and movingUp decides whether
 * UpdateClimbButtons holds actionButton to rise or presses actionButtonDown with a downward axis
 * to descend. Control goes to a BaseGestureManager when no character is controlled, the controller
 * is in Basic or a camera switch is requested, and to a HoistGestureManager on HoistHook.
 */
using UnityEngine;

public class ClimbGestureManager : GestureManager
{
	Vector2 previousTap;
	bool _tapDown;
	bool _didSwipe;
	float lastUpdateTime;
	
	public float swipeClimbInfluence = 0.009f;
	
	Vector3 characterHeight = new Vector3(0f, 2.100000f, 0f);
	
	bool movingUp;

	public	ClimbGestureManager(Vector3 startTarget) : base()
	{
		ReadConfig();
		movingUp = true;
		previousTap = endTap[0].tapPosition;
		// Needs a controlled character, because the Vector3 overload reads its transform.
		UpdateTargetPosition(startTarget);
	}
	
	public ClimbGestureManager(bool tapDownActive, Vector3 startTarget)
	{
		// Unlike the other constructor, this one computes no target; the input handlers set it
		// later through UpdateTargetPosition.
		ReadConfig();
		movingUp = true;
		previousTap = endTap[0].tapPosition;
	}
	
	void ReadConfig()
	{
		ConfigurationManager config = ConfigurationManager.GetInstance();
		ConfigurationManager.ConfigurationName configurationName = ConfigurationManager.ConfigurationName.InputElement;
		// The unboxing cast throws if the stored attribute is not a float.
		swipeClimbInfluence = (float)config.GetAttribute(configurationName, "Climb gesture manager", "Swipe climb influence");
	}
	
	public	override GestureManager Update(ref TouchscreenInput.ButtonsStruct buttons, ref Vector2 axis)
	{
		UpdateInput();
		UpdateGUIFade();
		
		PlatformerController pc = PlatformerController.GetControlled();
		if(pc != null)
		{
			pc.moveSkill.StopSlidingImmediately();
		}
		
		if(UniversalInputManager.CurrentInputType == UniversalInputManager.InputType.Keyboard)
		{
			return DesktopHandle(ref buttons, ref axis);
		}
		
		return MobileHandle(ref buttons, ref axis);
	}
	
	void UpdateClimbButtons(ref TouchscreenInput.ButtonsStruct buttons, ref Vector2 axis)
	{
		PlatformerController pc = PlatformerController.GetControlled();
		
		// Compares a point 2 units below the character with the target. Moving up from y 10 toward
		// target 9, 8 < 9, so actionButton is held; at y 11 that point reaches 9 and climbing
		// stops.
		var yPositionTarget = pc.myTransform.position + Vector3.down*2f;
		if(movingUp)
		{
			if(yPositionTarget.y < worldTargetPosition.y)
			{
				buttons.actionButton = true;
			}
		}
		else
		{
			if(yPositionTarget.y > worldTargetPosition.y)
			{
				buttons.actionButtonDown = true;
				axis.y = -1;
			}
		}
	}
	
	GestureManager MobileHandle(ref TouchscreenInput.ButtonsStruct buttons, ref Vector2 axis)
	{
		PlatformerController controlled = PlatformerController.GetControlled();
		
		if(Tap(0))
		{
			_tapDown = true;
		}
		
		if(UniversalInput.key.down.Action && controlled != null)
		{
			buttons.jumpButtonDown = true;
			axis.x = -controlled.GetLookingDirection();
		}
		
		// The null and Basic exits pass startTap and endTap on to keep the tap history, while the
		// camera-switch exit creates a base manager without them.
		if(controlled == null)
		{
			HUDManager.HideArrow();
			//remove the manager
			BaseGestureManager manager = new BaseGestureManager(startTap, endTap);
			GestureManager.SetManager(manager);
			return manager;
		}
		
		if(DidCameraSwitch() || (UniversalInput.key.down.Switch && !PlatformerController.GetSwitchingBlock()))
		{
			buttons.cameraSwitchButton = true;
			BaseGestureManager manager = new BaseGestureManager();
			GestureManager.SetManager(manager);
			return manager;
		}
		
		if(controlled.GetState() == PlatformerController.State.Basic)
		{
			HUDManager.HideArrow();
			//remove the manager
			BaseGestureManager manager = new BaseGestureManager(startTap, endTap);
			GestureManager.SetManager(manager);
			return manager;
		}
		
		if(controlled.GetState() == PlatformerController.State.HoistHook)
		{
			HUDManager.HideArrow();
			axis.x = controlled.GetLookingDirection();
			HoistGestureManager hoistManager = new HoistGestureManager(worldTargetPosition);
			GestureManager.SetManager(hoistManager);
			return hoistManager;
		}
		
		// A swipe seen on any frame of a press is latched in _didSwipe, so it still triggers
		// HandleSwipe on release. UpdateClimbButtons runs only on frames with neither a press nor
		// a release.
		if(TapDown(0))
		{			
			_tapDown = true;
			_didSwipe = false;
			previousTap = endTap[0].tapPosition;
		}
		else if(TapUp(0))
		{
			if(_didSwipe || DidSwipe())
			{
				HandleSwipe(ref buttons, ref axis, controlled);
			}
			_tapDown = false;
			_didSwipe = false;
		}
		else
		{
			if(DidSwipe() && _tapDown)
			{
				_didSwipe = true;
			}
			else if(!_tapDown)
			{
				_didSwipe = false;
			}
			
			UpdateClimbButtons(ref buttons, ref axis);
		}		
		
		Joystick j = TouchscreenInput.GetMovementJoystick();
		HUDManager.SetJoystick(j.Value);
		// With no movement press, the arrow is hidden and actionButton is cleared, overriding what
		// UpdateClimbButtons set this frame. With a press, pushing the joystick up retargets from
		// the pointer and holds action.
		if(movementPress.Phase != null)
		{
			if(j.Value.y > 0.0f)
			{
				UpdateTargetPosition(controlled, false);
				buttons.actionButton = true;
			}
		}
		else
		{
			HUDManager.HideArrow();
			buttons.actionButton = false;
		}
		
		return this;
	}
	
	GestureManager DesktopHandle(ref TouchscreenInput.ButtonsStruct buttons, ref Vector2 axis)
	{
		PlatformerController pc = PlatformerController.GetControlled();
		if(pc == null)
		{
			//remove the manager
			BaseGestureManager manager = new BaseGestureManager(startTap, endTap);
			GestureManager.SetManager(manager);
			return manager;
		}
		
		if(DidCameraSwitch() || (UniversalInput.key.down.Switch && !PlatformerController.GetSwitchingBlock()))
		{			
			buttons.cameraSwitchButton = true;
			BaseGestureManager manager = new BaseGestureManager();
			GestureManager.SetManager(manager);
			return manager;
		}
		
		if(pc.GetState() == PlatformerController.State.Basic)
		{
			//remove the manager
			BaseGestureManager manager = new BaseGestureManager(startTap, endTap);
			GestureManager.SetManager(manager);
			return manager;
		}
		
		if(pc.GetState() == PlatformerController.State.HoistHook)
		{
			axis.x = pc.GetLookingDirection();
			HoistGestureManager hoistManager = new HoistGestureManager(worldTargetPosition);
			GestureManager.SetManager(hoistManager);
			return hoistManager;
		}
		
		// The key pointing away from the wall (D while facing left, A while facing right) jumps
		// off with the axis reversed. Otherwise, holding W climbs unless the jump animation is
		// playing.
		if((UniversalInput.key.down.D && pc.GetLookingDirection() < 0) ||
			(UniversalInput.key.down.A && pc.GetLookingDirection() > 0))
		{
			buttons.jumpButtonDown = true;
			axis.x = -pc.GetLookingDirection();
		}		
		
		else if(UniversalInput.key.W && pc.animationManager.GetCurrentState() != pc.animationManager.GetState(BaseState.StateName.Jump))
		{
			
			DrawIndicator(true);
			UpdateTargetPosition(pc, false);
			buttons.actionButton = true;
		}
		
		return this;
	}
	
	void UpdateTargetPosition(PlatformerController pc, bool ShowArrow = true)
	{
		// The arrow appears only after a gap of more than 0.1 s since the previous call;
		// lastUpdateTime is refreshed on every call, so a burst of calls shows it once.
		if(ShowArrow && Time.time - lastUpdateTime > 0.1f)
		{
			var finalPosition = GetPointerScreenPosition();
			HUDManager.ShowArrow(false, finalPosition.x, finalPosition.y, 90.0f);
		}		
		lastUpdateTime = Time.time;
		
		worldTargetPosition = GetTargetPosition();
		
		movingUp = true;
		worldTargetPosition.y = GetDiscreteTargetPosition(worldTargetPosition.y, pc);
	}
	
	protected override void DrawIndicator(bool useBig)
	{
	}
	
	//the target sent here is in world coordinates already
	void UpdateTargetPosition(Vector3 newTarget)
	{
		var charPosition = PlatformerController.GetControlled().myTransform.position + characterHeight;
		worldTargetPosition = newTarget;
		
		movingUp = true;
		// A target below the character's position plus characterHeight (2.1 up) sets movingUp
		// false and keeps its raw y so UpdateClimbButtons descends to it; a higher target is
		// snapped to climb steps.
		if(worldTargetPosition.y < charPosition.y)
		{
			movingUp = false;
		}
		else
		{
			worldTargetPosition.y = GetDiscreteTargetPosition(worldTargetPosition.y, PlatformerController.GetControlled());
		}
	}
	
	void DifferenceModeCheck(Vector3 characterPicksPosition)
	{		
		// The target rises by the tap's vertical gain once that gain exceeds 0.015: a move from
		// 0.50 to 0.53 puts it 0.03 above characterPicksPosition. The baseline updates on every
		// call.
		if(endTap[0].tapPosition.y - previousTap.y > 0.015f)
		{
			worldTargetPosition = characterPicksPosition + new Vector3(0, endTap[0].tapPosition.y - previousTap.y, 0);
			movingUp = true;
		}
		
		previousTap = endTap[0].tapPosition;
	}
	
	void HandleSwipe(ref TouchscreenInput.ButtonsStruct buttons, ref Vector2 axis, PlatformerController pc)
	{
		if(GestureManager.jumpFlick.Length < pc.climbSkill.minJumpSwipeLength)
		{
			return;
		}
		
		// Negative angles are raised by 360, then angles past 90 are mirrored as 180 - angle: 135
		// becomes 45 and 170 becomes 10, while 200 becomes -20 and passes the lower-limit test for
		// any positive limit.
		float angle = GestureManager.jumpFlick.Angle;
		while(angle < 0f)
		{
			angle += 360f;
		}
		if(angle > 90f)
		{
			angle = 180f - angle;
		}
		
		if(angle < pc.climbSkill.LowerAngleLimit)
		{
			buttons.jumpButtonDown = true;
		}
		else if(angle < pc.climbSkill.UpperAngleLimit && GestureManager.jumpFlick.Right != (pc.GetLookingDirection() > 0))
		{
			buttons.jumpButtonDown = true;
			axis.x = -pc.GetLookingDirection();
		}
	}
	
	float GetDiscreteTargetPosition(float continuousTarget, PlatformerController pc)
	{
		// Counts whole steps from the character's y and rounds down. At y 10 with step 1.5, target
		// 13.2 gives floor(2.13) = 2 and returns 13.0; target 9.0 gives floor(-0.67) = -1 and
		// returns 8.5.
		float intTarget = Mathf.Floor((continuousTarget - pc.myTransform.position.y)/pc.climbSkill.ClimbStepSize);
		
		return pc.myTransform.position.y + pc.climbSkill.ClimbStepSize*intTarget;
	}
}
