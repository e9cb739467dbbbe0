/*
 * Sets the assigned TrinityOrb to the chosen state when entered, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Caltalor Level")]
[Tooltip("Switches to the next level")]
public class TriggerTrinityOrb : FsmStateAction 
{
	public TrinityOrb Orb;
	public TrinityOrb.States TriggerState;

	public override void OnEnter() 
	{
		Orb.State = TriggerState;
		Finish();
	}
}
