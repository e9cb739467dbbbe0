/*
 * On the first accepted trigger entry, applies one set of rigidbody settings to every rigidbody
 * found among objectsToChange, either at once or after timeDelay seconds. The settings are
 * gravity, kinematic and freeze constraints, plus optionally a new tag and a disabled
 * CharacterPushSkill. Startup sizes the per-object arrays and builds the constraint mask. CPCommit
 * records the current settings and fills rigidBodies, and ApplyNewSettings only touches filled
 * entries, so a commit must happen before the trigger can change anything. CPRollBack cancels a
 * pending change, restores the executed flag and writes the saved settings back.
 */
using System.Collections;
using UnityEngine;

public class PhysicsTrigger : AdvancedTrigger
{
    public float timeDelay;
    public Transform[] objectsToChange;
    public bool gravity;
    public bool kinematic;
    public bool constrainXTranslation;
    public bool constrainYTranslation;
    public bool constrainZTranslation;
    public bool constrainXRotation;
    public bool constrainYRotation;
    public bool constrainZRotation;
    public bool canChangTag;
    public string changTagTo = "Untagged";
    public bool PushSkillOff;
    /// <summary>
    /// DecodeConstraints replaces this in Startup, so the FreezeAll default never reaches a
    /// rigidbody.
    /// </summary>
    private RigidbodyConstraints constraintsToAssign = RigidbodyConstraints.FreezeAll;
    private bool executed;
    private Rigidbody[] rigidBodies;
    private bool wasExecuted;
    private bool[] previousGravity;
    private bool[] previousKinematic;
    private RigidbodyConstraints[] previousConstraints;
    private string lastTag = string.Empty;
    private string[] previousTags;

    private void OnTriggerEnter(Collider c)
    {
        // executed is set before the call, so during a delay a second entry cannot start another
        // coroutine.
        if ((!executed && CheckTrigger(c)))
        {
            executed = true;
            EnterExecute(c);
        }
    }

    public override void EnterExecute(Collider c)
    {
        // With no delay, the settings change inside the same physics callback as the entry.
        if (timeDelay > 0)
        {
            StartCoroutine("TimedExecution");
        } else
        {
            ApplyNewSettings();
        }
    }

    private IEnumerator TimedExecution()
    {
        yield return new WaitForSeconds(timeDelay);
        ApplyNewSettings();
    }

    private void ApplyNewSettings()
    {
        for (var i = 0; i < rigidBodies.Length; i++)
        {
            // Null for objects without a rigidbody, and for every object until SaveSettings has
            // run.
            if (rigidBodies[i])
            {
                rigidBodies[i].useGravity = gravity;
                rigidBodies[i].isKinematic = kinematic;
                rigidBodies[i].constraints = constraintsToAssign;
                if (canChangTag)
                {
                    rigidBodies[i].gameObject.tag = changTagTo;
                }

                if (PushSkillOff)
                {
                    var scriptToRemove = rigidBodies[i].gameObject.GetComponent<CharacterPushSkill>();
                    if (scriptToRemove)
                    {
                        scriptToRemove.enabled = false;
                    }
                }
            }
        }
    }

    private void SaveSettings()
    {
        for (var i = 0; i < objectsToChange.Length; i++)
        {
            if (objectsToChange[i].rigidbody)
            {
                // rigidBodies is rebuilt on every commit, so a rigidbody added or removed since
                // the last commit is picked up here.
                rigidBodies[i] = objectsToChange[i].rigidbody;
                if (canChangTag)
                {
                    // Tags are saved only when canChangTag is set, and RestoreSettings reads them
                    // under the same condition, so the two stay in step.
                    previousTags[i] = rigidBodies[i].gameObject.tag;
                }
                previousGravity[i] = rigidBodies[i].useGravity;
                previousKinematic[i] = rigidBodies[i].isKinematic;
                previousConstraints[i] = rigidBodies[i].constraints;
            }
            else
            {
                rigidBodies[i] = null;
            }
        }
    }

    private void RestoreSettings()
    {
        for (var i = 0; i < objectsToChange.Length; i++)
        {
            // Uses the rigidbody list from the last commit, so each object gets back only the
            // settings recorded with it.
            if (rigidBodies[i])
            {
                rigidBodies[i].useGravity = previousGravity[i];
                rigidBodies[i].isKinematic = previousKinematic[i];
                rigidBodies[i].constraints = previousConstraints[i];
                if (canChangTag)
                {
                    rigidBodies[i].gameObject.tag = previousTags[i];
                }
                // With PushSkillOff set, rollback enables the object's CharacterPushSkill, undoing
                // the disable in ApplyNewSettings.
                if (PushSkillOff)
                {
                    var scriptToRemove = rigidBodies[i].gameObject.GetComponent<CharacterPushSkill>();
                    if (scriptToRemove)
                    {
                        scriptToRemove.enabled = true;
                    }
                }
            }
        }
    }

    private void DecodeConstraints()
    {
        constraintsToAssign = RigidbodyConstraints.None;
        if (constrainXTranslation)
        {
            constraintsToAssign |= RigidbodyConstraints.FreezePositionX;
        }
        if (constrainYTranslation)
        {
            constraintsToAssign |= RigidbodyConstraints.FreezePositionY;
        }
        if (constrainZTranslation)
        {
            constraintsToAssign |= RigidbodyConstraints.FreezePositionZ;
        }
        if (constrainXRotation)
        {
            constraintsToAssign |= RigidbodyConstraints.FreezeRotationX;
        }
        if (constrainYRotation)
        {
            constraintsToAssign |= RigidbodyConstraints.FreezeRotationY;
        }
        if (constrainZRotation)
        {
            constraintsToAssign |= RigidbodyConstraints.FreezeRotationZ;
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "PhysicsTrigger.tif");
    }

    public override void Startup()
    {
        var numberOfObjects = objectsToChange.Length;
        previousGravity = new bool[numberOfObjects];
        previousKinematic = new bool[numberOfObjects];
        previousConstraints = new RigidbodyConstraints[numberOfObjects];
        rigidBodies = new Rigidbody[numberOfObjects];
        previousTags = new string[numberOfObjects];
        DecodeConstraints();
        base.Startup();
    }

    public override void CPCommit()
    {
        base.CPCommit();
        wasExecuted = executed;
        SaveSettings();
    }

    public override void CPRollBack()
    {
        base.CPRollBack();
        // TimedExecution was started by name, so it can be stopped by name; otherwise a delayed
        // change could land after the restore.
        StopCoroutine("TimedExecution");
        executed = wasExecuted;
        RestoreSettings();
    }
}
