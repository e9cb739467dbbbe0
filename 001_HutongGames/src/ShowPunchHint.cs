/*
 * Shows or hides the punch tap hint on the HUD depending on the Show flag.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Caltalor GUI")]
[Tooltip("Shows/Hides the punch tap hint")]
public class ShowPunchHint : FsmStateAction 
{
	public bool Show = true;

	public override void OnEnter() 
	{
		if(Show)
		{
			HUDManager.ShowPunchTapHint();
		}
		else
		{
			HUDManager.HidePunchTapHint();
		}
	}
}
