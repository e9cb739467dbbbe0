/*
 * When the chosen object itself enters this trigger, freezes its rigidbody with constraintsToApply
 * after an optional delay of timeToStabilize seconds. No CheckTrigger filtering is done;
 * EnterExecute just compares the collider's transform with objectToStabilize. Checkpoints record
 * and restore the object's constraints. At commit, a warning is logged when the object or its
 * rigidbody is not set.
 */
using System.Collections;
using UnityEngine;

public class StabilizeTrigger : Trigger_OLD
{
    public float timeToStabilize;
    public Transform objectToStabilize;
    public RigidbodyConstraints constraintsToApply = RigidbodyConstraints.FreezeAll;
    private RigidbodyConstraints lastConstraints;

    private void Start()
    {
    }

    private void OnTriggerEnter(Collider c)
    {
        EnterExecute(c);
    }

    public override void EnterExecute(Collider c)
    {
        // Only a collider on the target's own transform matches; a collider on a child transform
        // does not.
        if (objectToStabilize == c.transform)
        {
            StartCoroutine(DelayedTrigger());
        }
    }

    private IEnumerator DelayedTrigger()
    {
        if (timeToStabilize > 0)
        {
            yield return new WaitForSeconds(timeToStabilize);
        }
        // Only constraints are changed; gravity and kinematic settings are left as they are.
        objectToStabilize.rigidbody.constraints = constraintsToApply;
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "StabilizeTrigger.tif");
    }

    public override void Startup()
    {
        base.Startup();
    }

    public override void CPCommit()
    {
        base.CPCommit();
        if (objectToStabilize)
        {
            if (objectToStabilize.rigidbody)
            {
                lastConstraints = objectToStabilize.rigidbody.constraints;
            }
            else
            {
                Debug.Log("Warning: [" + name + "] StabilizeTrigger is not connected to an object with rigidbody");
            }
        }
        else
        {
            Debug.Log("Warning: [" + name + "] StabilizeTrigger is not connected to an object");
        }
    }

    public override void CPRollBack()
    {
        base.CPRollBack();
        if (objectToStabilize && objectToStabilize.rigidbody)
        {
            // Restores the constraints recorded at the last commit, undoing a stabilization that
            // happened after it.
            objectToStabilize.rigidbody.constraints = lastConstraints;
        }
    }
}
