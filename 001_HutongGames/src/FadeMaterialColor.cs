/*
 * Fades a named colour property on the target's renderer material toward EndColor over Time, then
 * sends FinishEvent.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory(ActionCategory.Material)]
[Tooltip("Fades a color property of a material")]
public class FadeMaterialColor : FsmStateAction 
{
	public string PropertyName = "_Color";
	public Color EndColor;
	public float Time;
	public GameObject Target;
	public FsmEvent FinishEvent;
	
	private Material material;
	private float val;
	private Color startColor;
	
	public override void OnEnter() 
	{
		material = Target.renderer.material;
		startColor = material.GetColor(PropertyName);
		val = 0;
	}
	
	public override void OnUpdate() 
	{
		// Progress grows by the frame time's share of Time and is clamped to 0..1. With Time = 2
		// and 0.5 per frame it goes 0.25, 0.5, 0.75, 1.
		val = Mathf.Clamp01(val + UnityEngine.Time.deltaTime/Time);
		material.SetColor(PropertyName, Color.Lerp(startColor, EndColor, val));
		// Val stays clamped at 1, so the event is sent on every update from then on while the
		// state stays active.
		if(val == 1)
			Fsm.Event(FinishEvent);
	}
}
