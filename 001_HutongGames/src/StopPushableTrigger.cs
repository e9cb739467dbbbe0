/*
 * Calls EndPointReached on any entering object that has a Pushable component; other objects are
 * ignored.
 */
using UnityEngine;

public class StopPushableTrigger : Trigger_OLD
{
	void OnTriggerEnter (Collider c)
	{
		Pushable pushableScript = c.GetComponent<Pushable>();
		if(pushableScript != null)
		{
			pushableScript.EndPointReached();
		}
	}
	
	void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "NoCrossBackLine.tif");
	}
}
