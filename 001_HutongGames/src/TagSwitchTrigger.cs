/*
 * Sets a tag on the first accepted entry: on targetObject if one is set, otherwise on the object
 * that entered. The changed object and its previous tag are remembered so a rollback can put the
 * tag back.
 */
using UnityEngine;

public class TagSwitchTrigger : AdvancedTrigger
{
    public Transform targetObject;
    public string targetTag = string.Empty;
    private bool executed;
    private GameObject modifiedObject;
    private bool wasExecuted;
    private string oldTag = string.Empty;

    private void OnTriggerEnter(Collider c)
    {
        if ((!executed && CheckTrigger(c)))
        {
            EnterExecute(c);
            // executed is restored from wasExecuted on rollback, so the switch can fire again
            // after returning to a checkpoint taken before it fired.
            executed = true;
        }
    }

    public override void EnterExecute(Collider c)
    {
        if (targetObject == null)
        {
            oldTag = c.gameObject.tag;
            c.gameObject.tag = targetTag;
            modifiedObject = c.gameObject;
        }
        else
        {
            oldTag = targetObject.gameObject.tag;
            targetObject.gameObject.tag = targetTag;
            modifiedObject = targetObject.gameObject;
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "TagSwitchTrigger.tif");
    }

    public override void Startup()
    {
        base.Startup();
    }

    public override void CPCommit()
    {
        base.CPCommit();
        wasExecuted = executed;
        // Clearing this makes a committed tag change permanent; rollback then only undoes a change
        // made after the last checkpoint.
        modifiedObject = null;
    }

    public override void CPRollBack()
    {
        base.CPRollBack();
        executed = wasExecuted;
        if (modifiedObject)
        {
            modifiedObject.tag = oldTag;
            modifiedObject = null;
        }
    }
}
