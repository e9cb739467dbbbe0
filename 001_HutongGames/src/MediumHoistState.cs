/*
 * Plays a medium-hoist clip chosen by facing direction and returns to Idle once the medium-hoist
 * condition ends. The constructor tunes both clips once to speed 1.1 with a held last frame, so
 * the character stays in the end pose until Update swaps out.
 */
using UnityEngine;

public class MediumHoistState : BaseState 
{

    private const string ANIMATION_STRING 	= "mediumHoist";
    private const string ANIMATION_STRING_LEFT  = "mediumHoistLeft";

    public MediumHoistState(CharacterAnimationManager cam) : base(cam)
    {
        // Each clip is tuned only if the Animation component has it.
        if(cam.GetCharacterAnimation()[ANIMATION_STRING] != null)
        {
            AnimationState anim =  cam.GetCharacterAnimation()[ANIMATION_STRING];
            // At speed 1.1 a 1.1 s clip plays in 1 s.
            anim.speed = 1.1f;
            anim.wrapMode = WrapMode.ClampForever;
        }

        if(cam.GetCharacterAnimation()[ANIMATION_STRING_LEFT] != null)
        {
            AnimationState anim =  cam.GetCharacterAnimation()[ANIMATION_STRING_LEFT];
            anim.speed = 1.1f;
            anim.wrapMode = WrapMode.ClampForever;
        }
    }


    public override BaseState Update ()
    {
        BaseState state = this;
        ConditionCheck condition =  cam.GetConditionCheck();
        if (!condition.CheckMediumHoist())
        {
            state = SwapState(StateName.Idle, TransitionMode.Fade, 0.1f,  PlayMode.StopSameLayer);
        }
        return state;
    }

    public override void OnStart()
    {
        if (cam.GetConditionCheck().IsCharacterLookingLeft())
        {
            PlayAnimation(ANIMATION_STRING_LEFT);
        }
        else
        {
            PlayAnimation(ANIMATION_STRING);
        }

    }
}
