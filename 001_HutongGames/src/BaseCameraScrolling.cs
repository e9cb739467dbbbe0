/*
 * Base camera-follow strategy. It holds the camera transform, the followed target, spring and
 * distance settings, and an offset pair: a static current offset shared by every instance, and a
 * base offset per instance. Subclasses move the camera in CustomLateUpdate. The controller's
 * coroutine runner calls ExtraOffsetModify or TimedGoToWorldCoordinates once per frame until they
 * return true. The second constructor hands the camera, offset and velocity over when one strategy
 * replaces another, and both constructors finish in Initialize, which reads level bounds and
 * distance from shared singletons.
 */
using UnityEngine;

public class BaseCameraScrolling
{
	/// <summary>
	/// Static, so every strategy instance reads and writes the same current offset; each
	/// constructor resets it, to zero or to the previous strategy's base offset.
	/// </summary>
	public static Vector2 _currentOffset = Vector2.zero;
	public static Vector2 currentOffset{ 
		get { return _currentOffset; }
		set { _currentOffset = value; }
	}
	
	/// <summary>
	/// Multiplied by Time.deltaTime to get the Lerp fraction in subclasses; at 4 and 0.02 s a
	/// frame, the camera closes 8% of its remaining gap per frame.
	/// </summary>
	public float springiness                                = 4.0f;
	
	/// <summary>
	/// Z coordinate given to the AudioListenerHolder child in Initialize, while that child keeps
	/// the camera's x and y.
	/// </summary>
	public float listenerLevelDistance                      = -5.0f;
	/// <summary>
	/// The camera sits at z = -distance in front of the target; Initialize replaces this default
	/// with the configured value.
	/// </summary>
	public float distance                                   = 600.0f;
	protected Camera camera;
	protected Transform cameraTransform;
	protected Transform target;
	protected Vector2 offset;
	protected Vector3 velocity;
	/// <summary>
	/// Interpolation mode the current target's rigidbody had before SetTarget forced Interpolate;
	/// it is put back when the target changes.
	/// </summary>
	protected RigidbodyInterpolation savedInterpolationSetting;
	/// <summary>
	/// Value that RestoreSpringinnes returns to; only Initialize and SetPermanentSpringiness set
	/// it.
	/// </summary>
	protected float savedSpringiness;
	protected Rect levelBounds;
	protected Camera cameraChild;
	
	#region variables dependent on the game setting
	protected float mFOVChangeSpeed                         = 1.0f;   // degrees per second change we can achieve
	protected float mTargetFOV                              = 1.0f;   // our ultimate target that may change per update
	protected float mFOVDeceleration                        = 0.05f; // the amount of degrees remaining to stop our FOV change event
	#endregion
	
	protected bool mvChangeSign;
	protected float mvMovementETA;
	private float accTime                                   = 1e-10f;
	protected float mvFOVCurveAcc                           = 1.0f;
	protected float mvTmpFOV                                = 1.0f;
	
	public BaseCameraScrolling(Camera camera, Transform target)
	{
		this.camera         = camera;
		cameraTransform     = camera.transform;
		this.target         = target;
		currentOffset       = Vector2.zero;
		velocity            = Vector3.zero;
				
		Initialize();
	}

    public BaseCameraScrolling(BaseCameraScrolling previousCamera, Transform target)
    {
        camera           = previousCamera.camera;
        cameraTransform  = previousCamera.cameraTransform;
        this.target      = target;
        // Takes the previous strategy's base offset, not its current one, so any extra offset in
        // progress is dropped on hand-over.
        currentOffset    = previousCamera.offset;
        velocity         = previousCamera.velocity;
        distance         = previousCamera.distance;
        
        Initialize();
    }
	
	/// <summary>
	/// Shared by both constructors; it needs LevelAttributes and ConfigurationManager instances and
	/// a child named "3D Main Camera" under the camera.
	/// </summary>
	private void Initialize()
	{
		levelBounds             = LevelAttributes.GetInstance().bounds;
        
        Transform listener      = cameraTransform.Find("AudioListenerHolder");
		
		if (listener == null)
		{
			Debug.Log("Camera object is missing the audio listener child. You should update your camera. ");
		}
		else
		{
	    	listener.position   = new Vector3(cameraTransform.position.x, cameraTransform.position.y, listenerLevelDistance);
		}
		// Records the springiness in force now, so that temporary changes can be undone.
		savedSpringiness        = springiness;
	    cameraChild             = cameraTransform.FindChild("3D Main Camera").gameObject.camera;
		
		distance = (float)ConfigurationManager.GetInstance().GetAttribute(ConfigurationManager.ConfigurationName.CameraElement, "Base camera scrolling", "Distance");
	}	
	
	public void UpdateBounds()
	{
		levelBounds = LevelAttributes.GetInstance().bounds;
	}

	public virtual void SetBounds(Rect customBounds)
	{
		levelBounds = customBounds;	
	}
	
	/// <summary>
	/// Puts back the old target's rigidbody interpolation before switching, then saves the new
	/// target's mode and forces Interpolate. A null target, or one without a rigidbody, is skipped
	/// on either side.
	/// </summary>
	public virtual void SetTarget(Transform newTarget, bool snap)
	{
        if (target && target.rigidbody)
	    {
	        target.rigidbody.interpolation = savedInterpolationSetting;
	    }
        
		target     = newTarget;
        
        if (target && target.rigidbody)
        {
            savedInterpolationSetting = target.rigidbody.interpolation;
            target.rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
        }
	}
    
    public void SetTransformPosition(Vector2 position)
    {
        cameraTransform.position = new Vector3(position.x, position.y, cameraTransform.position.z);
    }
    
    /// <summary>
    /// Unlike SetTransformPosition, adds the shared current offset, so the given position is where
    /// the target is, not where the camera ends up.
    /// </summary>
    public virtual void SetPosition(Vector2 position)
    {
        cameraTransform.position = new Vector3(position.x + currentOffset.x, position.y + currentOffset.y, cameraTransform.position.z);
    }
    
    public Vector3 GetPosition()
    {
        return cameraTransform.position;
    }
	
	public void SetTarget(Transform newTarget)
	{
		SetTarget(newTarget, false);
	}
	
	public Transform GetTarget()
	{
		return target;
	}
	
	public virtual Vector2 GetCorrectOffset()
	{
		return offset;
	}
	
	/// <summary>
	/// Example: a target at (10, 2), distance 600 and current offset (1, 3) give (11, 5, -600).
	/// </summary>
	public virtual Vector3 GetTransitionTargetOffset()
	{
		return new Vector3(target.position.x, target.position.y, -distance) + new Vector3(currentOffset.x, currentOffset.y, 0);	
	}
    
    public virtual void SetActive()
    {
        // does nothing here, overridden in child classes
    }
	
	public virtual void CustomLateUpdate()
	{
		// does nothing here, overridden in child classes
	}
	
	public Camera GetCamera()
	{
		return camera;	
	}
	
	public Camera GetCameraChild( string name )
	{
		return cameraTransform.FindChild(name).gameObject.camera;
	}
	
	/// <summary>
	/// Changes both the live value and the one RestoreSpringinnes returns to;
	/// SetTemporalSpringiness changes only the live value.
	/// </summary>
	public void SetPermanentSpringiness(float newSpringiness)
	{
		springiness = savedSpringiness = newSpringiness;
	}
	
	public void SetTemporalSpringiness(float temporalSpringiness)
	{
		springiness = temporalSpringiness;
	}
	
	public void RestoreSpringinnes()
	{
		springiness = savedSpringiness;
	}
	
	public virtual void AddExtraOffset(Vector2 newOffset, float speed)
	{
		CameraController.GetInstance().StartCustomCoroutine( ExtraOffsetModify, new Vector3(newOffset.x, newOffset.y, speed) );
	}
	
	public virtual void ResetExtraOffset(float speed)
	{
		CameraController.GetInstance().StartCustomCoroutine( ExtraOffsetModify, new Vector3(0, 0, speed) );
	} 
	
	public virtual void ResetExtraOffsetYAxis(float speed)
	{
		// Keeps the extra x offset now in effect and eases only y back. With base (2, 1) and
		// current (5, 4), the goal is base + (3, 0) = (5, 1).
		CameraController.GetInstance().StartCustomCoroutine( ExtraOffsetModify, new Vector3(currentOffset.x - offset.x, 0, speed) );		
	}
	
	/// <summary>
	/// Per-frame callback: returns false while still moving, and true once both axes are within
	/// 0.05 of the base offset plus the extra (x, y) from parameters; z is the speed. Each frame
	/// closes deltaTime * speed of the gap, e.g. 0.02 * 5 = 10%, so the first step from 0 toward 2
	/// reaches 0.2. It stops without snapping to the goal.
	/// </summary>
	public bool ExtraOffsetModify(Vector3 parameters)
	{
		Vector2 targetOffset    = offset + new Vector2(parameters.x, parameters.y);
		
		if (Mathf.Abs(currentOffset.x - targetOffset.x) > 0.05f || Mathf.Abs(currentOffset.y - targetOffset.y) > 0.05f)
		{
			float speed = Time.deltaTime * parameters.z;
			// Vector2 is a value type, so the property is read into a copy, changed, then written
			// back whole.
			Vector2 tempOffset   = currentOffset;
			tempOffset.x = Mathf.Lerp(currentOffset.x, targetOffset.x, speed);
			tempOffset.y = Mathf.Lerp(currentOffset.y, targetOffset.y, speed);				
			currentOffset        = tempOffset;
			
			return false;
		}
		
		return true;
	}
	
	public bool HasExtraOffset()
	{
		if(currentOffset != offset)
			return true;
		else
			return false;
	}
    
    /// <summary>
    /// Sets the base offset and the shared current offset together, which cancels any extra offset.
    /// </summary>
    public void SetOffset(Vector2 offset)
    {
        currentOffset = this.offset = offset;
    }
	
	public Vector2 GetCurrentOffset()
	{
		return currentOffset;	
	}
	
	public Vector2 GetOffset()
	{
		return offset;	
	}
	
	/// <summary>
	/// Only one controller callback runs at a time, so this cancels any offset change still in
	/// progress.
	/// </summary>
	public void GoToWorldCoordinates(Vector2 targetPosition, float speed)
	{
		Vector3 parameters = new Vector3(targetPosition.x, targetPosition.y, speed);
		
		CameraController.GetInstance().StartCustomCoroutine(TimedGoToWorldCoordinates, parameters);
	}
	
	/// <summary>
	/// Per-frame callback: moves the camera's x and y, keeping z, by a Lerp fraction of speed *
	/// deltaTime. It returns true once the squared distance is 0.5 or less (about 0.71 units),
	/// without snapping onto the point.
	/// </summary>
	public bool TimedGoToWorldCoordinates(Vector3 parameters)
	{
		Vector2 targetPosition  = new Vector2(parameters.x, parameters.y);
		float speed             = parameters.z;
		
		float dx                = cameraTransform.position.x - targetPosition.x;
		dx *= dx;
		
		float dy                = cameraTransform.position.y - targetPosition.y;
		dy *= dy;
		
		Vector2 current         = new Vector2(cameraTransform.position.x, cameraTransform.position.y);
		
		if (dx + dy > 0.5f)
		{
			current      = Vector2.Lerp(current, targetPosition, speed * Time.deltaTime);
			cameraTransform.position = new Vector3(current.x, current.y, cameraTransform.position.z);
			
			return false;
		}
		
		return true;
	}
	
	public virtual void SetParameter(string parameter, object parameterValue)
	{
		// do nothing
	}
	
	/// <summary>
	/// Eases the field of view toward mTargetFOV; mvTmpFOV is the running value written at each
	/// step.
	/// </summary>
	protected virtual void UpdateFOV()
	{
		float currentFOV = GetCamera().fieldOfView;

		// With a nonzero ETA, accTime counts the time since the move began, and in the last 30% of
		// the ETA the step factor falls linearly. Example: an ETA of 2 s gives a 0.6 s window
		// starting at 1.4 s, and at 1.7 s the factor is (2 - 1.7) / 0.6 = 0.5.
		if( mvMovementETA != 0.0f )
		{
			accTime += Time.deltaTime;

			float mvTimeForAccScheduling = mvMovementETA * 0.3f;

			if( false == mvChangeSign )
			{
				if( accTime > mvMovementETA - mvTimeForAccScheduling )
				{
					mvFOVCurveAcc = ( mvMovementETA - accTime ) / mvTimeForAccScheduling ;
						
					// Past the ETA the factor would turn negative, so it is pinned at a tiny
					// positive value.
					if( mvFOVCurveAcc < 0.0f )
					{
						mvFOVCurveAcc = 0.0001f;	
					}
				}
				else 
				{
					mvFOVCurveAcc = 1.0f;
				}
			}
		}

		// Each branch advances mvTmpFOV by deltaTime * mFOVChangeSpeed * factor while the target
		// side isn't reached, and once it is reached writes mTargetFOV exactly.
		if (mvChangeSign == true)
		{
			if (currentFOV < mTargetFOV)
			{
				mvTmpFOV += Time.deltaTime * mFOVChangeSpeed * mvFOVCurveAcc;
				GetCamera().fieldOfView = mvTmpFOV;
			}
			else
			{
				GetCamera().fieldOfView = mTargetFOV;
			}
		}
		else
		{
			if (currentFOV > mTargetFOV)
			{
				mvTmpFOV += Time.deltaTime * mFOVChangeSpeed * mvFOVCurveAcc;
				GetCamera().fieldOfView = mvTmpFOV;
			}
			else
			{
				GetCamera().fieldOfView = mTargetFOV;
			}
		}
	}
}
