/*
 * Plays the ground idle clip on entry. Update always returns this state, so it never swaps itself
 * out.
 */
using UnityEngine;

public class GroundIdleState : BaseState
{
	private const string ANIMATION_STRING = "groundIdle";
	
	public GroundIdleState(CharacterAnimationManager cam) : base(cam)
	{
		
	}

	
	public override BaseState Update()
	{
		BaseState nextState = this;
		
		return nextState;
		
	}
	
	public override void OnStart()
	{
        PlayAnimation(ANIMATION_STRING);
	}

}
