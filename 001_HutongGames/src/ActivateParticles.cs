/*
 * Turns a set of legacy particle emitters on, off or over when a collider that passes CheckTrigger
 * enters or leaves the trigger. Startup gathers the emitters, and the trigger callbacks route to
 * EnterExecute or ExitExecute by mode. SWITCH, ON and OFF act on entry and are capped by
 * maxExecutions. The two directional modes act on exit and ignore the cap. CPCommit and CPRollBack
 * save and restore each emitter's emit flag together with the execution count.
 */
using UnityEngine;

public class ActivateParticles : AdvancedTrigger
{
    public enum WorkMode
    {
        SWITCH,
        ON,
        OFF,
        LEFT2RIGHT,
        RIGHT2LEFT
    }
    public Transform[] particlesObjects;
    public int maxExecutions = 1;
    public WorkMode mode;
    /// <summary>
    /// Filled in Startup with one entry per particlesObjects entry, in the same order; every loop
    /// below needs Startup to have run first.
    /// </summary>
    private ParticleEmitter[] emitters;
    private int nExecutions;
    /// <summary>
    /// Records which side of the trigger's x position the last directional entry came from. A
    /// collider at exactly the same x counts as right.
    /// </summary>
    private bool enteredLeft;
    private int wasNExecuted;
    private bool[] wereEmitting;

    private void OnTriggerEnter(Collider c)
    {
        // The cap uses !=. With maxExecutions 1 a second entry is ignored, and with 0 nothing
        // fires. Directional modes skip the cap because they never increment nExecutions.
        if (nExecutions != maxExecutions || mode == WorkMode.LEFT2RIGHT || mode == WorkMode.RIGHT2LEFT)
        {
            if (CheckTrigger(c))
            {
                EnterExecute(c);
            }
        }
    }

    private void OnTriggerExit(Collider c)
    {
        if (mode == WorkMode.LEFT2RIGHT || mode == WorkMode.RIGHT2LEFT)
        {
            if (CheckTrigger(c))
            {
                ExitExecute(c);
            }
        }
    }

    public override void EnterExecute(Collider c)
    {
        switch (mode)
        {
            case WorkMode.SWITCH:
                SwitchEmitters();
                nExecutions++;
                break;
            case WorkMode.ON:
                ChangeEmitters(true);
                nExecutions++;
                break;
            case WorkMode.OFF:
                ChangeEmitters(false);
                nExecutions++;
                break;
            // Directional modes only record the entry side here; the change happens on exit.
            case WorkMode.LEFT2RIGHT:
            case WorkMode.RIGHT2LEFT:
                enteredLeft = (c.transform.position.x < transform.position.x);
                break;
        }
    }

    public override void ExitExecute(Collider c)
    {
        // Example for LEFT2RIGHT with the trigger at x 0: entering at x -1 and leaving at x 1
        // turns emission on. Entering at x 1 and leaving at x -1 turns it off. Leaving on the side
        // it came from changes nothing.
        if (mode == WorkMode.LEFT2RIGHT)
        {
            if ((enteredLeft && (c.transform.position.x > transform.position.x)))
            {
                ChangeEmitters(true);
                return;
            }
            if (((!enteredLeft && (c.transform.position.x < transform.position.x))))
            {
                ChangeEmitters(false);
                return;
            }
        }
        else if (mode == WorkMode.RIGHT2LEFT)
        {
            // Mirrors LEFT2RIGHT: crossing right to left turns emission on, and left to right
            // turns it off.
            if ((!enteredLeft && (c.transform.position.x < transform.position.x)))
            {
                ChangeEmitters(true);
                return;
            }
            if (((enteredLeft && (c.transform.position.x > transform.position.x))))
            {
                ChangeEmitters(false);
                return;
            }
        }
    }

    private void ChangeEmitters(bool newValue)
    {
        for (var i = 0; i < emitters.Length; i++)
        {
            emitters[i].emit = newValue;
        }
    }

    private void SwitchEmitters()
    {
        for (var i = 0; i < emitters.Length; i++)
        {
            emitters[i].emit = !emitters[i].emit;
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "ActivateParticles.tif");
    }

    public override void Startup()
    {
        emitters = new ParticleEmitter[particlesObjects.Length];
        wereEmitting = new bool[particlesObjects.Length];
        for (var i = 0; i < particlesObjects.Length; i++)
        {
            emitters[i] = particlesObjects[i].particleEmitter;
        }
        base.Startup();
    }

    public override void CPCommit()
    {
        base.CPCommit();
        // Snapshot taken at a checkpoint; CPRollBack writes it back, so a replay starts from the
        // same counter and emitter states.
        wasNExecuted = nExecutions;
        for (var i = 0; i < emitters.Length; i++)
        {
            wereEmitting[i] = emitters[i].emit;
        }
    }

    public override void CPRollBack()
    {
        base.CPRollBack();
        nExecutions = wasNExecuted;
        for (var i = 0; i < emitters.Length; i++)
        {
            emitters[i].emit = wereEmitting[i];
        }
    }
}
