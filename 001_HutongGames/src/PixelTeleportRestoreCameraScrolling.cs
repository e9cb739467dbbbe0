/*
 * Eases the camera from the pixel teleport framing back to normal scrolling. The offset lerps
 * toward the configured centre offset, mirrored when the son looks left, while position lerps at
 * mvSpeed and the field of view follows UpdateFOV. SetParameter("ETA") derives all three speeds
 * from the current state, so EndPoint, TargetOffset, FOV and Acceleration must be set before it.
 */
using UnityEngine;

//Used to move the camera from the transit range of the pixel to the normal, needed for clearly relooking and movement of cam for while raytracing 
public class PixelTeleportRestoreCameraScrolling : BaseCameraScrolling{
	
	public Vector2 mTargetOffset = Vector2.zero;
	public Vector2 mTargetOffsetSpeed = Vector2.one;
	
	private Vector3 mvEndPoint = Vector3.zero;
	
	private float	mvSpeed = 1f;
	private float	mvAcceleration = -0.5f;
	
	
	private float 	mvStartFOV;
	private float	mvStartTime;
	
	public PixelTeleportRestoreCameraScrolling(Camera camera, Transform target) : base(camera, target){
		Initialize(null);
	}
	
	public PixelTeleportRestoreCameraScrolling(BaseCameraScrolling previousCamera, Transform target) : base(previousCamera, target){
		Initialize(previousCamera);
	}
	
	private void Initialize(BaseCameraScrolling previousCamera){
		mTargetFOV = this.GetCamera().fieldOfView;
		mvStartFOV = mvTmpFOV = this.GetCamera().fieldOfView;
		if(previousCamera != null){
			offset = previousCamera.GetOffset();
		}
		
		ConfigurationManager manager = ConfigurationManager.GetInstance();
		mTargetOffset = (Vector2)manager.GetAttribute(ConfigurationManager.ConfigurationName.CameraElement, "Normal camera scrolling", "Center offset");
		
		// Requires PlatformerController.GetSon() to return a controller.
		if (PlatformerController.GetSon().GetLookingDirection () == -1)
			mTargetOffset.x = -mTargetOffset.x;
		
		mvStartTime = Time.time;
	}
	
	//Each time the camera it's activated will call this
	public override void SetActive(){
	}
	
	public override void CustomLateUpdate(){
		
		if(offset != mTargetOffset)
		{	
			UpdateOffset();
		}
		
		Vector3 rawGoalPosition = target.position + new Vector3(offset.x, offset.y, 0);
		
		Vector3 goalPosition = new Vector3(rawGoalPosition.x, rawGoalPosition.y, -distance);

		// Uses mvSpeed, not springiness, so the ETA parameter controls the easing.
		cameraTransform.position = Vector3.Lerp(cameraTransform.position, goalPosition, Time.deltaTime * mvSpeed);

		if(mTargetFOV != this.GetCamera().fieldOfView)
		{
			UpdateFOV();
		}
	}

	private void UpdateOffset()
	{
		offset.x = Mathf.Lerp(offset.x, mTargetOffset.x, Time.deltaTime * mTargetOffsetSpeed.x);
		offset.y = Mathf.Lerp(offset.y, mTargetOffset.y, Time.deltaTime * mTargetOffsetSpeed.y);
	}
	
	public override void SetParameter(string parameter, object parameterValue)
	{
		if(parameter.CompareTo("FOV") == 0)
		{
			mTargetFOV = (float)parameterValue;
			
			mvTmpFOV = this.GetCamera().fieldOfView;
			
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
		else if(parameter.CompareTo("TargetOffset") == 0)
		{
			mTargetOffset = (Vector2)parameterValue;
		}
		else if(parameter.CompareTo("EndPoint") == 0)
		{
			mvEndPoint = (Vector3)parameterValue;
			mvEndPoint = new Vector3(mvEndPoint.x, mvEndPoint.y, -distance);
			
		}
		else if(parameter.CompareTo("Acceleration") == 0)
		{
			mvAcceleration = (float)parameterValue;
		}
		else if(parameter.CompareTo("ETA") == 0)
		{
			float eta = (float)parameterValue;
			
			// An eta of 0 leaves the speeds unchanged and sets mvMovementETA to 1.
			mvMovementETA = 1;
			
			if(eta != 0)
			{
				mvMovementETA = eta;
				
				// An end point 10 units away with eta 2 gives mvSpeed 5.
				mvSpeed = (mvEndPoint - cameraTransform.position).magnitude / eta;
				
				mTargetOffsetSpeed.x = Mathf.Abs(mTargetOffset.x - offset.x) / eta; 
				mTargetOffsetSpeed.y = Mathf.Abs(mTargetOffset.y - offset.y) / eta;
				
				// Solves target = start + v*t + a*t²/2 for v, dividing by a slightly shorter eta -
				// 0.05. Example: 60→40, eta 2, a -0.5 gives (-20+1)/1.95 ≈ -9.74.
				mFOVChangeSpeed = (mTargetFOV - GetCamera().fieldOfView - 0.5f * eta * eta * mvAcceleration) / (eta - 0.05f);
			}
		}
	}
	
	/// <summary>
	/// When growing, it steps linearly by mFOVChangeSpeed. When shrinking, it evaluates the closed
	/// form from mvStartFOV. Once past the target it sets the target exactly.
	/// </summary>
	protected override void UpdateFOV()
	{
		float currentFOV = GetCamera().fieldOfView;
		
		if(mvChangeSign)
		{
			if(currentFOV < mTargetFOV)
			{
				mvFOVCurveAcc -= Time.deltaTime * mFOVDeceleration;
				mvTmpFOV += Time.deltaTime * mFOVChangeSpeed;
				GetCamera().fieldOfView = mvTmpFOV;
				
			}
			else 
			{
				GetCamera().fieldOfView = mTargetFOV;
				return;
			}
		}
		else 
		{
			if(currentFOV > mTargetFOV)
			{
				// Measured from Initialize, not from when ETA was set.
				float time = Time.time - mvStartTime;
				
				mvTmpFOV = mvStartFOV + mFOVChangeSpeed * time + mvAcceleration * 0.5f * time * time;
				GetCamera().fieldOfView = mvTmpFOV;
			}
			else 
			{
				GetCamera().fieldOfView = mTargetFOV;
				return;
			}
		}
	}
}
