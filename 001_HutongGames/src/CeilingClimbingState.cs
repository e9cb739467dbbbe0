/*
 * Ceiling-moving state: it plays its clip at the speed taken from the player's ceiling climb
 * skill. Each Update handles Jump and JumpFall events first. It then checks, in order, for a fall,
 * a hook, a pull-up, stopping on the ceiling (to CeilingClimbingIdle) and leaving ceiling climbing
 * (to Idle).
 */
using UnityEngine;

public class CeilingClimbingState : BaseState
{
	private const string ANIMATION_STRING = "ceilingMove";

    public CeilingClimbingState(CharacterAnimationManager cam) : base(cam) {
    }

    public override BaseState Update()
    {
        BaseState nextState = this;

        CharacterAnimationManager.AnimEvent lastEvent = cam.GetLastEvent();

        // A returned event transition ends Update at once and skips every condition check.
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
        else if (conditionCheck.CheckCeilingClimbingIdle())
        {
            nextState = SwapState(BaseState.StateName.CeilingClimbingIdle, BaseState.TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        }
        else if (!conditionCheck.CheckCeilingClimbing())
        {
            nextState = SwapState(BaseState.StateName.Idle, BaseState.TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        }
        return nextState;
    }


    public override void OnStart()
	{
		// The speed is set before PlayAnimation so the clip starts at the skill's speed; without
		// the skill, the clip keeps its current speed.
		if(cam.GetPlayer().mCeilingClimbSkill)
			cam.GetCharacterAnimation()[ANIMATION_STRING].speed = cam.GetPlayer().mCeilingClimbSkill.AnimSpeed;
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
