/*
 * Sets the device screen sleep timeout: never sleep, or a given value.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Device)]
	public class SetScreenDimming : FsmStateAction
	{
		public FsmBool Never;
		public FsmInt ScreenDimmingTime;
		
		public override void OnEnter()
		{
			if(Never.Value)
			{
				Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
			}
			else
			{
				// The FSM integer is passed to Screen.sleepTimeout unchanged.
				Screen.sleepTimeout = ScreenDimmingTime.Value;
			}
		}
	}
}
