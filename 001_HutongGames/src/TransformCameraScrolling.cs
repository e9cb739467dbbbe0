/*
 * Eases the camera toward the target's x,y at z -distance by deltaTime*springiness, and leaves it
 * still while there is no target.
 */
using UnityEngine;

public class TransformCameraScrolling : BaseCameraScrolling{
	public TransformCameraScrolling(Camera camera, Transform target) : base(camera, target){
		Initialize();
	}
	
	public TransformCameraScrolling(BaseCameraScrolling previousCamera, Transform target) : base(previousCamera, target){
		Initialize();
	}
	
	private void Initialize(){
	}
	
	public override void CustomLateUpdate(){
		if(target == null)
		{	
			return;
		}
		
		Vector3 goalPosition = target.position;
		goalPosition.z = -distance;
	
		cameraTransform.position = Vector3.Lerp(cameraTransform.position, goalPosition, Time.deltaTime * springiness);
	}
}
