/*
 * Shows or hides the jump button visuals, fading over FadeTime seconds, default one second.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Caltalor GUI")]
[Tooltip("Shows/Hides the jump button visuals")]
public class ShowJumpVisuals : FsmStateAction 
{
	public bool Show = true;
	public float FadeTime = 1f;

	public override void OnEnter() 
	{
		if(Show)
		{
			HUDManager.ShowJumpVisuals(FadeTime);
		}
		else
		{
			HUDManager.HideJumpVisuals(FadeTime);
		}
	}
}
