/*
 * Shows or hides the switch tap hint on the HUD depending on the Show flag.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Caltalor GUI")]
[Tooltip("Shows/Hides the switch tap hint")]
public class ShowSwitchHint : FsmStateAction 
{
	public bool Show = true;

	public override void OnEnter() 
	{
		if(Show)
		{
			HUDManager.ShowSwitchTapHint();
		}
		else
		{
			HUDManager.HideSwitchTapHint();
		}
	}
}
