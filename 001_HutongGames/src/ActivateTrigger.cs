/*
 * Relays trigger events to a list of other objects, optionally after timeToTrigger seconds. Enter
 * and exit events start coroutines that wait, then either broadcast EnterExecute or ExitExecute by
 * SendMessage to every transform in triggers, or, when specificScript is set, call the method
 * directly on the component Startup looked up for each target. Stay events are forwarded at once.
 * Enter and exit counts are capped separately and saved and restored at checkpoints, and a
 * rollback also cancels relays still waiting.
 */
using System;
using System.Collections;
using UnityEngine;

public class ActivateTrigger : AdvancedTrigger
{
    public enum SelectableScripts
    {
        DestroyTrigger,
        PhysicsPropertiesChanger
    }
    public float timeToTrigger;
    public Transform[] triggers;
    public int maxExecutions = 1;
    public bool specificScript;
    public SelectableScripts script;
    /// <summary>
    /// Indexed by the integer value of SelectableScripts, so this order must match the enum:
    /// DestroyTrigger is 0 and PhysicsPropertiesChanger is 1.
    /// </summary>
    public Type[] SelectableScriptsTypes = new[]
                                               {
                                                   typeof (DestroyTrigger), typeof (PhysicsPropertiesChanger)
                                               };

    private int enterExecutions;
    private int exitExecutions;
    private Trigger_OLD[] triggerScripts;
    private int lastEnterExecutions;
    private int lastExitExecutions;

    private void OnTriggerEnter(Collider c)
    {
        // The counter rises as soon as the delayed coroutine starts, not when it delivers. A
        // maxExecutions of 0 blocks every entry, and a negative one is never matched, so entries
        // are then unlimited.
        if ((enterExecutions != maxExecutions && CheckTrigger(c)))
        {
            EnterExecute(c);
            enterExecutions++;
        }
    }

    private void OnTriggerExit(Collider c)
    {
        if ((exitExecutions != maxExecutions && CheckTrigger(c)))
        {
            ExitExecute(c);
            exitExecutions++;
        }
    }

    /// <summary>
    /// Stay events are neither counted nor delayed.
    /// </summary>
    private void OnTriggerStay(Collider c)
    {
        if (CheckTrigger(c))
        {
            StayExecute(c);
        }
    }

    public override void EnterExecute(Collider c)
    {
        StartCoroutine(TimedEnterExecution(c));
    }

    private IEnumerator TimedEnterExecution(Collider c)
    {
        if (timeToTrigger > 0)
        {
            yield return new WaitForSeconds(timeToTrigger);
        }
        if (!specificScript)
        {
            for (var i = 0; i < triggers.Length; i++)
            {
                // With DontRequireReceiver, targets that have no EnterExecute method are skipped
                // silently.
                triggers[i].SendMessage("EnterExecute", c, SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            for (var i = 0; i < triggerScripts.Length; i++)
            {
                triggerScripts[i].EnterExecute(c);
            }
        }
    }

    public override void ExitExecute(Collider c)
    {
        StartCoroutine(TimedExitExecution(c));
    }

    private IEnumerator TimedExitExecution(Collider c)
    {
        if (timeToTrigger > 0)
        {
            yield return new WaitForSeconds(timeToTrigger);
        }
        if (!specificScript)
        {
            for (var i = 0; i < triggers.Length; i++)
            {
                triggers[i].SendMessage("ExitExecute", c, SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            for (var i = 0; i < triggerScripts.Length; i++)
            {
                triggerScripts[i].ExitExecute(c);
            }
        }
    }

    public override void StayExecute(Collider c)
    {
        if (!specificScript)
        {
            for (var i = 0; i < triggers.Length; i++)
            {
                triggers[i].SendMessage("StayExecute", c, SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            for (var i = 0; i < triggerScripts.Length; i++)
            {
                triggerScripts[i].StayExecute(c);
            }
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "ActivateTrigger.tif");
    }

    public override void Startup()
    {
        base.Startup();
        if (specificScript)
        {
            triggerScripts = new Trigger_OLD[triggers.Length];
            for (var i = 0; i < triggers.Length; i++)
            {
                // The cast to Trigger_OLD means the selected component type must derive from it.
                triggerScripts[i] = (Trigger_OLD) triggers[i].GetComponent(SelectableScriptsTypes[(int) script]);
            }
        }
    }

    public override void CPCommit()
    {
        base.CPCommit();
        lastEnterExecutions = enterExecutions;
        lastExitExecutions = exitExecutions;
    }

    public override void CPRollBack()
    {
        base.CPRollBack();
        enterExecutions = lastEnterExecutions;
        exitExecutions = lastExitExecutions;
        // Cancels relays that are still waiting, so events from after the checkpoint are not
        // delivered once the rollback has happened.
        StopAllCoroutines();
    }
}
