/*
 * Clears the values stored by OneGamePrefab when entered, then finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class DeleteStats : FsmStateAction {
	
	public override void OnEnter() 
	{
		
		OneGamePrefab.Clear();
		
		Finish();
		
	}
}
