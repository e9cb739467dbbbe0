/*
 * Arms-only idle state that runs alongside the body state. Each frame it keeps itself unless that
 * frame's event is Punch, which swaps to the Punch state with a 0.1 fade that stops only its own
 * layer.
 */
using UnityEngine;

public class ArmsIdleState : BaseState
{
public ArmsIdleState(CharacterAnimationManager cam) : base(cam) {
    }
    
    public override BaseState Update()
    {
        BaseState nextState = this;

        CharacterAnimationManager.AnimEvent lastEvent = cam.GetLastEvent();
        if (lastEvent != CharacterAnimationManager.AnimEvent.None)
        {
            BaseState newState = HandleEvent(lastEvent);

            if (newState != null)
                return newState;
        }
        
        return nextState; 
    }

    /// <summary>
    /// Any event other than Punch gives null, so Update keeps the current state.
    /// </summary>
    private BaseState HandleEvent(CharacterAnimationManager.AnimEvent lastEvent)
    {
        switch(lastEvent)
        {
        case CharacterAnimationManager.AnimEvent.Punch:
            return SwapState(BaseState.StateName.Punch, BaseState.TransitionMode.Fade, .1f, PlayMode.StopSameLayer);
        }

        return null;
    }
}
