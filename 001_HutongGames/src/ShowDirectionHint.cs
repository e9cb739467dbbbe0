/*
 * Ends the action as soon as its state is entered; OnEnter makes no HUD call of its own.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Caltalor GUI")]
[Tooltip("Shows a hint to which direction the player should go")]
public class ShowDirectionHint : FsmStateAction 
{
	[Tooltip("Left side or right side")] public bool Left = false;
	[Tooltip("How many times it should blink")] public int Times = 7;
	[Tooltip("How long it should be visible")] public float TimeDuration = 0.35f;

	public override void OnEnter() 
	{
		Finish();
	}
}
