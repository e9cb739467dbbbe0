/*
 * Camera strategy that eases toward a single point fixed when the strategy is built.
 */
using UnityEngine;

// fixed camera on the given pos with given distance. 
public class FixedCameraScrolling : BaseCameraScrolling
{
	public Vector3 targetPosition;
	public FixedCameraScrolling(Camera camera, Transform target) : base(camera, target)
	{
		Initialize();
	}
	
	public FixedCameraScrolling(BaseCameraScrolling previousCamera, Transform target) : base(previousCamera, target)
	{
		Initialize();
	}

	private void Initialize()
	{
		// Captured once, so later target moves are ignored; the z is replaced by -distance.
		targetPosition = target.position;
		targetPosition.z = -distance;
	}
	
	public override void CustomLateUpdate()
	{
		cameraTransform.position = Vector3.Lerp(cameraTransform.position, targetPosition, Time.deltaTime * springiness);
	}
}
