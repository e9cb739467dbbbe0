/*
 * Plays the push walk clip. Each tick it checks falling first, moves to PushIdle when the push
 * idle condition holds, and returns to Idle once pushing while walking no longer applies.
 */
using UnityEngine;

public class PushWalkState : BaseState 
{
	private const string ANIMATION_STRING 	= "pushWalk";
	
	public PushWalkState (CharacterAnimationManager cam) : base (cam)
	{
	}
	
	public override BaseState Update ()
	{
        BaseState state = this;

        ConditionCheck condition =  cam.GetConditionCheck();
		if(condition.CheckFall())
		{
            state = SwapState(StateName.Fall, TransitionMode.Fade, 0.1f,  PlayMode.StopSameLayer);
        }
		else if (condition.CheckPushIdle())
		{
            // Tested before the walk check, so push idle wins when both conditions hold.
            state = SwapState(StateName.PushIdle, TransitionMode.Fade, 0.1f, PlayMode.StopAll);
        }
		else if (!condition.CheckPushWalk())
		{
            state = SwapState(StateName.Idle, TransitionMode.Fade, 0.2f, PlayMode.StopAll);
        }
		return state;
	}
	
	public override void OnStart()
	{
		PlayAnimation(ANIMATION_STRING);
	}
	
    public override void OnEnd()
    {

    }
}
