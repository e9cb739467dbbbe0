/*
 * Plays the teleport fall clip and waits for an animation event: TeleportRecover moves on to the
 * impact state with an almost instant 0.01 blend, and TeleportStop leaves for Idle with a short
 * fade.
 */
using UnityEngine;

public class TeleportFallState : BaseState 
{
    private const string ANIMATION_STRING = "teleportFall";

	public TeleportFallState( CharacterAnimationManager cam ) : base( cam ) 
	{}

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
            case CharacterAnimationManager.AnimEvent.TeleportRecover:
            {
                // Play rather than Fade, so the impact clip starts at once when recovery is
                // signalled.
                newState = SwapState( StateName.TeleportImpact, TransitionMode.Play, 0.01f, PlayMode.StopAll );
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
