/*
 * Power-punch strike state that plays a clamped clip on layer 10 and fades to Idle once the clip's
 * length has elapsed since OnStart.
 */
using UnityEngine;

public class SuperPunchState : BaseState 
{
	private const string	ANIMATION_STRING 	 = "max_push";
	
	private float animationStartTime;
	
	float animationLength;
	
	// ------------------------------
	public SuperPunchState( CharacterAnimationManager cam )
	: base( cam )
	{
		if( cam.GetCharacterAnimation().animation[ANIMATION_STRING] != null )
		{			
			AnimationState punchAnimationState				= cam.GetCharacterAnimation().animation[ANIMATION_STRING];
			punchAnimationState.layer						= 10;
			punchAnimationState.wrapMode					= WrapMode.ClampForever;
			
			// Stays 0 when the clip is missing, so the first Update returns to Idle at once.
			animationLength									= punchAnimationState.length;
		}
	}
	
	// ------------------------------
	public override BaseState Update()
	{
		BaseState			resultState	= this;

		// For example, started at 3.0 s with a 1.2 s clip, Idle begins on the first frame at or
		// after 4.2 s.
		if( Time.time - animationStartTime >= animationLength )
		{				
			// Play idle animation.
			return SwapState( StateName.Idle, TransitionMode.Fade, 0.3f, PlayMode.StopAll );			
		}
        return resultState;
	}
	
	// ------------------------------
	public override void OnStart()
	{
		PlayAnimation( ANIMATION_STRING );	
		
		animationStartTime			= Time.time;
	}
}
