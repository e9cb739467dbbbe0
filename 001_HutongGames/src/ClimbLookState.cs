/*
 * Declares only a constructor, which passes the animation manager to BaseState.
 */
using UnityEngine;

public class ClimbLookState : BaseState
{
	
	public ClimbLookState(CharacterAnimationManager cam) : base(cam)
	{
		
	}

	
}
