/*
 * Holds the character lying down after a teleport impact until an event arrives: TeleportStandUp
 * starts the stand-up clip, and TeleportStop returns to Idle.
 */
using UnityEngine;

public class TeleportLieState : BaseState 
{
    private const string ANIMATION_STRING = "teleportLie";

    public TeleportLieState( CharacterAnimationManager cam ) : base( cam ) 
    {
        AnimationState animation = cam.GetCharacterAnimation()[ANIMATION_STRING];

        if ( animation )
        {
            // Speed 0.01 plays the lie clip at one hundredth of normal rate, so a 1 s clip would
            // take 100 s and stays near its first frames while waiting for the event.
            animation.speed = 0.01f;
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

        return newState;
    }

    /// <summary>
    /// Returns null for any other event, so Update keeps this state.
    /// </summary>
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
            case CharacterAnimationManager.AnimEvent.TeleportStandUp:
            {
                newState = SwapState( StateName.TeleportStandUp, TransitionMode.Play, 0.01f, PlayMode.StopAll );
                break;
            }
        }

        return newState;
    }

    public override void OnStart()
    {
        PlayAnimation( ANIMATION_STRING );
    }
}
