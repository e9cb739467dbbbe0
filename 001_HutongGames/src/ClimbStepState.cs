/*
 * Loops the climb-step clip while the character steps upward, and each frame chooses whether to
 * stay, fall, run, settle into climb idle or hoist. Jump and JumpFall events take precedence over
 * the condition checks. Those checks run in a fixed order, and the first one that passes wins.
 */
using UnityEngine;

public class ClimbStepState : BaseState
{

    private const string ANIMATION_STRING = "climbStep";
    /// <summary>
    /// Read once in the constructor. Field initialisers run before the constructor body, so 1.5 is
    /// applied, but changing the field afterwards does not alter the clip speed.
    /// </summary>
    public float climbAnimationSpeedModifier = 1.5f;
    
    public ClimbStepState(CharacterAnimationManager cam )
        : base(cam)
    {
        if (cam.GetCharacterAnimation()[ANIMATION_STRING] != null)
        {
            cam.GetCharacterAnimation()[ANIMATION_STRING].layer = 16;
            cam.GetCharacterAnimation()[ANIMATION_STRING].speed = climbAnimationSpeedModifier;
            // Looping keeps the step clip running for as long as the state lasts, since the exit
            // is decided by the conditions rather than by the clip ending.
            cam.GetCharacterAnimation()[ANIMATION_STRING].wrapMode = WrapMode.Loop;
        }
    }

    public override BaseState Update()
    {
        BaseState nextState = this;

        CharacterAnimationManager.AnimEvent lastEvent = cam.GetLastEvent();
        if (lastEvent != CharacterAnimationManager.AnimEvent.None)
        {
            BaseState newState = HandleEvent(lastEvent);
            if (newState != null)
            {
                return newState;
            }
        }

        // Both the climb-idle check and the final failed step check lead to ClimbIdle with the
        // same fade; the hook and hoist checks both lead to Hoist.
        ConditionCheck conditions = cam.GetConditionCheck();
        if (conditions.CheckFall())
        {
            nextState = SwapState(BaseState.StateName.Fall, BaseState.TransitionMode.Fade, 0.1f);
        }
        else if (conditions.CheckRun())
        {
            nextState = SwapState(BaseState.StateName.Run, BaseState.TransitionMode.Fade, 0.15f);
        }
        else if (conditions.CheckClimbIdle())
        {
            nextState = SwapState(BaseState.StateName.ClimbIdle, BaseState.TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        }
        else if (conditions.CheckHook())
        {
            nextState = SwapState(BaseState.StateName.Hoist, BaseState.TransitionMode.Fade, 0.1f);
        }
        else if (conditions.CheckHoistPullUp())
        {
            nextState = SwapState(BaseState.StateName.Hoist, BaseState.TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        }
        else if (!conditions.CheckClimbStep())
        {
            nextState = SwapState(BaseState.StateName.ClimbIdle, BaseState.TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        }

        return nextState;
    }

    public override void OnStart()
    {
        // Stops all clips first, so the step clip starts without blending from the previous state.
        cam.GetCharacterAnimation().Stop();
        PlayAnimation(ANIMATION_STRING);
    }
    
    public override void OnEnd()
    {
    }

    private BaseState HandleEvent(CharacterAnimationManager.AnimEvent lastEvent)
    {
        BaseState nextState = null;

        switch (lastEvent)
        {
            case CharacterAnimationManager.AnimEvent.Jump:
                nextState = SwapState(BaseState.StateName.Jump, BaseState.TransitionMode.Fade, 0.1f, PlayMode.StopAll);
                break;
            case CharacterAnimationManager.AnimEvent.JumpFall:
                nextState = SwapState(BaseState.StateName.JumpFall, BaseState.TransitionMode.Fade, 0.1f, PlayMode.StopAll);
                break;
        }

        return nextState;
    }

}
