/*
 * Plays the teleport ready clip and waits for the animation manager: Teleport fades into the
 * teleport state and TeleportStop fades back to Idle, both over 0.1.
 */
using UnityEngine;

public class TeleportReadyState : BaseState 
{
   	private const string ANIMATION_STRING = "teleportReady";

	public TeleportReadyState( CharacterAnimationManager cam ) : base( cam ) 
	{}

    /// <summary>
    /// Only events are checked, so the state lasts until one of the two handled events arrives.
    /// </summary>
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
    /// Returns null when the event causes no exit, so Update keeps this state.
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
            case CharacterAnimationManager.AnimEvent.Teleport:
            {
                newState = SwapState( StateName.Teleport, TransitionMode.Fade, 0.1f, PlayMode.StopAll );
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
