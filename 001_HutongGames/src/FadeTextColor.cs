/*
 * Fades a TextMesh colour from its colour at entry toward EndColor over Time, then sends
 * FinishEvent.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Text")]
[Tooltip("Fades the color of a text mesh")]
public class FadeTextColor : FsmStateAction 
{
	public Color EndColor;
	public float Time;
	public TextMesh Target;
	public FsmEvent FinishEvent;
	
	private float val;
	private Color startColor;
	
	public override void OnEnter() 
	{
		startColor = Target.color;
		val = 0;
	}
	
	public override void OnUpdate() 
	{
		// Clamped like a percentage, so with Time = 1 and 0.25 per frame the colour reaches
		// EndColor on the fourth update.
		val = Mathf.Clamp01(val + UnityEngine.Time.deltaTime/Time);
		Target.color = Color.Lerp(startColor, EndColor, val);
		if(val == 1)
			Fsm.Event(FinishEvent);
	}
}
