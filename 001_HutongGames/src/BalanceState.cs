/*
 * Balance animation state: OnStart plays a looping clip, or a ping-pong clip when the character
 * faces left, and records the start time. Each Update first handles that frame's event. It then
 * checks conditions in a fixed priority (fall, slide, low hoist, hook, pull-up hoist, medium hoist
 * jump, side climb idle, run) and takes the first match. If none match and the player's
 * BalanceDuration has passed, it returns to Idle and clears the player's Balancing flag.
 */
using UnityEngine;

public class BalanceState : BaseState
{
	private const string ANIMATION_STRING = "balance";
    private const string ANIMATION_STRING_LEFT = "balanceLeft";

    /// <summary>
    /// Time.time at OnStart; the timeout in Update counts from here.
    /// </summary>
    private float startAnimationTime;

    public BalanceState(CharacterAnimationManager cam) : base(cam)
    {
		AnimationState blink = cam.GetCharacterAnimation() [ANIMATION_STRING];
		if (blink)
		{
            blink.wrapMode = WrapMode.Loop;
		}

        AnimationState blinkLeft = cam.GetCharacterAnimation()[ANIMATION_STRING_LEFT];
        if (blinkLeft)
        {
            blinkLeft.wrapMode = WrapMode.PingPong;
        }
    }

    public override BaseState Update()
    {
        BaseState nextState = this;

        CharacterAnimationManager.AnimEvent lastEvent = cam.GetLastEvent();

        // An event transition wins over every condition check below; events that produce no
        // transition fall through to those checks.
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
        else if (conditionCheck.CheckSlide())
        {
            nextState = SwapState(BaseState.StateName.Slide, BaseState.TransitionMode.Fade, 0.5f, PlayMode.StopAll);
        }
        else if (conditionCheck.CheckLowHoist())
        {
            nextState = SwapState(BaseState.StateName.LowHoist, BaseState.TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        }
        else if (conditionCheck.CheckHook())
        {
            nextState = SwapState(BaseState.StateName.Hook, BaseState.TransitionMode.Fade, 0.1f, PlayMode.StopSameLayer);
        }
        else if (conditionCheck.CheckHoistPullUp())
        {
            nextState = SwapState(BaseState.StateName.Hoist, BaseState.TransitionMode.Fade, 0.12f, PlayMode.StopAll);
        }
       else if (conditionCheck.CheckMediumHoistJump())
        {
            nextState = SwapState(BaseState.StateName.MediumHoistJump, BaseState.TransitionMode.Play, 0f, PlayMode.StopAll);
        }
        else if(conditionCheck.CheckClimbIdle())
        {
            nextState = SwapState(BaseState.StateName.ClimbIdle, BaseState.TransitionMode.Fade, 0.3f, PlayMode.StopAll);
		}
		else if(conditionCheck.CheckRun())
        {
			nextState = SwapState(BaseState.StateName.Run, BaseState.TransitionMode.Fade, 0.3f, PlayMode.StopAll);
        }
        else if (Time.time - this.startAnimationTime >= cam.GetPlayer().BalanceDuration)
        {
            nextState = SwapState(BaseState.StateName.Idle, BaseState.TransitionMode.Fade, 0.5f, PlayMode.StopSameLayer);
			// Balancing is cleared only on this timeout path; the other exits leave it as it was.
			cam.GetPlayer().Balancing = false;
        }

        return nextState;
    }
    
    public override void OnStart()
    {
        if (cam.GetConditionCheck().IsCharacterLookingLeft())
        {
            PlayAnimation(ANIMATION_STRING_LEFT);
        }
        else
        {
            PlayAnimation(ANIMATION_STRING);
        }

        startAnimationTime = Time.time;
    }
	
	private BaseState HandleEvent(CharacterAnimationManager.AnimEvent lastEvent)
	{
		BaseState result = null;

        switch(lastEvent)
        {
		case CharacterAnimationManager.AnimEvent.Jump:
            result = SwapState(BaseState.StateName.Jump, TransitionMode.Play, 0f, PlayMode.StopAll);
            break;
		case CharacterAnimationManager.AnimEvent.Reaction:
			if (ShouldPlayReaction())
            {
                result = SwapState(BaseState.StateName.Reaction, BaseState.TransitionMode.Fade, .1f, PlayMode.StopAll);
            }
            break;
        }

		return result;
	}

	/// <summary>
	/// A reaction is allowed only when the player is not jumping, not hoisting, and either has no
	/// climb skill or is not climbing.
	/// </summary>
	private bool ShouldPlayReaction(){
		PlatformerController player = cam.GetPlayer();
		if (!player.IsJumping () && !player.hoistSkill.IsActive())
        {
            if (!player.climbSkill || !player.climbSkill.IsClimbing())
            {
				// Reseeding with whole seconds means every call within the same second draws the
				// same value.
				Random.seed = (int) Time.time;
				int val=Random.Range(0, 100);
            	// Accepts 0-24 and 50-74, so 50 of the 100 possible values play the reaction; for
            	// example, 30 or 80 returns false.
            	if (val<25 || (val>=50&&val<75))
            	{
            	    return true;
            	}
            }
        }

        return false;
	}
}
