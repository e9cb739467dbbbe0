/*
 * Singleton MonoBehaviour that owns the camera strategies: one BaseCameraScrolling slot each for
 * father, son and a free target, plus a SwitchCameraScrolling used for transitions. It forwards
 * CustomLateUpdate to whichever strategy is current. Startup must run first, since it sets the
 * instance and builds the initial strategies. Strategy changes build a new object from the current
 * one and put it in a mode's slot, and the current pointer follows when it pointed at that slot.
 * It also runs a single per-frame callback for the strategies, restarting on each request.
 */
using UnityEngine;
using System.Collections;

public class CameraController : MonoBehaviour
{	
	public enum ScrollingType { Normal, Hoist, PixelFlight, TransformType, SwitchCameraType, Climb, CaltaLorFlight, PixelTeleport, PixelTeleportRestore, Fixed, Flight }
	public enum TargetMode { Son, Father, Target }
	/// <summary>
	/// Set from Camera.main in Startup; the strategies use this component's own camera.
	/// </summary>
	public static Camera MainCamera { get; private set; }
	
	public float CameraOffsetDamping                       = 0.5f;
	/// <summary>
	/// Type recorded for the target slot; the father and son types start at the enum's first value,
	/// Normal.
	/// </summary>
	private ScrollingType targetScrollingType              = ScrollingType.TransformType;
	
	private BaseCameraScrolling currentCameraScrolling;
	private BaseCameraScrolling fatherCamera;
	private BaseCameraScrolling sonCamera;
	private BaseCameraScrolling targetCamera;
	private SwitchCameraScrolling switchCameraScrolling;
		
	private ScrollingType fatherScrollingType;
	private ScrollingType sonScrollingType;
	/// <summary>
	/// Last mode chosen; ChangeCameraScrolling updates it even when it doesn't activate the new
	/// strategy.
	/// </summary>
	public TargetMode currentTargetMode;
				
    private static CameraController instance               = null;
	/// <summary>
	/// True while CustomCoroutine runs a callback; it decides whether a new request must stop the
	/// old one first.
	/// </summary>
	private bool coroutineStarted                          = false;
	/// <summary>
	/// Bundles the callback and its Vector3 argument so both pass through StartCoroutine's single
	/// object parameter.
	/// </summary>
	public struct CoroutineConfig
	{
		public Vector3 parameters;
		public CallbackFunction function;
	}

	/// <summary>
	/// When false, CustomLateUpdate skips the current strategy, so the camera stays where it is.
	/// </summary>
	private bool mvEnabled								   = true;
	
	/// <summary>
	/// Null until Startup has run.
	/// </summary>
	public static CameraController GetInstance()
	{
        return instance;
    }
	
	public void Startup()
	{
		instance                                    = this;
		MainCamera                                  = Camera.main;
        
        // Father and son strategies exist only for spawned characters, so either slot can stay
        // null.
        if (PlatformerController.FatherSpawned)
        {
            fatherCamera                            = new NormalCameraScrolling(camera, PlatformerController.GetFather().myTransform);
        }
        if (PlatformerController.SonSpawned)
        {
            sonCamera                               = new NormalCameraScrolling(camera, PlatformerController.GetSon().myTransform);
        }
	    
		targetCamera                                = new NormalCameraScrolling(camera, PlatformerController.GetSon().myTransform);
		switchCameraScrolling                       = new SwitchCameraScrolling(camera, PlatformerController.GetSon().myTransform);
        
        // The son is used only if spawned and controlled; otherwise the father is used, even when
        // the father was not spawned.
        if (PlatformerController.SonSpawned && PlatformerController.GetSon().IsControlled())
        {
            currentCameraScrolling = sonCamera;
            currentTargetMode = TargetMode.Son;
        }
        else
        {
            currentCameraScrolling = fatherCamera;
            currentTargetMode = TargetMode.Father;
        }
	}
	
	// <summary>
    //  ofsset values relative to center of the camera
    // </summary>
	public static void UseCustomOffset(bool son, Vector2 offset, float damping)
	{
		if (!son)
		{
			NormalCameraScrolling.FatherTargetOffset        = offset;
		}
		else
		{
			NormalCameraScrolling.SonTargetOffset           = offset;
		}
		
		NormalCameraScrolling.TargetOffsetDamping       = damping;
	}
	
	public static void UseDefaultOffset(bool son, float damping)
	{
		if (!son)
		{
			NormalCameraScrolling.FatherTargetOffset        = GetDefaultOffset();
		}
		else
		{
			NormalCameraScrolling.SonTargetOffset           = GetDefaultOffset();
		}
		
		NormalCameraScrolling.TargetOffsetDamping       = damping;
	}
	
	/// <summary>
	/// Returns zero unless the current strategy is a NormalCameraScrolling. Otherwise it returns
	/// that strategy's base offset with x made positive, e.g. (-3, 2) becomes (3, 2).
	/// </summary>
	public static Vector2 GetDefaultOffset()
	{
		NormalCameraScrolling defaultCamera = GetInstance().GetCameraScrolling() as NormalCameraScrolling;
		
		if (defaultCamera != null)
		{
			return AbsoluteDirection(defaultCamera.GetOffset());
		}
		
		return Vector2.zero;
	}
    
	private static Vector2 AbsoluteDirection(Vector2 v)
	{
		return new Vector2(Mathf.Abs(v.x), v.y);
	}
    
    public void CustomLateUpdate()
    {
		if (mvEnabled)
		{
        	currentCameraScrolling.CustomLateUpdate();
		}
    }
	
	public void SetStatus( bool enable )
	{
		mvEnabled = enable;
	}
	
	#region Camera scrolling
	/// <summary>
	/// Hands the camera to the switch strategy, configured with the chosen mode's stored type and
	/// strategy. Any running callback is stopped first, so it can't keep moving the camera during
	/// the switch.
	/// </summary>
	public void SwitchToTarget(TargetMode targetMode)
	{
		currentTargetMode = targetMode;
		currentCameraScrolling = switchCameraScrolling;
		
	    StopCustomCoroutine();
	    
		if (targetMode == TargetMode.Father)
		{
			switchCameraScrolling.Config(targetMode, fatherScrollingType, fatherCamera);
		}
		else if (targetMode == TargetMode.Son)
		{
			switchCameraScrolling.Config(targetMode, sonScrollingType, sonCamera);
		}
		else
		{
			switchCameraScrolling.Config(targetMode, targetScrollingType, targetCamera);
		}
	}
	
	/// <summary>
	/// Like SwitchToTarget, but for a character (father or son only), and it leaves
	/// currentTargetMode unchanged.
	/// </summary>
	public void SwitchToCharacter(PlatformerController pc)
	{
		currentCameraScrolling = switchCameraScrolling;
				
	    StopCustomCoroutine();
	    
		if (pc.IsFather())
		{
			switchCameraScrolling.Config(TargetMode.Father, fatherScrollingType, fatherCamera);
		}
		else
		{
			switchCameraScrolling.Config(TargetMode.Son, sonScrollingType, sonCamera);
		}
	}

    // <summary>
    //  type: new camera scrolling type. 
    //  targetMode: camera used (Father, Son, target)
    //  setActiveCamera: set current camera to the new one (create on).
    // </summary>
	public void ChangeCameraScrolling(ScrollingType type, TargetMode targetMode, bool setActiveCamera)
	{
		switch (targetMode)
		{
			case TargetMode.Father:
				ChangeCameraScrolling(type, targetMode, fatherCamera.GetTarget(), setActiveCamera);
				break;
			case TargetMode.Son:
				ChangeCameraScrolling(type, targetMode, sonCamera.GetTarget(), setActiveCamera);
				break;
			case TargetMode.Target:
				ChangeCameraScrolling(type, targetMode, targetCamera.GetTarget(), setActiveCamera);
				break;
		}
	}
	
	/// <summary>
	/// The new strategy is built from currentCameraScrolling and carries over its camera, offset
	/// and velocity. It replaces the mode's slot and type. If that slot was current, current moves
	/// to the new strategy, and setActiveCamera makes it current in any case.
	/// </summary>
	public void ChangeCameraScrolling(ScrollingType type, TargetMode targetMode, Transform target, bool setActiveCamera)
	{
		BaseCameraScrolling newCameraScrolling = CreateCameraScrolling(type, target);
		// Types with no strategy (PixelFlight, SwitchCameraType) leave every mode as it was.
		if (newCameraScrolling == null)
			return;
		
		currentTargetMode                      = targetMode;
		
		switch (targetMode)
		{
			case TargetMode.Father:
				fatherScrollingType = type;
				if (currentCameraScrolling == fatherCamera)
					currentCameraScrolling = newCameraScrolling;
				fatherCamera = newCameraScrolling;
				break;
			case TargetMode.Son:
				sonScrollingType    = type;
				if (currentCameraScrolling == sonCamera)
					currentCameraScrolling = newCameraScrolling;
				sonCamera = newCameraScrolling;
				break;
			case TargetMode.Target:
				targetScrollingType = type;
				if (currentCameraScrolling == targetCamera)
					currentCameraScrolling = newCameraScrolling;
				targetCamera = newCameraScrolling;
				break;
		}
	    
        if (setActiveCamera && newCameraScrolling != null)
        {
                currentCameraScrolling = newCameraScrolling;
        }
    }
    	
	/// <summary>
	/// Every strategy is created from currentCameraScrolling, so a current strategy must already
	/// exist.
	/// </summary>
	public BaseCameraScrolling CreateCameraScrolling(ScrollingType type, Transform target)
	{
		BaseCameraScrolling newCameraScrolling = null;
		
		switch (type)
		{
			case ScrollingType.Normal:			
				newCameraScrolling = new NormalCameraScrolling(currentCameraScrolling, target);
				break;
			
			case ScrollingType.Hoist:
				newCameraScrolling = new HoistCameraScrolling(currentCameraScrolling, target);
				break;
			
			case ScrollingType.Climb:
				newCameraScrolling = new ClimbCameraScrolling(currentCameraScrolling, target);
				break;
	
			case ScrollingType.TransformType:
				newCameraScrolling = new TransformCameraScrolling(currentCameraScrolling, target);
				break;
			
			case ScrollingType.CaltaLorFlight:
				newCameraScrolling = new CaltaLorFlightScrolling(currentCameraScrolling, target);
				break;
			
			case ScrollingType.PixelTeleport:
				newCameraScrolling = new PixelTeleportCameraScrolling(currentCameraScrolling, target);
				break;
				
			case ScrollingType.PixelTeleportRestore:
				newCameraScrolling = new PixelTeleportRestoreCameraScrolling(currentCameraScrolling, target);
				break;
				
			case ScrollingType.Fixed:
			    newCameraScrolling = new FixedCameraScrolling(currentCameraScrolling, target);
			    break;
			    
			case ScrollingType.Flight:
			    newCameraScrolling = new FlightCameraScrolling(currentCameraScrolling, target);
			    break;
		}
		
		return newCameraScrolling;
	}
	
	// this method is used when entering a new world without a checkpoint since 
	// when loading a level, all cameras come from other scenes
	
	// To use this method, camera instances must exist (thus the Startup must happen before calling this method)
	public void SetActiveCamera(TargetMode targetMode)
	{
		switch (targetMode)
		{
			case TargetMode.Father:
				currentCameraScrolling                  = fatherCamera;
				break;
			case TargetMode.Son:
				currentCameraScrolling                  = sonCamera;
				break;
			case TargetMode.Target:
				currentCameraScrolling                  = targetCamera;
				break;
		}
		
		currentCameraScrolling.SetActive();
	}
	
	/// <summary>
	/// Like ChangeCameraScrolling with an already-built strategy, but the slot's recorded type and
	/// currentTargetMode stay unchanged.
	/// </summary>
	public void SetCameraScrolling(BaseCameraScrolling newCameraScrolling, TargetMode targetMode)
	{
		switch (targetMode)
		{
			case TargetMode.Father:
				if (currentCameraScrolling == fatherCamera)
					currentCameraScrolling = newCameraScrolling;
				fatherCamera = newCameraScrolling;
				break;
			case TargetMode.Son:
				if (currentCameraScrolling == sonCamera)
					currentCameraScrolling = newCameraScrolling;
				sonCamera = newCameraScrolling;
				break;
			case TargetMode.Target:
				if (currentCameraScrolling == targetCamera)
					currentCameraScrolling = newCameraScrolling;
				targetCamera = newCameraScrolling;
				break;
		}
	}
	
	public BaseCameraScrolling GetCameraScrolling()
	{
		return currentCameraScrolling;
	}
	#endregion
	
	/// <summary>
	/// If a callback is active, StopAllCoroutines ends it before the new one starts, and it also
	/// ends any other coroutine on this component.
	/// </summary>
	public void StartCustomCoroutine(CallbackFunction function, Vector3 parameters)
	{
		CoroutineConfig config      = new CoroutineConfig();
		config.parameters           = parameters;
		config.function             = function;
		
		// if you call twice this any coroutine is stopped causing a leak.. 
		if (coroutineStarted)
		{
			StopAllCoroutines();
			coroutineStarted        = false;
		}
		
		// Started by name, with the config as its single argument.
		StartCoroutine("CustomCoroutine", config);
	}
	
	/// <summary>
	/// Calls the callback once right away and again each frame until it returns true, then clears
	/// the flag; when a run is stopped, the caller that stops it clears the flag instead.
	/// </summary>
	private IEnumerator CustomCoroutine(CoroutineConfig config)
	{
		coroutineStarted = true;
		
		while(!config.function(config.parameters))
		{
			yield return null;
		}
		
		coroutineStarted = false;
	}
	
	/// <summary>
	/// Does nothing when no callback is running, so other coroutines on this component are left
	/// alone in that case.
	/// </summary>
	public void StopCustomCoroutine()
	{
		if (coroutineStarted)
		{
			StopAllCoroutines();
			coroutineStarted = false;
		}
	}
	
	
	public TargetMode GetCurrentTargetMode()
	{
		return currentTargetMode;
	}
	
	
	// Special life orb camera plane position restore on load (for double jump toggle fix)
	private Vector3 raytracePlaneLocalPosition;		// Saved local position of the RayTrace plane object located in the camera child tree
	
	// Save off the RayTrace plane position before going to the main menu so it can be restored
	public void SaveRayTracePlaneLocalPosition()
	{
		// Go through the children and find the plane
		foreach( Transform cameraChild in transform )
		{
			// Matches the exact name; if several children are called Plane, the last one's
			// position is kept.
			if( cameraChild.name.CompareTo( "Plane" ) == 0 )
			{
				raytracePlaneLocalPosition = cameraChild.localPosition;
			}
		}
	}
	
	// Restore the RayTrace plane position after returning from the main menu.
	// This must be called after the SaveRayTracePlaneLocalPosition() call.
	public void RestoreRayTracePlaneLocalPosition()
	{
		// Go through the children and find the plane
		foreach( Transform cameraChild in transform )
		{
			if( cameraChild.name.CompareTo( "Plane" ) == 0 )
			{
				// If no save has happened, this writes the default zero vector.
				cameraChild.localPosition = raytracePlaneLocalPosition;
			}
		}
	}
}
