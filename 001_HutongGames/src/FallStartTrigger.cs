/*
 * Sends StartFalling to every object entering this trigger; objects without a receiver ignore it.
 */
using UnityEngine;

public class FallStartTrigger : MonoBehaviour {

	void OnTriggerEnter (Collider c)
	{
		c.gameObject.SendMessage("StartFalling", SendMessageOptions.DontRequireReceiver);
	}
	
	void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "FallStartTrigger.tif");
	}
}
