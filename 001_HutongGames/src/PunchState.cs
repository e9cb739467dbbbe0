/*
 * Plays a one-shot punch on layer 10 and returns to the arms-idle state once the clip's sped-up
 * length has elapsed. Each OnStart of the instance alternates between the two punch clips,
 * beginning with the left one. The exit is time-based, so OnStart must record the start time
 * before Update runs.
 */
using UnityEngine;


public class PunchState : BaseState
{
    private const string ANIMATION_STRING       = "rightPunch";
    private const string ANIMATION_STRING_LEFT  = "leftPunch";

    private float punchStartTime;
    private float punchAnimLength;
    private bool punchLeft = true;
    private float animSpeed = 1.5f;

    public PunchState(CharacterAnimationManager cam) : base(cam)
    {
        AnimationState animState = cam.GetCharacterAnimation()[ANIMATION_STRING];
        if(animState)
        {
            // At speed 1.5 a 0.6 s clip lasts 0.4 s. When both clips exist, the left one is
            // measured last, so its length is the one Update waits on.
            punchAnimLength = animState.length / animSpeed;
            animState.layer = 10;
            animState.speed = animSpeed;
            animState.wrapMode = WrapMode.Once;

        }
        animState = cam.GetCharacterAnimation()[ANIMATION_STRING_LEFT];
        if(animState)
        {
            punchAnimLength = animState.length / animSpeed;
            animState.layer = 10;
            animState.speed = animSpeed;
            animState.wrapMode = WrapMode.Once;
        }
    }

    public override BaseState Update ()
    {
        BaseState state = this;

        // Compares against the time stored in OnStart. A zero fade then switches straight to arms
        // idle.
        if(Time.time - punchStartTime >= punchAnimLength)
        {
            state = SwapState(StateName.ArmsIdleState, TransitionMode.Fade, 0.0f, PlayMode.StopSameLayer);
        }

        return state;
    }

    public override void OnStart()
    {
        // Recorded before the clip starts so the timer covers the whole clip.
        punchStartTime = Time.time;
        if(punchLeft)
        {
            PlayAnimation(ANIMATION_STRING_LEFT);
            punchLeft = false;
        }
        else
        {
            PlayAnimation(ANIMATION_STRING);
            punchLeft = true;
        }
    }

    public override void OnEnd()
    {
    }
}
