/*
 * Wind-up state for the power punch. OnStart plays the prepare clip and queues a looping idle
 * after it. Update then waits for a PowerPunchHit event to enter SuperPunch or a PowerPunchCancel
 * event to fade to Idle; any other event keeps this state.
 */
using UnityEngine;

public class SuperPunchPrepareState : BaseState 
{
	private const string	ANIMATION_STRING 	 = "max_prepare";
	private const string	QUEUED_ANIMATION_STRING  = "max_idle";
	
	// ------------------------------
	public SuperPunchPrepareState( CharacterAnimationManager cam )
	: base( cam )
	{
		// Both clips must exist or neither is configured; both move to layer 10, the prepare clip
		// plays once at 1.8× speed, and the idle ping-pongs indefinitely.
		if( cam.GetCharacterAnimation()[ANIMATION_STRING] &&
			cam.GetCharacterAnimation()[QUEUED_ANIMATION_STRING] )
		{			
			AnimationState idleAnimationState					= cam.GetCharacterAnimation()[QUEUED_ANIMATION_STRING];
			idleAnimationState.layer							= 10;
			idleAnimationState.speed 							= 1.0f;
			idleAnimationState.wrapMode							= WrapMode.PingPong;

			AnimationState newAnimationState					= cam.GetCharacterAnimation()[ANIMATION_STRING];
			newAnimationState.layer							= 10;
			newAnimationState.speed 						= 1.8f;
			newAnimationState.wrapMode						= WrapMode.Once;
		}
	}
	
	// ------------------------------
	public override BaseState Update()
	{
		BaseState			resultState	= this;
		CharacterAnimationManager.AnimEvent	lastEvent	= cam.GetLastEvent();
		
		if( lastEvent != CharacterAnimationManager.AnimEvent.None  )
		{
			switch( lastEvent )
			{
			case CharacterAnimationManager.AnimEvent.PowerPunchHit :
				{
					// Play Punch Event.
					return SwapState( StateName.SuperPunch, TransitionMode.Play, 0.0f, PlayMode.StopAll );
				}
			case CharacterAnimationManager.AnimEvent.PowerPunchCancel :
				{
					return SwapState( StateName.Idle, TransitionMode.Fade, 0.3f, PlayMode.StopAll );
				}
			}
		}		
		return resultState;
	}
	
	// ------------------------------
	public override void OnStart()
	{
		PlayAnimation( ANIMATION_STRING );	
		// Queued with CompleteOthers, so the idle starts only after the prepare clip finishes.
		Enqueue( QUEUED_ANIMATION_STRING );		
	}
}
