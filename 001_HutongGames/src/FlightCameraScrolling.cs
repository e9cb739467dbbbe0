/*
 * Camera strategy that follows its target one unit above it, at z = -distance, with springiness
 * raised to 6 over the base default. It does nothing while the target is null.
 */
using UnityEngine;

public class FlightCameraScrolling : BaseCameraScrolling 
{	
	protected Vector3 positionOffset = new Vector3(0, 1.0f, 0);	
	
	public FlightCameraScrolling(Camera camera, Transform target) : base(camera, target)
	{
		Initialize();
	}
	
	public FlightCameraScrolling(BaseCameraScrolling previousCamera, Transform target) : base(previousCamera, target)
	{
		Initialize();
	}
	
	private void Initialize()
	{
		springiness     = 6f;
	}
	
	public override void CustomLateUpdate()
	{
		if (target == null)
			return;
		
		Vector3 targetPosition = target.position + positionOffset;
        targetPosition.z       = -distance;
        
        cameraTransform.position = Vector3.Lerp(cameraTransform.position, targetPosition, Time.deltaTime * springiness);
    }
}
