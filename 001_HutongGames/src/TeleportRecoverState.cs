/*
 * Plays the teleport recover clip after the stand-up and leaves only when a TeleportStop event
 * arrives, then fades to Idle.
 */
using UnityEngine;

public class TeleportRecoverState : BaseState 
{
   	private const string ANIMATION_STRING = "teleportRecover";

	public TeleportRecoverState( CharacterAnimationManager cam ) : base( cam ) 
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

    private BaseState HandleEvent( CharacterAnimationManager.AnimEvent lastEvent )
    {
        BaseState newState = null;

        switch( lastEvent )
        {
            case CharacterAnimationManager.AnimEvent.TeleportStop:
            {
                // The 0.7 fade is much longer than the 0.1 used by the other teleport states, so
                // the blend back to Idle is slower.
                newState = SwapState( StateName.Idle, TransitionMode.Fade, 0.7f, PlayMode.StopAll );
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
