/*
 * Keeps every BaseState default: it plays no clip, and its Update never changes state.
 */
using UnityEngine;

public class StandUpState : BaseState 
{
	// ------------------------------
	public StandUpState( CharacterAnimationManager cam )
	: base( cam )
	{
	}	
}
