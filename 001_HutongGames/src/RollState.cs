/*
 * Roll animation state: on entry it plays the roll clip, timestamps it, and passes GestureManager
 * a target 3.3 units ahead in the facing direction. Each Update first lets a pending Jump or
 * Reaction animation event take over. It then tests ConditionCheck in a fixed priority order. Only
 * once the clip's duration has elapsed does it go to Run or Idle, depending on horizontal input.
 * The same timestamp backs isRolling.
 */
using UnityEngine;

public class RollState : BaseState 
{
	private const string	ANIMATION_STRING = "roll";
	private float			startAnimationTime = float.NegativeInfinity; // Just for initialization, we set -Inf because we want to make sure that the animation is finished at startup.
	/// <summary>
	/// Fallback of one second, replaced by the roll clip's length when that clip exists.
	/// </summary>
	private float			animationDuration = 1f;
	
	// ------------------------------
	public RollState( CharacterAnimationManager cam )
	: base( cam )
	{
		AnimationState animationState = cam.GetCharacterAnimation()[ANIMATION_STRING];
        if (animationState != null)
        {
            animationDuration = animationState.length;
        }
    }
	
	// ------------------------------
	public override BaseState Update()
	{
		// Propagate play animation events --------
		CharacterAnimationManager.AnimEvent lastEvent	= cam.GetLastEvent();

		if( lastEvent != CharacterAnimationManager.AnimEvent.None  )
		{
			// HandleEvent returns null for events it does not handle, so those fall through to the
			// condition checks below.
			BaseState newState	= HandleEvent( lastEvent );
			if( newState != null )
			{
				return newState;
			}
		}
		// ----------------------------------------
		
		BaseState resultState			= this;

		// The first passing check wins, so the order sets priority: falling beats sliding, which
		// beats the hoist and climb checks after it.
		ConditionCheck conditionCheck 	= cam.GetConditionCheck();
		if( conditionCheck.CheckFall() )
		{
			resultState					= SwapState( StateName.Fall, TransitionMode.Fade, 0.1f, PlayMode.StopAll );
		}
		else if( conditionCheck.CheckSlide() )
		{
			resultState					= SwapState( StateName.Slide, TransitionMode.Fade, 0.5f, PlayMode.StopAll );
		} 
		else if( conditionCheck.CheckLowHoist() )
		{
			resultState					= SwapState( StateName.LowHoist, TransitionMode.Fade, 0.12f, PlayMode.StopAll );
		} 
		else if( conditionCheck.CheckHook() )
		{
			resultState					= SwapState( StateName.Hook, TransitionMode.Fade, 0.1f, PlayMode.StopAll );
		} 
		else if( conditionCheck.CheckHoistPullUp() )
		{
			resultState					= SwapState( StateName.Hoist, TransitionMode.Fade, 0.12f, PlayMode.StopAll );
		} 
		else if( conditionCheck.CheckMediumHoistJump() )
		{
			resultState					= SwapState( StateName.MediumHoistJump, TransitionMode.Play, 0.0f, PlayMode.StopAll );
		}
		else if( conditionCheck.CheckClimbIdle() )
		{
			resultState					= SwapState( StateName.ClimbIdle, TransitionMode.Fade, 0.3f, PlayMode.StopAll );
		}
		else if(conditionCheck.CheckPushIdle() ){
			// Passing the push-idle check enters the Push state.
			resultState = SwapState( StateName.Push, TransitionMode.Fade, 0.1f, PlayMode.StopAll);
		}
		else if( Time.time - startAnimationTime >= animationDuration )
		{
			// Input detection for when roll animation is complete
			if (InputManager.GetInstance().GetAxis("Horizontal") != 0.0f){
				resultState = SwapState( StateName.Run, TransitionMode.Fade, 0.4f, PlayMode.StopAll );
			} else{
				resultState = SwapState( StateName.Idle, TransitionMode.Fade, 0.1f, PlayMode.StopAll );
			}
		}
        return resultState;
	}
	public bool isRolling(){
		// Inclusive bound, so the exact end instant still counts as rolling; before any OnStart
		// the start is negative infinity, the difference is positive infinity, and this returns
		// false.
		return Time.time - startAnimationTime <= animationDuration;
	}
	// ------------------------------	
	public override void OnStart()
	{
		PlayAnimation( ANIMATION_STRING );
		startAnimationTime	= Time.time;

		Vector3 targetPos   = cam.GetPlayer().myTransform.position;

        // A looking direction of zero or less offsets toward negative x.
        if (cam.GetPlayer().GetLookingDirection() > 0)
        {
            targetPos.x += 3.3f;
        }
        else
        {
            targetPos.x -= 3.3f;
        }

        GestureManager.GetCurrent().FakeTargetPosition(targetPos, cam.GetPlayer().myTransform.position.x);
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
			// Reseeding with whole seconds makes every call within the same second draw the same
			// value.
			Random.seed	= (int)Time.time;
			int randomValue	= Random.Range( 0, 100 );
			
			// Range yields 0–99, and 0–24 or 50–74 pass, 50 of 100 values; for example, 30 fails
			// and 60 passes.
			if( randomValue < 25 || ( randomValue >= 50 && randomValue < 75 ) )
			{
				return true;
			}
		}
		return false;
	}	
}
