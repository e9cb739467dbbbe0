/*
 * Shows or hides the jump tap hint depending on Show, then finishes right away.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Caltalor GUI")]
[Tooltip("Shows/Hides the jump tap hint")]
public class ShowJumpHint : FsmStateAction 
{
	public bool Show = true;

	public override void OnEnter() 
	{
		if(Show)
		{
			HUDManager.ShowJumpTapHint();
		}
		else
		{
			HUDManager.HideJumpTapHint();
		}
		
		Finish();
	}
}
