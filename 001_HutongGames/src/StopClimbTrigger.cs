/*
 * A FailSafeTrigger that, on entry, stops the character's climb and marks its climb path as
 * blocked, then clears the block on exit. It also draws an editor icon. The entering transform is
 * expected to carry a PlatformerController.
 */
using UnityEngine;

public class StopClimbTrigger : FailSafeTrigger {
	protected override void OnEnter( Transform tr )
	{
		var platformerController = tr.GetComponent<PlatformerController>();
		platformerController.climbSkill.Stop();
		platformerController.climbSkill.PathBlocked = true;
	}
	protected override void OnExit( Transform tr )
	{
		var platformerController = tr.GetComponent<PlatformerController>();
		platformerController.climbSkill.PathBlocked = false;
	}
	void OnDrawGizmos()
	{
		Gizmos.DrawIcon( transform.position, "StopClimb.tif" );
	}
}
