/*
 * Shouting state that picks between two one-shot clips. OnStart plays the far shout when the
 * player's ShouldShout is set and the close one otherwise, and it stores an end time from that
 * clip's length. Update lets Jump or Reaction events take over and leaves for Fall or Slide. Once
 * the end time passes, it ends the player's shouting action and fades to Idle.
 */
using UnityEngine;

public class ShoutState : BaseState 
{
	private const string	SHOUT_STRING 	 = "shoutfar";
	private const string	BEACON_STRING 	 = "shoutclose";
	
	/// <summary>
	/// Absolute Time.time after which the shout is over; it is set only in OnStart.
	/// </summary>
	float 					endAnimationTime;
	
	// ------------------------------
	public ShoutState( CharacterAnimationManager cam )
	: base( cam )
	{
		AnimationState shoutAnimationState	= cam.GetCharacterAnimation()[SHOUT_STRING];
		if( shoutAnimationState )
		{
			// Once makes the clip stop at its end rather than loop.
			shoutAnimationState.wrapMode	= WrapMode.Once;
		}

		AnimationState beaconAnimationState	= cam.GetCharacterAnimation()[BEACON_STRING];

		// Applied only for IsSon and only when the close clip exists.
		if( cam.GetPlayer().IsSon() && beaconAnimationState != null )
		{
			beaconAnimationState.normalizedSpeed	= 1.05f;
		}

		if( beaconAnimationState )
		{
			beaconAnimationState.wrapMode			= WrapMode.Once;
		}
	}
	
	// ------------------------------
	public override BaseState Update()
	{
		// Propagate play animation events --------
		CharacterAnimationManager.AnimEvent lastEvent	= cam.GetLastEvent();

		if( lastEvent != CharacterAnimationManager.AnimEvent.None  )
		{
			BaseState newState	= HandleEvent( lastEvent );
			if( newState != null )
			{
				return newState;
			}
		}
		// ----------------------------------------
		
		BaseState resultState			= this;

		ConditionCheck conditionCheck 	= cam.GetConditionCheck();
		if( conditionCheck.CheckFall() )
		{
			resultState					= SwapState( StateName.Fall, TransitionMode.Fade, 0.1f, PlayMode.StopSameLayer );
		}
		else if( conditionCheck.CheckSlide() )
		{
			resultState					= SwapState( StateName.Slide, TransitionMode.Fade, 0.5f, PlayMode.StopAll );
		}
		else if( Time.time > endAnimationTime )
		{
			cam.GetPlayer().EndShoutingAction();
			resultState					= SwapState( StateName.Idle, TransitionMode.Fade, 0.5f, PlayMode.StopSameLayer );
		}
        return resultState;
	}
	
	// ------------------------------
	public override void OnStart()
	{
		if( cam.GetPlayer().ShouldShout )
		{
			PlayAnimation( SHOUT_STRING );	
			// The clip must exist here, since its length is read directly.
			endAnimationTime	= Time.time + cam.GetCharacterAnimation()[SHOUT_STRING].length;
		}
		else
		{
			PlayAnimation( BEACON_STRING );	
			endAnimationTime	= Time.time + cam.GetCharacterAnimation()[BEACON_STRING].length;
		}
	}
		
	// ------------------------------
	private BaseState HandleEvent( CharacterAnimationManager.AnimEvent lastEvent )
	{
		BaseState resultState	= null;
		
		switch( lastEvent )
		{
		case CharacterAnimationManager.AnimEvent.Jump :
			{				
				resultState	= SwapState( StateName.Jump, TransitionMode.Play, 0.0f, PlayMode.StopAll );
				break;
			}
		case CharacterAnimationManager.AnimEvent.Reaction :
			{
				// Only reaction if we're not jumping and used at determined random times.
				if( ShouldPlayReaction() )
				{
					resultState	= SwapState( StateName.Reaction, TransitionMode.Fade, 0.1f, PlayMode.StopAll );
				}
				break;
			}
		}
		return resultState;
	}
	
	// ------------------------------
	private bool ShouldPlayReaction()
	{
		PlatformerController	player	= cam.GetPlayer();
		if( !player.IsJumping() && !player.hoistSkill.IsActive() 
			&& ( !player.climbSkill || !player.climbSkill.IsClimbing() ) )
		{
			// Reseeding by whole seconds repeats the draw within a second; a value of 0–24 or
			// 50–74 passes.
			Random.seed	= (int)Time.time;
			int randomValue	= Random.Range( 0, 100 );
			
			if( randomValue < 25 || ( randomValue >= 50 && randomValue < 75 ) )
			{
				return true;
			}
		}
		return false;
	}	
}
