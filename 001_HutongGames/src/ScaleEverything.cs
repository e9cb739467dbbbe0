/*
 * Grows the target's local scale at a fixed rate per second for a set time. When the time runs out
 * it sends successEvent and finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Caltalor")]
[Tooltip("Scale Everything")]
public class ScaleEverything : FsmStateAction 
{
	[UIHint(UIHint.FsmVector3)]
	[Tooltip("scale x,y,z speed")]
	public FsmVector3 speed;
	
	[UIHint(UIHint.FsmFloat)]
	[Tooltip("scale time")]
	public FsmFloat time;
	
	[UIHint(UIHint.FsmGameObject)]
	[RequiredField]
	[Tooltip("GameObject")]
	public FsmGameObject gameObject;
	
	[Tooltip("Event triggered if time is over")]
	public FsmEvent successEvent;
	
	private float elapsedTime;
	
	public override void OnEnter() 
	{
		// A countdown, despite its name, starting at the configured time.
		elapsedTime = time.Value;
	}
	
	public override void OnUpdate() 
	{
		// Subtracted before the check, so a time of zero or less sends the event on the first
		// update without scaling.
		elapsedTime -= Time.deltaTime;
		if(elapsedTime > 0)
		{
			// With speed (1,1,0) and 0.1 s frames, x and y grow by 0.1 each update.
			gameObject.Value.transform.localScale += speed.Value * Time.deltaTime;
		}
		else
		{
			Fsm.Event(successEvent);
			elapsedTime = time.Value;
			Finish();
		}
	}
}
