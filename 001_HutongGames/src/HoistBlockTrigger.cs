/*
 * A FailSafeTrigger that sets HoistSkill.PathBlocked when a character enters and clears it on
 * exit, logging each event through TestFlight.
 */
using UnityEngine;

public class HoistBlockTrigger : FailSafeTrigger {
	protected override void OnEnter( Transform tr )
	{
		var platformerController = tr.GetComponent<PlatformerController>();
		TriggerHoisting( platformerController, false );
		TestFlight.Log("HOIST BLOCK ENTER");
	}
	
	protected override void OnExit( Transform tr )
	{
		var platformerController = tr.GetComponent<PlatformerController>();
		TriggerHoisting( platformerController, true );
		TestFlight.Log("HOIST BLOCK EXIT");
	}
	/// <summary>
	/// Passing enable as false blocks the path. The HoistSkill is looked up on the character first,
	/// then on its parent. A missing controller or a missing skill is ignored.
	/// </summary>
	private void TriggerHoisting( PlatformerController other, bool enable )
	{
		if( !other )
			return;
		
		HoistSkill hoist = other.GetComponent<HoistSkill>();
		
		if( !hoist && other.transform.parent )
			hoist = other.transform.parent.GetComponent<HoistSkill>();
		
		if( hoist )
			hoist.PathBlocked = !enable;
	}
}
