/*
 * On each OnEnter from FailSafeTrigger, flashes LightningToTrigger NumberOfStrikes times, pausing
 * a random time between MinRepeatInterval and MaxRepeatInterval seconds after each flash.
 */
using UnityEngine;
using System.Collections;

public class LightningTrigger : FailSafeTrigger 
{
	/// <summary>
	/// The thunderestorm system to trigger.
	/// </summary>
	public Thunderstorm LightningToTrigger;

	public int NumberOfStrikes = 1;

	public float MinRepeatInterval = 1;
	public float MaxRepeatInterval = 5;

	protected override void OnEnter(Transform tr)
	{
		StartCoroutine_Auto(Repeat());
	}

	IEnumerator Repeat()
	{
		for (int i = 0; i < NumberOfStrikes; i++)
		{
			LightningToTrigger.Flash(true);
			yield return new WaitForSeconds(Random.Range(MinRepeatInterval, MaxRepeatInterval));
		}
	}
}
