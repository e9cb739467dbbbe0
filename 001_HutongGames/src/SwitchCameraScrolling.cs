/*
 * Glides the camera toward another scrolling's GetTransitionTargetOffset position. Within 5 units
 * it activates targetMode's camera and ends character switching. Config must run before the first
 * CustomLateUpdate, because targetScrolling is read there.
 */
using UnityEngine;

public class SwitchCameraScrolling : BaseCameraScrolling {
	
	private CameraController.TargetMode targetMode;
	private BaseCameraScrolling targetScrolling;

	/**
	 * Speed of the glide when switching camera direction
	 */
	public float camSwitchSpeed = 1f;
	
	public SwitchCameraScrolling(Camera camera, Transform target) : base(camera, target){
		Initialize();
	}
	
	public SwitchCameraScrolling(BaseCameraScrolling previousCamera, Transform target) : base(previousCamera, target){
		Initialize();
	}
	
	private void Initialize(){
		camSwitchSpeed = (float)ConfigurationManager.GetInstance().GetAttribute(ConfigurationManager.ConfigurationName.CameraElement, "Switch camera scrolling", "Cam switch speed");
	}
	
	public override void CustomLateUpdate(){

		Vector3 goal = targetScrolling.GetTransitionTargetOffset();

		// The hand-off happens inside 5 world units, so the final approach is left to the next
		// scrolling.
		if(Vector3.Distance(cameraTransform.position, goal) < 5)
		{
			CameraController.GetInstance().SetActiveCamera(targetMode);
			PlatformerController.EndSwitching();
			return;
		} 
		cameraTransform.position = Vector3.Lerp(cameraTransform.position, goal, Time.deltaTime * camSwitchSpeed);
	}

	public void Config(CameraController.TargetMode targetMode, CameraController.ScrollingType targetTypes, BaseCameraScrolling targetScrolling)
	{
		this.targetMode = targetMode;
		this.targetScrolling = targetScrolling;
	}
}
