/*
 * Base class for the character's animation states, each bound to a shared
 * CharacterAnimationManager that maps StateName values to state instances. A state's Update
 * returns the state to run next, and subclasses return the result of SwapState to hand over.
 * SwapState fetches the target and records its name on the manager. It stores the transition
 * settings on the target, then calls the current state's OnEnd and the target's OnStart, where
 * subclasses usually call PlayAnimation. PlayAnimation reads those stored settings to pick the
 * matching call on the Animation component.
 */
using UnityEngine;

public class BaseState
{
	// ====================================================================================================================
	// ENUMS ==============================================================================================================
    public enum StateName
	{
		Idle,
		Walk,
		Run,
		Reaction,
		Fall,
	 	SuperPunchPrepare,
		SuperPunch,
		Punch,
		StandUp,
		Slide,
		Push,
		PushWalk,
		PushIdle,
		PullIdle,
		PullCharacter,
		LowHoist,
		JumpLand,
		JumpFall,
		Jump,
		Hook,
		GroundIdle,
		Dead,
		ClimbStep,
		ClimbLook,
		ClimbIdle,
		ClimbDownStep,
		BigFallHit,
		BigFall,
		BePulled,
		ArmsIdleState,
		Hoist,
		MediumHoistJump,
		MediumHoist,
		Balance,
		Roll,
		IdleTransition,
		IdleNoActive,
		IdleTransitionBack,
		PixelCometIdle,
		CeilingClimbingIdle,
		CeilingClimbing,
		Attack,
		TeleportTransition,
		TeleportCharge,
		Teleport,
		TeleportFall,
		TeleportReady,
		TeleportImpact,
		TeleportLie,
		TeleportStandUp,
		TeleportRecover,	
		ClimbFail,	
		ClimbFailHook,	
		SwitchDirection,
		Shout,
		Flight,
		FlightLand,
		FlightUp,
		FlightDown,
		FlightPose,
		FlightBump,
		FlightCeilingBump,
		FlightTakeOff
	}
	
	/// <summary>
	/// Selects which Animation call PlayAnimation makes; the queued modes wait for other clips to
	/// complete.
	/// </summary>
	public enum TransitionMode
	{
		Play,
		PlayQueued,
		Fade,
		FadeQueued,
		PlayMix
	}

	
	// ====================================================================================================================
	// MEMBER VARIABLES ===================================================================================================
	protected float 				fadeTime;
	protected CharacterAnimationManager			cam;
	
	protected TransitionMode		transitionMode			= TransitionMode.Fade;
	protected PlayMode				playMode 				= PlayMode.StopAll;
	
	// ------------------------------
	public BaseState( CharacterAnimationManager cam )
	{
		this.cam	 = cam;
	}
	
	// ------------------------------
	public BaseState SwapState( StateName name, TransitionMode transitionMode = TransitionMode.Fade, float fadeTime = 0.1f, PlayMode playMode = PlayMode.StopAll )
	{
		BaseState	resultState	= cam.GetState( name );
		
		cam.CurrentStateName	= name;
		// Settings go on the target before its OnStart runs, because OnStart typically plays a
		// clip and PlayAnimation reads transitionMode, fadeTime and playMode at that moment.
		resultState.SetTransition( transitionMode, fadeTime, playMode );
		// The old state's OnEnd runs before the new state's OnStart.
		OnEnd();
		resultState.OnStart();
		return resultState;
	}
	
	// ------------------------------
	public void SetTransition( TransitionMode transitionMode, float fadeTime, PlayMode playMode )
	{
		this.transitionMode	= transitionMode;
		this.fadeTime		= fadeTime;
		this.playMode		= playMode;
	}

	// ------------------------------
	public string LastAnimPlayed 	{ get; set; }
	
	// ------------------------------
	public virtual void PlayAnimation( string name )
	{		
		// A carry skill, when present, may substitute a different clip name, and that name is the
		// one checked and played below.
		if( cam.GetPlayer().characterCarrySkill )
		{
			name	= cam.GetPlayer().characterCarrySkill.PlayAnimation( name, transitionMode, fadeTime, playMode );
		}

		// A missing clip stops all animation and returns early, leaving LastAnimPlayed unchanged.
		if( cam.GetCharacterAnimation()[name] == null )
		{
			cam.GetCharacterAnimation().Stop();
			Debug.LogWarning( string.Format( "Warning: Animation {0} for the {1} can not be found.", name, cam.GetPlayer().name ) );
			return;
		}

		if( cam.GetPlayer().BreathParticles )
		{
			cam.GetPlayer().BreathParticles.enableEmission	= false;
		}

		LastAnimPlayed						    = name;
		switch( transitionMode )
		{
		case TransitionMode.Fade	 :
			{
				cam.GetCharacterAnimation().CrossFade( name, fadeTime, playMode );
				break;
			}
		case TransitionMode.Play :
			{
				cam.GetCharacterAnimation().Play( name, playMode );
				break;
			}
		case TransitionMode.FadeQueued :
			{
				cam.GetCharacterAnimation().CrossFadeQueued( name, fadeTime, QueueMode.CompleteOthers, playMode );
				break;
			}
		case TransitionMode.PlayQueued :
			{
				cam.GetCharacterAnimation().PlayQueued( name, QueueMode.CompleteOthers, playMode );
				break;
			}
		case TransitionMode.PlayMix :
			{
				// PlayMix ignores the stored playMode and fadeTime and stops only clips on the
				// same layer.
				cam.GetCharacterAnimation().Play( name, PlayMode.StopSameLayer );
				break;
			}
		}
	}
	
	// ------------------------------
	public virtual void Enqueue( string name )
	{
		// Uses the Animation component's default play mode, not this state's playMode, and starts
		// after other clips complete.
		cam.GetCharacterAnimation().PlayQueued( name, QueueMode.CompleteOthers );
	}
	
	// ------------------------------
	public virtual BaseState Update()
	{
		return this;
	}
	
	// ------------------------------
	public virtual void LateUpdate()
	{
	}
	
	// ------------------------------
	public virtual void OnStart()
	{
	}
	
	// ------------------------------
	public virtual void OnEnd()
	{
	}
	
	// ------------------------------
	public void DisableBreathParticles()
	{
		ParticleSystem	breath = cam.GetPlayer().BreathParticles;
		if( breath && breath.enableEmission )
		{
			breath.enableEmission	= false;
		}
	}
}
