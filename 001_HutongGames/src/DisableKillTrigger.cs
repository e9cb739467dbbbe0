/*
 * On the first trigger entry, sends DisableKill after timeToDisable seconds, either to the
 * entering object if it has KillOnContact or to every object in objectToDisable. The executed flag
 * is saved at commit and restored at rollback, which re-arms the trigger.
 */
using UnityEngine;
using System.Collections;

public class DisableKillTrigger : Trigger_OLD
{
	//Trigger Condition
	public float timeToDisable = 0;
	
	//Trigger Action
	public Transform[] objectToDisable;
	
	bool executed = false;
	bool wasExecuted = false;
	
	void OnTriggerEnter (Collider c)
	{
		if(!executed)
		{
			executed = true;
			EnterExecute(c);
		}
	}
	
	public override void EnterExecute (Collider c)
	{	
		KillOnContact killScript = c.gameObject.GetComponent<KillOnContact>();
		if(killScript != null)
		{
			// The entering object takes priority, and objectToDisable is used only when the
			// entering object has no KillOnContact.
			StartCoroutine(DelayedTrigger(c.transform));
		}		
		else if(objectToDisable.Length > 0)
		{	
			StartCoroutine(DelayedTrigger());
		}
	}
	
	IEnumerator DelayedTrigger (Transform t)
	{
		if(timeToDisable > 0)
		{
			yield return new WaitForSeconds(timeToDisable);
		}
		
		// DontRequireReceiver lets the message reach objects without a DisableKill method without
		// raising an error.
		t.SendMessage("DisableKill", SendMessageOptions.DontRequireReceiver);
	}
	
	IEnumerator DelayedTrigger ()
	{
		if(timeToDisable > 0)
		{
			yield return new WaitForSeconds(timeToDisable);
		}
		
		foreach(Transform t in objectToDisable)
		{
			t.SendMessage("DisableKill", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "DisableKillTrigger.tif");
	}
	
	//override of the CheckPointable methods
	public override void Startup()
	{
		base.Startup();
	}
	
	public override void CPCommit ()
	{
		base.CPCommit();
		wasExecuted = executed;
	}
	
	public override void CPRollBack ()
	{
		base.CPRollBack();
		executed = wasExecuted;
	}
}
