/*
 * Plays the main teleport clip and waits for events: TeleportFall hands over to the fall clip in
 * Play mode, and TeleportStop fades to Idle; other events keep the state.
 */
using UnityEngine;

public class TeleportState : BaseState 
{
    private const string ANIMATION_STRING = "teleport";

	public TeleportState( CharacterAnimationManager cam ) : base( cam ) 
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
    /// Returns null unless the event is one of the two handled here, so Update returns this.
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

            case CharacterAnimationManager.AnimEvent.TeleportFall:
            {
                newState = SwapState( StateName.TeleportFall, TransitionMode.Play, 0.1f, PlayMode.StopAll );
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
