/*
 * Plays the push clip and applies the same transitions as the push idle state. Falling wins, push
 * walking comes next, and losing the push idle condition returns to Idle with all animations
 * stopped.
 */
using UnityEngine;

public class PushState : BaseState 
{

	private const string ANIMATION_STRING 	= "push";
	
	public PushState (CharacterAnimationManager cam) : base (cam)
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
		else if(condition.CheckPushWalk())
		{
            state = SwapState(StateName.PushWalk, TransitionMode.Fade, 0.1f,  PlayMode.StopSameLayer);
		}
		else if (!condition.CheckPushIdle())
		{
            // Reached only when push idle stops holding. While it holds, this state is kept, and
            // no branch here leads to PushIdle.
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
