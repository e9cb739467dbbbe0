/*
 * Triggers a flash on the assigned Thunderstorm when the state is entered.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	public class LightningAction : FsmStateAction 
	{
		public Thunderstorm lightning;

		public override void OnEnter() 
		{
			lightning.Flash(true);
		}
	}
}
