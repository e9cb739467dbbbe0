using System;
using UnityEngine;

// This class permits the control of the fov on the relevant cameras
#region Fields, initialization, locks, and setters
public class CameraFovAnimator : SingletonMonoBehaviour< CameraFovAnimator >
{
	/// <summary>
	/// Eases Camera.main and the GlowDepthCamera child toward one target FOV each frame.
	/// </summary>
	private float targetFov;
	public float DefaultFov;
	public float DefaultDamping;
	private float standardFov;
	private float standardDamping;
	private float fovDamping              = 8;
	private bool locked;
	private static CameraLock lastCameraLock;
	private Camera[] controlledCameras;

	public void SetFov(float fov)
	{
		SetFovAndDamping(fov, DefaultDamping);
	}
	
	// Changes the fov and the damping specified parameters. Calls to UnlockChanges undo these changes.
	public void SetFovAndDamping(float fov, float damping)
	{
		// While locked, requests are stored and applied only when the matching lock is released.
		if (locked)
		{
	        standardFov      = fov;
			standardDamping  = damping;
		}
		else
		{
			targetFov        = fov;
			fovDamping       = damping;
		}
	}
	
	// Locks fov and damping for future desired changes.
	// Undo these changes using the returned CameraLock in UnlockChanges
	public CameraLock LockChanges()
	{
		// Only the first lock records the state to restore. A later lock replaces lastCameraLock,
		// so only the newest lock can unlock.
		if (!locked)
		{
			standardFov      = targetFov;
			standardDamping  = fovDamping;			
			locked           = true;
		}
		lastCameraLock       = new CameraLock();
		
		return lastCameraLock;
	}
	
	// Sets the target fov directly, ignoring any lock
	public void SetFovImmediate(float fov)
	{
		targetFov = fov;
	}
	
	// Sets the target fov and damping directly, ignoring any lock
	public void SetFovAndDampingImmediate(float fov, float damping)
	{
		targetFov    = fov;
		fovDamping   = damping;
	}
	
	// Unlocks the updatable on change fov and damping with set changes to their new specified values.
    public void UnlockChanges(CameraLock cameraLock)
    {
		// CameraLock overrides nothing, so Equals compares references.
		if (locked && cameraLock.Equals(lastCameraLock))
		{
			targetFov      = standardFov;
			fovDamping     = standardDamping;
			locked         = false;
		}
    }
	
	public float GetDamping()
	{
		return fovDamping;
	}
	
	public float GetFOV()
	{
		return targetFov;
	}
	
	protected override void Awake()
	{
		// Defaults come from the scene camera's starting FOV and the initial damping of 8.
		targetFov      = DefaultFov = (Camera.main.fieldOfView);
		DefaultDamping = fovDamping;
		controlledCameras = new Camera[]{(Camera.main), (transform.Find("GlowDepthCamera").camera)};
        base.Awake();
	}
	#endregion
	
	private void Update()
	{	             
		foreach (var item in controlledCameras)
		{
			// Both cameras lerp from Camera.main's FOV, so they stay in step. With damping 8 at 60
			// fps, each frame closes about 13% of the gap.
			item.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, targetFov, fovDamping * Time.deltaTime);
		}
	}
}

// Implemented to permit locking and unlocking the ability to change the fov mid animation
#region CameraLock
public class CameraLock{}
#endregion
