/*
 * Keeps the character in the climbing idle pose and, each frame, picks the next climbing or ground
 * state. Jump and JumpFall events are handled first. After that the ConditionCheck tests run in a
 * fixed priority order, and only the first one that passes decides the swap.
 */
using UnityEngine;

public class ClimbIdleState : BaseState
{	
	private const string ANIMATION_STRING = "idleClimb";
	
	public ClimbIdleState(CharacterAnimationManager cam) : base(cam)
	{
		// The layer is set only if the clip exists, so a missing clip does not stop construction.
		if(cam.GetCharacterAnimation()[ANIMATION_STRING] != null)
		{
			cam.GetCharacterAnimation()[ANIMATION_STRING].layer = 15;
		}
	}

	public override BaseState Update()
	{
		BaseState nextState = this;
		
		CharacterAnimationManager.AnimEvent lastEvent = cam.GetLastEvent();
        if (lastEvent != CharacterAnimationManager.AnimEvent.None)
		{
			BaseState newState = HandleEvent (lastEvent);
			if(newState != null)
			{
                return newState;
			}
		}

		// The order is the priority: falling beats stepping up, stepping down, hooking, hoisting
		// and running. Reordering these changes which state wins when several conditions hold at
		// once.
		ConditionCheck conditions = cam.GetConditionCheck();
		if(conditions.CheckFall())
		{
			nextState = SwapState(BaseState.StateName.Fall, BaseState.TransitionMode.Fade, 0.1f);
		}
		else if (conditions.CheckClimbStep())
		{
			nextState = SwapState(BaseState.StateName.ClimbStep, BaseState.TransitionMode.Fade, 0.1f, PlayMode.StopAll);
		}
		else if (conditions.CheckClimbStepDown())
		{
			nextState = SwapState(BaseState.StateName.ClimbDownStep, BaseState.TransitionMode.Fade, 0.1f);
		}
		else if (conditions.CheckHook())
		{
			nextState = SwapState(BaseState.StateName.Hook, BaseState.TransitionMode.Fade, 0.1f);
		}
		else if (conditions.CheckHoistPullUp())
		{
            nextState = SwapState(BaseState.StateName.Hoist, BaseState.TransitionMode.Fade, 0.12f, PlayMode.StopAll);
		}
		else if (conditions.CheckRun())
		{
			nextState = SwapState(BaseState.StateName.Run, BaseState.TransitionMode.Fade, 0.15f);
		}
		else if (!conditions.CheckClimbIdle())
		{
			// Leaving climb idle for Idle also needs the climb skill to be absent or not climbing;
			// while it still reports climbing, the state stays. The null test runs first, so
			// IsClimbing is never called on a null skill.
			if(cam.GetPlayer().climbSkill == null || !cam.GetPlayer().climbSkill.IsClimbing())
			{
				nextState = SwapState(BaseState.StateName.Idle, BaseState.TransitionMode.Fade, 0.12f, PlayMode.StopAll);
			}
		}

		return nextState;
	}
	
	public override void OnStart()
	{
		// Stops every clip before playing, so nothing from the previous state mixes in.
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
