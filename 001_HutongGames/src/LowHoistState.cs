/*
 * Keeps the character in a low-hoist pose for as long as the low-hoist condition holds, then fades
 * to Idle. The constructor makes both facing clips hold their final frame, and OnStart chooses the
 * clip by facing direction.
 */
using UnityEngine;

public class LowHoistState : BaseState 
{
    private const string ANIMATION_STRING 	= "lowHoist";
    private const string ANIMATION_STRING_LEFT  = "lowHoistLeft";

    public LowHoistState(CharacterAnimationManager cam) : base(cam)
    {
        AnimationState lowHoistState = cam.GetCharacterAnimation()[ANIMATION_STRING];
        // A clip missing from the Animation component is skipped. ClampForever holds the last
        // frame, so the pose stays until Update swaps out.
        if(lowHoistState)
        {
            lowHoistState.wrapMode = WrapMode.ClampForever;
        }
        lowHoistState = cam.GetCharacterAnimation()[ANIMATION_STRING_LEFT];
        if(lowHoistState)
        {
            lowHoistState.wrapMode = WrapMode.ClampForever;
        }
    }
	
    public override BaseState Update ()
    {
        BaseState state = this;
        ConditionCheck condition =  cam.GetConditionCheck();
        if(!condition.CheckLowHoist())
        {
            // A 0.3 s fade to Idle once the low-hoist condition is gone.
            state = SwapState(StateName.Idle, TransitionMode.Fade, 0.3f,  PlayMode.StopSameLayer);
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

    public override void OnEnd()
    {
        
    }
}
