/*
 * Moves a rigidbody from origin toward target once triggered, either stopping there or, with loop,
 * bouncing between the two ends. Start places the object at origin and builds the velocity vector.
 * Startup disables the component, so FixedUpdate does nothing until EnterExecute enables it and
 * sets the velocity. FixedUpdate compares the squared distance to the current target with a
 * squared threshold to decide when to turn around or stop. Checkpoints save position, targets and
 * enabled state, and a rollback restores them a frame later through a coroutine.
 */
using System.Collections;
using UnityEngine;

public class MoveTrigger : AdvancedTrigger
{
    public GameObject origin;
    public GameObject target;
    public bool loop;
    public float speed = 1f;
    public float minDistanceToTarget = 0.01f;
    public bool timed;
    private Vector3 direction;
    private Vector3 currentTarget;
    private Vector3 nextTarget;
    private float lastDistance;
    private bool finished;
    public GameObject connectedParticlesObject;
    public AudioClip soundToPlay;
    private bool lastFinished;
    private bool lastEnabled;
    private Vector3 lastPosition;
    private Vector3 lastTarget;
    private Vector3 lastNextTarget;
    private bool wasEnabled;
    private float minDistanceToTarget2 = 0.0001f;

    private void Start()
    {
        transform.position = lastPosition = origin.transform.position;
        currentTarget = lastTarget = target.transform.position;
        nextTarget = lastNextTarget = origin.transform.position;
        // The velocity is the whole origin-to-target offset times speed, so an unobstructed trip
        // takes about 1/speed seconds whatever the distance. An offset of 4 along x with speed 0.5
        // gives a velocity of 2 and a two-second trip.
        direction = target.transform.position - origin.transform.position;
        var scale = new Vector3(speed, speed, speed);
        direction.Scale(scale);
        // Squared so it can be compared with sqrMagnitude without a square root: 0.01 becomes
        // 0.0001.
        minDistanceToTarget2 = minDistanceToTarget*minDistanceToTarget;
    }

    private void FixedUpdate()
    {
        var currentDistance = (currentTarget - transform.position).sqrMagnitude;
        if (loop)
        {
            print((currentDistance + " < " + minDistanceToTarget2));
            // On arrival the direction flips and the two ends swap. The distance is then
            // recomputed, so the checks below see the far end and keep moving.
            if (currentDistance < minDistanceToTarget2)
            {
                direction *= -1;
                var aux = currentTarget;
                currentTarget = nextTarget;
                nextTarget = aux;
                currentDistance = (currentTarget - transform.position).sqrMagnitude;
            }
        }
        if (currentDistance > minDistanceToTarget2)
        {
            // An unchanged distance between two physics steps means the body made no progress, so
            // the sound is stopped.
            if (currentDistance == lastDistance && soundToPlay != null)
            {
                audio.Stop();
            }
            lastDistance = currentDistance;
            // Kinematic bodies are left without a velocity here.
            if (!rigidbody.isKinematic)
            {
                rigidbody.velocity = direction;
            }
        }
        else
        {
            finished = true;
            rigidbody.velocity = Vector3.zero;
        }
        if (finished)
        {
            // A looping mover stays enabled, while a one-way mover switches itself off once it
            // arrives.
            enabled = loop;
            if (soundToPlay != null)
            {
                audio.Stop();
            }
        }
    }

    private void OnTriggerEnter(Collider c)
    {
        if (CheckTrigger(c))
        {
            EnterExecute(c);
        }
    }

    public override void EnterExecute(Collider c)
    {
        if (soundToPlay != null)
        {
            audio.Play(soundToPlay);
        }
        rigidbody.velocity = direction;
        // Reset so the first FixedUpdate does not match it and stop the sound that was just
        // started.
        lastDistance = 0.0f;
        enabled = true;
    }

    public void TimedStart()
    {
        EnterExecute(null);
    }

    public override void Startup()
    {
        enabled = false;
        base.Startup();
    }

    public override void CPCommit()
    {
        base.CPCommit();
        lastFinished = finished;
        lastEnabled = enabled;
        lastPosition = transform.position;
        lastTarget = currentTarget;
        lastNextTarget = nextTarget;
        wasEnabled = enabled;
    }

    public override void CPRollBack()
    {
        base.CPRollBack();
        if (soundToPlay != null)
        {
            audio.Stop();
        }
        StartCoroutine("TimedRollback");
    }

    private IEnumerator TimedRollback()
    {
        bool initialState = false;
        if (connectedParticlesObject != null)
        {
            initialState = connectedParticlesObject.particleEmitter.emit;
            connectedParticlesObject.particleEmitter.emit = false;
        }
        // Emission is held off while the body is moved back and is restored only after the
        // one-frame kinematic hold.
        yield return null;
        finished = lastFinished;
        enabled = lastEnabled;
        transform.position = lastPosition;
        currentTarget = lastTarget;
        nextTarget = lastNextTarget;
        // Rebuilt from the restored ends times speed, so it points toward the restored target.
        direction = currentTarget - nextTarget;
        var scale = new Vector3(speed, speed, speed);
        direction.Scale(scale);
        enabled = wasEnabled;
        rigidbody.velocity = Vector3.zero;
        // Holding the body kinematic for one frame keeps physics from acting on it right after the
        // teleport. It returns to its prior setting afterwards.
        bool wasKinematic = rigidbody.isKinematic;
        rigidbody.isKinematic = true;
        yield return null;
        rigidbody.isKinematic = wasKinematic;
        if (connectedParticlesObject != null)
        {
            connectedParticlesObject.particleEmitter.emit = initialState;
        }
    }
}
