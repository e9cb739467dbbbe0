/*
 * Plays the stand-up clip after lying down and moves to TeleportRecover once the clip's full
 * length has passed since OnStart; a TeleportStop event, checked first, can cut it short and go to
 * Idle.
 */
using UnityEngine;

public class TeleportStandUpState : BaseState 
{
    private const string ANIMATION_STRING = "teleportStandUp";

    private float mvLength;
    private float animationStartTime;

	public TeleportStandUpState( CharacterAnimationManager cam ) : base( cam ) 
	{
        AnimationState animation = cam.GetCharacterAnimation()[ANIMATION_STRING];

        if ( animation )
        {
            // Length is read once at construction; a missing clip leaves 0, so the timer exits on
            // the first Update.
            mvLength = animation.length;
        }
    }

    public override BaseState Update()
    {
        // Check for events first.
        BaseState newState = this;
        CharacterAnimationManager.AnimEvent lastEvent = cam.GetLastEvent();

        if ( lastEvent != CharacterAnimationManager.AnimEvent.None )
        {
            BaseState possibleNewState = HandleEvent( lastEvent );
            if ( possibleNewState != null )
            {
                return possibleNewState;
            }
        }

        // Checked after events, so a stop on the same frame wins over the timed exit.
        if ( ( Time.time - animationStartTime ) >= mvLength )
        {
            newState = SwapState( StateName.TeleportRecover, TransitionMode.Fade, 0.1f, PlayMode.StopAll );
        }	

        return newState;
    }

    public override void OnStart()
    {
        animationStartTime = Time.time;
        PlayAnimation( ANIMATION_STRING );
    }

    private BaseState HandleEvent( CharacterAnimationManager.AnimEvent lastEvent )
    {
        BaseState newState = null;

        switch( lastEvent )
        {
            case CharacterAnimationManager.AnimEvent.TeleportStop:
            {
                newState = SwapState( StateName.Idle, TransitionMode.Fade, 0.1f, PlayMode.StopAll );
                break;
            }
        }

        return newState;
    }
}
