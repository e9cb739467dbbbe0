/*
 * Turns each frame's touch or keyboard input into button flags and a horizontal axis for the
 * controlled character, and picks which gesture manager handles input next. Update sends keyboard
 * input to DesktopHandle and everything else to MobileHandle. Each path first checks for a camera
 * switch, then for states such as hoisting, side climbing, pushing or ceiling climbing, which hand
 * control to a dedicated manager through GestureManager.SetManager. Walking toward a target is
 * split between UpdateTargetPosition, which sets the direction flag, and CalculateHorizontalAxis,
 * which steers until the target's x is passed. The static fields are shared by all instances, so a
 * manager created mid-frame inherits walk-target and ledge state from the one it replaces.
 */
using System;
using UnityEngine;

public class BaseGestureManager : GestureManager
{
	
	/// <summary>
	/// Static, so every instance and outside code see one value. True means no walk target is
	/// active, and CalculateHorizontalAxis then returns the looking direction instead of steering.
	/// </summary>
	public static bool reachedTargedPosition = true;
	
	///Condition variable
	private static bool					leftToRightTarget;
		
	///Others components
	private Transform					superPunchObject;
	/// <summary>
	/// Platform whose edge the follow skill reported as blocked. positiveBlocked is true for a
	/// right (BlockRight) block and false for a left one. Both are static, so they survive manager
	/// swaps until the character is more than 0.25 units from the blocked edge.
	/// </summary>
	private static Transform			ledgeBlocked;
	private static bool 				positiveBlocked = false;
	
	private bool 						randomGenerated = false;
	private float						randomNumber;
	
	/// <summary>
	/// Zero means the continuous window has not started; ShouldChangeToContinuous sets it on first
	/// use.
	/// </summary>
	private float 						continuedTapStartTime = 0;
	
	//--Configuration variables--\\
	///Base gesture manager
	public float						minSuperPunchTime = 0.75f;
	public float						minContinuousRun = 0.05f;
	public float 						continuousModeInterval = 1.6f;
	/// <summary>
	/// World-unit distance from a platform's x-edge within which CheckPlatform overrides the axis.
	/// </summary>
	public float 						minDistanceToLedge = 0.35f;
	public float 						maxDistanceToLedge = 1.0f;
	
	public float						mMinChangeToContinuousSpeed = 50;
	public float						swipeRunDistanceSpeed = 8.0f;

	public float						minWalkSwipeDistance = 150;
	
	public float						continuousInputStartTime = 0.5f;
	
	/// <summary>
	/// Grows by deltaTime while pressing toward a normally punchable object, and is reset to zero
	/// for super-punch-only targets or when the desktop character is not the father.
	/// </summary>
	private float 						holdTime;
	/// <summary>
	/// Latch set after a normal punch fires, so holding the direction does not press action every
	/// frame. It is cleared when both directions are released, on tap up, or when the father has no
	/// object in range.
	/// </summary>
	private bool						punched = false;
	
	
	/// <summary>
	/// True right after a camera switch, so the lift of the touch that caused the switch is not
	/// handled as a tap up. It is cleared by the next tap down that returns no new manager.
	/// </summary>
	private bool 						didSwitch = true;
	
	/// <summary>
	/// Every constructor calls this, so each new instance adds one more OnCharacterDeath handler to
	/// the static event.
	/// </summary>
	private void ReadConfig()
	{
		ConfigurationManager cm = ConfigurationManager.GetInstance();
		ConfigurationManager.ConfigurationName name = ConfigurationManager.ConfigurationName.InputElement;
		
		//--Base gesture manager--//
		minSuperPunchTime = (float)cm.GetAttribute(name, "Base gesture manager", "Min super punch time");
		minContinuousRun = (float)cm.GetAttribute(name, "Base gesture manager", "Min continuous run");
		continuousModeInterval  = (float)cm.GetAttribute(name, "Base gesture manager", "Continuous mode interval");
		minDistanceToLedge = (float)cm.GetAttribute(name, "Base gesture manager", "Min distance to ledge");
		maxDistanceToLedge = (float)cm.GetAttribute(name, "Base gesture manager", "Max distance to ledge");
		
		swipeRunDistanceSpeed = (float)cm.GetAttribute(name, "Base gesture manager", "Swipe run distance speed");
		minWalkSwipeDistance = (float)cm.GetAttribute(name, "Base gesture manager", "Min walk swipe distance");
		
		PlatformerController.OnCharacterDeath += OnCharacterDeath;
	}
	
	/// <summary>
	/// Drops any walk target on death and hides the HUD arrow that marks it.
	/// </summary>
	private void OnCharacterDeath()
	{
		reachedTargedPosition = true;
		HUDManager.HideArrow();
	}
	
	public BaseGestureManager()
	{
		ReadConfig();
		
		reachedTargedPosition = true;
	}
	
	/// <summary>
	/// Goes through the public UpdateTargetPosition, which stores the target but leaves
	/// reachedTargedPosition true when the controlled character is the father.
	/// </summary>
	public BaseGestureManager(Vector3 newTarget)
	{
		ReadConfig();
		
		UpdateTargetPosition(newTarget);
	}
	
	public BaseGestureManager(TapData [] startTap, TapData [] endTap)
	{
		ReadConfig();

		this.startTap = startTap;
		this.endTap = endTap;
		
		reachedTargedPosition = true;
	}

	public BaseGestureManager(TapData [] startTap, TapData [] endTap, Vector3 newTarget)
	{
		ReadConfig();

		this.startTap = startTap;
		this.endTap = endTap;
		
		// The target is applied only when jumpFlick is shorter than 0.02, i.e. the gesture was not
		// a flick. Otherwise the shared reachedTargedPosition keeps its earlier value.
		if(GestureManager.jumpFlick.Length < 0.02f)
			UpdateTargetPosition(newTarget);
	}
	
	/// <summary>
	/// Returns the manager to use from now on; returning this keeps the current one. UpdateInput
	/// and UpdateGUIFade run before the null check, so input state advances even with no controlled
	/// character, but buttons and axis are left untouched in that case.
	/// </summary>
	override public GestureManager Update(ref TouchscreenInput.ButtonsStruct buttons, ref Vector2 axis)
	{
		if (!enabled) return this;
			
		UpdateInput();
		UpdateGUIFade();
		PlatformerController pc = PlatformerController.GetControlled();
		
		if (pc == null) 
			return this;
		
		Vector3 characterPosition = pc.myTransform.position;
		
		if(UniversalInputManager.CurrentInputType == UniversalInputManager.InputType.Keyboard)
			return DesktopHandle(pc, characterPosition, ref buttons, ref axis);
		
		return MobileHandle( pc, characterPosition, ref buttons, ref axis);
	}
	
	/// <summary>
	/// True only when the character stands in a teleport and the ray through the screen position
	/// hits a collider carrying TeleportLocation. MobileHandle then returns at once, producing no
	/// movement or punch for that frame.
	/// </summary>
	bool CheckSpecialTap (Vector2 position)
	{
		PlatformerController pc = PlatformerController.GetControlled();
		
		if(pc.IsStandingInTeleport)
		{
			Ray ray = Camera.main.ScreenPointToRay (position);
			
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit))
				if(hit.collider.GetComponent<TeleportLocation>() != null)
					return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Checks run in a fixed order: camera switch, ceiling jump, balancing surface, then punch. A
	/// null result tells MobileHandle to continue its normal processing. Example: on a balancing
	/// surface, standing within 1 unit of either collider x-edge, facing right with JumpRight set,
	/// it presses jump with axis right and returns null.
	/// </summary>
	GestureManager TapDownHandle(ref bool shouldReachTarget, PlatformerController pc, Vector3 characterPosition, 
		ref TouchscreenInput.ButtonsStruct buttons, ref Vector2 axis)
	{
		GestureManager nextGameManager = null;
		
		if(DidCameraSwitch())
		{
			buttons.cameraSwitchButton = true;
			reachedTargedPosition = true;
			HUDManager.HideArrow();
			
			didSwitch = true;
			nextGameManager = this;
		}
		else if(ShouldJumpToCeiling(pc))
		{
			shouldReachTarget = false;
			reachedTargedPosition = true;
			HUDManager.HideArrow();
			
			buttons.jumpButtonDown = true;
			axis = Vector2.zero;
			
			nextGameManager = this; // for ceiling Jump, the following touch wont have be CeilingClimbGestureManager, it's just a basic state.
		} 
		// For balance
		else if (pc.moveSkill.activePlatform != null && pc.moveSkill.activePlatform.GetComponent<BalancingSurface>() )
		{
			BalancingSurface platform = pc.moveSkill.activePlatform.GetComponent<BalancingSurface>();
			BoxCollider another = platform.collider as BoxCollider;
			
			if(!randomGenerated)
			{
				randomGenerated = true;
			}
			
			if(Mathf.Abs (pc.myTransform.position.x - another.bounds.min.x) < 1f
			   ||Mathf.Abs (pc.myTransform.position.x - another.bounds.max.x) < 1f)
			{
				if (pc.GetLookingDirection() == 1 && platform.JumpRight)
				{
					buttons.jumpButtonDown = true;
					axis = Vector2.right;
				}
				else if (pc.GetLookingDirection() == -1 && platform.JumpLeft)
				{
					buttons.jumpButtonDown = true;
					axis = -Vector2.right;
				}
			}
			
		}
		else
		{
			// False means the father tapped a destroyable. If that object is normally punchable,
			// superPunchObject stays null and control moves to a PunchGestureManager with action
			// pressed. A super-punch-only object instead waits for TapHandle.
			shouldReachTarget = TapDownPunchHandle(ref buttons, ref axis,pc);
			
			if (shouldReachTarget == false && superPunchObject == null)
			{
				PunchGestureManager punchGesManager = new PunchGestureManager(this.startTap);
				GestureManager.SetManager(punchGesManager);
				buttons.actionButtonDown = true;
				nextGameManager = punchGesManager;
			}
			
		}
		
		return nextGameManager;
	}
	
	/// <summary>
	/// Only the father can jump to a ceiling. The ceiling climb skill tests the ray through the
	/// current pointer position.
	/// </summary>
	bool ShouldJumpToCeiling (PlatformerController pc)
	{
		if(!pc.IsFather())
			return false;
		
		Ray ray = Camera.main.ScreenPointToRay (GetPointerScreenPosition() );
		return pc.mCeilingClimbSkill.CheckCeilingTap(ray);
	}
	
	/// <summary>
	/// Ends balancing and clears both punch states. It always returns null, so MobileHandle carries
	/// on to the punch step.
	/// </summary>
	GestureManager TapUpHandle(PlatformerController pc, Vector3 characterPosition, ref TouchscreenInput.ButtonsStruct buttons, ref Vector2 axis)
	{
		if(pc.Balancing)
			pc.Balancing = false;
		
		punched = false;
		superPunchObject = null;
		
		return null;
	}
	
	/// <summary>
	/// Runs while a touch is held. A stored super-punch target switches to SuperPunchGestureManager
	/// unless the father is rolling. Otherwise axis.x follows the joystick, snapped to ±1 beyond
	/// JoystickRunLimit: with a limit of 0.7, 0.8 becomes 1 while 0.5 stays 0.5.
	/// </summary>
	GestureManager TapHandle(PlatformerController pc, ref Vector3 characterPosition, 
		ref TouchscreenInput.ButtonsStruct buttons, ref Vector2 axis)
	{
		if(superPunchObject != null && pc.IsFather() && !pc.IsRolling())
		{
			buttons.powerPunchButtonDown = true;
			SuperPunchGestureManager spgm = new SuperPunchGestureManager(superPunchObject, startTap);
			GestureManager.SetManager (spgm);
			superPunchObject = null;
			return spgm;
		}
		
		Joystick movementJoystick = TouchscreenInput.GetMovementJoystick();
		axis.x = movementJoystick.Value.x;
		
		if(axis.x > pc.moveSkill.JoystickRunLimit)
			axis.x = 1.0f;
		
		if(axis.x < -pc.moveSkill.JoystickRunLimit)
			axis.x = -1.0f;
		
		return null;
	}
	
	/// <summary>
	/// Speed is the Manhattan pixel offset from the start tap divided by the start-to-end tap time.
	/// Example: offset (120, 30) over 0.5 s gives 300, above the threshold of 50. If both times are
	/// equal, the float division gives infinity for any nonzero offset.
	/// </summary>
	bool ShouldChangeToContinuous(PlatformerController pc)
	{
		if(pc.Balancing)
			return false;
		
		Vector2 tapOffset = GetPointerScreenPositionV2() - startTap[0].tapPosition;

		// True when the drag points the way the character faces; an x offset of exactly zero
		// counts as leftward.
		if (tapOffset.x > 0 == (pc.GetLookingDirection() == 1))
		{
			float speed = (Mathf.Abs( tapOffset.x ) + Mathf.Abs(tapOffset.y)) / (endTap[0].time - startTap[0].time);

			// fast run
			if (speed > mMinChangeToContinuousSpeed)
			{
				// ignore turning around
				Vector2 tap_offset_from_character = GetCharacterTapOffset(pc , GetPointerScreenPosition());
				if (pc.GetLookingDirection() == -1 && tap_offset_from_character.x < 0 
				    || pc.GetLookingDirection() == 1 && tap_offset_from_character.x > 0)
					return false;
			}
		}
		
		
		
		if(continuedTapStartTime == 0) continuedTapStartTime = Time.time;
		
		// hold tap, ignore this function		
		if(Time.time - startTap[0].time >= 0.2f)
			return true;
		
		// The timer was just set if it was zero, so the first clause holds for
		// continuousModeInterval seconds (1.6 by default). After that, the pointer must stay
		// within 4 pixels (Manhattan) of the start tap.
		if(Time.time - continuedTapStartTime <= continuousModeInterval || 
			(Time.time - continuedTapStartTime >= 0.2f &&
			(Mathf.Abs(startTap[0].tapPosition.x - GetPointerScreenPosition().x) + Mathf.Abs(startTap[0].tapPosition.y - GetPointerScreenPosition().y)) < 4f))
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Restarts the window that ShouldChangeToContinuous measures against.
	/// </summary>
	public void SetContinuousStartTime()
	{
		continuedTapStartTime = Time.time;
	}
	
	/// <summary>
	/// Maps the character's state to a dedicated manager and installs it. worldTargetPosition is
	/// passed along so the walk target carries over. It returns null for any other state.
	/// </summary>
	GestureManager CheckCharacterStates(PlatformerController pc, ref TouchscreenInput.ButtonsStruct buttons)
	{
		if(pc.GetState() == PlatformerController.State.HoistHook)
		{
			HoistGestureManager gestureManager = new HoistGestureManager(worldTargetPosition);
			GestureManager.SetManager (gestureManager);
			return gestureManager;
		}
		else if(pc.GetState() == PlatformerController.State.SideClimbIdle)
		{
			ClimbGestureManager gestureManager = new ClimbGestureManager(worldTargetPosition);
			GestureManager.SetManager(gestureManager);
			return gestureManager;
		}
		else if(pc.GetState() == PlatformerController.State.Push)
		{
			PushGestureManager gestureManager = new PushGestureManager();
			GestureManager.SetManager(gestureManager);
			return gestureManager;
		}
		else if(pc.GetState() == PlatformerController.State.CeilingClimb || pc.GetState() == PlatformerController.State.CeilingClimbIdle)
		{
			CeilingClimgGestureManager clGestureManager = new CeilingClimgGestureManager(worldTargetPosition);
			GestureManager.SetManager(clGestureManager);
			return clGestureManager;
		}
		
		return null;
	}
	
	/// <summary>
	/// Example: leftToRightTarget true, target x 5, character x 3 gives 1. Once the character
	/// reaches 5 it marks the target reached, hides the arrow and returns 0 for that frame; later
	/// frames return the looking direction.
	/// </summary>
	float CalculateHorizontalAxis(ref Vector3 position)
	{
		float horizontalAxis = 0;
		
		if(reachedTargedPosition){
			return PlatformerController.GetControlled().GetLookingDirection();
		}
		
		if(leftToRightTarget)
		{

			if(worldTargetPosition.x > position.x)
				horizontalAxis = 1.0f;
			else
			{
				reachedTargedPosition = true;
				HUDManager.HideArrow();
			}
		}
		else
		{
			if(worldTargetPosition.x < position.x)
				horizontalAxis = -1.0f;
			else
			{
				reachedTargedPosition = true;
				HUDManager.HideArrow();
			}
		}
		
		return horizontalAxis;
	}
	
	/// <summary>
	/// Takes the nearest destroyable from the punch skill and projects its collider bounds to
	/// screen space. The object is returned only if the start tap lies between the projected
	/// corners.
	/// </summary>
	Transform CheckDestroyable(PlatformerController pc)
	{
		GameObject obj = pc.punchSkill.GetCloserDestroyable(false);
			
		if(obj != null)
		{
			Bounds bounds = obj.transform.collider.bounds;
			Vector3 screenBoundsMax = Camera.main.WorldToScreenPoint(bounds.max);
			Vector3 screenBoundsMin = Camera.main.WorldToScreenPoint(bounds.min);
					
			if(!BoundsContainStartTap(screenBoundsMax, screenBoundsMin)) 
				return null;
			
			return obj.transform;
		}
		else
			return null;
	}
	
	bool CheckTapOverCharacter(Vector3 lastTap, Vector3 characterPosition, Vector2 characterBounds, ref TouchscreenInput.ButtonsStruct buttons)
	{
		// left holds the upper corner (half width + 40, full height) and right the lower one (half
		// width − 40, height − 40), both in viewport units. lastTap must therefore be in viewport
		// units too. On 1920x1080 the area spans x 920–1000 px and y 1040–1080 px.
		Vector3 left = Camera.main.ScreenToViewportPoint( new Vector3(Screen.width * 0.5f + 40, Screen.height, 0.0f));
		Vector3 right = Camera.main.ScreenToViewportPoint( new Vector3(Screen.width * 0.5f - 40, Screen.height - 40, 0.0f));
		
		if(lastTap.x <= left.x && lastTap.x >= right.x && lastTap.y <= left.y && lastTap.y >= right.y)
		{
			buttons.cameraSwitchButton = true;
			reachedTargedPosition = true;
			HUDManager.HideArrow();
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// The target comes from the base GetTargetPosition, not from lastTap. lastTap only places the
	/// arrow and sets the direction through its x compared with the second argument. The arrow
	/// flips when the target is left of the character, and a walk always starts.
	/// </summary>
	void UpdateTargetPosition(Vector3 lastTap, Vector3 characterViewportPosition)
	{
		// convert to world point 
		
		worldTargetPosition = GetTargetPosition();
		
		Vector3 hudArrowPosition = lastTap;
		HUDManager.ShowArrow(false, hudArrowPosition.x , hudArrowPosition.y, 
			( worldTargetPosition.x < PlatformerController.GetControlled().myTransform.position.x));
		
		leftToRightTarget = true;
		
		if(lastTap.x < characterViewportPosition.x)
		{
			leftToRightTarget = false;
		}
		
		reachedTargedPosition = false;
	}
	
	/// <summary>
	/// For direction it falls back to the father's position when nothing is controlled. The father
	/// never auto-walks: his target is stored with reachedTargedPosition true, while any other
	/// character starts walking toward it.
	/// </summary>
	public void UpdateTargetPosition(Vector3 newTarget)
	{
		Debug.DrawLine(newTarget + Vector3.down, newTarget + Vector3.up, Color.red, 1f, false);
		Vector3 characterPosition;
		
		if(PlatformerController.GetControlled() != null)
			characterPosition = PlatformerController.GetControlled().myTransform.position;
		else
			characterPosition = PlatformerController.GetFather().myTransform.position;
		
		worldTargetPosition = newTarget;
		
		leftToRightTarget = true;
		
		if(worldTargetPosition.x < characterPosition.x)
		{
			leftToRightTarget = false;
		}
		
		if(PlatformerController.GetControlled().IsFather())
		{
			reachedTargedPosition = true;
		}
		else
		{
			reachedTargedPosition = false;
		}
	}
	
	/// <summary>
	/// Overrides the base indicator with an empty body, so this manager draws nothing.
	/// </summary>
	override protected void DrawIndicator(bool useBig)
	{
	}
	
	/// <summary>
	/// Only the father can punch. When the tap lands on a destroyable, walking stops and axis.x is
	/// zeroed. Action is pressed for a normally punchable object; otherwise the object is stored as
	/// the super-punch target. Returns false in both cases.
	/// </summary>
	bool TapDownPunchHandle(ref TouchscreenInput.ButtonsStruct buttons, ref Vector2 axis,PlatformerController pc)
	{
		bool shouldReachTarget = true;
		
		if(pc.IsFather())
		{
			Transform objectInRange = null;
			if( (objectInRange = CheckDestroyable(pc)) != null)
			{
				Destroyable destroyable = objectInRange.GetComponent<Destroyable>();
				DestroyableJoints destroyableJoints = objectInRange.GetComponent<DestroyableJoints>();
				
				reachedTargedPosition = true;
				HUDManager.HideArrow();
				
				axis.x = 0;
				shouldReachTarget = false;
				
				if((destroyable && !destroyable.onlySuperPunch) || 
					(destroyableJoints && !destroyableJoints.onlySuperPunch))
				{
					buttons.actionButtonDown = true;
				}
				else
				{
					superPunchObject = objectInRange;
				}
			}
		}
		
		return shouldReachTarget;
	}
	
	
	/// <summary>
	/// Jumps toward the facing side unless the end tap is on the other side and the flick is not
	/// upward. In that case it reverses and sets a walk target 2 units back. Example: facing right
	/// at x 10 with the end tap on the left gives axis −1, a target at x 8, and leftToRightTarget
	/// false.
	/// </summary>
	void JumpHandle(PlatformerController pc, Vector3 characterPosition, 
		ref TouchscreenInput.ButtonsStruct buttons, ref Vector2 axis)
	{
		axis.x = pc.GetLookingDirection();
		
		if((pc.GetLookingDirection() > 0) !=  EndTapOnRight(0) && !jumpFlick.Up)
		{
			axis.x = -pc.GetLookingDirection();
			worldTargetPosition = characterPosition + new Vector3(-pc.GetLookingDirection() * 2f, 0.0f, 0.0f);
			leftToRightTarget = (axis.x == 1.0f);
			reachedTargedPosition = false;
		}	
		
		buttons.jumpButtonDown = true;
	}
	
	/// <summary>
	/// True once the push skill exists and has moved past searching for a target.
	/// </summary>
	public bool isPushActive(PlatformerController pc)
	{
		return (pc.pushSkill != null && !(pc.pushSkill.currentMode == CharacterPushSkill.PushMode.CheckForTarget));
	}
	
	/// <summary>
	/// A camera switch installs a fresh BaseGestureManager but returns this, so the new one takes
	/// effect from the next frame. Otherwise, state handovers come first, then tap down, tap up or
	/// held touch, and finally the punch step, whose result is returned.
	/// </summary>
	GestureManager MobileHandle( PlatformerController pc, Vector3 characterPosition, 
		ref TouchscreenInput.ButtonsStruct buttons, ref Vector2 axis)
	{
		bool shouldReachTarget = true;
		
		Joystick movementJoystick = TouchscreenInput.GetMovementJoystick();
		HUDManager.SetJoystick(movementJoystick.Value);
		
		
		if(DidCameraSwitch() || (UniversalInput.key.down.Switch && !PlatformerController.GetSwitchingBlock()))
		{
			buttons.cameraSwitchButton = true;
			reachedTargedPosition = true;
			HUDManager.HideArrow();
			
			didSwitch = true;
			
			GestureManager.SetManager(new BaseGestureManager ());
			return this;
		}
		
		GestureManager nMethod = CheckCharacterStates(pc, ref buttons);
		if (nMethod != null) return nMethod;
		
		if(TapDown(0))
		{
			GestureManager nGesManager = TapDownHandle(ref shouldReachTarget, pc, characterPosition, ref buttons, ref axis);
			
			if (nGesManager != null) 
				return nGesManager;
			
			didSwitch = false;
		}
		else if(TapUp(0) && !didSwitch)
		{
			GestureManager nGesManager = TapUpHandle(pc, characterPosition, ref buttons, ref axis);
			
			if (nGesManager != null) 
				return nGesManager;

		}
		else if(movementPress.Phase != null)
		{
			if (CheckSpecialTap( movementPress.Position))
				return this;
			
			GestureManager nGesManager = TapHandle(pc, ref characterPosition, ref buttons, ref axis);
			if(nGesManager != null)
			{
				// A held tap that started a super punch still overwrites axis.x with the
				// walk-target steering before returning.
				axis.x = CalculateHorizontalAxis(ref characterPosition);
				return nGesManager;
			}
			
		}
		
		if(UniversalInput.key.down.Action)
		{
			axis.x = pc.GetLookingDirection();
			buttons.jumpButtonDown = true;
		}
		
		
		
		
		if(!reachedTargedPosition && shouldReachTarget &&
			(UniversalInputManager.CurrentInputType == UniversalInputManager.InputType.Keyboard))
		{
			axis.x = CalculateHorizontalAxis(ref characterPosition);
			
			CheckPlatform(pc,ref axis);
		}
		
		return MobileHandlePunch(pc, characterPosition, ref buttons, ref axis);
	}
	
	/// <summary>
	/// A camera switch installs a manager targeting the other character's position. Pushing returns
	/// early with no axis. For the father, the rest of this path runs only while a punch is in
	/// progress. Rolling keeps moving in the facing direction.
	/// </summary>
	GestureManager DesktopHandle(PlatformerController pc, Vector3 characterPosition, 
		ref TouchscreenInput.ButtonsStruct buttons, ref Vector2 axis)
	{
		if(DidCameraSwitch() || (UniversalInput.key.down.Switch && !PlatformerController.GetSwitchingBlock()))
		{
			buttons.cameraSwitchButton = true;

			Transform other = PlatformerController.GetOther (pc).myTransform;
			
			GestureManager.SetManager (new BaseGestureManager (other.position)); 

			return this;
		}
		if(isPushActive(pc) || (pc.IsFather() && !pc.punchSkill.isPunching()))
		{
			return this;
		}
		
		RollState roll = (RollState)pc.animationManager.GetState(BaseState.StateName.Roll);
		if(roll.isRolling())
		{
			axis.x = pc.GetLookingDirection();
			return this;
		}
		
		GestureManager nMethod = CheckCharacterStates(pc, ref buttons);
		if (nMethod != null) return nMethod;
		
		if((pc.IsFather() && !pc.IsFalling) || (pc.IsSon() || pc.moveSkill.IsSwitchingDirection))
		{
			if(UniversalKey.GetButtonDown(GameInputs.ACTION))
			{
				axis.x = pc.GetLookingDirection();
				HUDManager.Singleton.btnJump();
			}
			else if(!pc.Balancing && pc.GetState() == PlatformerController.State.Basic)
			{
				
				
				// Holding both A and D, or neither, leaves axis.x as it came in.
				if(UniversalInput.key.D && !UniversalInput.key.A)
				{
					axis.x = 1;
				}
				else if(UniversalInput.key.A && !UniversalInput.key.D)
				{
					axis.x = -1;
				}
			}
			
		}
		
		
		// Releasing A or D ends balancing and installs a new manager whose target is 0.1 units
		// ahead along the character's forward. Through that constructor, only a non-father
		// character walks to it.
		if(UniversalInput.key.up.D || UniversalInput.key.up.A)
		{
			if(pc.Balancing)
			{
				pc.Balancing = false;
			}
			
			if(!pc.Balancing)
			{
				Transform characterTransform = pc.myTransform;
				GestureManager.SetManager(new BaseGestureManager(characterTransform.position + characterTransform.forward * 0.1f));
			}
		}
		else if(UniversalInput.key.down.D || UniversalInput.key.down.A)
		{
			if(pc.Balancing)
			{
				pc.Balancing = false;
			}
		}
		
		return DesktopHandlePunch(pc, characterPosition, ref buttons, ref axis);
	}
	
	
	/// <summary>
	/// Punch step of the touch path. Only the father is considered, and its result becomes
	/// MobileHandle's return value.
	/// </summary>
	GestureManager MobileHandlePunch(PlatformerController pc, Vector3 characterPosition, 
		ref TouchscreenInput.ButtonsStruct buttons, ref Vector2 axis)
	{
		if(pc.IsFather())
		{
			Transform objectInRange = null;
			
			GameObject closestDestroyable = null;
			
			if (closestDestroyable == null) return this;
			
			objectInRange = closestDestroyable.transform;
			
			if(objectInRange != null)
			{
				Destroyable destroyable = objectInRange.GetComponent<Destroyable>();
				DestroyableJoints destroyableJoints = objectInRange.GetComponent<DestroyableJoints>();
				
				HandleNormalPunch(pc, destroyable, destroyableJoints, ref buttons, ref axis);
				return MobileHandlePowerPunch(pc, objectInRange, destroyable, destroyableJoints, ref buttons, ref axis);
			}
			
			punched = false;
		}
		
		return this;
	}
	
	/// <summary>
	/// Desktop punch step; for a non-father character it only resets holdTime.
	/// </summary>
	GestureManager DesktopHandlePunch(PlatformerController pc, Vector3 characterPosition, 
		ref TouchscreenInput.ButtonsStruct buttons, ref Vector2 axis)
	{
		if(pc.IsFather())
		{
			Transform objectInRange = null;
			
			GameObject closestDestroyable = null;
			
			if (closestDestroyable == null) return this;
			
			objectInRange = closestDestroyable.transform;
			
			if(objectInRange != null)
			{
				Destroyable destroyable = objectInRange.GetComponent<Destroyable>();
				DestroyableJoints destroyableJoints = objectInRange.GetComponent<DestroyableJoints>();
				
				HandleNormalPunch(pc, destroyable, destroyableJoints, ref buttons, ref axis);
				return DesktopHandlePowerPunch(pc, objectInRange, destroyable, destroyableJoints, ref buttons, ref axis);
			}
			
			punched = false;
		}
		else
		{
			holdTime = 0;
		}
		
		return this;
	}
	
	/// <summary>
	/// Pressing toward the facing side while grounded and not holding W turns a super-punch-only
	/// object into a SuperPunchGestureManager. Releasing A or D drops any stored super-punch
	/// target.
	/// </summary>
	GestureManager DesktopHandlePowerPunch(PlatformerController pc, Transform objectInRange, Destroyable destroyable, 
		DestroyableJoints destroyableJoints, ref TouchscreenInput.ButtonsStruct buttons, ref Vector2 axis)
	{
		if((pc.GetLookingDirection() > 0 && UniversalInput.key.D) ||
			(pc.GetLookingDirection() < 0 && UniversalInput.key.A))
		{
			if(pc.IsGrounded() && !UniversalInput.key.W)
			{
			if((destroyable && destroyable.onlySuperPunch) || 
				(destroyableJoints && destroyableJoints.onlySuperPunch))
			{
				superPunchObject = objectInRange;
                SuperPunchGestureManager spgm = new SuperPunchGestureManager(superPunchObject, startTap);
                GestureManager.SetManager (spgm);
				return spgm;
			}
			}
		}
		
		if(UniversalInput.key.up.D || UniversalInput.key.up.A)
		{
			if(superPunchObject != null)
			{
				superPunchObject = null;
			}
		}
		
		return this;
	}
	
	/// <summary>
	/// Either the keys or the joystick's sign count as pressing. When the press and ground
	/// conditions hold, this returns without clearing superPunchObject. Any other case drops the
	/// stored target.
	/// </summary>
	GestureManager MobileHandlePowerPunch(PlatformerController pc, Transform objectInRange, 
		Destroyable destroyable, DestroyableJoints destroyableJoints, ref TouchscreenInput.ButtonsStruct buttons, 
		ref Vector2 axis)
	{
		Joystick movementJoystick = TouchscreenInput.GetMovementJoystick();
		bool isPressingRightSideOfJoystick = (UniversalInput.key.D || movementJoystick.Value.x > 0);
		bool isPressingLeftSideOfJoystick = (UniversalInput.key.A || movementJoystick.Value.x < 0);
		
		if((pc.GetLookingDirection() > 0 && isPressingRightSideOfJoystick) ||
			(pc.GetLookingDirection() < 0 && isPressingLeftSideOfJoystick))
		{
			if(pc.IsGrounded() && !UniversalInput.key.W)
			{
				if((destroyable && destroyable.onlySuperPunch) || 
					(destroyableJoints && destroyableJoints.onlySuperPunch))
				{
					superPunchObject = objectInRange;
					SuperPunchGestureManager gestureManager = new SuperPunchGestureManager (superPunchObject, startTap);
					GestureManager.SetManager(gestureManager);
					return gestureManager;
				}
				
				return this;
			}
		}
		
		if(superPunchObject != null)
		{
			superPunchObject = null;
		}
		
		return this;
	}
	
	/// <summary>
	/// Fires one action press per hold toward the facing side while grounded and not holding W. The
	/// punched latch then blocks repeats until both directions are released.
	/// </summary>
	void HandleNormalPunch(PlatformerController pc, Destroyable destroyable, DestroyableJoints destroyableJoints, 
		ref TouchscreenInput.ButtonsStruct buttons, ref Vector2 axis)
	{
		Joystick movementJoystick = TouchscreenInput.GetMovementJoystick();
		bool isPressingRightSideOfJoystick = (UniversalInput.key.D || movementJoystick.Value.x > 0);
		bool isPressingLeftSideOfJoystick = (UniversalInput.key.A || movementJoystick.Value.x < 0);
		
		if(!punched && ((pc.GetLookingDirection() > 0 && isPressingRightSideOfJoystick) ||
			(pc.GetLookingDirection() < 0 && isPressingLeftSideOfJoystick)))
		{
			if(pc.IsGrounded() && !UniversalInput.key.W)
			{
				if((destroyable && !destroyable.onlySuperPunch) || 
					(destroyableJoints && !destroyableJoints.onlySuperPunch))
				{
					holdTime += Time.deltaTime;
					if(holdTime > -1.0f)
					{
						punched = true;
						buttons.actionButtonDown = true;
						axis.x = 0;
					}
				}else
				{
					holdTime = 0.0f;
				}
			}
		}
		else if(!isPressingRightSideOfJoystick && !isPressingLeftSideOfJoystick)
		{
			punched = false;
		}
		
	}
	/// <summary>
	/// Needs a controlled character. It places the walk target at the character's own position and
	/// marks it reached.
	/// </summary>
	public override void Reset()
	{
		reachedTargedPosition = true;
		HUDManager.HideArrow();
		worldTargetPosition = PlatformerController.GetControlled().myTransform.position;
	}
	
	public void CheckPlatform(PlatformerController pc, ref Vector2 axis)
	{
	
		Transform activePlatform = pc.moveSkill.activePlatform;
		
		// No active platform or collider means there are no edges to handle.
		if (!activePlatform || !activePlatform.collider)
			return;
		
		BalancingSurface surface = pc.moveSkill.ActiveBalancingSurface;
		if (surface)
		{
		}
		
		BoxCollider another = activePlatform.collider as BoxCollider;
		Bounds bounds = activePlatform.collider.bounds;
		Vector3 points;
		
		// Have blockage
		if(pc.followSkill.BlockLeft || pc.followSkill.BlockRight)
		{
			// Store its blocked state
			if(pc.followSkill.BlockLeft)
			{
				ledgeBlocked = activePlatform;
				positiveBlocked = false;
			}
			else
			{
				ledgeBlocked = activePlatform;
				positiveBlocked = true;
			}
			

		}
		else
		{
			// The record is dropped only on the same platform, and only once the character is more
			// than 0.25 units from the blocked edge.
			if(ledgeBlocked == activePlatform)
			{
				
				// Have a blockage and no longer behind the blockage
				if(positiveBlocked)
				{
					if(Mathf.Abs(pc.myTransform.position.x - bounds.max.x) > 0.25f)
					{
						ledgeBlocked = null;
						positiveBlocked = false;
					}
				}
				// On reverse side
				else
				{
					if(Mathf.Abs(pc.myTransform.position.x - bounds.min.x) > 0.25f)
					{
						ledgeBlocked = null;
						positiveBlocked = false;
					}
				}
			}
		}
		
		// Near the min-x edge (for example, 0.35 with min.x=2 and x=2.2), axis is forced to +1.
		// The position is eased toward the edge at 2 units per second only when the ledge is
		// unblocked or the character is dead, and the edge maps into the middle half of the
		// viewport.
		if ((Mathf.Abs( pc.myTransform.position.x - bounds.min.x) < minDistanceToLedge) &&
		    (positiveBlocked || pc.followSkill.BlockLeft == false) )
		{
			points = new Vector3( bounds.min.x, bounds.max.y + pc.myTransform.position.y, +1f);
			Vector3 viewportWhatever = Camera.main.ScreenToViewportPoint(points);
			
			if ((ledgeBlocked == null || pc.isDead) 
			    && viewportWhatever.x > 0.25f 
			    && viewportWhatever.x < 0.75f)
			{
				UpdateTargetPosition( Vector3.right, pc.myTransform.position);
				
				pc.CustomAction = true;
				
				// Prevents the sticking issue
				if(pc.followSkill.BlockLeft && pc.GetLookingDirection() == 1)
				{
					pc.SetDirection(Vector3.left);
				}
				else
				{
					pc.SetDirection(Vector3.right);
				}
			
				axis.x = 1;
				pc.myTransform.position = Vector3.MoveTowards(pc.myTransform.position, 
					new Vector3(bounds.min.x, pc.myTransform.position.y, pc.myTransform.position.z), 2.0f * Time.deltaTime);
			}
			
			axis.x = 1;
		}
		// Mirrors the min-x case for the max-x edge, with axis −1. On a platform narrower than
		// twice minDistanceToLedge (for example 0.5 wide with 0.35), both checks can match, and
		// this later one decides the axis.
		if ((Mathf.Abs( pc.myTransform.position.x - bounds.max.x) < minDistanceToLedge) && 
		    (!positiveBlocked || pc.followSkill.BlockRight == false))
		{
			points = new Vector3( bounds.max.x, bounds.max.y + pc.myTransform.position.y, -1f);
			Vector3 viewportWhatever = Camera.main.ScreenToViewportPoint(points);
			if ((ledgeBlocked == null || pc.isDead) 
			    && viewportWhatever.x > 0.25f 
			    && viewportWhatever.x < 0.75f)
			{
				
				UpdateTargetPosition(-Vector3.right, pc.myTransform.position);
				
				pc.CustomAction = true;
				
				// Prevents the sticking issue
				if(pc.followSkill.BlockRight && pc.GetLookingDirection() == -1)
				{
					pc.SetDirection(Vector3.right);
				}
				else
				{
					pc.SetDirection(Vector3.left);
				}
				
				axis.x = -1;
				pc.myTransform.position = Vector3.MoveTowards(pc.myTransform.position, 
					new Vector3(bounds.max.x, pc.myTransform.position.y, pc.myTransform.position.z), 2.0f * Time.deltaTime);
			}
			
			axis.x = -1;
		}
		
	}
	
	/// <summary>
	/// After the base call, the direction is set by comparing the target x with the given character
	/// x, and a walk always starts. Example: target x 4 with character x 6 gives leftToRightTarget
	/// false.
	/// </summary>
	public override void FakeTargetPosition(Vector3 targetPosition, float characterXPosition)
	{
		base.FakeTargetPosition(targetPosition, characterXPosition);
		
		leftToRightTarget = targetPosition.x > characterXPosition;
		reachedTargedPosition = false;
	}
	
	/// <summary>
	/// Casts up to 1000 units against the Platforms layer only. True when the hit carries a Ceiling
	/// that allows climbing on the facing side and the jump skill can reach the bottom y of the hit
	/// collider's bounds.
	/// </summary>
	bool CheckCeiling (PlatformerController pc)
	{
		if(!pc.IsFather())
			return false;
		
		RaycastHit hit;
		hit = new RaycastHit ();
		
		Ray ray = Camera.main.ScreenPointToRay( GetPointerScreenPosition() );
		int layerMask = 1 << LayerMask.NameToLayer("Platforms");
		
		if(Physics.Raycast(ray, out hit, 1000.0f, layerMask))
		{
			Ceiling ceiling = hit.collider.GetComponent<Ceiling>();	
			bool isFacingLeft = pc.GetLookingDirection() == -1;
			
			if(ceiling != null)
			{
				if((isFacingLeft && ceiling.climbLeft) || (!isFacingLeft && ceiling.climbRight))
				{
					return pc.moveSkill.jumpSkill.CanReachJumping ( hit.collider.bounds.min.y);
				}
			}
		}
		
		return false;
	}
}
