/*
 * Idle state for hanging on a ceiling: it plays its clip on start, and each Update reacts first to
 * Jump or JumpFall events, then to player conditions in priority order. A fall leads to Fall, and
 * a hook or pull-up leads to Hoist. Starting to move on the ceiling leads to CeilingClimbing, and
 * leaving the ceiling idle player state returns to Idle.
 */
using UnityEngine;

public class CeilingClimbingIdleState : BaseState
{
	private const string ANIMATION_STRING = "ceilingIdle";

    public CeilingClimbingIdleState(CharacterAnimationManager cam) : base(cam) {
    }

    public override BaseState Update()
    {
        BaseState nextState = this;

        CharacterAnimationManager.AnimEvent lastEvent = cam.GetLastEvent();

        // Events override the condition checks; only Jump and JumpFall produce a transition here.
        if (lastEvent != CharacterAnimationManager.AnimEvent.None)
        {
            BaseState newState = HandleEvent(lastEvent);

            if (newState != null)
                return newState;
        }

        ConditionCheck conditionCheck = cam.GetConditionCheck();

        if (conditionCheck.CheckFall())
        {
            nextState = SwapState(BaseState.StateName.Fall, BaseState.TransitionMode.Fade, 0.1f, PlayMode.StopSameLayer);
        }
        else if (conditionCheck.CheckHook())
        {
            nextState = SwapState(BaseState.StateName.Hoist, BaseState.TransitionMode.Fade, 0.1f, PlayMode.StopSameLayer);
        }
        else if (conditionCheck.CheckHoistPullUp())
        {
            nextState = SwapState(BaseState.StateName.Hoist, BaseState.TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        }
        else if (conditionCheck.CheckCeilingClimbing())
        {
            nextState = SwapState(BaseState.StateName.CeilingClimbing, BaseState.TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        }
        else if (!conditionCheck.CheckCeilingClimbingIdle())
        {
            nextState = SwapState(BaseState.StateName.Idle, BaseState.TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        }

        return nextState;
    }


    public override void OnStart()
	{
		PlayAnimation(ANIMATION_STRING);
	}

	private BaseState HandleEvent(CharacterAnimationManager.AnimEvent lastEvent)
	{
		BaseState result = null;
		
		switch(lastEvent)
		{
		case CharacterAnimationManager.AnimEvent.Jump:
            result = SwapState(BaseState.StateName.Jump, BaseState.TransitionMode.Fade, .1f, PlayMode.StopAll);
			break;
        case CharacterAnimationManager.AnimEvent.JumpFall:
            result = SwapState(BaseState.StateName.JumpFall, BaseState.TransitionMode.Fade, .1f, PlayMode.StopAll);
            break;
		}
		
		return result;
	}
}
