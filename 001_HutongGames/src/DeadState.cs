/*
 * Declares only a constructor, which passes the animation manager to BaseState.
 */
using UnityEngine;

public class DeadState : BaseState
{
	
	public DeadState(CharacterAnimationManager cam) : base(cam)
	{
		
	}

}
