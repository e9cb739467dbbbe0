/*
 * Keeps a character pushing. The constructor loads tuning values from the input configuration and
 * blocks character switching. Each Update then refreshes the shared tap state and holds the action
 * button down. Once the controlled character leaves the Push state or loses its pushable, Update
 * hands back a fresh BaseGestureManager.
 */
using UnityEngine;

public class PushGestureManager : GestureManager {
	public float powerModifier				= 10;
	public float powerReduction				= 4;
	public float swipeSpeedInfluence		= .1f;
	
	private float remainingPower			= 0;
	private float lastDirection				= 0;
	
	private float timeSinceMovement       	= 0;
		
	/**
	* Initializes values from configuration.
	*/	
	public PushGestureManager() {
		ConfigurationManager config 						= ConfigurationManager.GetInstance();
		ConfigurationManager.ConfigurationName inputElement	= ConfigurationManager.ConfigurationName.InputElement;
		
		// Tuning values come from the "Push gesture manager" section of the input configuration,
		// replacing the field initializers.
		powerModifier 										= (float)config.GetAttribute(inputElement, "Push gesture manager", "Power modifier");
		powerReduction 										= (float)config.GetAttribute(inputElement, "Push gesture manager", "Power reduction");
		swipeSpeedInfluence 								= (float)config.GetAttribute(inputElement, "Push gesture manager", "Swipe speed influence");

		// Blocks character switching while pushing; Update lifts the block on exit unless
		// FollowObject.following is set.
		PlatformerController.SetSwitchingBlock(true, false);    
		timeSinceMovement                    = 0;

	}
	
	/**
	* Updates playerControlled character's input.
	*
	* @param buttons Action buttons states.
	* @param axis Axis states.
	* @return Returns itself.
	*/
	public override GestureManager Update(ref TouchscreenInput.ButtonsStruct buttons, ref Vector2 axis) {
		UpdateInput();
		UpdateGUIFade();
				
		PlatformerController pc = PlatformerController.GetControlled();

		// Grows with frame time while no push power remains and is reset to zero whenever
		// remainingPower is above zero.
		timeSinceMovement += Time.deltaTime;
		
		if(remainingPower > 0) {
			timeSinceMovement = 0;
			axis.x = PushUpdate();
		}

		// Leaving the Push state or losing the pushable ends this manager; the switching block is
		// lifted only when no object is being followed.
		if(pc.GetState() != PlatformerController.State.Push || pc.pushSkill.GetPushable() == null) {
			if(!FollowObject.following)
				PlatformerController.SetSwitchingBlock(false, false);
			return new BaseGestureManager();
		}
		
		// Keeps the action button held on every frame the push continues.
		buttons.actionButton = true;
		
		return this;
	}
	
	/**
	* Overrides the swipe detection.
	*
	* @return Always true.
	*/
	public override bool DidSwipe() {
		// Reports a swipe on every call, whatever the tap distance or speed.
		return true;
	}

	/**
	 * Manipulates and returns the push forces.
	 */		
	private float PushUpdate() {
		// Decay is scaled by frame time: with powerReduction 4 and deltaTime 0.02, a power of 1
		// drops to 1 - 1 * 4 * 0.02 = 0.92 this frame.
		remainingPower = remainingPower - (remainingPower * powerReduction * Time.deltaTime);
		
		// Cuts off the tail so the decay ends instead of shrinking forever.
		if(remainingPower < .05f)
			remainingPower = 0;

		// Returns only the stored direction; the remaining power decides for how many frames it is
		// applied.
		return lastDirection;
	}
	
	/**
	 * Switches to Basic GM.
	 */
	private GestureManager SwitchToBaseGestureManager(ref TouchscreenInput.ButtonsStruct buttons) {
		if(!FollowObject.following)
			PlatformerController.SetSwitchingBlock(false, false);
			
		buttons.actionButtonDown		= true;
		BaseGestureManager bgm 			= new BaseGestureManager();
		GestureManager.SetManager(bgm);
		return bgm;
	}
}
