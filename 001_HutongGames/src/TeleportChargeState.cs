/*
 * Holds the teleport charge animation until the animation manager reports a teleport event, then
 * moves to Teleport or TeleportReady, or back to Idle if the teleport is stopped. On entry, a
 * character looking left is turned to face right and its movement is cleared. On exit, that turn
 * is undone only when the charge was cancelled, so a teleport that goes ahead keeps the new
 * facing.
 */
using UnityEngine;

public class TeleportChargeState : BaseState 
{
    private const string ANIMATION_STRING = "teleportCharge";

    /// <summary>
    /// True when OnStart turned the character; OnEnd checks it together with mvTeleportCancelled.
    /// </summary>
    private bool mvRotationModified;
    private bool mvTeleportCancelled;

	public TeleportChargeState( CharacterAnimationManager cam ) : base( cam ) 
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
                // Recorded before the swap so OnEnd can restore the original facing.
                mvTeleportCancelled = true;
                newState = SwapState( StateName.Idle, TransitionMode.Fade, 0.1f, PlayMode.StopAll );
                break;
            }
            case CharacterAnimationManager.AnimEvent.TeleportReady:
            {
                newState = SwapState( StateName.TeleportReady, TransitionMode.Fade, 0.1f, PlayMode.StopAll );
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
        mvRotationModified = false;
        mvTeleportCancelled = false;

        // Only an exact -1 triggers the turn. Speed and direction are zeroed so the player does
        // not drift during the charge.
        if ( cam.GetPlayer().GetLookingDirection() == -1 )
        {
            mvRotationModified = true;
            cam.GetPlayer().myTransform.rotation = Quaternion.AngleAxis( 90, new Vector3(0,1,0) );
            cam.GetPlayer().moveSkill.Reset();
            cam.GetPlayer().moveSkill.movementSpeed = 0.0f;
            cam.GetPlayer().moveSkill.movementDirection = Vector3.zero;
        }
    }

    public override void OnEnd()
    {
        if ( mvTeleportCancelled && mvRotationModified )
        {
            // -90 about Y is the same orientation as 270, the left-facing rotation.
            cam.GetPlayer().myTransform.rotation = Quaternion.AngleAxis( -90, new Vector3(0,1,0) );
        }
    }
}
