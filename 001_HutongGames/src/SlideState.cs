/*
 * Slide state that keeps a left- or right-facing slide clip playing while the slide condition
 * holds. Update lets a Jump event take over, then checks fall, hook, hoist and climb-idle in that
 * order. It returns to Idle once sliding stops and otherwise refreshes the clip for the current
 * facing.
 */
using UnityEngine;

public class SlideState : BaseState 
{
	private const string	ANIMATION_STRING 	= "slide";
	private const string	ANIMATION_STRING_LEFT 	= "slideLeft";
	/// <summary>
	/// Records which clip was last started, so a clip restarts only when the facing changes.
	/// </summary>
	private bool			playingLeft			= false;

	// ------------------------------
	public SlideState( CharacterAnimationManager cam )
	: base( cam )
	{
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
		else if( conditionCheck.CheckHook() )
		{
			resultState					= SwapState( StateName.Hook, TransitionMode.Fade, 0.1f, PlayMode.StopSameLayer );
		} 
		else if( conditionCheck.CheckHoistPullUp() )
		{
			resultState					= SwapState( StateName.Hoist, TransitionMode.Fade, 0.12f, PlayMode.StopAll );
		} 
		else if( conditionCheck.CheckClimbIdle() )
		{
			resultState					= SwapState( StateName.ClimbIdle, TransitionMode.Fade, 0.3f, PlayMode.StopAll );
		}
		else if( !conditionCheck.CheckSlide() )
		{
			resultState					= SwapState( StateName.Idle, TransitionMode.Fade, 0.5f, PlayMode.StopSameLayer );
		}
		else
		{
			PlayCorrectAnimation( false );
		}
        return resultState;
	}
	
	public override void OnStart()
	{
		PlayCorrectAnimation( true );
	}
	
	public override void OnEnd()
	{
	}
	
	// ------------------------------
	private BaseState HandleEvent( CharacterAnimationManager.AnimEvent lastEvent )
	{
		// Only Jump is handled; any other event yields null and Update continues.
		BaseState resultState	= null;
		
		switch( lastEvent )
		{
		case CharacterAnimationManager.AnimEvent.Jump :
			{				
				resultState	= SwapState( StateName.Jump, TransitionMode.Play, 0.0f, PlayMode.StopAll );
				break;
			}
		}
		return resultState;
	}
	
	// ------------------------------
	private void PlayCorrectAnimation( bool isOnStart )
	{
		if( cam.GetConditionCheck().IsCharacterLookingLeft() )
		{
			// isOnStart forces a play on entry; afterwards a clip plays only on a facing change.
			// For example, entering while facing left starts slideLeft, and turning right later
			// starts slide once.
			if( isOnStart || !playingLeft )
			{
				playingLeft	= true;
				PlayAnimation( ANIMATION_STRING_LEFT );
			}
		}
		else
		{
			if( isOnStart || playingLeft )
			{
				playingLeft	= false;
				PlayAnimation( ANIMATION_STRING );
			}
		}
	}
}
