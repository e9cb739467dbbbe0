/*
 * When named objects enter this trigger, turns its collider off and starts, for each
 * FallingObject, a chain of coroutines that drops it in steps. WaitBeforeFalling waits
 * timeToTrigger plus timeToFall, plays a sound, applies the impact offset and releases the body;
 * StopFalling and StartFalling then alternate, freezing and releasing it while fallingSteps counts
 * down. When no steps remain, falling particles are parented to the object, and WaitBeforeDestroy
 * later hides the object and stops those emitters. CPRollBack clears the name flags, destroys
 * those particles, resets each FallingObject and turns the collider back on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FallingObjectsTriggerController : Trigger_OLD
{
	public float timeToTrigger;
	public List<FallingObject> fallingObjects = new List<FallingObject>();
	public CameraShakeOptions cameraShake;
	
	//If false, ONE trigger object triggers the falling object, if true: ALL TriggerObjects must enter the trigger to begin falling 
	public bool allTriggerObjectsActivate = false;
	public List<string> TriggerObjectNames = new List<string> ();
	
	/// <summary>
	/// One flag per TriggerObjectNames entry, filled in Start and cleared in CPRollBack.
	/// </summary>
	private List<bool> TriggerObjectsAreActive = new List<bool> ();
	
	[System.Serializable]
	public class CameraShakeOptions
	{
		public bool shouldShakeCamera = false;
		public bool shouldShakeCameraByFallingSteps = false;
		public float shakeTime = 0.3f;
		public float shakeWidth = 0.13f;
		public float shakeFreq = 150;
		public float shakeDecay = 5.5f;
		
		/// <summary>
		/// Packed as (width, frequency, decay, time) for CameraShake.StartShaking.
		/// </summary>
		public virtual Vector4 options {
			get {
					return new Vector4 (shakeWidth, shakeFreq, shakeDecay, shakeTime);	
			}
		}
	}
	
	void Start()
	{	
		// Each entry needs a fallingObject with a rigidbody and a destructionSound, because both
		// are used here without null checks; save() runs after drag is applied.
		foreach(FallingObject fallingObject in fallingObjects) {
			fallingObject.fallingObject.rigidbody.drag = fallingObject.drag;
			fallingObject.save();
			
			if(fallingObject.destructionSound.audioClips.Length > 0) {
				fallingObject.destructionSound.addAudioSource(fallingObject.fallingObject);
			}
		}
		
		for (int i = 0; i < TriggerObjectNames.Count; i++) {
			TriggerObjectsAreActive.Add(false);
		}
	}
	
	void OnTriggerEnter (Collider other)
	{
		bool startFalling = false;
		for (int i = 0; i < TriggerObjectNames.Count; i++) {
			if (other.gameObject.name == TriggerObjectNames[i]) {
				startFalling = true;
				TriggerObjectsAreActive[i] = true;
			}
		}
		// Same rule as FallingObjectsTrigger: with allTriggerObjectsActivate, every listed name
		// must have entered since the last rollback.
		if (allTriggerObjectsActivate) {
			foreach (bool isActive in TriggerObjectsAreActive) {
				if(isActive == false)
				{
					startFalling = false;
					break;
				}
			}
		}
		if (startFalling) {
			// Turning the collider off keeps later entries from starting a second chain;
			// CPRollBack turns it back on.
			collider.isTrigger = false;
			collider.enabled = false;
			foreach(FallingObject fallingObject in fallingObjects)
			{
				Fall(fallingObject);
			}
		}
	}
	
	/// <summary>
	/// Called once per falling object, so with cameraShake enabled each object starts its own shake
	/// at the same moment.
	/// </summary>
	private void Fall(FallingObject fallingObject) {
		if(cameraShake.shouldShakeCamera)
		{
			CameraShake.GetInstance().StartShaking(cameraShake.options);
		}
		StartCoroutine(WaitBeforeFalling(fallingObject));
	}

	public IEnumerator WaitBeforeFalling(FallingObject fallingObject)
	{
		if(timeToTrigger > 0)
		{
			yield return new WaitForSeconds(timeToTrigger);
		}
		
		// The total delay is timeToTrigger plus this object's timeToFall; for example, 1 and 0.5
		// give 1.5 seconds before release.
		yield return new WaitForSeconds(fallingObject.timeToFall);
		
		fallingObject.destructionSound.playRandom();
		addImpact(fallingObject);
		fallingObject.setRigidbodyKinematic(false);
		StartCoroutine(StopFalling(fallingObject));
	}
	
	public IEnumerator StopFalling(FallingObject fallingObject)
	{
		yield return new WaitForSeconds(fallingObject.waitForSecondsBeforeStopFalling);
		
		if(cameraShake.shouldShakeCameraByFallingSteps)
		{
			CameraShake.GetInstance().StartShaking(cameraShake.options);
		}
		
		fallingObject.setRigidbodyKinematic(true);
		StartCoroutine(StartFalling(fallingObject));

		fallingObject.fallingObject.rigidbody.AddTorque(0,10,0);
	}
	
	public IEnumerator StartFalling(FallingObject fallingObject)
	{
		yield return new WaitForSeconds(fallingObject.waitForSecondsBeforeStartFalling);
		
		addFallingStepsParticles(fallingObject);
		
		fallingObject.setRigidbodyKinematic(false);
		// Trace with fallingSteps 2: release, stop, release (2 to 1), stop, release (1 to 0),
		// stop, release, then falling particles and the destroy wait, so there are fallingSteps +
		// 1 stops.
		if(fallingObject.fallingSteps > 0)
		{
			fallingObject.fallingSteps--;	
			StartCoroutine(StopFalling(fallingObject));
		}
		
		else if(fallingObject.fallingSteps < 1) {
			addFallingParticles(fallingObject);
			StartCoroutine(WaitBeforeDestroy(fallingObject));
		}
	}
	
	/// <summary>
	/// Runs timeToDestroy seconds after the final release.
	/// </summary>
	private IEnumerator WaitBeforeDestroy(FallingObject fallingObject) {
		yield return new WaitForSeconds(fallingObject.timeToDestroy);
		
		if(fallingObject.fallingObject) {
			addDestroyParticles(fallingObject);
			fallingObject.hide();
			// GetComponentsInChildren includes the object itself and all descendants; every one
			// named FallingParticles has its emitter, and its own children's emitters, switched
			// off.
			Transform[] allChildren = fallingObject.fallingObject.transform.GetComponentsInChildren<Transform>();
		    foreach (Transform child in allChildren) {
				if(child.name == "FallingParticles") {
					child.gameObject.particleEmitter.emit = false;
					Transform[] childAllChildren = child.GetComponentsInChildren<Transform>();
					foreach (Transform childChild in childAllChildren) {
						if(childChild.gameObject.particleEmitter) {
							childChild.gameObject.particleEmitter.emit = false;
						}
					}
				}
		    }
		}
	}
	
	public override void CPRollBack ()
	{
		base.CPRollBack();
		
		//if rollback is executed it means falling was not successful. To allow falling again,
		//active states of trigger objects are reseted to false again
		for (int i = 0; i < TriggerObjectsAreActive.Count; i++) {
			TriggerObjectsAreActive[i] = false;
		}
		
		foreach(FallingObject fallingObject in fallingObjects) {
			if(fallingObject.fallingObject) {
				// Only direct children are checked, which is where addFallingParticles parents the
				// particles.
				foreach(Transform child in fallingObject.fallingObject.transform) {
					if(child.name == "FallingParticles") {
						Destroy(child.gameObject);
					}
				}
			}
			// Restores fallingSteps and the other values changed during the fall, along with
			// position, rotation and the kinematic flag, so the chain can run again.
			fallingObject.reset();
		}
		
		collider.isTrigger = true;
		collider.enabled = true;
	}
	
	private void addImpact(FallingObject fallingObject)
	{
		// impact is added to localPosition, so it is relative to the parent; the impact particle
		// then spawns at the shifted world position plus its own localPosition offset.
		fallingObject.fallingObject.transform.localPosition += fallingObject.impact;
		if(fallingObject.impactParticle.transform != null)
		{
			Quaternion quaternion = Quaternion.identity;
			quaternion.eulerAngles = fallingObject.impactParticle.eulerAngles;
			Instantiate(fallingObject.impactParticle.transform,
				fallingObject.fallingObject.transform.position + fallingObject.impactParticle.localPosition,
				quaternion);
		}
	}

	private void addFallingStepsParticles(FallingObject fallingObject)
	{
		foreach(Particles fallingStepsParticle in fallingObject.FallingStepsParticles)
		{
			if(fallingStepsParticle.transform != null)
			{
				Quaternion quaternion = Quaternion.identity;
				quaternion.eulerAngles = fallingStepsParticle.eulerAngles;
				Instantiate(fallingStepsParticle.transform,
					fallingObject.fallingObject.transform.position + fallingStepsParticle.localPosition,
					quaternion);
			}
		}
	}

	private void addFallingParticles(FallingObject fallingObject)
	{
		foreach(Particles fallingParticle in fallingObject.FallingParticles)
		{
			if(fallingParticle.transform != null)
			{
				Quaternion quaternion = Quaternion.identity;
				quaternion.eulerAngles = fallingParticle.eulerAngles;
				Transform particle = Instantiate(fallingParticle.transform,
					fallingObject.fallingObject.transform.position + fallingParticle.localPosition,
					quaternion) as Transform;
				// Parented and renamed so that WaitBeforeDestroy and CPRollBack can find these
				// particles by the name FallingParticles.
				particle.parent = fallingObject.fallingObject.transform;
				particle.gameObject.name = "FallingParticles";
			}
		}
	}
	
	private void addDestroyParticles(FallingObject fallingObject)
	{
		if(fallingObject.destroyParticle.transform != null)
		{
			Quaternion quaternion = Quaternion.identity;
			quaternion.eulerAngles = fallingObject.destroyParticle.eulerAngles;
			Instantiate(fallingObject.destroyParticle.transform,
				fallingObject.fallingObject.transform.position + fallingObject.destroyParticle.localPosition,
				quaternion);
		}
	}
	
	void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "FallingObjectsTriggerController.tif");
	}
}
