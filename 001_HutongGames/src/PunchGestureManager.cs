using UnityEngine;

public class PunchGestureManager : GestureManager {
	bool waitForTapUp = false;
	private GestureManager nextGestureManager;
	/**
	 * Must have for the punch manager, sets start tap information.
	 *
	 * @param startTap
	 */
	public PunchGestureManager(TapData[] startTap) {	
		mvTapDownTime = Time.time;
		this.startTap = startTap;
		
		HUDManager.HideArrow();
	}
	
	/**
	* Processes punch input.
	*
	* @param buttons	Buttons structure to be set.
	* @param axis	Axis state to be set.
	*/
	public override GestureManager Update(ref TouchscreenInput.ButtonsStruct buttons, ref Vector2 axis) {
		UpdateInput();		
		
		// Once a switch is scheduled, all input is swallowed until release, then the stored
		// manager is returned.
		if (waitForTapUp) {
			if (!TapUp(0)) {
				return this;
			}
			waitForTapUp = false;
			if (nextGestureManager != null) {
				return nextGestureManager;
			}
		}
				
		PlatformerController controlled = PlatformerController.GetControlled();
		// Only the father punches. Any other character returns to base.
		if (!controlled.IsFather()) {
			return SwitchToBaseGM();	
		}

		
		if(DidCameraSwitch() || UniversalInput.key.down.Switch && !PlatformerController.GetSwitchingBlock()) {
			buttons.cameraSwitchButton = true;
			return SwitchToBaseGM();
		}
		
		if(TapDown(0)) {
			mvTapDown = true;
			mvTapDownTime = Time.time;
		}
		
		else if(TapUp(0)) {
			if(DidSwipe()) {
				Vector2 swipeVect = GetTapVector(0);
				// A swipe against the facing direction turns the character and leaves punch mode.
				if((controlled.GetLookingDirection() > 0) != (swipeVect.x > 0)) {
					axis.x = controlled.GetLookingDirection() == 1 ? -1 : 1;
					return SwitchToBaseGM();
				}
			}
			else if(CheckDestroyable(controlled) == null) {
				return SwitchToBaseGM();
			}
				
		} else if(Tap(0)) {
			float waitedEnough = Time.time - mvTapDownTime;
			// A hold lasting mWaitAfterTapDown with almost no movement fires the punch once.
			// mvTapDown is then cleared.
			if (mvTapDown && waitedEnough >= mWaitAfterTapDown) {
				if ((startTap[0].tapPosition - endTap[0].tapPosition).sqrMagnitude < mMinCancelDistance) {
					mvTapDown = false;
					TapDownPunchHandle(ref buttons, ref axis, controlled);
				}
			}
		} else {
			
			// With no press at all and nothing to punch, the switch is deferred until the next
			// release.
			if(CheckDestroyable(controlled) == null) {
				nextGestureManager = SwitchToBaseGM();
				waitForTapUp = true;
			}
		}
		
		// Any state other than Basic returns to base.
		if(controlled.GetState() != PlatformerController.State.Basic)
			return SwitchToBaseGM();
		
		return this;
	}	
	
	/// <summary>
	/// Handles a punch on a held tap, pressing the action button when a punchable destroyable is near.
	/// </summary>
	/// <returns><c>true</c> if the input should be cancelled.</returns>
	private bool TapDownPunchHandle(ref TouchscreenInput.ButtonsStruct buttons, ref Vector2 axis, PlatformerController controlled) {
		bool cancelInput = true;
				
		if(controlled.IsFather()) {
			Transform destroyableTrans	= null;
			if((destroyableTrans = CheckDestroyable(controlled)) != null) {
				Destroyable destroyable = destroyableTrans.GetComponent<Destroyable>();
				DestroyableJoints destroyableJoints		= destroyableTrans.GetComponent<DestroyableJoints>();
				axis.x = 0; // Avoid walking the direction when punching.
				cancelInput = true;
				
				if((destroyable && !destroyable.onlySuperPunch) || (destroyableJoints && !destroyableJoints.onlySuperPunch))
					buttons.actionButtonDown = true;
			}
		} 
		
		return cancelInput;
	}
	
	/// <summary>
	/// Determines if there is a destroyable thing at the character direction.
	/// </summary>
	/// <returns>The destroyable.</returns>
	/// <param name="pc">PlatformerController of the character.</param>
	private Transform CheckDestroyable(PlatformerController pc) {
		Transform destroyableTrans	= null;
		
		if(pc.punchSkill == null) {
			Debug.Log("No punch skill -> " + (pc.IsFather() ? "is father" : "is son"));
		}
		GameObject destroyableObj = pc.punchSkill.GetCloserDestroyable(false);
		
		if (destroyableObj != null) {
			destroyableTrans = destroyableObj.transform;
			return destroyableTrans;
		}
		
		return null;
	}
	
	private GestureManager SwitchToBaseGM() {
		BaseGestureManager bgm = new BaseGestureManager();
		GestureManager.SetManager(bgm);
		return bgm;
	}

	public float mWaitAfterTapDown = .01f;
	/// <summary>
	/// Compared against a squared pixel distance, so 0.1 means under about 0.32 px of movement.
	/// </summary>
	public float mMinCancelDistance = .1f;

	private float mvTapDownTime;
	private bool mvTapDown = false;
}
