/*
 * Makes a particle burst react to touch. GetTouched adds a velocity scaled by the swipe to the
 * base emitter's velocity, then starts EmitForTime, which emits for time seconds. If a child has a
 * ParticleEmitter, that child emits too and glides toward the touch point each frame, clamped to a
 * rectangle around this object. A new touch restarts the timer.
 */
using UnityEngine;
using System.Collections;

public class TouchInteractiveEntity : MonoBehaviour {

	public float time = 2.0f;
	public Vector2 swipeSpeedInfluence = new Vector2(0.0009f, 0);
	
	public Vector2 movingEmitterBounds = new Vector2(1, 1);
	public float movingEmitterSpeed = 1.0f;
	
	/// <summary>
	/// Keeps only x and y from the base velocity taken in Awake. Each touch offsets from this
	/// value, so the offsets do not accumulate.
	/// </summary>
	private Vector2 originalVelocity;
	private bool coroutineStarted = false;
	
	private Transform movingEmitter;
	private Transform myTransform;

	void Awake()
	{	
		if(!particleEmitter)
			gameObject.AddComponent<EllipsoidParticleEmitter>();
			
		// If more than one child has an emitter, the last one found becomes the moving emitter.
		foreach(Transform child in transform)
		{
			if(child.GetComponent<ParticleEmitter>())
			{
				movingEmitter = child; 
			}
		}
		
		myTransform = transform;
		
		originalVelocity = particleEmitter.worldVelocity;
	}
	
	public void GetTouched(Vector3 hitPoint)
	{
		GestureManager.SwipeData data = InputManager.GetInstance().GetVirtualWorldSwipeInformation();
		
		// Setting the influence to Vector2.zero turns the swipe effect off. For example, a speed.x
		// of 2000 times 0.0009 gives 1.8, which becomes -1.8 when distance.x is negative.
		if(swipeSpeedInfluence != Vector2.zero)
		{	
			float newVelX = data.speed.x * swipeSpeedInfluence.x;
			
			if(data.distance.x < 0)
			{
				newVelX = -newVelX;
			}
			
			float newVelY = data.speed.y * swipeSpeedInfluence.y;
			
			if(data.distance.y < 0)
			{
				newVelY = -newVelY;
			}
			
			particleEmitter.worldVelocity = new Vector3(originalVelocity.x + newVelX, originalVelocity.y + newVelY, 0.0f);
		}
		
		
		// Stops the running burst so that two bursts never overlap. The coroutine is started by
		// name with an argument so that StopCoroutine can find it by name.
		if(coroutineStarted)
		{
			StopCoroutine("EmitForTime");
			coroutineStarted = false;
		}
		StartCoroutine("EmitForTime", hitPoint);
	}
	
	private IEnumerator EmitForTime(Vector3 hitPoint)
	{
		coroutineStarted = true;
		particleEmitter.emit = true;
		
		if(movingEmitter)
		{
			float startTime = Time.time;
			
			movingEmitter.particleEmitter.emit = true;
			
			while(Time.time - startTime < time)
			{
				UpdateMovingEmitter(hitPoint);
				yield return null;
			}
			
			movingEmitter.particleEmitter.emit = false;
			
		}
		else
		{
			yield return new WaitForSeconds(time);
		}
		particleEmitter.emit = false;
		coroutineStarted = false;
	}
	
	/// <summary>
	/// Each frame the emitter covers deltaTime × speed of the remaining gap, so it eases in. At
	/// speed 1 and 60 fps that is about 1.7% per frame. x and y are then clamped separately to
	/// ±bounds around this object, and z is left unclamped.
	/// </summary>
	private void UpdateMovingEmitter(Vector3 hitPoint)
	{
		Vector3 direction = (hitPoint - movingEmitter.position);
		movingEmitter.position += direction * (Time.deltaTime * movingEmitterSpeed);
			
		if(movingEmitter.position.x > myTransform.position.x + movingEmitterBounds.x)
		{
			movingEmitter.position = new Vector3(myTransform.position.x + movingEmitterBounds.x,
				movingEmitter.position.y, movingEmitter.position.z);
		}
		else if(movingEmitter.position.x < myTransform.position.x - movingEmitterBounds.x)
		{
			movingEmitter.position = new Vector3(myTransform.position.x - movingEmitterBounds.x,
				movingEmitter.position.y, movingEmitter.position.z);
		}
		
		if(movingEmitter.position.y > myTransform.position.y + movingEmitterBounds.y)
		{
			movingEmitter.position = new Vector3(movingEmitter.position.x,
				myTransform.position.y + movingEmitterBounds.y, movingEmitter.position.z);
		}
		else if(movingEmitter.position.y < myTransform.position.y - movingEmitterBounds.y)
		{
			movingEmitter.position = new Vector3(movingEmitter.position.x,
				myTransform.position.y - movingEmitterBounds.y, movingEmitter.position.z);
		}
	}
	
	void OnDrawGizmos() {
        Gizmos.DrawIcon(transform.position, "TouchInteractiveEntity.tif");
    }
	
	/// <summary>
	/// Draws the clamp rectangle in the XY plane.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		Vector3 topLeft = transform.position;
		topLeft.x -= movingEmitterBounds.x;
		topLeft.y += movingEmitterBounds.y;
		
		Vector3 topRight = transform.position;
		topRight.x += movingEmitterBounds.x;
		topRight.y += movingEmitterBounds.y;
		
		Vector3 bottomRight = transform.position;
		bottomRight.x += movingEmitterBounds.x;
		bottomRight.y -= movingEmitterBounds.y;
		
		Vector3 bottomLeft = transform.position;
		bottomLeft.x -= movingEmitterBounds.x;
		bottomLeft.y -= movingEmitterBounds.y;
		
		Gizmos.DrawLine(topLeft, topRight);
		Gizmos.DrawLine(topRight, bottomRight);
		Gizmos.DrawLine(bottomRight, bottomLeft);
		Gizmos.DrawLine(bottomLeft, topLeft);
	}
}
