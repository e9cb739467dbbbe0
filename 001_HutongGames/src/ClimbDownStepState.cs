/*
 * Climbing-down state: the constructor sets both direction clips to loop on layer 16 at the
 * climb-down speed, and OnStart plays the left or right clip by facing. Update leaves the state on
 * a Jump event or on the first matching condition among fall, run, side climb idle and side climb
 * up. While the player stays in the climb-down state, nothing changes.
 */
using UnityEngine;

public class ClimbDownStepState : BaseState
{
	private const string ANIMATION_STRING = "climbDownStep";
    private const string ANIMATION_STRING_LEFT = "climbDownStepLeft";
    
	/// <summary>
	/// Instance field initializers run before the constructor body, so this 1.5 is the speed
	/// applied to both clips below.
	/// </summary>
	public float climbDownAnimationSpeedModifier = 1.5f;

    public ClimbDownStepState(CharacterAnimationManager cam) : base(cam) {
        // Each clip is configured only if the Animation component has it, so a missing clip is
        // skipped.
        if (cam.GetCharacterAnimation()[ANIMATION_STRING] != null)
        {
            cam.GetCharacterAnimation()[ANIMATION_STRING].layer = 16;
            cam.GetCharacterAnimation()[ANIMATION_STRING].speed = climbDownAnimationSpeedModifier;
            cam.GetCharacterAnimation()[ANIMATION_STRING].wrapMode = WrapMode.Loop;
        }
        if (cam.GetCharacterAnimation()[ANIMATION_STRING_LEFT] != null)
        {
            cam.GetCharacterAnimation()[ANIMATION_STRING_LEFT].layer = 16;
            cam.GetCharacterAnimation()[ANIMATION_STRING_LEFT].speed = climbDownAnimationSpeedModifier;
            cam.GetCharacterAnimation()[ANIMATION_STRING_LEFT].wrapMode = WrapMode.Loop;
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
                return newState;
        }

        ConditionCheck conditionCheck = cam.GetConditionCheck();

        if (conditionCheck.CheckFall()){
            nextState = SwapState(BaseState.StateName.Fall, BaseState.TransitionMode.Fade, 0.1f, PlayMode.StopSameLayer);
        }
        else if (conditionCheck.CheckRun()){
            nextState = SwapState(BaseState.StateName.Run, BaseState.TransitionMode.Fade, 0.15f, PlayMode.StopSameLayer);
        }
        else if (conditionCheck.CheckClimbIdle()){
			nextState = SwapState(BaseState.StateName.ClimbIdle, BaseState.TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        }
        else if (conditionCheck.CheckClimbStep()){
            nextState = SwapState(BaseState.StateName.ClimbStep, BaseState.TransitionMode.Fade, 0.1f, PlayMode.StopSameLayer);
        }
        else if (!conditionCheck.CheckClimbStepDown()){
			nextState = SwapState(BaseState.StateName.Idle, BaseState.TransitionMode.Fade, 0.12f, PlayMode.StopAll);
		}
			
        return nextState; 
    }

    public override void OnStart()
    {
        // The direction is chosen once at start; Update does not switch clips if the facing
        // changes.
        if (cam.GetConditionCheck ().IsCharacterLookingLeft ()) {
            PlayAnimation (ANIMATION_STRING_LEFT);
        } else {
            PlayAnimation (ANIMATION_STRING);
        }
    }

    public override void OnEnd()
    {
    }

	/// <summary>
	/// Only Jump is handled; other events give null, so Update goes on to the condition checks.
	/// </summary>
	private BaseState HandleEvent(CharacterAnimationManager.AnimEvent lastEvent)
	{
		BaseState result = null;
		
		switch(lastEvent)
		{
		case CharacterAnimationManager.AnimEvent.Jump:
            result = SwapState(BaseState.StateName.Jump, BaseState.TransitionMode.Fade, .1f, PlayMode.StopAll);
			break;
		}
		
		return result;
	}
}
