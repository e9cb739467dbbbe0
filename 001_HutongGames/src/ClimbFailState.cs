/*
 * Plays a one-shot climb-fail reaction limited to the punch transforms, choosing the left or right
 * clip by facing, and returns to ArmsIdleState when the clip time runs out or the run conditions
 * hold. The constructor configures both clips once. OnStart records the start time that Update
 * compares against. A Punch event overrides everything else.
 */
using UnityEngine;

public class ClimbFailState : BaseState
{	
	private const string ANIMATION_STRING = "fail";
	private const string ANIMATION_STRING_LEFT = "failLeft";
	/// <summary>
	/// Set in OnStart from Time.time; Update measures elapsed time from it.
	/// </summary>
	private float animStartTime;
    private float animLength;
	
	public ClimbFailState(CharacterAnimationManager cam) : base(cam)
	{
		// AddMixingTransform limits each clip to the listed transforms and, by default, their
		// children, so the rest of the body is left to other clips. Null entries are skipped. When
		// both clips exist, animLength ends up holding the left clip's length, because it is
		// assigned last.
		AnimationState AnimState = cam.GetCharacterAnimation()[ANIMATION_STRING];
        if (AnimState)
        {
            foreach (Transform punchTransform in cam.GetPlayer().platformerPlayerAnimation.punchTransforms)
            {
                if (punchTransform)
                    AnimState.AddMixingTransform(punchTransform);
            }
            AnimState.layer = 5;
            AnimState.wrapMode = WrapMode.Once;
            animLength = AnimState.length;
        }
        AnimState = cam.GetCharacterAnimation()[ANIMATION_STRING_LEFT];
        if (AnimState)
        {
            foreach (Transform punchTransform in cam.GetPlayer().platformerPlayerAnimation.punchTransforms)
            {
                if (punchTransform)
                    AnimState.AddMixingTransform(punchTransform);
            }
            AnimState.layer = 5;
            AnimState.wrapMode = WrapMode.Once;
            animLength = AnimState.length;
        }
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
				return newState;
			}
		}
		
		// Run conditions end the reaction early. Otherwise it lasts animLength seconds: a reaction
		// started at 10.0 with a 1.2 s clip swaps on the first frame at or after 11.2.
		ConditionCheck ch = new ConditionCheck(cam.GetPlayer());
        if (ch.CheckRun())
        {
            nextState = SwapState(BaseState.StateName.ArmsIdleState, BaseState.TransitionMode.Fade, 0, PlayMode.StopSameLayer);
        }
        else if (Time.time - animStartTime >= animLength)
        {
            nextState = SwapState(BaseState.StateName.ArmsIdleState, BaseState.TransitionMode.Fade, 0, PlayMode.StopSameLayer);
        }

        // Blend runs every frame, even on a frame that chooses a swap, and follows the current
        // facing, so turning mid-reaction shifts weight toward the other clip; -1 means looking
        // left.
        if (cam.GetPlayer().GetLookingDirection() == -1)
            cam.GetCharacterAnimation().Blend(ANIMATION_STRING_LEFT, 0.5f);
        else
            cam.GetCharacterAnimation().Blend(ANIMATION_STRING, 0.5f);
		
		return nextState;
	}
	
	public override void OnStart()
	{
		animStartTime = Time.time;
        if (cam.GetPlayer().GetLookingDirection() == -1)
            PlayAnimation(ANIMATION_STRING_LEFT);
        else
		    PlayAnimation(ANIMATION_STRING);
	}

	/// <summary>
	/// Only Punch is handled; any other event returns null, so Update carries on with its own
	/// checks.
	/// </summary>
	private BaseState HandleEvent(CharacterAnimationManager.AnimEvent lastEvent)
	{
		BaseState nextState = null;
		
		switch (lastEvent)
		{
		   	case CharacterAnimationManager.AnimEvent.Punch:
                nextState = SwapState(BaseState.StateName.Punch, BaseState.TransitionMode.Fade, 0.1f, PlayMode.StopSameLayer);
				break;
		}
		
        return nextState;
	}
}
