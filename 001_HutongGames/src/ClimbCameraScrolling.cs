/*
 * Camera strategy that follows its target with a configured offset, easing each late update toward
 * target plus current offset at z = -distance.
 */
using UnityEngine;

public class ClimbCameraScrolling : BaseCameraScrolling
{
	
	public ClimbCameraScrolling(Camera camera, Transform target) : base(camera, target)
	{
		Initialize(null);
	}

	public ClimbCameraScrolling(BaseCameraScrolling previousCamera, Transform target) : base(previousCamera, target)
	{
		Initialize(previousCamera);
	}

	private void Initialize(BaseCameraScrolling previousCamera)
	{
		ConfigurationManager manager = ConfigurationManager.GetInstance();
		ConfigurationManager.ConfigurationName groupName = ConfigurationManager.ConfigurationName.CameraElement;
		
		// Sets both the base offset and the shared static current offset, so it replaces any extra
		// offset left by the previous strategy.
		currentOffset   = offset           = (Vector2)manager.GetAttribute(groupName, "Climb camera scrolling", "Offset");
	}	
	
	public override void SetActive()
	{
	}
	
	public override void CustomLateUpdate()
	{
		Vector3 newTarget       = target.position + new Vector3(currentOffset.x, currentOffset.y, -distance);
			
		cameraTransform.position = Vector3.Lerp(cameraTransform.position, newTarget, Time.deltaTime * springiness);
	}
}
