/*
 * Forwards a blink count taken from an FSM variable to the HUD joystick when the state is entered.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Caltalor GUI")]
[Tooltip("Blinks the joystick")]
public class BlinkJoystick : FsmStateAction 
{
	public FsmInt Blinks;

	public override void OnEnter() 
	{
		HUDManager.BlinkJoystick(Blinks.Value);
	}
}
