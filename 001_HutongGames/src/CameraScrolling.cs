using UnityEngine;
using System.Collections;

/// <summary>
/// Follows one target each frame through CustomLateUpdate, easing toward GetGoalPosition. The
/// static accessors reach only the last initialized instance.
/// </summary>
public class CameraScrolling : MonoBehaviour {

	//if the object is not a player, like a trap, it will follow anyway
    public bool forceFollowObject = false;
    //if the update has to be deactivated for some reason. Ugly, but it works
    public bool disableUpdate = false;
    //if we're swicthing chars
    public bool switching = false;

    protected Transform target;       //Object to follow
    protected PlatformerController pController;       //In case the object has one
	protected LevelAttributes levelAttributes;          //Activates the bounds
	protected Rect levelBounds;							//The bounds of the level

    public float ctaDistanceModifier = 1f;    //CTA = Close To Action. They modify the camera behavior to be more cool when the player is moving fast
    public float ctaVelocityLookAhead = 0.15f;
    public Vector2 ctaMaxLookAhead = new Vector2(3f, 3f);

    public Vector2 centerOffset = new Vector2(0f, 0f);     //when the object is centered in the middle of the screen
    public float directionChangeSpeed = 1f;   //How long does it take for the camera to go to the other side when turning
    public float directionChangeWaitTime = 0.5f;    //How long does the camera takes to translate, since it depends on delta so it's variable
    public float minOffsetMovement = 0.4f;    //In case there's an horizontal offset, the camera checks if the character moved toward it and modifies it 
    public float distance = 15f;   //the Z distance from the object
    public float springiness = 4f;   //the lower, the more springy it gets
    protected float savedSpringiness = 4f;   //In case we need to change it temporarily
    public float camSwitchSpeed = 4f;    //How fast switches characters

    //Properties for lerps
    protected float lastY;

    //jump
    protected bool jumpFinished = true;
    //direction cam
    protected Vector2 tmpCenterOffset = Vector2.zero;
    /// <summary>
    /// Facing sign: +1 is right and -1 is left. A direction of zero counts as left.
    /// </summary>
    protected float lastDirection = 1f;
    protected Vector2 extraOffset = Vector2.zero;
    protected RigidbodyInterpolation savedInterpolationSetting;
    protected float lastXPosition;
    protected bool coroutineStarted;                 //makes sure the Y offset coroutine works
    protected Camera cameraChild; // The 3D camera
    public float listenerLevelDistance = -5f;		// Distance of the AudioListener from the camera

	protected static CameraScrolling cameraScrolling = null; // Singleton
    public static Vector3 LastGoalPosition { get; private set; }

	/// <summary>
	/// Returns false and leaves the component disabled when AudioListenerHolder is missing. The
	/// singleton is already set by then, so the static accessors work either way.
	/// </summary>
	public bool Initialize() {
		// Deactivate render until correctly initialized
		enabled = false;
		// Needs a child named "3D Main Camera", or this line throws.
		cameraChild = transform.FindChild("3D Main Camera").gameObject.camera;
		levelAttributes = LevelAttributes.GetInstance();
		levelBounds = levelAttributes.bounds;
		cameraScrolling = this;
        // GetGoalPosition uses tmpCenterOffset. centerOffset is the value the easing coroutines
        // move it toward.
        tmpCenterOffset = centerOffset;
		if (target && target.GetComponent<PlatformerController>())
		{
			pController = target.GetComponent<PlatformerController>();
		}

		Transform audioSourceHolder = transform.Find("AudioListenerHolder");
		if(audioSourceHolder == null)
		{
			Debug.Log("Camera object is missing the audio listener child. You should update your camera. ");
			return false;
		}

		// Sets a world Z, not an offset from the camera.
		audioSourceHolder.position = new Vector3 (transform.position.x, transform.position.y, listenerLevelDistance);
		
		savedSpringiness = springiness;
		enabled = true;

		return true;
	}

	//Update the level constraints if it's changed maps
	public void UpdateBounds()
	{
		levelBounds = levelAttributes.bounds;
	}
	//Update the level constraints passing a custom bounds
	public void SetBounds(Rect customBounds)
	{
		levelBounds = customBounds;
	}
	
    public void SetTarget(Transform newTarget, bool snap) 
	{
		Debug.Log("New target!");
		if (target)
        {
			// Gives the old target back the interpolation mode it had before it was followed.
			Rigidbody targetRigidbody = target.rigidbody;
			if(targetRigidbody)
			{
				targetRigidbody.interpolation = savedInterpolationSetting;
			}
        }
        target = newTarget;
		if (target)
		{
			Rigidbody targetRigidbody = target.rigidbody;
			if(targetRigidbody)
			{
				// Interpolation smooths the body's rendered motion between physics steps. The
				// previous mode is kept for the restore above.
				savedInterpolationSetting = targetRigidbody.interpolation;
				targetRigidbody.interpolation = RigidbodyInterpolation.Interpolate;
			}
		}
		// Update CTA items if it's a platformer controller
		PlatformerController targetPC = target ? target.GetComponent<PlatformerController>() : null;
		if (targetPC) 
		{
			pController = targetPC;

			// Mirrors the horizontal offset to the facing side at once, without easing.
			if(pController.GetDirection().x > 0f){
				if(centerOffset.x < 0f){
					centerOffset.x = -centerOffset.x;
					tmpCenterOffset.x = centerOffset.x;
					lastDirection = 1f;
				}
			}else{
				if(centerOffset.x > 0f){
					centerOffset.x = -centerOffset.x;
					tmpCenterOffset.x = centerOffset.x;
					lastDirection = -1f;
				}
			}
		}else{
			// Targets without a controller get no offset and are framed dead centre.
			tmpCenterOffset     = Vector2.zero;
			centerOffset = Vector2.zero;
		}

        if (snap) 
		{
            // Jumps straight to the goal instead of easing there over several frames.
            transform.position = GetGoalPosition();
		}
    }

    public void SetBasePosition(Vector2 position) 
	{
		transform.position = new Vector3(position.x, position.y, transform.position.z);
    }

    public void SetBasePosition(Vector3 position) 
	{
        transform.position = new Vector3(position.x, position.y, position.z);
    }
	
	public void SetPosition(Vector2 position)
	{
		// Adds centerOffset, not the eased tmpCenterOffset, so the target lands at its resting
		// framing.
		transform.position = new Vector3(position.x + centerOffset.x, position.y + centerOffset.y, transform.position.z);
	}
	
	public void SetPosition(Vector3 position)
	{
		transform.position = new Vector3(position.x + centerOffset.x, position.y + centerOffset.y, position.z);
	}
	
	public Vector3 GetPosition()
	{
		return transform.position;
	}
	
    public void SetTarget(Transform newTarget) 
	{
        SetTarget(newTarget, false);
    }

    public Transform GetTarget() 
	{
        return target;
    }

    public void CustomLateUpdate() 
	{
		// A Player-tagged target needs a PlatformerController set through SetTarget, because
		// FollowTarget reads pController without a null check. forceFollowObject sends such
		// targets through FollowObject instead.
		if(target && target.tag == "Player" && !forceFollowObject)
		{
			FollowTarget ();
		}else{
			FollowObject ();
		}
		// Keeps the child camera's zoom matched to this camera after the move.
		if (cameraChild) {
			cameraChild.orthographicSize = cameraScrolling.camera.orthographicSize;
			cameraChild.fieldOfView = cameraScrolling.camera.fieldOfView;
		}
	}
	
	
	//Follow the characters programatically, to be used outside cutscenes only
	void FollowObject()
	{
        if (target == null) return;
        Vector3 goalPosition = GetGoalPosition();
        float tmpY = transform.position.y;
        // Moves deltaTime * springiness of the remaining distance. At 60 fps and springiness 4
        // that is about 6.7% per frame, and a t of 1 or more snaps.
        transform.position = Vector3.Lerp(transform.position, goalPosition, Time.deltaTime * springiness);
        Vector3 viewportPosition = camera.WorldToViewportPoint(target.position);
        // Do not modify Y when in jump and the jump does not end the while vertically centered
        if (Mathf.Abs(lastY - target.position.y) < 1 && viewportPosition.y < 0.7f && viewportPosition.y > 0.3f){
            transform.position = new Vector3(transform.position.x, tmpY, transform.position.z);
        }
	}
	
	//Follow the character with the mouse/keyboard/touche controls the player
    private void FollowTarget()
	{
        Vector3 goalPosition = GetGoalPosition();
        float tmpY = transform.position.y;

        if(!switching){
            transform.position = Vector3.Lerp(transform.position, goalPosition, Time.deltaTime * springiness);
        }else{
            transform.position = Vector3.Lerp(transform.position, goalPosition, Time.deltaTime * camSwitchSpeed);
        }

        // switching clears within 0.1 units of the goal, so camSwitchSpeed governs only the
        // transition.
        if(Vector3.Distance(transform.position, goalPosition) < 0.1f){
            switching = false;
        }

        if(pController.IsJumping()){
            // First jump frame update the target Y position
            if(jumpFinished){
                lastY = target.position.y;
            }
            // Jump has started y not finished
            jumpFinished = false;
            Vector3 viewportPosition = camera.WorldToViewportPoint(target.position);
            // Do not modify Y when in jump and the jump does not end the while vertically centered
            if(Mathf.Abs(lastY - target.position.y) < 2.5f && viewportPosition.y < 0.7f && viewportPosition.y > 0.3f){
                transform.position = new Vector3(transform.position.x, tmpY, transform.position.z);
            }
        }else if(!jumpFinished){
            // Update the target Y position when the jump is finished
            Vector3 viewportPosition = camera.WorldToViewportPoint(target.position);
            jumpFinished = true;
            // The landing frame keeps the held Y only if the target came down within 1 unit of
            // takeoff. Later frames follow Y normally.
            if(Mathf.Abs(lastY - target.position.y) < 1 && viewportPosition.y < 0.7f && viewportPosition.y > 0.3f){
                transform.position = new Vector3(transform.position.x, tmpY, transform.position.z);
            }
        }

    }

    public Vector3 GetGoalPosition() 
	{
		// With no target the goal is the current position, so the camera stays put.
		if (!target) {
			LastGoalPosition = transform.position;
			return transform.position;
		}
		float distMod = 1f;
		float velLook = 0f;
		Vector2 maxLook = new Vector2(0f,0f);
		// Update the close to action parameters
		distMod = ctaDistanceModifier;
		velLook = ctaVelocityLookAhead;
		maxLook = ctaMaxLookAhead;
		if (pController) {
			// Side effect: this may flip centerOffset after a change of facing.
			CalculateCenterOffset(pController.GetDirection().x);
		}
		//New position to calculate raw position
		Vector3 goalPosition = target.position;
		// Dropping the target's Z makes camera depth -distance * ctaDistanceModifier whatever the
		// target's depth. 15 and 1 give Z = -15.
		goalPosition.z = 0;
		//Calculate the base position of the camera. 
		Vector3 newPosition = goalPosition + new Vector3 (tmpCenterOffset.x, tmpCenterOffset.y, -distance * distMod);
		//Calculate velocity if the object has one
		Vector3 velocity = Vector3.zero;
		//If there's a rigid body, get its velocity
		Rigidbody targetRigidbody = target.rigidbody;
		if (targetRigidbody)
		{
			velocity = targetRigidbody.velocity; 
		}
		
		// If there's a controller, create intention by its direction
		if (pController) 
		{
			// A controller's velocity overrides the rigidbody's when both exist.
			velocity = pController.GetVelocity();
		}
		// Example: an x velocity of 10 × 0.15 gives 1.5, which is kept. 30 × 0.15 gives 4.5, which
		// is clamped to 3.
		Vector3 lookAhead = velocity * velLook; //this offset is the velocity that the character has right now multiplied by a inherent value in the camera.
		//Clamp so it doesn't get crazy when the characters is jumping or something. Z is always set to 0
		lookAhead.x = Mathf.Clamp(lookAhead.x, -maxLook.x, maxLook.x);
		lookAhead.y = Mathf.Clamp(lookAhead.y, -maxLook.y, maxLook.y);
		lookAhead.z = 0;
		//This happend in terrible times, and now it works
		if(float.IsNaN(lookAhead.x)){
			lookAhead.x = 0;
		}
		if(float.IsNaN(lookAhead.y)){
			lookAhead.y = 0;
		}
		//Add new look-ahead position
		newPosition += lookAhead;
		Vector3 levelOffset= Vector3.zero; 
		Vector3 tempPosition = transform.position;
		//The bounds are in camera coordinates, so first move to the new position to get the viewport, then we can calculate if the limits have been reached
		transform.position = newPosition;
		Vector3 viewport3DPosition = camera.WorldToViewportPoint(goalPosition);
		// Corners are measured at the target's depth, Z = 0.
		Vector3 cornerPosition = camera.ViewportToWorldPoint(new Vector3(1, 1, viewport3DPosition.z));
		//Limit the bounds at the maximum position
		levelOffset.x = Mathf.Min(levelBounds.xMax - cornerPosition.x, 0);
		levelOffset.y = Mathf.Min(levelBounds.yMax - cornerPosition.y, 0);
		newPosition += levelOffset;
		//Check minumum position
		transform.position = newPosition;
		// The minimum edge is applied after the maximum, so when the view is larger than the level
		// the left and bottom edges win.
		Vector3 viewport3DPositionMin = camera.ViewportToWorldPoint(new Vector3 (0, 0, viewport3DPosition.z));
		levelOffset.x = Mathf.Max(levelBounds.xMin - viewport3DPositionMin.x, 0);
		levelOffset.y = Mathf.Max(levelBounds.yMin - viewport3DPositionMin.y, 0);
		newPosition += levelOffset;
		//Reset the transform to the last position
		transform.position = tempPosition;
		LastGoalPosition = newPosition;
		
		Debug.Log(newPosition);
		return newPosition;
    }
	
	//Checks if there's been a direction change, so the camera offset can be accomodated to that
	void CalculateCenterOffset(float direction)
    {
		// Only centerOffset flips here. tmpCenterOffset keeps its value until it is eased or set.
		if(((lastDirection > 0)&&(direction <= 0))||((lastDirection <= 0)&&(direction>0))){
			lastXPosition = pController.myTransform.position.x;
			lastDirection = direction;
			if((direction > 0 && centerOffset.x < 0) || (direction < 0 && centerOffset.x > 0)){
                centerOffset.x = -centerOffset.x;
			}
		}
	}
	
	//Coroutine to make the direction change
	IEnumerator DirectionChange(){
		// Stops within 0.1 units. With no horizontal input the easing runs at 30% speed.
		while(Mathf.Abs(tmpCenterOffset.x-centerOffset.x) > 0.1f){
			if((Mathf.Abs(InputManager.GetInstance().GetAxisRaw("Horizontal")) < 0.1f)){
				tmpCenterOffset.x = Mathf.Lerp (tmpCenterOffset.x, centerOffset.x, Time.deltaTime * directionChangeSpeed * 0.3f);
			}else{
            	tmpCenterOffset.x = Mathf.Lerp (tmpCenterOffset.x, centerOffset.x, Time.deltaTime * directionChangeSpeed);
			}
			yield return null;
		}
	}

	// Get the camera, useful for gui and stuff
	public static CameraScrolling GetCameraScrolling()
	{
		return cameraScrolling;
	}

	public static Camera GetCamera()
	{
		// Falls back to Camera.main until Initialize has run.
		Camera returnCamera = Camera.main;
		if(cameraScrolling != null)
		{
			returnCamera = cameraScrolling.camera;
		}
		return returnCamera;
	}
	
	public static Camera GetCameraChild(string name)
	{
		// Needs Initialize to have run and a child with this name.
		return cameraScrolling.camera.transform.FindChild(name).gameObject.camera;
	}

    public static void SetPermanentSpringiness(float newSpringiness) 
	{
		// The static springiness setters do nothing until Initialize has run.
		if (cameraScrolling == null) return;
        // Storing both values makes this the value RestoreSpringinnes returns to.
        cameraScrolling.savedSpringiness = cameraScrolling.springiness = newSpringiness;
    }

    public static void SetTemporalSpringiness(float temporalSpringiness) 
	{
		if (cameraScrolling == null) return;
        cameraScrolling.springiness = temporalSpringiness;
    }

    public static void RestoreSpringinnes() 
	{
		if (cameraScrolling == null) return;
        cameraScrolling.springiness = cameraScrolling.savedSpringiness;
    }
	
	public void SwitchCharCenteredMode(bool enable, Vector2 newOffset)
	{
	}

    //newOffset is a Vector2 that adds to the current centerOffset to displace the camera to see something important
    //speed is how fast it goes there. You need to re-center it manually when you've seen enough
    public void AddExtraOffset(Vector2 newOffset, float speed)
    {
        if (coroutineStarted)
        {
            // The string form of StopCoroutine stops only coroutines started by name, which is how
            // every offset coroutine here is started.
            StopCoroutine("ExtraOffsetModify");
        }
        extraOffset = newOffset;
        StartCoroutine("ExtraOffsetModify", speed);
    }

    //Reset the position of the extra offset to make it follow the character again. 
    public void ResetExtraOffset(float speed)
    {
        if (coroutineStarted)
        {
            StopCoroutine("ExtraOffsetModify");
        }
        extraOffset = Vector2.zero;
        StartCoroutine("ExtraOffsetModify", speed);
    }

    //Coroutine for the extra offset
    private IEnumerator ExtraOffsetModify(float speed)
    {
        // The target is fixed when the coroutine starts, so a direction flip during easing is
        // picked up only by the next call.
        Vector2 targetOffset = centerOffset + extraOffset;
        coroutineStarted = true;
        // Ends within 0.05 units on both axes without snapping. A StopCoroutine skips the reset
        // below, leaving coroutineStarted true.
        while (Mathf.Abs(tmpCenterOffset.x - targetOffset.x) > 0.05f || Mathf.Abs(tmpCenterOffset.y - targetOffset.y) > 0.05f)
        {
            float t = Time.deltaTime * speed;
            tmpCenterOffset.x = Mathf.Lerp(tmpCenterOffset.x, targetOffset.x, t);
            tmpCenterOffset.y = Mathf.Lerp(tmpCenterOffset.y, targetOffset.y, t);
            yield return null;
        }
        coroutineStarted = false;
    }

    //Reset the position of the extra offset to make it follow the character again. Just in the Y axis. JUST TO BE USED IN VERTICAL PLATFORMS
    public void ResetExtraOffsetYAxis(float speed)
    {
        StopCoroutine("ExtraOffsetModifyYAxis");
        if (coroutineStarted)
        {
            StopCoroutine("ExtraOffsetModify");
        }
        extraOffset.y = 0;
        StartCoroutine("ExtraOffsetModify", speed);
    }

    //newOffset is a Vector2 that adds to the current centerOffset to displace the camera - IN THE Y AXIS - to see something important
    //speed is how fast it goes there. You need to re-center it manually when you've seen enough
    public void AddExtraOffsetYAxis(Vector2 newOffset, float speed)
    {
        // Any running Y-axis easing is stopped unconditionally before restarting.
        StopCoroutine("ExtraOffsetModifyYAxis");
        if (coroutineStarted)
        {
            StopCoroutine("ExtraOffsetModify");
        }
        extraOffset = newOffset;
        // Only Y is eased, but the whole newOffset is stored, so its X still counts for
        // HasExtraOffset and later full easing.
        StartCoroutine("ExtraOffsetModifyYAxis", speed);
    }

    //Coroutine for the extra offset in Y axis
    private IEnumerator ExtraOffsetModifyYAxis(float speed)
    {
        Vector2 targetOffset = centerOffset + extraOffset;
        coroutineStarted = true;
        while (Mathf.Abs(tmpCenterOffset.y - targetOffset.y) > 0.05f)
        {
            tmpCenterOffset.y = Mathf.Lerp(tmpCenterOffset.y, targetOffset.y, Time.deltaTime * speed);
            yield return null;
        }
        coroutineStarted = false;
    }

    public bool HasExtraOffset()
    {
        // Reports the requested offset, not the eased one, even while easing is still under way.
        if (extraOffset != Vector2.zero)
        {
            return true;
        }
        return false;
    }

    //Set the offset right now. Mainly used for platforms
    public void SetOffset(Vector2 offset)
    {
        // Applies at once, with no easing.
        tmpCenterOffset = centerOffset = offset;
    }

    //Get the current offset. Mainly used for cutscenes
    public Vector2 GetCurrentOffset()
    {
        return tmpCenterOffset;
    }

    //Move the camera from the current position to a certain Vector2 world coordinate. 
    public void GoToWorldCoordinates(Vector2 target, float speed)
    {
        // Speed rides in Z because the string form of StartCoroutine passes a single argument.
        Vector3 parameters = new Vector3(target.x, target.y, speed);
        StartCoroutine("TimedGoToWorldCoordinates", parameters);
    }

    private IEnumerator TimedGoToWorldCoordinates(Vector3 parameters)
    {
        Vector2 target = new Vector2(parameters.x, parameters.y);
        float speed = parameters.z;

        Transform myTransform = transform;

        float xSqrDist = transform.position.x - target.x;
        xSqrDist *= xSqrDist;
        float ySqrDist = transform.position.y - target.y;
        ySqrDist *= ySqrDist;
        // The position is tracked locally, so anything else that moves the camera meanwhile is
        // overwritten each frame.
        Vector2 position2D = new Vector2(myTransform.position.x, myTransform.position.y);
        // Ends when the squared distance is at most 0.5, about 0.71 units, without snapping to the
        // target.
        while (xSqrDist + ySqrDist > 0.5f)
        {
            position2D = Vector2.Lerp(position2D, target, speed * Time.deltaTime);
            xSqrDist = position2D.x - target.x;
            xSqrDist *= xSqrDist;
            ySqrDist = position2D.y - target.y;
            ySqrDist *= ySqrDist;
            myTransform.position = new Vector3(position2D.x, position2D.y, myTransform.position.z);
            yield return null;
        }
    }

}
