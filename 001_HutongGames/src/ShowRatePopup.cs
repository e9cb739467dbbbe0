/*
 * Asks MainFlow to show the rate popup with the chosen message index, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Caltalor GUI")]
[Tooltip("Shows rate popup")]
public class ShowRatePopup : FsmStateAction 
{
	public FsmInt RateMessageIndex;
	
	public override void OnEnter() 
	{
		MainFlow.ShowRatePopup(RateMessageIndex.Value);
		Finish();
	}
}
