/*
 * Sets the HUD flag that decides whether the joystick is shown.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Caltalor GUI")]
[Tooltip("Shows/Hides the joystick")]
public class ShowJoystick : FsmStateAction 
{
	public bool Show = true;

	public override void OnEnter() 
	{
		HUDManager.ShouldShowJoystick = Show;
	}
}
