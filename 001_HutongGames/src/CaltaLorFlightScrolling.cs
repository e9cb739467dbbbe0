using UnityEngine;

public class CaltaLorFlightScrolling : BaseCameraScrolling{

	//Plane child of the camera; its z position is kept at zero so that raytracing works properly
	private Transform raytracePlane;
	
	//When set through SetParameter the camera moves to an absolute position instead of following the target
	private bool mAbsoluteMode = false;
	private Vector3 mAbsolutePosition = Vector3.zero;
	
	public CaltaLorFlightScrolling(Camera camera, Transform target) : base(camera, target){
		Initialize(null);
	}
	
	public CaltaLorFlightScrolling(BaseCameraScrolling previousCamera, Transform target) : base(previousCamera, target){
		Initialize(previousCamera);
	}
	
	private void Initialize(BaseCameraScrolling previousCamera){
		
		ConfigurationManager config = ConfigurationManager.GetInstance();
		ConfigurationManager.ConfigurationName eConfigName = ConfigurationManager.ConfigurationName.CameraElement;
		
		distance = (float)config.GetAttribute(eConfigName,"Pixel fire comet","Distance");
		
		// Only direct children are searched, and the last one named "Plane" wins. If none matches,
		// raytracePlane stays null and CustomLateUpdate dereferences it.
		foreach(Transform obj in cameraTransform)
		{
			if(obj.name.CompareTo("Plane") == 0)
			{
				raytracePlane = obj;
			}
		}
	}
	
	//Each time the camera it's activated will call this
	public override void SetActive(){
	}
	
	public override void CustomLateUpdate(){
		Vector3 goalPosition = mAbsolutePosition;	//Used as is only in absolute mode

		// SetParameter never clears mAbsoluteMode, so after the first AbsolutePosition the target
		// is no longer followed.
		if(!mAbsoluteMode)
			goalPosition = target.position + new Vector3(0, 0, -distance) + new Vector3(offset.x, offset.y, 0);
		
		cameraTransform.position = Vector3.Lerp(cameraTransform.position, goalPosition, Time.deltaTime * springiness);
		
		// Runs after the camera moves, so the plane's world z is forced to 0 every frame.
		Vector3 tempPlanePos = raytracePlane.position;
		tempPlanePos.z = 0;
		
		raytracePlane.position = tempPlanePos;
	}

	public override void SetParameter(string parameter, object parameterValue)
	{
		if(parameter.CompareTo("AbsolutePosition") == 0)
		{
			mAbsolutePosition = (Vector3)parameterValue;
			// The z is replaced so the camera keeps its configured depth whatever position is
			// passed.
			mAbsolutePosition.z = -distance;
			mAbsoluteMode = true;
		}
	}
}
