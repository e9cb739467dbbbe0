/*
 * Holds the settings for one object dropped by FallingObjectsTriggerController, plus a copy of
 * each tunable value, its kinematic flag and its transform. save() records the copy, reset()
 * writes it back on rollback, and hide() parks the object and freezes its body. fallingSteps is
 * counted down while the object falls, so it has to be among the saved values for a second run to
 * behave like the first.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class FallingObject
{
	//to set settings
	public GameObject fallingObject;
	public float drag = 5;
	public float timeToFall;
	public float timeToDestroy;
	public int fallingSteps;
	public float waitForSecondsBeforeStopFalling = 0.15f;
	public float waitForSecondsBeforeStartFalling = 0.2f;
	public List<Particles> FallingStepsParticles = new List<Particles> ();
	public List<Particles> FallingParticles = new List<Particles> ();
	public Particles impactParticle;
	public Vector3 impact = Vector3.zero;
	public Sound destructionSound;
	public Particles destroyParticle;
	public Sound destroySound;
	
	
	//to store start values and reset on rollback
	private bool startKinematic = true;
	private float startDrag = 5;
	private float startTimeToFall;
	private float startTimeToDestroy;
	private int startFallingSteps;
	private float startWaitForSecondsBeforeStopFalling = 0.15f;
	private float startWaitForSecondsBeforeStartFalling = 0.2f;
	private Vector3 startImpact = Vector3.zero;
	private Particles startImpactParticle;
	private Sound startDestructionSound;
	private Particles startDestroyParticle;
	private Sound startDestroySound;
	private Vector3 startPosition;
	private Quaternion startRotation;
	
	/// <summary>
	/// Does nothing if the object has no rigidbody.
	/// </summary>
	public void setRigidbodyKinematic(bool value)
	{
		if(fallingObject.rigidbody)
		{
			fallingObject.rigidbody.isKinematic = value;
			if(value == false)
			{
				fallingObject.rigidbody.AddForce(0,0,0);
			}
		}
	}

	public void save() 
	{
		// save() reads fallingObject without a null check, so fallingObject must be assigned
		// before the controller's Start calls this.
		if (fallingObject.rigidbody) {
			startKinematic = fallingObject.rigidbody.isKinematic;
		}
		startDrag = drag;
		startTimeToFall = timeToFall;
		startTimeToDestroy = timeToDestroy;
		startFallingSteps = fallingSteps;
		startWaitForSecondsBeforeStopFalling = waitForSecondsBeforeStopFalling;
		startWaitForSecondsBeforeStartFalling = waitForSecondsBeforeStartFalling;
		startImpact = impact;
		
		startImpactParticle = impactParticle;
		startDestructionSound = destructionSound;
		startDestroyParticle = destroyParticle;
		startDestroySound = destroySound;
		
		startPosition = fallingObject.transform.position;
		startRotation = fallingObject.transform.rotation;
	}

	public void reset() 
	{
		// reset() checks that fallingObject is still present before touching its rigidbody or
		// transform.
		if (fallingObject && fallingObject.rigidbody) {
			fallingObject.rigidbody.isKinematic = startKinematic;
		}
		
		drag = startDrag;
		timeToFall = startTimeToFall;
		timeToDestroy = startTimeToDestroy;
		fallingSteps = startFallingSteps;
		waitForSecondsBeforeStopFalling = startWaitForSecondsBeforeStopFalling;
		waitForSecondsBeforeStartFalling = startWaitForSecondsBeforeStartFalling;
		impact = startImpact;
		
		impactParticle = startImpactParticle;
		destructionSound = startDestructionSound;
		destroyParticle = startDestroyParticle;
		destroySound = startDestroySound;
		
		if (fallingObject) {
			fallingObject.transform.position = startPosition;
			fallingObject.transform.rotation = startRotation;
		}
	}

	public void hide()
	{
		// Moves the object to y = 10000 at x = z = 0 and makes it kinematic so that it stays there
		// instead of falling.
		fallingObject.transform.position = new Vector3(0, 10000, 0);
		setRigidbodyKinematic(true);
	}
}
