/*
 * Follows a PlatformerController's pivot each frame by easing the camera toward a goal built in
 * GetGoalPosition. That goal is the pivot plus a damped offset, mirrored on x by facing direction,
 * set back along z by distance times distanceModifier, nudged while a reveal orb is followed, and
 * then clamped to levelBounds. SetTarget and CalculateCenterOffset keep the sign of offset.x
 * matched to the character's direction. Several fields and properties are static, so every
 * instance shares them, and each Initialize overwrites the shared target offsets.
 */
using UnityEngine;

public class NormalCameraScrolling : BaseCameraScrolling {
	/**
	 * Controls if the camera is in transit
	 */
	public bool switching;
    /// <summary>
    /// Static, so a newly built camera inherits the last sign; SetTarget writes ±1, SetActive the
    /// current direction.x, CalculateCenterOffset the raw direction.
    /// </summary>
    private static float lastDirection = 0;
	
	/**
	 * Distance multiplier along the Z axis (applied to variable 'distance' of base class)
	 */
	public float ctaDistanceModifier = 1f;
	
	/**
	 * Modifier for the distance along the z axis
	 */
	private float distanceModifier = 1f;
	
	/**
	 * Velocity that camera will look ahead in the direction character is moving
	 */
	public float ctaVelocityLookAhead = 0.15f;
	
	private float velocityLookAhead;
	
	/**
	 * Maximum distance along each axis camera will move in direction of character's velocity
	 */
	public Vector2 ctaMaxLookAhead = new Vector2(3, 3);
	
	private Vector2 maxLookAhead = Vector2.zero;
	
	/**
	 * Offset from the character position this camera should use.
	 */
	public Vector2 centerOffset = new Vector2(0,0);
	
    private PlatformerController pController;
	
	protected float lastY;
	
    //Direction change variables
	public float directionChangeSpeed = 1;
	public float directionChangeWaitTime = 0.5f;
	protected float lastXPosition;
	
	public float minOffsetMovement = 0.4f;
	
	/**
	 * Speed of the glide when switching camera direction
	 */
	public float camSwitchSpeed = 4f;

	/// <summary>
	/// Static hysteresis flags for orb edge snapping; they persist across frames and across
	/// instances.
	/// </summary>
	private static bool snapUp;
    private static bool snapDown;
	private static bool snapLeft;
	private static bool snapRight;
	 
	public NormalCameraScrolling(Camera camera, Transform target) : base(camera, target){
		Initialize(null);
	}
	
	public NormalCameraScrolling(BaseCameraScrolling previousCamera, Transform target) : base(previousCamera, target){
		Initialize(previousCamera);
	}

	/// <summary>
	/// Stored with positive x; GetGoalPosition mirrors x by facing each frame.
	/// </summary>
	public static Vector2 SonTargetOffset { get; set; }

	public static Vector2 FatherTargetOffset { get; set; }

	/// <summary>
	/// Lerp factor per second for currentOffset; at 0.5 and 50 fps each frame closes 1% of the
	/// remaining gap.
	/// </summary>
	public static float TargetOffsetDamping { get; set; }
	
	/// <summary>
	/// Every value is cast straight from the configuration, so each named entry must exist with the
	/// matching type. A target without a PlatformerController leaves pController null.
	/// </summary>
	private void Initialize(BaseCameraScrolling previousCamera){
		if(target && target.GetComponent<PlatformerController>()){
			pController = target.GetComponent<PlatformerController>();
		}else{
			Debug.Log("Incorrect target for NormalCameraScrolling, it isn't a PlatformerController");
		}
		
		ConfigurationManager manager = ConfigurationManager.GetInstance();

		springiness = (float)manager.GetAttribute(ConfigurationManager.ConfigurationName.CameraElement, "Normal camera scrolling", "Springiness");
		minOffsetMovement = (float)manager.GetAttribute(ConfigurationManager.ConfigurationName.CameraElement, "Normal camera scrolling", "Min offset movement");
		directionChangeSpeed = (float)manager.GetAttribute(ConfigurationManager.ConfigurationName.CameraElement, "Normal camera scrolling", "Direction change speed");
		
		ctaVelocityLookAhead = (float)manager.GetAttribute(ConfigurationManager.ConfigurationName.CameraElement, "Normal camera scrolling", "CTA velocity look ahead");
		ctaMaxLookAhead = (Vector2)manager.GetAttribute(ConfigurationManager.ConfigurationName.CameraElement, "Normal camera scrolling", "CTA Max look ahead");
		ctaDistanceModifier = (float)manager.GetAttribute(ConfigurationManager.ConfigurationName.CameraElement, "Normal camera scrolling", "CTA distance modifier");
		offset = (Vector2)manager.GetAttribute(ConfigurationManager.ConfigurationName.CameraElement, "Normal camera scrolling", "Center offset");
		
		// If there's a previous camera, use the same offset (usually for avoiding transit when changing from prototype to pixel, assuming both use the same offset)
		if(previousCamera != null){
			currentOffset = previousCamera.GetCurrentOffset();
			// GetCorrectOffset reads pController, so this path needs a target with a
			// PlatformerController. It gives |offset.x| signed by facing, so the camera starts
			// already facing the right way.
			offset = currentOffset = GetCorrectOffset();
		}
		
		// Both roles get the configured offset with positive x; for example (-2, 1) becomes (2,
		// 1).
		FatherTargetOffset = AbsoluteDirection(offset);
		SonTargetOffset = AbsoluteDirection(offset);
		TargetOffsetDamping = 0.5f;
	}

	private Vector2 AbsoluteDirection(Vector2 v){
		return new Vector2(Mathf.Abs(v.x), v.y);
	}
	
	/// <summary>
	/// Base SetTarget runs first so target can be queried, then again to retarget onto PivotNode.
	/// The offset sign is matched to direction, and currentOffset.x is set to the same value so
	/// there is no glide. For example, direction.x 1 and offset.x -2 give offset.x 2,
	/// currentOffset.x 2 and lastDirection 1. A direction.x of 0 takes the left branch.
	/// </summary>
	public override void SetTarget(Transform newTarget, bool snap){
		base.SetTarget(newTarget, snap);
		PlatformerController pController = target.GetComponent<PlatformerController>();
		if(pController != null){
			this.pController = pController;
			newTarget = pController.PivotNode;
			base.SetTarget(newTarget, snap);
			if (pController.GetDirection().x > 0) {
				if (offset.x < 0) {
					offset.x = -offset.x;
					Vector2 newCurrentOffset = currentOffset;
					newCurrentOffset.x = offset.x;
					currentOffset = newCurrentOffset;
					NormalCameraScrolling.lastDirection = 1;
				}
			}
			else {
				if (offset.x > 0) {
					offset.x = -offset.x;
					Vector2 newCurrentOffset = currentOffset;
					newCurrentOffset.x = offset.x;
					currentOffset = newCurrentOffset;
					NormalCameraScrolling.lastDirection = -1;
				}
			}
		}else{
			Debug.Log("Incorrect target for NormalCameraScrolling, it isn't a PlatformerController");
		}

		// GetGoalPosition also advances the offset damping and the snap flags.
		if (snap) cameraTransform.position = GetGoalPosition();
	}

	/// <summary>
	/// x is -|offset.x| when exactly one holds: looking left (-1), or mid direction switch. Looking
	/// -1 and not switching gives -|x|; looking -1 while switching gives +|x|. The Vector3 drops z
	/// on return.
	/// </summary>
	public override Vector2 GetCorrectOffset(){

		Vector3 tmpOffset = new Vector3(Mathf.Abs(offset.x), offset.y, 0f);
		
		//To avoid nulls due asychronous code execution on resets
		if(!pController.moveSkill) return tmpOffset;

		if((pController.GetLookingDirection() == -1) ^ pController.moveSkill.IsSwitchingDirection){
			tmpOffset.x = -tmpOffset.x;
		}
		return tmpOffset;
	}

	/// <summary>
	/// Returns a full world position rather than an offset: target x,y at z -distance plus the
	/// facing-correct offset. SwitchCameraScrolling glides toward it.
	/// </summary>
	public override Vector3 GetTransitionTargetOffset(){
		Vector3 tmpOffset = GetCorrectOffset();
		return new Vector3(target.position.x, target.position.y, -distance) + tmpOffset;
	}

	
	//Each time the camera it's activated will call this
	public override void SetActive(){
		// Recording the current direction means CalculateCenterOffset flips nothing until the
		// direction actually changes.
		currentOffset = GetCorrectOffset();
		lastDirection = pController.GetDirection().x;
	}
	
	public override void CustomLateUpdate(){
		FollowTarget();
	}

	/// <summary>
	/// Lerp by deltaTime*springiness; springiness 5 at deltaTime 0.02 closes 10% of the gap per
	/// frame. A child camera copies the main camera's size and field of view.
	/// </summary>
	private void FollowTarget(){
        
		Vector3 goalPosition = GetGoalPosition();

		cameraTransform.position = Vector3.Lerp(cameraTransform.position, goalPosition, Time.deltaTime * springiness);
		
		if(cameraChild)
		{
			cameraChild.orthographicSize = camera.orthographicSize;
			cameraChild.fieldOfView = camera.fieldOfView;
		}
	}

	/// <summary>
	/// Not side-effect free: it updates currentOffset, offset (through CalculateCenterOffset), the
	/// static snap flags, and briefly moves the camera transform. Each call advances the damping
	/// once.
	/// </summary>
	public Vector3 GetGoalPosition(){

		if(!target)
		{
			return cameraTransform.position;
		}

		distanceModifier = ctaDistanceModifier;
		velocityLookAhead = ctaVelocityLookAhead;
		maxLookAhead = ctaMaxLookAhead;
		

		if(pController != null) CalculateCenterOffset(pController.GetDirection().x);
		
		// Without a controller or moveSkill, targetOffset stays zero, so the camera drifts to
		// centre on target.position at z 0.
		Vector3 targetPosition = target.position;
		targetPosition.z = 0;
		Vector2 targetOffset = Vector2.zero;
		if(pController != null && pController.moveSkill != null){
			targetPosition = pController.PivotNode.position;

			// Facing right and not switching uses +x; facing right while switching, or facing left
			// otherwise, mirrors x. A controller that is neither father nor son gets a zero
			// offset.
			if (pController.IsFather()) {
				if ((pController.GetLookingDirection() > 0) ^ pController.moveSkill.IsSwitchingDirection)
					targetOffset = FatherTargetOffset;
				else
					targetOffset = new Vector2(-FatherTargetOffset.x, FatherTargetOffset.y);
			}
			else if (pController.IsSon()) {
				if ((pController.GetLookingDirection() > 0) ^ pController.moveSkill.IsSwitchingDirection)
					targetOffset = SonTargetOffset;
				else
					targetOffset = new Vector2(-SonTargetOffset.x, SonTargetOffset.y);
			}

		}

		// Example: currentOffset.x -2, target 2, factor 0.5*0.02 = 0.01, giving -1.96.
		currentOffset = Vector2.Lerp(currentOffset, targetOffset, TargetOffsetDamping * Time.deltaTime);

		// With distance 10 and modifier 1.2, z is -12.
		Vector3 goalPosition = targetPosition + new Vector3(currentOffset.x, currentOffset.y, -distance * distanceModifier);

		GizmosHelper.DrawCross(new Vector3(goalPosition.x, goalPosition.y, 0), Color.red, 0);
		
		if(PixelRevealOrb.OrbFollowed)
		{
			Vector3 orbPos = PixelRevealOrb.OrbFollowed.transform.position;
			Vector3 orbPosOnCamera = camera.WorldToViewportPoint(orbPos);
			
			PixelRevealSkill parentPixelRevealScript = PixelRevealOrb.CharactersFollowing.GetComponent<PixelRevealSkill>();
			Vector3 charPosOnCamera = camera.WorldToViewportPoint(PixelRevealOrb.CharactersFollowing.myTransform.position);
			
			Vector2 toMoveVecByChange = Vector2.zero;
		
			// Viewport distance of the character from the follow limit on its nearer side. With
			// limit 0.2, x 0.7 gives 0.8-0.7 = 0.1, and x 0.3 gives 0.1.
			if(charPosOnCamera.x < 0.5f)
				toMoveVecByChange.x = charPosOnCamera.x - parentPixelRevealScript.OrbCameraFollowLimit;
			else
				toMoveVecByChange.x = (1 - parentPixelRevealScript.OrbCameraFollowLimit) - charPosOnCamera.x;
			
			if(charPosOnCamera.y < 0.5f)
				toMoveVecByChange.y = charPosOnCamera.y - parentPixelRevealScript.OrbCameraFollowLimit;
			else
				toMoveVecByChange.y = (1 - parentPixelRevealScript.OrbCameraFollowLimit) - charPosOnCamera.y;
		
			Vector2 changedVecDirection = Vector2.zero;
		
			// Hysteresis: with limit 0.1, left snap turns on below 0.1 and off only above 0.2.
			// Between the two it keeps its previous value.
			if(orbPosOnCamera.x < parentPixelRevealScript.OrbEdgeLimit)
			{
                snapLeft = true;
			}
            else if (orbPosOnCamera.x > parentPixelRevealScript.OrbEdgeLimit + 0.1f)
            {
                snapLeft = false;
            }

			if(orbPosOnCamera.x > 1 - parentPixelRevealScript.OrbEdgeLimit)
			{
                snapRight = true;
			}
            else if(orbPosOnCamera.x < 0.9f - parentPixelRevealScript.OrbEdgeLimit)
            {
                snapRight = false;
            }

			if(orbPosOnCamera.y < parentPixelRevealScript.OrbEdgeLimit)
			{
                snapDown = true;
			}
            else if (orbPosOnCamera.y > parentPixelRevealScript.OrbEdgeLimit + 0.1f)
            {
                snapDown = false;
            }

			if(orbPosOnCamera.y > 1 - parentPixelRevealScript.OrbEdgeLimit)
			{
                snapUp = true;
            }
            else if(orbPosOnCamera.y < 0.9f - parentPixelRevealScript.OrbEdgeLimit)
            {
                snapUp = false;
            }
		
			// If both flags on an axis are set, right wins over left and up over down.
			if(snapLeft)
				changedVecDirection.x = -1;
		
			if(snapRight)
				changedVecDirection.x = 1;
		
			if(snapDown)
				changedVecDirection.y = -1;
		
			if(snapUp)
				changedVecDirection.y = 1;
		
			// The viewport-space amounts, scaled by OrbCameraFollowDamping, are added to the
			// world-space goal.
			goalPosition += new Vector3(changedVecDirection.x * toMoveVecByChange.x, changedVecDirection.y * toMoveVecByChange.y) * parentPixelRevealScript.OrbCameraFollowDamping;
		}
		
		Vector3 velocity = Vector3.zero;
		
		if(pController && !pController.IsStandingInTeleport){
			velocity = pController.GetVelocity();
		}

		Vector3 lookAhead = velocity * velocityLookAhead;
		lookAhead.x = Mathf.Clamp(lookAhead.x, -maxLookAhead.x, maxLookAhead.x);
		lookAhead.y = Mathf.Clamp(lookAhead.y, -maxLookAhead.y, maxLookAhead.y);
		lookAhead.z = 0;
		
		if(float.IsNaN(lookAhead.x))
		{
			lookAhead.x = 0;
		}
		if(float.IsNaN(lookAhead.y))
		{
			lookAhead.y = 0;
		}
		
		Vector3 offscreenTest = Vector3.zero;
		Vector3 originalPos = cameraTransform.position;
		// The camera is placed at the goal so viewport conversions describe the view from there;
		// originalPos is restored before returning.
		cameraTransform.position = goalPosition;
		
		// We want to clamp to the maximum and minimum bounds of the area
		Vector3 boundsCenterOnScreen = camera.WorldToViewportPoint(targetPosition);
		// Uses the target's viewport depth, so the corners lie on the target's plane.
		Vector3 maxBoundsOnScreen = camera.ViewportToWorldPoint(new Vector3(1, 1, boundsCenterOnScreen.z));

		// Only ever negative: it pulls back when the top-right corner passes the bounds. xMax 100
		// with a corner at 103 gives -3.
		offscreenTest.x = Mathf.Min(levelBounds.xMax - maxBoundsOnScreen.x, 0);
		offscreenTest.y = Mathf.Min(levelBounds.yMax - maxBoundsOnScreen.y, 0);

		goalPosition += offscreenTest;

		// Moved again so the bottom-left test sees the first shift. If the level is smaller than
		// the view, this second push wins.
		cameraTransform.position = goalPosition;
		Vector3 minBoundsOnScreen = camera.ViewportToWorldPoint(new Vector3(0,0, boundsCenterOnScreen.z));
		offscreenTest.x = Mathf.Max(levelBounds.xMin - minBoundsOnScreen.x, 0);
		offscreenTest.y = Mathf.Max(levelBounds.yMin - minBoundsOnScreen.y, 0);
		
		goalPosition += offscreenTest;

		cameraTransform.position = originalPos;

		return goalPosition;
	}

	/**
	 * Flips the camera offset on the X axis when the character's direction changes
	 */
	private void CalculateCenterOffset(float direction){
		// direction 0 counts as not positive. On a change, the direction and x position are
		// recorded, and offset.x is flipped only to match a nonzero direction. For example, last
		// 1, direction -1 and offset.x 2 give -2.
		if((lastDirection > 0) != direction > 0){
			lastXPosition = pController.myTransform.position.x;

			//Reevaluates the last direction the character moved, and proceeds to adjust
			//the camera's current direction with it
			lastDirection = direction;
			if ((direction > 0 && offset.x < 0) || (direction < 0 && offset.x > 0)) {
				offset.x = -offset.x;
            }
		}
	}
}
