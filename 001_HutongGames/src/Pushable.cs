/*
 * A block the Father can push. The mvBlocked and blockSide fields record whether the block is
 * stopped, and on which side, and isBlocked reports that per direction. Collisions with level
 * geometry set or clear the block, and collisions with a character can kill it. Spinning too fast
 * blocks the block for 4 seconds and resets the Father's push skill. The checkpoint overrides save
 * and restore constraints, the trigger flag and the blocked state.
 */
using UnityEngine;
using System;
using System.Collections;


/// <summary>
/// The required component makes the rigidbody present, and every method here relies on that.
/// </summary>
[RequireComponent (typeof(Rigidbody))]
public class Pushable : Entity {

	public bool		Blocked;
	public bool		BlockedLeft;
	public bool		BlockedRight;
	public bool     killWhenPushing;
	public bool     shakeCameraWhenKill;
	public float    shakeTime = 0.9f;
	public float    shakeWidth = 0.2f;
	public float    shakeFreq = 90.0f;
	public float    shakeDecay = 5.5f;
	public Transform ignoreCollider;
	
	/// <summary>
	/// This is compared with the squared angular velocity, so 0.2 corresponds to about 0.447 rad/s.
	/// </summary>
	public float sqrAngularVelocityLimit = 0.2f;
    // ******* Private *******

    private bool    isTrigger;
    private bool    killed;
    private bool    mvBlocked;
    private Collider mvBlockingCollider;
    private Vector4 cameraShakeOptions;

	//public
	public bool mCanBeHoisted 	= true;

    // For ContinuePoints
    private RigidbodyConstraints lastConstraints;
    private bool wasBlocked;

    Type characterControllerType = typeof(CharacterController);

    /// <summary>
    /// Called explicitly because this Awake replaces Entity's Awake.
    /// </summary>
    void Awake() {
        Startup();

        cameraShakeOptions = new Vector4(shakeWidth, shakeFreq, shakeDecay, shakeTime);
    }

    public void SetBlock(bool blocked) { mvBlocked = blocked; }

    /// <summary>
    /// Sets the block only after the given number of seconds has passed. The block then stays until
    /// Unblock, SetBlock, a spin timeout or a rollback clears it.
    /// </summary>
    public void BlockPushingFor(float seconds)
	{
		StartCoroutine_Auto( _blockPushingFor( seconds ) );
	}
	private IEnumerator _blockPushingFor( float seconds )
	{
		yield return new WaitForSeconds( seconds );
		mvBlocked = true;
	}

    /// <summary>
    /// Also resets blockSide to 0 and returns the body to dynamic, which undoes a block set by a
    /// collision.
    /// </summary>
    public void Unblock() { mvBlocked = false; blockSide = 0; rigidbody.isKinematic = false; }
    /// <summary>
    /// A dynamic body spinning faster than the limit counts as blocked in every direction.
    /// Otherwise the block applies only while mvBlocked is set and direction equals blockSide.
    /// </summary>
    public bool isBlocked(int direction)
	{
		if( !rigidbody.isKinematic )
		{
			if( rigidbody.angularVelocity.sqrMagnitude > sqrAngularVelocityLimit )
			{
				return true;
			}
		}
        return mvBlocked && (direction == blockSide);
	}

    public void SetBlock(bool blocked, Collider blockingCollider) { SetBlock(blocked); mvBlockingCollider = blockingCollider; }
    public bool GetBlockStatus() { return false; }

    private int blockSide;
    void OnCollisionEnter(Collision collision)
    {
        if(collision.collider.GetType() == characterControllerType)
        {
            // The kill applies only while this block's parent has a PlatformerController, and only
            // to a non-Father character. The killed flag makes it happen once until a rollback
            // clears it.
            if(killWhenPushing &&
               !killed &&
               transform.parent != null &&
               transform.parent.GetComponent<PlatformerController>() != null)
            {
                // Assumes the colliding CharacterController also carries a PlatformerController.
                PlatformerController pc = collision.collider.GetComponent<PlatformerController>();
                if(!pc.IsFather())
                {
                    pc.OnDeath(DeathReason.IceBlock);
                    killed = true;
                    rigidbody.constraints = RigidbodyConstraints.FreezeAll;
                    if(shakeCameraWhenKill)
                    {
                        CameraShake.GetInstance().StartShaking(cameraShakeOptions);
                    }
                }
            }

			// A falling block kills any character, the Father included. For example, a block at y
			// 5.5 over a character at y 3 passes the height test because 5.5 > 5, and the
			// character dies if the impact speed is above 2.
			if( transform.position.y > collision.transform.position.y + 2 )
			{
				if( collision.relativeVelocity.magnitude > 2.0f )
				{
					collision.collider.GetComponent<PlatformerController>().OnDeath(DeathReason.IceBlock);
				}
			}        
		}
		else if( !collision.collider.isTrigger && ( (1 << collision.gameObject.layer) & ((1 << LayerMask.NameToLayer( "Platforms" )) | ( 1 << LayerMask.NameToLayer( "Default" )) ) ) != 0 )
        {
			// This branch is reached for non-trigger colliders on the Platforms or Default layer.
			// The flag is set if any contact normal is mostly horizontal, meaning |x| > 0.7, which
			// marks a side hit.
			bool firstContactVertical = false;
			foreach( var contact in collision.contacts )
			{
				firstContactVertical |= ( contact.normal.x > 0.7f || contact.normal.x < -0.7f );
			}
			
			if( firstContactVertical && PlatformerController.GetFather().pushSkill.currentMode != CharacterPushSkill.PushMode.Push )
            {
				mvBlocked = true;
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = Vector3.zero;
				rigidbody.isKinematic = true;
				// Takes the sign of -normal.x. A normal of (-1,0,0) gives blockSide 1, and a
				// normal of (1,0,0) gives -1.
				blockSide = Mathf.FloorToInt( Mathf.Sign( Vector3.Dot(collision.contacts[0].normal, Vector3.left ) ) );
			}
			else if( Vector3.Dot(collision.contacts[0].normal, Vector3.up) > 0)
            {
				// Otherwise, a first contact whose normal points upward clears any block.
				Unblock();
			}
		}
    }

	/// <summary>
	/// The coroutine sets mvBlocked immediately, so later physics steps start no further coroutines
	/// until the 4 seconds are over.
	/// </summary>
	void FixedUpdate()
	{
		if( rigidbody.angularVelocity.sqrMagnitude > sqrAngularVelocityLimit )
		{
			if( !mvBlocked )
			{
				StartCoroutine_Auto( SetBlockedFor( 4.0f ) );
				PlatformerController.GetFather().pushSkill.Reset();
			}
		}
	}

	IEnumerator SetBlockedFor( float t )
	{
		mvBlocked = true;
		yield return new WaitForSeconds( t );
		// Clears the block even if other code set it during the wait.
		mvBlocked = false;
	}

	public void push( Vector3 _translation)
	{
		// Moves the transform directly, bypassing the physics step.
		transform.position += _translation;
	}

    /// <summary>
    /// Returns true (still blocked) when no blocking collider is stored. A stored collider that has
    /// become a trigger unblocks the block and returns false.
    /// </summary>
    private bool UpdateBlockingObject() {
        if(!mvBlockingCollider)
            return true;
        if(mvBlockingCollider.isTrigger) {
            mvBlocked = false;
            return false;
        }
        return true;
    }
    // -------- EndPoint Hit -------

    public void EndPointReached() {
        // The block faces the Father's looking direction, and isBlocked compares that value with
        // its direction argument.
        mvBlocked = true;
        blockSide = PlatformerController.GetFather().GetLookingDirection();
    }

    // -------- ContinuePoint Functions -------

    // Checkpoint Save
    public override void Startup() {
        // base.Startup has already run this class's CPCommit, so the resets below come after the
        // first snapshot. The tag and layer are forced on every Startup.
        base.Startup();

        mvBlocked = wasBlocked = false;
        if(collider)
            isTrigger = collider.isTrigger;
		
		gameObject.tag = "Pushable";
		gameObject.layer = LayerMask.NameToLayer("Entities");
    }

    public override void CPCommit() {
        base.CPCommit();

        if(collider)
            isTrigger = collider.isTrigger;

        lastConstraints = rigidbody.constraints;

        wasBlocked = mvBlocked;
    }

    public override void CPRollBack() {
        // Constraints
        rigidbody.constraints = lastConstraints;

        // The constraints saved here are set before the base restore, which writes Entity's own
        // copy from the same commit.
        base.CPRollBack();

        if(collider)
            collider.isTrigger = isTrigger;

        // Cleared so the block can kill again after a rollback.
        killed = false;

        mvBlocked = wasBlocked;
    }
}
