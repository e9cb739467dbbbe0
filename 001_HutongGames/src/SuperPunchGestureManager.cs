/*
 * Drives a held power punch as one gesture state. Each Update fills the shared button flags and
 * returns the manager to use next. That is itself while the punch is held, or a new
 * BaseGestureManager, registered through GestureManager.SetManager, once the punch ends. Keyboard
 * input releases or cancels depending on how long the punch was held. Touch input releases on a
 * tap while the stick points toward the target object and cancels on a tap with the stick pointing
 * away.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SuperPunchGestureManager : GestureManager {

	UnityEngine.Transform  objectToPunch;
	
	/// <summary>
	/// Lets powerPunchButtonDown fire on one frame only; later frames report the button as held.
	/// </summary>
	bool mvFirstExecution = true;
	
	/// <summary>
	/// Set on the releasing tap, so the switch back happens on the next frame, which raises
	/// powerPunchButtonUp again.
	/// </summary>
	bool mvDelayedSwitch;
	float superPunchObjectStartTime;
	public SuperPunchGestureManager() : base() 
	{ 
	}
	
	public SuperPunchGestureManager(UnityEngine.Transform objectToPunch, TapData[] startTap) : base() { 
		this.startTap = startTap;
		superPunchObjectStartTime = Time.time;
		this.objectToPunch =  objectToPunch;
	}
	
	public override GestureManager Update (ref TouchscreenInput.ButtonsStruct buttons, ref Vector2 axis) {
		UpdateInput();
		PlatformerController pc = PlatformerController.GetControlled();

		if (UniversalInputManager.CurrentInputType == UniversalInputManager.InputType.Keyboard){
			return DesktopHandle(pc, ref buttons, ref axis);
		} else {
			return MobileHandle(pc, ref buttons, ref axis);
		}
	}
	
	GestureManager DesktopHandle(PlatformerController pc, ref TouchscreenInput.ButtonsStruct buttons, ref Vector2 axis) {
		axis = Vector2.zero;
		if (!UniversalInput.key.D || !UniversalInput.key.D) 
		{
			if((Time.time - superPunchObjectStartTime) > pc.punchSkill.minSuperPunchTime)
			{
				pc.punchSkill.playSuperPunchSound();
				buttons.powerPunchButtonUp = true;
				BaseGestureManager output = new BaseGestureManager(pc.myTransform.position);
				GestureManager.SetManager(output);
				return output;
			}
		}
		
		// Same test as above, so this runs only when the minimum punch time has not passed, and
		// the punch is cancelled.
		if (!UniversalInput.key.D || !UniversalInput.key.D) 
		{
			pc.punchSkill.Reset();
			pc.animationManager.PushEvent(CharacterAnimationManager.AnimEvent.PowerPunchCancel);
			pc.SetState(PlatformerController.State.Basic);
			BaseGestureManager output = new BaseGestureManager(pc.myTransform.position);
			GestureManager.SetManager(output);
			return output;
		}
		if(mvFirstExecution 
		   && PlatformerController.GetFather().GetState() != PlatformerController.State.PowerPunch // avoid making the character stop
			&& !pc.IsRolling()) {
			
			buttons.powerPunchButtonDown = true;
			mvFirstExecution = false;
		} else {
			buttons.powerPunchButton = true;
		}
		
		return this;
	}
	
	GestureManager MobileHandle(PlatformerController pc, ref TouchscreenInput.ButtonsStruct buttons, ref Vector2 axis) { 
		
		axis = Vector2.zero;
		Joystick moveJoystick = TouchscreenInput.GetMovementJoystick();
		
		if (mvDelayedSwitch) {
			mvDelayedSwitch = false;
			buttons.powerPunchButtonUp = true;
			BaseGestureManager output = new BaseGestureManager(startTap, endTap);
			GestureManager.SetManager(output);
		    return output;
		} else if (Tap(0)) {
			// Positive when the target lies to the right: target at x 5 and character at x 2 give
			// 3, so a stick x of 0.6 releases while -0.6 cancels; a centred stick does neither.
			float aimingDirection = objectToPunch.position.x - pc.myTransform.position.x;
			if (moveJoystick.Value.x != 0 && (aimingDirection > 0) == (moveJoystick.Value.x > 0)) {
				buttons.powerPunchButtonUp = true;
				mvDelayedSwitch = true;
			} else if (moveJoystick.Value.x != 0) {
				pc.punchSkill.Reset();
				pc.animationManager.PushEvent(CharacterAnimationManager.AnimEvent.PowerPunchCancel);
				pc.SetState(PlatformerController.State.Basic);
				BaseGestureManager output = new BaseGestureManager(pc.myTransform.position);
				GestureManager.SetManager(output);
				return output;
			}
		} else if (!TapUp(0) && !TapDown(0)) {
			if(mvFirstExecution 
			   && PlatformerController.GetFather().GetState() != PlatformerController.State.PowerPunch 
				&& !pc.IsRolling()) {
				buttons.powerPunchButtonDown = true;
				mvFirstExecution = false;
			} else {
				buttons.powerPunchButton = true;
			}
		}
		
		return this;
	}
	
}
