/*
 * Shows or hides the move tap hint on the HUD depending on Show.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Caltalor GUI")]
[Tooltip("Shows/Hides the move tap hint")]
public class ShowMoveHint : FsmStateAction 
{
	public bool Show = true;

	public override void OnEnter() 
	{
		if(Show)
		{
			HUDManager.ShowMoveTapHint();
		}
		else
		{
			HUDManager.HideMoveTapHint();
		}
	}
}
