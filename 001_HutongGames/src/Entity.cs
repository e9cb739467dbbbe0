/*
 * Base class for scene objects that restore to a checkpoint. Startup snapshots the transform and,
 * when present, the rigidbody state. It then registers the entity with the LevelManager once one
 * exists. CPRollBack restores that snapshot, and re-creates the Rigidbody if one existed at commit
 * time but is gone now. Subclasses override CPCommit and CPRollBack, call the base versions, and
 * may replace Notify.
 */
using UnityEngine;
using System.Collections;

public class Entity : MonoBehaviour {

    protected Transform      notifyMe;
    protected Vector3        position;
    protected Quaternion     rotation;
    protected bool           freezeRotation;
    protected bool           hasRigidBody;
    protected bool           isKinematic;
    protected bool           useGravity;
    protected float          angularDrag;
    protected float          drag;
    protected float          mass;
    protected Vector3        speed;
    protected Vector3        angularVelocity;
    protected RigidbodyConstraints constraints;

    protected RigidbodyInterpolation interpolation;

    protected Vector3        inertiaTensor;
    protected Quaternion     inertiaTensorRotation;

    /// <summary>
    /// A subclass that declares its own Awake replaces this one and must call Startup itself.
    /// </summary>
    void Awake() {
        Startup();
    }

	/// <summary>
	/// Polls once per frame until a LevelManager instance exists, so entities that wake before the
	/// manager still get registered.
	/// </summary>
	private IEnumerator SaveOnGI()
	{
		while(!LevelManager.GetInstance())
			yield return null;
		
		LevelManager.GetInstance().RegisterEntity( this );
	}

    /// <summary>
    /// The commit runs first, so a snapshot already exists by the time the entity is registered.
    /// </summary>
    public virtual void Startup() {
        CPCommit();
		StartCoroutine( SaveOnGI() );
    }

    public virtual void CPCommit() {
        position = transform.position;
        rotation = transform.rotation;
    
        if(rigidbody != null) {
            hasRigidBody = true;
            ReadRigidBody(rigidbody);
        } else {
            hasRigidBody = false;
        }
    }

    public virtual void CPRollBack() {
        transform.position = position;
        transform.rotation = rotation;
        if(hasRigidBody) {
            // A Rigidbody removed since the commit is re-created, and the saved values are then
            // applied to it.
            if(!rigidbody)
                gameObject.AddComponent(typeof(Rigidbody));
            RollBackRigidBody();
        }
    }

    protected void ReadRigidBody(Rigidbody rb) {
        speed         = rigidbody.velocity;
        useGravity    = rigidbody.useGravity;
        mass          = rigidbody.mass;
        drag          = rigidbody.drag;
        angularDrag   = rigidbody.angularDrag;
        isKinematic   = rigidbody.isKinematic;
        interpolation = rigidbody.interpolation;
        freezeRotation= rigidbody.freezeRotation;
        constraints   = rigidbody.constraints;
        angularVelocity = rigidbody.angularVelocity;

        inertiaTensor = rigidbody.inertiaTensor;
        inertiaTensorRotation = rigidbody.inertiaTensorRotation;
    }

    protected void RollBackRigidBody() {
        rigidbody.useGravity = useGravity;
        rigidbody.mass = mass;
        rigidbody.drag = drag;
        rigidbody.angularDrag = angularDrag;
        rigidbody.isKinematic = isKinematic;
        rigidbody.interpolation = interpolation;
        rigidbody.freezeRotation = freezeRotation;
        rigidbody.constraints = constraints;

        // isKinematic has already been restored at this point, so this test uses the committed
        // value. Kinematic bodies keep their current velocities and inertia.
        if(!rigidbody.isKinematic) {
            rigidbody.velocity = speed;

            rigidbody.angularVelocity = angularVelocity;
            rigidbody.inertiaTensor = inertiaTensor;
            rigidbody.inertiaTensorRotation = inertiaTensorRotation;
        }
    }

    // -------
	public virtual void AddNotified(Transform notify) { notifyMe = notify; }
    /// <summary>
    /// Sends to the one listener set by AddNotified. Nothing happens without a listener, and
    /// DontRequireReceiver suppresses the error when no handler exists.
    /// </summary>
    public virtual void Notify() {
        if(notifyMe)
            notifyMe.SendMessage("EntityNotification", transform, SendMessageOptions.DontRequireReceiver);
    }
}
