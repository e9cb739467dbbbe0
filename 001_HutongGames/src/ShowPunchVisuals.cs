/*
 * Shows or hides the punch button visuals, fading over FadeTime seconds, default one second.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Caltalor GUI")]
[Tooltip("Shows/Hides the punch button visuals")]
public class ShowPunchVisuals : FsmStateAction 
{
	public bool Show = true;
	public float FadeTime = 1f;

	public override void OnEnter() 
	{
		if(Show)
		{
			HUDManager.ShowPunchVisuals(FadeTime);
		}
		else
		{
			HUDManager.HidePunchVisuals(FadeTime);
		}
	}
}
