/*
 * Run and walk locomotion state. Each Update lets a handled animation event take over first. It
 * then walks a priority chain of ConditionCheck tests into fall, slide, hoist, climb,
 * direction-switch or idle states, and afterwards re-poses the pivot node. While this state stays
 * current, it flips between the walk and run clips whenever IsWalking changes, with wasWalking
 * remembering the last choice so a clip restarts only on a change. OnStart seeds that flag so the
 * first Update does not replay the clip.
 */
using UnityEngine;

public class RunState : BaseState 
{
	private const string	ANIMATION_STRING 	 = "run";
	private const string	ANIMATION_WALK		 = "walk";

	private bool			wasWalking;
	
	/// <summary>
	/// Applied to the run clip's speed only in the constructor; later changes to this field do not
	/// reach the clip.
	/// </summary>
	public float	runAnimationSpeedModifier 	 = 1.6f;
	
	// ------------------------------
	public RunState( CharacterAnimationManager cam )
	: base( cam )
	{
		AnimationState animationState = cam.GetCharacterAnimation()[ANIMATION_STRING];
		animationState.speed					  = runAnimationSpeedModifier;
	}
	
	// ------------------------------
	public override BaseState Update()
	{
		// Propagate play animation events --------
		CharacterAnimationManager.AnimEvent lastEvent	= cam.GetLastEvent();

		if( lastEvent != CharacterAnimationManager.AnimEvent.None  )
		{
			// Unhandled events return null and fall through to the checks below.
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
		else if( conditionCheck.CheckLowHoist() )
		{
			resultState					= SwapState( StateName.LowHoist, TransitionMode.Fade, 0.12f, PlayMode.StopAll );
		} 
		else if( conditionCheck.CheckHook() )
		{
			resultState					= SwapState( StateName.Hook, TransitionMode.Fade, 0.1f, PlayMode.StopSameLayer );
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
		else if( conditionCheck.CheckClimbStep() )
		{
			resultState					= SwapState( StateName.ClimbStep, TransitionMode.Fade, 0.3f, PlayMode.StopAll );
		}
		else if( conditionCheck.CheckCeilingClimbingIdle() )
		{
			resultState					= SwapState( StateName.CeilingClimbingIdle, TransitionMode.Fade, 0.12f, PlayMode.StopAll );
		}
		else if( conditionCheck.CheckClimbFailHook() )
		{
			resultState					= SwapState( StateName.ClimbFailHook, TransitionMode.Fade, 0.12f, PlayMode.StopAll );
		}
		else if( conditionCheck.CheckDirectionSwitch() )
		{
			resultState					= SwapState( StateName.SwitchDirection, TransitionMode.Fade, 0.15f, PlayMode.StopAll );
		}
		else if( conditionCheck.CheckShout() )
		{
			// A passing shout check triggers the player's shouting action but keeps this state.
			cam.GetPlayer().PlayShoutingAction();
		}
		// Idle
		else if( !conditionCheck.CheckRun() )
		{
			resultState					= SwapState( StateName.Idle, TransitionMode.Fade, 0.3f, PlayMode.StopSameLayer );
		}

		// The pivot pose is updated even on a frame that just swapped state, since this runs after
		// the chain.
		Transform				pivotNode				 = cam.GetPlayer().PivotNode;

		// IsSon picks which of the two fixed local offsets applies.
		if( cam.GetPlayer().IsSon() )
		{
			pivotNode.localPosition 					 = new Vector3( 0.0f, -0.0588464f, 0.0f );
		}
		else
		{
			pivotNode.localPosition 					 = new Vector3( 0.0f, -0.07447676f, 0.0f );			
		}
		// Lerp with t = 2 × deltaTime eases the rotation back toward identity; at 60 fps t is
		// about 0.033, closing roughly 3.3% of the remaining rotation each frame.
		pivotNode.localRotation 						 = Quaternion.Lerp( pivotNode.localRotation, Quaternion.identity, Time.deltaTime * 2 );

		// Clip switching is skipped once a swap happened, so the new state's animation is not
		// overwritten.
		if( resultState == this )
		{
			bool	isWalking	= IsWalking();
			if( isWalking != wasWalking )
			{
				if( isWalking )
				{
					PlayAnimation( ANIMATION_WALK );				
				}
				else
				{
					PlayAnimation( ANIMATION_STRING );			
				}
			}
			wasWalking	= isWalking;
		}
		
		return resultState;	
	}
	
	// ------------------------------
	public override void OnStart()
	{
		wasWalking	= IsWalking();
		if( wasWalking	)
		{
			PlayAnimation( ANIMATION_WALK );				
		}
		else
		{
			PlayAnimation( ANIMATION_STRING );				
		}
	}
	
	// ------------------------------
	private bool IsWalking()
	{
		bool			isWalking	= false;
		PlatformerController	player		= cam.GetPlayer();
		// Walking needs both parts: the player is uncontrolled or the joystick's horizontal
		// magnitude is under JoystickRunLimit, and movementSpeed is below 1.5. For example,
		// joystick x 0.3 under the limit with speed 1.2 walks, while a push past the limit runs at
		// any speed.
		if( !player.IsControlled() || Mathf.Abs( TouchscreenInput.GetMovementJoystick().Value.x ) < cam.GetPlayer().moveSkill.JoystickRunLimit )
		{
			isWalking	= cam.GetPlayer().moveSkill.movementSpeed < 1.5f;
		}
		return isWalking;	
	}
	
	// ------------------------------
	private BaseState HandleEvent( CharacterAnimationManager.AnimEvent lastEvent )
	{
		BaseState resultState	= null;
		
		switch( lastEvent )
		{
		case CharacterAnimationManager.AnimEvent.Shout :
			{
				resultState	= SwapState( StateName.Shout, TransitionMode.Fade, 0.3f, PlayMode.StopAll );
				break;
			}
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
		case CharacterAnimationManager.AnimEvent.PowerPunchStart :
			{
				resultState	= SwapState( StateName.SuperPunchPrepare, TransitionMode.Fade, 0.1f, PlayMode.StopAll );
				break;
			}
		case CharacterAnimationManager.AnimEvent.BecomePullable :
			{
				// GroundIdle is entered with a 0.9 s fade, the slowest blend in this handler.
				resultState	= SwapState( StateName.GroundIdle, TransitionMode.Fade, 0.9f, PlayMode.StopAll );
				break;
			}
		case CharacterAnimationManager.AnimEvent.Balance :
			{		
				resultState	= SwapState( StateName.Balance, TransitionMode.Fade, 0.1f, PlayMode.StopAll );
				break;
			}
		case CharacterAnimationManager.AnimEvent.Attack :
			{		
				resultState	= SwapState( StateName.Attack, TransitionMode.Fade, 0.1f, PlayMode.StopSameLayer );
				break;
			}
		case CharacterAnimationManager.AnimEvent.FlightTakeOff :
			{		
				resultState	= SwapState( StateName.FlightTakeOff, TransitionMode.Fade, 0.1f, PlayMode.StopSameLayer );
				break;
			}
		case CharacterAnimationManager.AnimEvent.FlightPose :
			{		
				resultState	= SwapState( StateName.FlightPose, TransitionMode.Fade, 0.15f, PlayMode.StopAll );
				break;
			}
		}
		return resultState;
	}
	
	// ------------------------------
	private bool ShouldPlayReaction()
	{
		PlatformerController player	= cam.GetPlayer();
		if( !player.IsJumping() && !player.hoistSkill.IsActive() 
			&& ( !player.climbSkill || !player.climbSkill.IsClimbing() ) )
		{
			Random.seed	= (int)Time.time;
			// Reseeded with whole seconds, so calls in the same second get the same draw; of 0–99,
			// the values 0–24 and 50–74 pass, half the range.
			int randomValue	= Random.Range( 0, 100 );
			
			if( randomValue < 25 || ( randomValue >= 50 && randomValue < 75 ) )
			{
				return true;
			}
		}
		return false;
	}	
}
