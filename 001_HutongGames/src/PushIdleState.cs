/*
 * Holds the push idle pose. Each tick it falls if falling applies, switches to push walking when
 * that condition holds, and goes back to Idle once push idle no longer applies.
 */
using UnityEngine;

public class PushIdleState : BaseState 
{
	private const string ANIMATION_STRING 	= "pushIdle";

	public PushIdleState (CharacterAnimationManager cam) : base (cam)
	{
	}

	public override BaseState Update ()
	{
        BaseState state = this;

        ConditionCheck condition =  cam.GetConditionCheck();
		// Falling is tested first, so it overrides both push checks.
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
