/*
 * Shows or hides the switch button visuals, fading over FadeTime seconds, default one second.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Caltalor GUI")]
[Tooltip("Shows/Hides the switch button visuals")]
public class ShowSwitchVisuals : FsmStateAction 
{
	public bool Show = true;
	public float FadeTime = 1f;

	public override void OnEnter() 
	{
		if(Show)
		{
			HUDManager.ShowSwitchVisuals(FadeTime);
		}
		else
		{
			HUDManager.HideSwitchVisuals(FadeTime);
		}
	}
}
