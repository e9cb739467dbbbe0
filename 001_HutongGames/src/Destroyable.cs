using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CoDe;

/**
 * Script to self deactivate or disable objects (ie: it's collision), animate some particles, play a sound and destroy the object.
 */
public class Destroyable : Entity 
{
    /**
     * The delegate to advertises when the object is destroyed.
     */
    public event Action<Destroyable> OnDestroy;

    public float shakeTime = 0.9f;
    public float shakeWidth = 0.2f;
    public float shakeFreq = 90.0f;
    public float shakeDecay = 5.5f;

    /// <summary>
    /// Each punch subtracts its damage from life, and at zero or below the object is destroyed.
    /// </summary>
    public int life = 30;
    public bool shouldShakeCamera = false;
    public Transform particles;
    public AudioClip destroySound;
    public Vector3 particlesEulerAngles = Vector3.zero;
    public Vector3 particlesPosition = Vector3.zero;
    public List<Particles> destructionParticles = new List<Particles>();
    public int forceAfterHit = 0;   // the hit that forces the add force (ie: breakpoint)

    public Vector3 addedForce = Vector3.zero;
    public bool addedForceShakesCamera = false;
    public bool addedForceNeedsPowerUp = true;
    public Transform killzoneToActivate;
    public float timeToDisappear = 0;
    public Transform disappearParticles;
    public float disappearParticlesTimeout = 0.6f;
    public bool onlySuperPunch = false;
    public bool cameraShouldFollowOnSuperPunch = false;
    public float secondsToFollow = 5.0f;

    public GameObject DisableGameObject;
    public float DisableTimeout = 1.0f;

    private int currentHit = 0;
    private Vector4 cameraShakeOptions;
    private KillOnContact killzone;

    private ArrayList characters = new ArrayList();

    private int lastHit = 0;
    
    private bool rendererState = true;
    private bool triggerState = true;
    private bool wasKillEnabled;
    
    private int previousLife = 30;
    private Vector3 previousPosition = new Vector3();
    private Quaternion previousRotation = new Quaternion();
    private RigidbodyConstraints rc;
    private bool rigidBodyKinematic;
    private bool rigidBodyGravity;
    private LayerMask mvLastLayer;

    /**
     * Also does a request to get the killzone component to work with.
     */
    void Awake()
    {
        // could be null
        if (killzoneToActivate)
        {
            killzone = killzoneToActivate.GetComponent<KillOnContact>();
        }

		Startup();

        // just to avoid unnecesary total calculations
        cameraShakeOptions = new Vector4(shakeWidth, shakeFreq, shakeDecay, shakeTime);
    }

    /**
     * Checks if the next hit is the next punch the character will throw.
     */
    public bool IsNextSuperPunch(bool powered)
    {
        // True only when the coming hit is number forceAfterHit and a power-up is either held or
        // not needed. For example, forceAfterHit 3 with currentHit 2 gives true. A forceAfterHit
        // of 0 never matches.
        if (powered || !addedForceNeedsPowerUp)
        {
            if (currentHit + 1 == forceAfterHit)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Spawns each piece at its parent's position plus localPosition, without rotating the offset
    /// by the parent, and parents it there. Any entry with a transform also needs a parent.
    /// </summary>
    private void addDestruction()
    {
        foreach (Particles particle in destructionParticles)
        {
            if (particle.transform != null)
            {
                Quaternion q = Quaternion.identity;
                q.eulerAngles = particle.eulerAngles;
                Transform t = Instantiate(particle.transform, particle.parent.position + particle.localPosition, q) as Transform;
                t.parent = particle.parent;
            }
        }
    }

    /**
     * Checks if the punch equals or surpasses the remaining life and deactivates the object in this case.
     * 
     * @param punchData The data of the punch performed - such as the life contains to substract
     */
    public void ApplyDamage(PunchSkill.PunchData punchData)
    {
        currentHit++;

        // Damage is truncated to an int, so 2.9 removes 2 life.
        life -= (int)punchData.damage;

        if (life <= 0)
        {
            // With no Rigidbody, or with timeToDisappear at 0, the object vanishes at once.
            // Otherwise it falls first and disappears later.
            if (timeToDisappear == 0 || !rigidbody)
            {
                // normal destroy
                NormalDestruction();
            }
            else
            {
                // rigidbody destruction
                StartCoroutine_Auto(RigidBodyDestruction());
            }

            // advertise destruction
            if (OnDestroy != null)
            {
                // Subscribers are called after destruction has begun, because the coroutine has
                // already run up to its first yield.
                OnDestroy(this);
            }
        }
    }

    /// <summary>
    /// Hides the object at once, stops it from being hit or raycast, removes the Rigidbody,
    /// notifies listeners and spawns effects.
    /// </summary>
    public void NormalDestruction()
    {
        // should we still check hits?
        tag = "Untagged";

        // first we change the appearance to hide the object
        if (shouldShakeCamera)
        {
            CameraShake.GetInstance().StartShaking(cameraShakeOptions);
        }
        
        foreach (Transform children in transform)
        {
            if (children.renderer)
            {
                children.renderer.enabled = false;
            }
        }
        if (renderer)
        {
            renderer.enabled = false;
        }
        if (collider)
        {
            collider.isTrigger = true;
        }
        if (rigidbody)
        {
            Destroy(rigidbody);
        }
        // deactivate all collisions
        gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");

        // notify all "characters" - its not recommended to do this with a send message
        // however its the only simple way to do this!
        foreach (GameObject go in characters)
        {
            if (go)
            {
                go.SendMessage("DestroyedObject");
            }
        }

        // Cleared so that each listener gets DestroyedObject only once.
        characters.Clear();

        // do the notification

		Notify();

        if (particles != null)
        {
            StartCoroutine("ShowParticles");
        }

        if (destroySound != null)
        {
            // An AudioSource is added when missing. A panLevel of 0.5 blends 2D and 3D sound.
            if (!audio)
            {
                AudioSource asource = gameObject.AddComponent<AudioSource>();
                asource.panLevel = 0.5f;
            }

            audio.clip = destroySound;
            audio.Play();
        }

        addDestruction();

        if (DisableGameObject)
        {
            StartCoroutine_Auto(WaitAndDisable());
        }
    }

    IEnumerator WaitAndDisable()
    {
        yield return new WaitForSeconds(DisableTimeout);
        DisableGameObject.SetActive(false);
    }

	/// <summary>
	/// Callers must make sure a Rigidbody exists, because the coroutine uses it without a check.
	/// </summary>
	public void StartRigidBodyDestruction()
	{
		StartCoroutine_Auto(RigidBodyDestruction());
	}

    private IEnumerator RigidBodyDestruction()
    {
        // should we still check hits?
        tag = "Untagged";

        // first we change the appearance to hide the object
        if (shouldShakeCamera)
        {
            CameraShake.GetInstance().StartShaking(cameraShakeOptions);
        }
        
        // notify all "characters" - its not recommended to do this with a send message
        // however its the only simple way to do this!
        foreach (GameObject go in characters)
        {
            if (go)
            {
                go.SendMessage("DestroyedObject");
            }
        }

        characters.Clear();

		Notify();

        // do the notification
        if (destroySound != null)
        {
            if (!audio)
            {
                gameObject.AddComponent<AudioSource>();
            }
            audio.Play(destroySound);
        }

        // Waits one frame after the notifications before releasing the Rigidbody.
        yield return 1;


        // activate the rigidbody so the object hardly moves down

        rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
        // The frozen z position and frozen x and y rotation keep the falling object in the play
        // plane, spinning only about z.
        rigidbody.isKinematic = false;
        rigidbody.useGravity = true;

        if (particles != null)
        {
            StartCoroutine("ShowParticles");
        }

        // wait until disappering
        yield return new WaitForSeconds(timeToDisappear);
        
        // After timeToDisappear the object is hidden the same way as in NormalDestruction.
        foreach (Transform children in transform)
        {
            if (children.renderer)
            {
                children.renderer.enabled = false;
            }
        }
        if (renderer)
        {
            renderer.enabled = false;
        }
        if (collider)
        {
            collider.isTrigger = true;
        }
        if (rigidbody)
        {
            Destroy(rigidbody);
        }

        if (disappearParticles)
        {
            Transform p = Instantiate(disappearParticles, transform.position, transform.rotation) as Transform;
            p.particleEmitter.emit = true;
            
            yield return new WaitForSeconds(disappearParticlesTimeout);
            
            p.particleEmitter.emit = false;
            Destroy(p.gameObject);
        }

        if (DisableGameObject)
        {
            StartCoroutine_Auto(WaitAndDisable());
        }
    }

    /// <summary>
    /// The spawned particles always live 0.3 seconds.
    /// </summary>
    private IEnumerator ShowParticles()
    {
        Quaternion q = Quaternion.identity;
        q.eulerAngles = particlesEulerAngles;
        Transform tmp = Instantiate(particles, transform.position + particlesPosition, q) as Transform;
        yield return new WaitForSeconds(0.3f);
        Destroy(tmp.gameObject);
    }

    /**
     * Propels forward the object.
     * 
     * @param leftPropel True if the propel is forward to the left
     */
    public void PropelForward(bool leftPropel)
    {
        // we use rigidbody.AddForce which is capped, use Unity 3.0 to correct it, for now: create bigger mass for CharacterController
        if (rigidbody)
        {
            // activate killzone if given
            if (killzone)
            {
                killzone.isEnabled = true;
            }


            rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezeRotation; ;
            Vector3 addedForceTmp = addedForce;

            // Only x is mirrored for a push to the left.
            if (leftPropel)
                addedForceTmp.x = -addedForceTmp.x;

            // The force is scaled down and applied as a velocity change that ignores mass. An
            // addedForce x of 20000 adds 2 units per second.
            rigidbody.AddForce(addedForceTmp* 0.0001f, ForceMode.VelocityChange);
        }

        if (addedForceShakesCamera)
        {
            CameraShake.GetInstance().StartShaking(cameraShakeOptions);
        }        
    }

    /**
     * To notify the object which will fall - gameobject will receive DestroyedObject message.
     * 
     * @param listen The gameobject that will be notified
     */
    public void AddCharacter(GameObject listen)
    {
        // The same listener may be added more than once, and each entry gets its own message.
        characters.Add(listen);
    }

	public override void Notify()
	{
		if (notifyMe)
		{
			// Receivers without DestroyNotification are skipped without an error.
			notifyMe.SendMessage("DestroyNotification", transform, SendMessageOptions.DontRequireReceiver);
		}
	}

	public override void Startup()
	{
		base.Startup();
	}

    public override void CPCommit()
    {
        // Child renderers are not saved here, and rollback turns them all back on.
        base.CPCommit();

        if (renderer)
        {
            rendererState = renderer.enabled;
        }
        if (collider)
        {
            triggerState = collider.isTrigger;
        }
        previousLife = life;
        lastHit = currentHit;
        if (killzone)
        {
            wasKillEnabled = killzone.isEnabled;
        }
        if (rigidbody)
        {
            rc = rigidbody.constraints;
            rigidBodyKinematic = rigidbody.isKinematic;
            rigidBodyGravity = rigidbody.useGravity;
        }

        // hits
        mvLastLayer = (LayerMask)gameObject.layer;

        previousPosition = transform.position;
        previousRotation = transform.rotation;
    }

    public override void CPRollBack()
    {
        base.CPRollBack();

        if (renderer)
        {
            renderer.enabled = rendererState;
        }

        // Every child renderer is re-enabled whatever its state was at commit.
        foreach (Transform t in transform)
        {
            if (t.renderer != null)
            {
                t.renderer.enabled = true;
            }
        }
        if (collider)
        {
            collider.isTrigger = triggerState;
        }
        life = previousLife;
        currentHit = lastHit;
        if (killzone)
        {
            killzone.isEnabled = wasKillEnabled;
        }
        // The tag is restored only while the object has life left and is not tagged Pushable, so
        // it can be hit again.
        if (life > 0 && tag != "Pushable")
        {
            tag = "Destroyable";
        }
        if (audio)
        {
            // Stops a destroy sound that may still be playing.
            audio.Stop();
        }
        transform.position = previousPosition;
        transform.rotation = previousRotation;
        // Rigidbody settings are restored only onto a Rigidbody that still exists.
        if (rigidbody)
        {
            rigidbody.constraints = rc;
            rigidbody.isKinematic = rigidBodyKinematic;
            rigidbody.useGravity = rigidBodyGravity;
        }
        // Restores the committed layer, undoing the switch to Ignore Raycast made on destruction.
        gameObject.layer = mvLastLayer;
    }
}
