/*
 * Holds the character in the climbing idle clip with the climbing picks shown, until a Jump event
 * or touching the ground ends it. The picks are shown in OnStart and hidden again on both of those
 * exit paths.
 */
using UnityEngine;

public class ClimbFailHookState : BaseState
{	
	private const string ANIMATION_STRING = "idleClimb";
	
	public ClimbFailHookState(CharacterAnimationManager cam) : base(cam)
	{
	}

	public override BaseState Update()
	{
		BaseState nextState = this;
		
		CharacterAnimationManager.AnimEvent lastEvent = cam.GetLastEvent();
		if(lastEvent != CharacterAnimationManager.AnimEvent.None)
		{
			BaseState newState = HandleEvent(lastEvent);
			if(newState != null)
			{
				// Hide the picks before leaving; any event that HandleEvent maps to a state ends
				// this one.
				cam.GetPlayer().climbSkill.SetPicksVisibility(false);
				return newState;
			}
		}
		
		// Ground contact is tested only when no event produced a state, so a Jump on the same
		// frame wins over landing.
		if(cam.GetPlayer().IsGrounded())
		{
			cam.GetPlayer().climbSkill.SetPicksVisibility(false);
			nextState = SwapState(BaseState.StateName.Idle, BaseState.TransitionMode.Fade, 0.1f, PlayMode.StopAll);
		}
		
		return nextState;
	}

	private BaseState HandleEvent(CharacterAnimationManager.AnimEvent lastEvent)
	{
		BaseState nextState = null;
		switch (lastEvent)
		{
		   	case CharacterAnimationManager.AnimEvent.Jump:
				nextState = SwapState(BaseState.StateName.Jump, BaseState.TransitionMode.Play, 0, PlayMode.StopAll);
				break;
		}
        return nextState;
	}
	
	public override void OnStart()
	{
		cam.GetPlayer().climbSkill.SetPicksVisibility(true);
		PlayAnimation(ANIMATION_STRING);
	}
}
