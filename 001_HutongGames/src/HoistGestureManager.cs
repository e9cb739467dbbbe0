using UnityEngine;

/// <summary>
/// Active during a hoist. A swipe toward the facing side and not downward sets the axis once.
/// </summary>
public class HoistGestureManager : GestureManager {
	private bool mvWaitForHoist			= false;
	
	/**
	 * Custom constructor for when you have the target of the hoist beforehand.
	 *
	 * @param newTarget	The position of the target to hoist on.
	 */
	public HoistGestureManager(Vector3 newTarget) {
		GestureManager.worldTargetPosition = newTarget;
	}
	
	/**
	 * Checks current input and processes it.
	 *
	 * @param buttons Buttons structure to be set.
	 * @param axis Axis to be set.
	 * @return The gesture manager to be used.
	 */		
	public override GestureManager Update(ref TouchscreenInput.ButtonsStruct buttons, ref Vector2 axis) {
		UpdateInput();
		UpdateGUIFade();
		
		PlatformerController pc	= PlatformerController.GetControlled();
		Joystick joy 			= TouchscreenInput.GetMovementJoystick();
		
		HUDManager.SetJoystick(joy.Value);
		
		// Checked before the swipe, so a switch always takes precedence and requests a camera
		// switch.
		if(DidCameraSwitch() || UniversalInput.key.down.Switch && !PlatformerController.GetSwitchingBlock()) {
			buttons.cameraSwitchButton = true;
			BaseGestureManager bgm = new BaseGestureManager();
			GestureManager.SetManager(bgm);
			return bgm;
		}
		
		// mvWaitForHoist latches after the first accepted swipe, so later swipes are ignored by
		// this instance.
		if(!mvWaitForHoist && this.TapUp(0) && DidSwipe()) {
			Vector2 swipeVect	= GetTapVector(0);
			
			// y of 0 is accepted, so a flat swipe counts. The x sign must match the looking
			// direction.
			if(swipeVect.y >= 0 && (pc.GetLookingDirection() > 0) == (swipeVect.x > 0)) {
				axis.x				= pc.GetLookingDirection();
				mvWaitForHoist		= true;
			}
				
		} else if(!mvWaitForHoist && this.Tap(0)) {
			DrawIndicatorTimed(false);
		} 
		
		if(pc.GetState() != PlatformerController.State.HoistHook && pc.GetState() != PlatformerController.State.HoistPullUp) { // When already done, return to standard
			// When leaving hoist states, puts the shared target WalkOffEdgeDistance ahead along
			// the character's direction.
			GestureManager.worldTargetPosition = pc.myTransform.position + pc.GetDirection() * pc.hoistSkill.WalkOffEdgeDistance;
			BaseGestureManager bgm = new BaseGestureManager();
			GestureManager.SetManager(bgm);
			return bgm;
		}
		
		return this;
	}
	
	/**
	 * Checks if the hoist target is ahead of the character.
	 *
	 * @param	pc	PlatformerController of the character.
	 * @return True if hoist target is in front, false otherwise.
	 */
	private bool CheckTargetAhead(PlatformerController pc) {
		if(pc.GetLookingDirection() > 0 && worldTargetPosition.x > pc.myTransform.position.x || pc.GetLookingDirection() < 0 && worldTargetPosition.x < pc.myTransform.position.x)
			return true;
		else
			return false;
	}
}
