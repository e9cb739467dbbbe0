/*
 * Walk state that only passes the animation manager to BaseState and overrides nothing.
 */
using UnityEngine;

public class WalkState : BaseState 
{
	public WalkState( CharacterAnimationManager cam ) : base( cam ) 
	{}
}
