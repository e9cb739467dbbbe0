/*
 * Destroys mObjectToDestroy once, when its own collider enters this trigger, and saves the
 * done-flag at checkpoint commit so that a rollback restores it.
 */
using UnityEngine;

public class DestroyDestroyableTrigger : Trigger_OLD
{	
	public Transform mObjectToDestroy;
	
	bool executed = false;
	bool wasExecuted = false;
	
	void OnTriggerEnter (Collider c)
	{
		// Only the collider of mObjectToDestroy passes, so other objects never fire it, and
		// executed keeps it to a single run until a rollback clears the flag.
		if(!executed && c == mObjectToDestroy.collider)
		{
			executed = true;
			EnterExecute(c);
		}
	}
	
	public override void EnterExecute(Collider c)
	{
		Destroyable destroyableScript = c.GetComponent<Destroyable>();
		if(destroyableScript != null)
		{
			if(destroyableScript.collider == null)
			{
				destroyableScript.NormalDestruction();
			}
			else
			{
				destroyableScript.StartRigidBodyDestruction();
			}
		}
	}
	
	void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position,"DestroyDestroyableTrigger.tif");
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
