/*
 * Plays the fall impact clip once and, when its full length has passed since OnStart, fades into
 * TeleportLie; it reacts to no events.
 */
using UnityEngine;

public class TeleportImpactState : BaseState 
{
    private const string ANIMATION_STRING = "teleportFallImpact";

    private float mvLength;
    private float animationStartTime;

	public TeleportImpactState( CharacterAnimationManager cam ) : base( cam ) 
	{
        AnimationState animation = cam.GetCharacterAnimation()[ANIMATION_STRING];

        if ( animation )
        {
            // If the clip is missing, mvLength stays 0 and the state exits on its first Update.
            mvLength = animation.length;
        }
    }

    public override BaseState Update()
    {
        BaseState newState = this;

        if ( ( Time.time - animationStartTime ) >= mvLength )
        {
            newState = SwapState( StateName.TeleportLie, TransitionMode.Fade, 0.1f, PlayMode.StopAll );
        }

        return newState;
    }

    public override void OnStart()
    {
        animationStartTime = Time.time;
        PlayAnimation( ANIMATION_STRING );
    }
}
