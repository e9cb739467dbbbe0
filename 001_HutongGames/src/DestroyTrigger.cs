/*
 * When CheckTrigger passes, runs one of two coroutines that wait timeToTrigger, shake the camera,
 * play a sound, spawn particles and move the object to z = 1000 with its renderer off. The
 * rigidbody path first lets the object drop under gravity for timeToDisappear seconds before
 * hiding it, while the normal path hides it at once. startedCoroutine stops a second entry from
 * starting another run while one is going. CPCommit snapshots the transform, renderer and
 * rigidbody state, and CPRollBack stops a running sequence and, if the committed state was not yet
 * executed, puts those values back.
 */
using UnityEngine;
using System.Collections;

//
//	DESCRIPTION: This trigger destroy itself
//

public class DestroyTrigger : AdvancedTrigger
{
	public float timeToTrigger = 0;

	//Trigger Action
	public Transform particles;
	public Vector3 particlesEulerAngles = Vector3.zero;
	public Vector3 particlesPosition = Vector3.zero;
	public float particlesTimeout = 0.6f;
	
	public AudioClip soundToPlay;
	
	public bool shouldShakeCamera = false;
	public float shakeTime = 0.9f;
	public float shakeWidth = 0.2f;
	public float shakeFreq = 90;
	public float shakeDecay = 5.5f;
	
	public float timeToDisappear = 0;
	public Transform disappearParticles;
	public float disappearParticlesTimeout = 0.6f;
	
	bool executed = false;
	
	/// <summary>
	/// Packed in Start as (width, frequency, decay, time) for CameraShake.StartShaking, so later
	/// edits to the shake fields have no effect.
	/// </summary>
	Vector4 cameraShakeOptions;
	
	Collider[] colliders;
	/// <summary>
	/// Holds each collider's isTrigger value, indexed like colliders, while a sequence forces all
	/// of them to be triggers.
	/// </summary>
	bool[] colliderWasTrigger;
	
	void Start()
	{
		cameraShakeOptions = new Vector4(shakeWidth, shakeFreq, shakeDecay, shakeTime);
		colliders = this.GetComponents<Collider>();
		colliderWasTrigger = new bool[colliders.Length];
	}
	
	
	void OnTriggerEnter (Collider c)
	{
		if(CheckTrigger(c))
		{
			EnterExecute(c);
		}
	}
	
	/// <summary>
	/// Set as the first step of each coroutine, which StartCoroutine runs at once up to its first
	/// yield, so a second entry in the same frame is already blocked.
	/// </summary>
	bool startedCoroutine = false;
	
	public override void EnterExecute (Collider c)
	{
		if(!startedCoroutine)
		{
			// The rigidbody path needs both a rigidbody and a non-zero timeToDisappear; for
			// example, timeToDisappear 0 with a rigidbody still takes the normal path.
			if(timeToDisappear == 0 || rigidbody == null) 
			{
				// Started by name so that CPRollBack can stop it with StopCoroutine(string).
				StartCoroutine("NormalTimedExecution");
			}
			else
			{
				StartCoroutine("RigidBodyTimedExecution");
			}
		}
	}
	
	IEnumerator NormalTimedExecution()
	{
		startedCoroutine = true;
		if(timeToTrigger > 0)
		{
			yield return new WaitForSeconds(timeToTrigger);
		}	
			
		if(shouldShakeCamera)
		{
			CameraShake.GetInstance().StartShaking(cameraShakeOptions);
		}
		
		if(renderer)
		{
			renderer.enabled = false;
		}
		
		// Captured before the move to z = 1000 so that the particles spawn where the object was.
		Vector3 destructionPoint = transform.position;
		
		//Disable trigger collider
		if(colliders != null)
		{
			for(int collIndex = 0; collIndex < colliders.Length; collIndex++)
			{
				// Making every collider a trigger stops the hidden object from blocking
				// physically; the saved flags are written back after the move.
				colliderWasTrigger[collIndex] = colliders[collIndex].isTrigger;
				colliders[collIndex].isTrigger = true;
			}
		}
		
		if(rigidbody)
		{
			rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		}
		
		//wait a frame because the physic OnTriggerEnter may be called after wards
		yield return null;
		
		// Keeps x and y and sets z to 1000, one frame after the colliders became triggers.
		transform.position = new Vector3(transform.position.x,
			transform.position.y,
			1000);
			
		//Reenable the trigger colliders because the object pool will handle this
		if(colliders != null)
		{
			for(int collIndex = 0; collIndex < colliders.Length; collIndex++)
			{
				colliders[collIndex].isTrigger = colliderWasTrigger[collIndex];
			}
		}
		
		if(audio && soundToPlay)
		{
			audio.Play(soundToPlay);
		}
		
		if(particles)
		{
			Quaternion particulesRotation = Quaternion.identity;
			particulesRotation.eulerAngles = particlesEulerAngles;
			// The emitter runs for particlesTimeout seconds and is then destroyed; executed and
			// startedCoroutine change only after this wait, so the run counts as in progress until
			// then.
			Transform temp = Instantiate(particles, destructionPoint + particlesPosition, particulesRotation) as Transform;
			temp.particleEmitter.emit = true;
			yield return new WaitForSeconds(particlesTimeout);
			temp.particleEmitter.emit = false;
			Destroy(temp.gameObject);
		}
		
		executed = true;
		startedCoroutine = false;
	}
	
	IEnumerator RigidBodyTimedExecution()
	{
		startedCoroutine = true;
		// Taken before the timeToTrigger wait and before the body is released, so particles and
		// disappear particles appear at the starting spot rather than where the body landed.
		Vector3 destructionPoint = transform.position;
		
		if(timeToTrigger > 0)
		{
			yield return new WaitForSeconds(timeToTrigger);
		}	
		
		if(shouldShakeCamera)
		{
			CameraShake.GetInstance().StartShaking(cameraShakeOptions);
		}
		
		if(audio && soundToPlay)
		{
			audio.Play(soundToPlay);
		}
		
		// Releases the body to fall under gravity, with z position frozen and rotation allowed
		// only about z.
		rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezePositionZ;
		rigidbody.isKinematic = false;
		rigidbody.useGravity = true;
		
		// Runs as its own coroutine so that the particle timeout overlaps the timeToDisappear wait
		// instead of delaying it.
		StartCoroutine("ShowParticles", destructionPoint);
		
		yield return new WaitForSeconds(timeToDisappear);
		
		if(renderer)
		{
			renderer.enabled = false;
		}
		
		//Disable trigger collider
		if(colliders != null)
		{
			for(int collIndex = 0; collIndex < colliders.Length; collIndex++)
			{
				colliderWasTrigger[collIndex] = colliders[collIndex].isTrigger;
				colliders[collIndex].isTrigger = true;
			}
		}
		
		// Freezes the body again so that it stays put once hidden.
		rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		
		//wait a frame because the physic OnTriggerEnter may be called after wards
		yield return null;
		
		transform.position = new Vector3(transform.position.x,
			transform.position.y,
			1000);
			
		//Reenable the trigger colliders because the object pool will handle this
		if(colliders != null)
		{
			for(int collIndex = 0; collIndex < colliders.Length; collIndex++)
			{
				colliders[collIndex].isTrigger = colliderWasTrigger[collIndex];
			}
		}
		
		if(disappearParticles)
		{
			Transform temp = Instantiate(disappearParticles, destructionPoint, this.transform.rotation) as Transform;
			temp.particleEmitter.emit = true;
			yield return new WaitForSeconds(disappearParticlesTimeout);
			temp.particleEmitter.emit = false;
			Destroy(temp.gameObject);
		}
		
		executed = true;
		startedCoroutine = false;
	}
	
	/// <summary>
	/// Spawns particles at destructionPoint plus particlesPosition, rotated by
	/// particlesEulerAngles, emits for particlesTimeout seconds, then destroys them.
	/// </summary>
	IEnumerator ShowParticles(Vector3 destructionPoint)
	{
		if(particles)
		{
			Quaternion particulesRotation = Quaternion.identity;
			particulesRotation.eulerAngles = particlesEulerAngles;
			Transform temp = Instantiate(particles, destructionPoint + particlesPosition, particulesRotation) as Transform;
			temp.particleEmitter.emit = true;
			yield return new WaitForSeconds(particlesTimeout);
			temp.particleEmitter.emit = false;
			Destroy(temp.gameObject);
		}
	}
	
	void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "DestroyTrigger.tif");
	}
	
	//override of the CheckPointable methods
	public override void Startup()
	{
		base.Startup();
	}

	
	/// <summary>
	/// Checkpoint snapshot written by CPCommit and read back by CPRollBack.
	/// </summary>
	Vector3 m_PreviousPosition;
	Quaternion m_PreviousRotation;
	bool lastExecuted;
	
	bool wasRendererEnabled = true;
	RigidbodyConstraints rc;
	bool rigidBodyKinematic;
	bool rigidBodyGravity;
	
	public override void CPCommit ()
	{
		base.CPCommit ();
		lastExecuted = executed;
		m_PreviousPosition = transform.position;
		m_PreviousRotation = transform.rotation;
		if(renderer)
		{
			wasRendererEnabled = renderer.enabled;
		}
		if(rigidbody)
		{
			rc = rigidbody.constraints;
			rigidBodyKinematic = rigidbody.isKinematic;
			rigidBodyGravity = rigidbody.useGravity;
		}
	}
	
	public override void CPRollBack()
	{
		base.CPRollBack();
		
		if(startedCoroutine)
		{
			StopCoroutine("NormalTimedExecution");
			StopCoroutine("RigidBodyTimedExecution");
		}
		executed = lastExecuted;
		startedCoroutine = false;
		
		// If the committed state was already executed, nothing is restored and the object stays
		// hidden; otherwise position, rotation, renderer and rigidbody settings return to the
		// committed values.
		if(!executed)
		{
			if(renderer)
			{
				renderer.enabled = wasRendererEnabled;
			}
			transform.position = m_PreviousPosition;
			transform.rotation = m_PreviousRotation;
			if(rigidbody)
			{
				rigidbody.constraints = rc;
				rigidbody.isKinematic = rigidBodyKinematic;
				rigidbody.useGravity = rigidBodyGravity;
			}
		}
	}
}
