/*
 * Eases the camera from where it stood at set-up to a point taken from the target's hoist skill,
 * over the hoist's duration. Initialize records the start position, end position and start time,
 * and SetActive reruns it without a previous camera, so each activation restarts the motion from
 * the camera's current position.
 */
using UnityEngine;

public class HoistCameraScrolling : BaseCameraScrolling {
	private Vector3 targetPosition;
	private Vector3 startPosition;
	private float hoistTime;
	private float startTime;
	
	public HoistCameraScrolling(Camera camera, Transform target) : base(camera, target){
		Initialize(null);
	}
	
	public HoistCameraScrolling(BaseCameraScrolling previousCamera, Transform target) : base(previousCamera, target){
		Initialize(previousCamera);
	}
	
	private void Initialize(BaseCameraScrolling previousCamera){
		PlatformerController pController = target.GetComponent<PlatformerController>();
		startPosition = cameraTransform.position;
		if(pController){
			if(previousCamera != null){
				offset = previousCamera.GetOffset();
				offset.x = Mathf.Abs(offset.x);
			}
			targetPosition = pController.hoistSkill.hoistTargetPosition + new Vector3(currentOffset.x, currentOffset.y,0);
			targetPosition.z = -distance;
			hoistTime = pController.hoistSkill.hoistTime;
		}else{
			Debug.Log("This shouldn't happened, check who is trying to use the hoist camera without a character!");
			CameraController.GetInstance().ChangeCameraScrolling(CameraController.ScrollingType.Normal, CameraController.TargetMode.Father, true);
		}
		startTime = Time.time;
    }
	
	public override void SetActive(){
		Initialize(null);
	}
	
	public override void CustomLateUpdate(){
		// Slerp clamps t to [0,1], so once hoistTime has elapsed the camera rests at
		// targetPosition.
		cameraTransform.position = Vector3.Slerp(startPosition, targetPosition, (Time.time - startTime) / hoistTime);
	}
}
