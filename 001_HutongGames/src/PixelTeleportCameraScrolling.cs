using UnityEngine;

//Used to move the camera within the range of the pixel fire, needed for clearly relooking and movement of cam for while raytracing 
public class PixelTeleportCameraScrolling : BaseCameraScrolling{
	
	public PixelTeleportCameraScrolling(Camera camera, Transform target) : base(camera, target){
		Initialize(null);
	}
	
	public PixelTeleportCameraScrolling(BaseCameraScrolling previousCamera, Transform target) : base(previousCamera, target){
		Initialize(previousCamera);
	}
	
	private void Initialize(BaseCameraScrolling previousCamera){
		// The target starts equal to the current FOV, so UpdateFOV stays idle until "FOV" is set.
		mTargetFOV = this.GetCamera().fieldOfView;
		mvTmpFOV = this.GetCamera().fieldOfView;
		
	}
	
	//Each time the camera it's activated will call this
	public override void SetActive(){
	}
	
	public override void CustomLateUpdate(){
		Vector3 goalPosition = target.position + new Vector3(0, 0, -distance) + new Vector3(offset.x, offset.y, 0);

		cameraTransform.position = Vector3.Lerp(cameraTransform.position, goalPosition, Time.deltaTime * springiness);

		// Exact float comparison; UpdateFOV keeps running until the field of view equals the
		// target exactly.
		if(mTargetFOV != GetCamera().fieldOfView)
		{
			UpdateFOV();
		}
	}
	
	public override void SetParameter(string parameter, object parameterValue)
	{
		if(parameter.CompareTo("FOV") == 0)
		{
			// Unboxing needs a boxed float; a boxed int or double throws InvalidCastException.
			mTargetFOV = (float)parameterValue;
			
			mvTmpFOV = this.GetCamera().fieldOfView;
			
			// An equal target leaves mvChangeSign as it was.
			if(mTargetFOV > this.GetCamera().fieldOfView)
			{
				mvChangeSign = true;
			}
			else if(mTargetFOV < this.GetCamera().fieldOfView)
			{
				mvChangeSign = false;
			}
		}
		else if(parameter.CompareTo("FOVSpeed") == 0)
		{
			mFOVChangeSpeed = (float)parameterValue;
		}
	}
}
