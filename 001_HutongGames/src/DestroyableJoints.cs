/*
 * Models a breakable structure made of rigid pieces held together by FixedJoints. In Awake, a root
 * piece adopts every body connected through its joints as a child. Any damage a child receives is
 * forwarded to the root. When the root's life reaches zero, it shakes the camera and plays a
 * sound. Destruction then removes the root's joints and cascades to each child, and every piece
 * hides itself after a delay. CPCommit and CPRollBack snapshot and restore life, tag, visibility,
 * trigger flags and transforms. A piece that broke since the checkpoint is re-attached to the root
 * through AddChildJoint.
 */
using UnityEngine;
using System.Collections;

public class DestroyableJoints : Entity {

	public bool shouldShakeCamera;
	public float shakeTime = 0.9f;
	public float shakeWidth = 0.2f;
	public float shakeFreq = 90.0f;
	public float shakeDecay = 5.5f;
	
	public int life = 30;
	public Transform particles;
	public bool uniformDisappear = true;
	public bool setAllConstraints = true;
	public float timeToDisappear = 2.0f;
	public AudioClip destroySound;
	
	public bool fatherCanTrigger = true;
	public bool isTriggered;
	public bool sonCanTrigger = true;
	public bool onlySuperPunch;
	
	// -------- For CP's ----------
	
	private System.Collections.ArrayList characters = new System.Collections.ArrayList();
	
	private bool rendererState = true;
	
	private Vector4 cameraShakeOptions;

	/// <summary>
	/// These private fields hold checkpoint snapshots that CPCommit writes and CPRollBack reads
	/// back.
	/// </summary>
	private int previousLife = 30;
	private string objectTag = string.Empty;
	private System.Collections.ArrayList triggerStates = new System.Collections.ArrayList();
	private DestroyableJoints father;
	private DestroyableJoints[] children;
	private bool executed;
	private bool previousExecuted;
	
	private float breakForce;
	private float breakTorque;
	
	private Vector3 localPosition;
	private Quaternion localRotation;
	
	private bool stopDisappearCoroutine;
	private bool stopParticlesCoroutine;
	
	private Collider[] colliders ;
	private FixedJoint[] joints;	
	
	private int currentJointInserted;

	void Awake() {
		joints = GetComponents<FixedJoint>();

		currentJointInserted = 0;
		// There is one slot per joint, and slot i receives the body connected through joint i.
		children = new DestroyableJoints[joints.Length];
		
		int cont = 0;
		foreach(FixedJoint joint in joints) {
			if(joint.gameObject != null) {
				// Every connected body must carry a DestroyableJoints component. The child records
				// this object as its father, so its damage and rollback are routed here.
				DestroyableJoints child = joint.connectedBody.GetComponent<DestroyableJoints>();
				child.SetFather(this);
				children[cont++] = child;
				
				// With uniformDisappear set, each child hides after the same delay as the root.
				if(uniformDisappear) {
					child.SetTime(timeToDisappear);
				}
			}
		}
		
		if(rigidbody) {
			// FreezeAll keeps the intact structure still until Destruction loosens the
			// constraints.
			rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		} else {
			Debug.Log("[WARNING] The destroyable with joints entity lacks a rigidbody.");	
		}
		
		// Called explicitly because this class declares its own Awake. It runs CPCommit before
		// colliders are fetched below, which is why CPCommit fetches them itself when they are
		// null.
		Startup();
		
		// The values are packed as width, frequency, decay and time, the order in which
		// StartShaking receives them.
		cameraShakeOptions = new Vector4(shakeWidth, shakeFreq, shakeDecay, shakeTime);
		colliders = GetComponents<Collider>();
	}
	
	public void SetFather(DestroyableJoints f) {
		father = f;	
	}
	
	public void SetTime(float time) {
		timeToDisappear = time;	
	}
	
	/// <summary>
	/// Children pass damage to the root, so all damage adds up on one life value. The damage is
	/// truncated to an int. For example, three hits of 12.9 take life from 30 to 18, then 6, then
	/// -6, and the third hit triggers destruction.
	/// </summary>
	public void ApplyDamage(PunchSkill.PunchData punchData) {
		if(father != null) {
			father.ApplyDamage(punchData);	
		} else {
			life -= (int)punchData.damage;
			
			if(life <= 0) {
				if(shouldShakeCamera){
					CameraShake.GetInstance().StartShaking(cameraShakeOptions);
				}
				
				if(destroySound != null){
					
					// A source is added on demand. A panLevel of 0.5 blends the sound halfway
					// between 2D and 3D.
					if(!audio){
						AudioSource audioSource = gameObject.AddComponent<AudioSource>();
						audioSource.panLevel = 0.5f;
					}
					audio.Play(destroySound);
				}

				Destruction();
			}
		}
	}
	
	/// <summary>
	/// The constraints keep movement in the XY plane and allow rotation only about Z, so the freed
	/// pieces fall. Each registered character is told once, and the list is then emptied.
	/// </summary>
	public void Destruction() {
		executed = true;
		if(rigidbody) {
			rigidbody.constraints = RigidbodyConstraints.FreezePositionZ|RigidbodyConstraints.FreezeRotationX|RigidbodyConstraints.FreezeRotationY;
		}
		
		NotifyDestruction();
		
		foreach(GameObject character in characters) {
			if(character) {
				character.SendMessage("DestroyedObject");
			}
		}
		characters.Clear();
		
		tag = "Untagged";
		
		// The coroutine is started by name so that CPRollBack can stop it by name.
		StartCoroutine("Disappear");
	}
	
	/// <summary>
	/// Only the root acts here. Destroying its joints frees the children. The insert index is reset
	/// so that AddChildJoint refills the joints array from slot 0 during rollback.
	/// </summary>
	private void NotifyDestruction() {
		if(father == null) {
			for(int i=0;i<joints.Length;++i) {
				Destroy(joints[i]);	
			}
			currentJointInserted = 0;
		
			for(int i=0;i<children.Length;++i) {
				children[i].Destruction();	
			}
		}
	}
	
	/// <summary>
	/// The flag tells CPRollBack that a run is pending. After the delay, if the piece is still
	/// executed, it is hidden and its colliders become triggers. One frame later it is moved to z =
	/// 10000 + 100 = 10100. Notify fires whether or not the piece was executed.
	/// </summary>
	IEnumerator Disappear() {
		stopDisappearCoroutine = true;
		yield return new WaitForSeconds(timeToDisappear);
		if(executed) {
			renderer.enabled = false;				
			
			int i = 0;
			while(i<colliders.Length) {
				colliders[i].isTrigger = true;
				++i;
			}
			
			yield return null;
			
			Vector3 pos = transform.position;
			pos.z = 10000.0f;
			transform.position = pos;
			transform.position = new Vector3(transform.position.x,transform.position.y,transform.position.z + 100.0f);
		}
		stopDisappearCoroutine = false;
		Notify();
	}
	
	/// <summary>
	/// Spawns a copy of the particles prefab, and destroys it after 0.3 s only if this piece is
	/// executed by then.
	/// </summary>
	IEnumerator ShowParticles() {
		if(particles != null) {          
			Transform tmp = Instantiate(particles, transform.position, transform.rotation) as Transform;
			stopParticlesCoroutine = true;
			
	    	yield return new WaitForSeconds(0.3f);
			if(executed) {
				Destroy(tmp.gameObject);
			}
			
			stopParticlesCoroutine = false;
		}
	}
	
	/// <summary>
	/// The list is not deduplicated, so a character added twice receives DestroyedObject twice.
	/// </summary>
	public void AddCharacter(GameObject listen) {
		characters.Add(listen);
	}
	
	void OnTriggerEnter(Collider c) {
		// This is an exact type match, so only CharacterController colliders count, and only while
		// isTriggered is set and the piece has not been executed.
		if(c.GetType() == typeof(CharacterController) && !executed && isTriggered) {
			if(CheckConditions(c.GetComponent<PlatformerController>())) {
				executed = true;
				Destruction();
			}
		}
	}
	
	private bool CheckConditions(PlatformerController pc) {
		if(pc == PlatformerController.GetFather() && fatherCanTrigger) {
			return true;
		} else if(pc == PlatformerController.GetSon() && sonCanTrigger) {
			return true;
		}
		return false;
	}
	
	public bool WasExecuted() {
		return executed;
	}
	
    /// <summary>
    /// Replaces Entity's message with DestroyNotification and sends it to the single listener.
    /// </summary>
    public override void Notify() {
        if(notifyMe)
            notifyMe.SendMessage("DestroyNotification", transform, SendMessageOptions.DontRequireReceiver);
    }

    public override void Startup() {
        base.Startup();
    }
	
	/// <summary>
	/// One trigger flag is stored per collider, in array order, and CPRollBack restores them by the
	/// same index. Only the root re-reads its joints. The break force and torque come from the
	/// first joint only and are reused for every joint that AddChildJoint re-creates.
	/// </summary>
	public override void CPCommit() {
		base.CPCommit();
		
		rendererState = renderer.enabled;
		
		triggerStates.Clear();
		if(colliders == null) {
			colliders = GetComponents<Collider>();
		}
		for(int i=0;i<colliders.Length;++i) {
			triggerStates.Add(colliders[i].isTrigger);	
		}
		
		previousLife = life;
		objectTag = tag;
		
		if(father == null) {
			joints = GetComponents<FixedJoint>();
			
			currentJointInserted = 0;
			if(joints.Length > 0) {
				breakForce = joints[0].breakForce;
				breakTorque = joints[0].breakTorque;
			}
		}
		
		previousExecuted = executed;
		
		localPosition = transform.localPosition;
		localRotation = transform.localRotation;
	}
	
	/// <summary>
	/// Pending coroutines are stopped first, so a running Disappear cannot hide the piece after it
	/// has been restored.
	/// </summary>
	public override void CPRollBack() {
		if(stopDisappearCoroutine) {
			StopCoroutine("Disappear");
			stopDisappearCoroutine = false;
		}
		
		if(stopParticlesCoroutine) {
			StopCoroutine("ShowParticles");	
			stopParticlesCoroutine = false;
		}
	
		base.CPRollBack();
		
		renderer.enabled = rendererState;	
		
		for(int i=0;i<colliders.Length;++i) {
			colliders[i].isTrigger = (bool)triggerStates[i];	
		}
		life = previousLife;
		tag = objectTag;
		// The executed state from before the restore is kept so that the check below can detect a
		// break that happened after the checkpoint.
		bool wasExecuted = executed;
		executed = previousExecuted;
		
		// A piece that was intact at the checkpoint and broken since asks the root for a new joint.
		if(father != null && !executed && wasExecuted) {
			father.AddChildJoint(rigidbody);	
		}
		
		if(audio) {
			audio.Stop();	
		}
		
		// The local transform is applied after the base class restores the world transform, so the
		// local values are the ones that last.
		transform.localPosition = localPosition;
		transform.localRotation = localRotation;
	}
	
	/// <summary>
	/// Inserts into the joints array as a ring, which requires the array to be non-empty because
	/// the index is taken modulo its length. With three joints, successive inserts land in slots 0,
	/// 1, 2, then 0 again.
	/// </summary>
	public void AddChildJoint(Rigidbody rb) {
		FixedJoint tmpJoint = gameObject.AddComponent<FixedJoint>();
		tmpJoint.connectedBody = rb;
		tmpJoint.breakForce = breakForce;
		tmpJoint.breakTorque = breakTorque;
		
		joints[currentJointInserted] = tmpJoint;
		currentJointInserted = (currentJointInserted+1) % joints.Length;
	}
}
