using UnityEngine;

/// <summary>
/// Base gesture manager. Update returns the manager to use next frame, so a subclass hands over
/// control by returning a different instance. Static fields survive those hand-overs, while
/// instance fields start fresh.
/// </summary>
public class GestureManager {
	public struct TapData {
		public Vector2 tapPosition;
		public float time;
	}
	
	public struct SwipeData {
		public Vector2 distance;
		public Vector2 speed;
	}
	
	/// <summary>
	/// Global switch. When false, UpdateInput leaves all tap data untouched.
	/// </summary>
	public static bool enabled = true;
	
	protected static GestureManager currentManager = null;
	protected static Vector3 worldTargetPosition = Vector3.zero;
	/// <summary>
	/// Static so idle timing and fade state carry across manager swaps.
	/// </summary>
	protected static float lastInput = 0;
	protected static bool guiFadedOut = false;
	
	/** Minimum swipe difference to be considered a swipe */
	public float minSwipeDifference = 3500;
	/// <summary>
	/// Compared against a squared speed, so 0.3 means faster than about 0.55 screen widths per
	/// second.
	/// </summary>
	public float minSwipeSpeed = 0.3f;
	
	/// <summary>
	/// Compared with the squared length of the raw pixel tap vector, so 700 means about 26.5
	/// pixels. The constructor replaces this default from configuration.
	/// </summary>
	public float minDoubleSwipeDifference = 700;
	
	protected bool mouseReleasedOnBalanceSurface = false;
	
	public float idleTimeFadeOutGUI 	= 4; // In seconds
	public float fadeOutGUITime 		= 1; // In seconds
	
	/// <summary>
	/// One entry per touch index 0 to 4. Slot 0 is also used by the mouse.
	/// </summary>
	protected TapData[] startTap;
	protected TapData[] endTap;

	protected static Flick jumpFlick = null;
	protected static Press movementPress = null;

	/** Tests if current tap data has moved and to set the time for the tap if it did not */
	protected static Vector2 mtLastTapPostion;
	/// <summary>
	/// Static, yet every constructor allocates a new array, so creating any manager clears all
	/// stationary timers.
	/// </summary>
	protected static float[] mtStationaryTime;
	/** Max time for a pointer not to consider swiping */
	public float mMaxStationaryTime = 0.1f;
	
	/**
	 * Initializes input variables.
	 */
	public GestureManager() {
		startTap 											= new TapData[5];
		endTap 												= new TapData[5];
		mtStationaryTime 									= new float[5];

		ConfigurationManager config 						= ConfigurationManager.GetInstance();
		ConfigurationManager.ConfigurationName inputElement	= ConfigurationManager.ConfigurationName.InputElement;
		
		// Configured values replace the field defaults above.
		minDoubleSwipeDifference 							= (float)config.GetAttribute(inputElement, "Gesture manager", "Min double swipe difference");
		minSwipeDifference 									= (float)config.GetAttribute(inputElement, "Gesture manager", "Min swipe difference");
		idleTimeFadeOutGUI									= (float)config.GetAttribute(inputElement, "Gesture manager", "Idle time fade out GUI");
		fadeOutGUITime 										= (float)config.GetAttribute(inputElement, "Gesture manager", "Fade out gui time");
		
		// Fetched once for all instances because the fields are static.
		if(jumpFlick == null) {
			jumpFlick = UniversalInputManager.GetFlick(0);
			movementPress = UniversalInputManager.GetPress(0);
		}
	}
	
	/**
	 * Gets the current gesture manager.
	 * 
	 * @return Only existing GestureManager instance.
	 */
	public static GestureManager GetCurrent() {
		// Lazily falls back to a BaseGestureManager when none has been set.
		if(currentManager == null) {
			currentManager = new BaseGestureManager();
		}
			
		return currentManager;
	}
	
	/**
	 * Sets current gesture manager.
	 *
	 * @param newManager New manager to be set.
	 */
	public static void SetManager(GestureManager newManager) {
		currentManager = newManager;
	}
	
	/**
	 * Updates and processes input.
	 *
	 * @param buttons Buttons states to be set.
	 * @param axis Axis states to be set.
	 * @return Gesture manager to be used.
	 */
	public virtual GestureManager Update(ref TouchscreenInput.ButtonsStruct buttons, ref Vector2 axis) {
		// The base class processes no input. Returning itself keeps it active.
		return this;
	}
	
	/**
	 * Verifies a gui fade condition.
	 */
	public void UpdateGUIFade() {
		// Any touch or any state of mouse button 0 counts as input. The GUI fades only after
		// idleTimeFadeOutGUI seconds with none, for example 4 s.
		if(Input.touchCount == 0 && !Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0) && !Input.GetMouseButtonUp(0)) {
			if(!guiFadedOut && Time.time - lastInput > idleTimeFadeOutGUI)
				guiFadedOut = true;
		} else {
			lastInput = Time.time;
			if(guiFadedOut)
				guiFadedOut = false;
		}
	}
	
	/**
	 * Updates input structures current touch or mouse input.
	 */
	public virtual void UpdateInput() {
		if(!GestureManager.enabled)
			return;
		
		// The touch index doubles as the slot index into the tap arrays.
		for(int i = Mathf.Min(Input.touchCount, startTap.Length) - 1; i >= 0; i--) {
			Touch touchToCheck = Input.GetTouch(i);
			
			if(touchToCheck.phase == TouchPhase.Began) {
				startTap[i].tapPosition = Input.GetTouch(i).position;
				startTap[i].time = Time.time;
				
				// Start and end are set to the same point, so a tap without movement gives a zero
				// vector.
				endTap[i].tapPosition = startTap[i].tapPosition;
				endTap[i].time = Time.time;
				mtStationaryTime[i] = 0f;
			}
			else if(Input.GetTouch(i).phase == TouchPhase.Ended || Input.GetTouch(i).phase == TouchPhase.Canceled) {
				endTap[i].tapPosition = Input.GetTouch(i).position;
				endTap[i].time = Time.time;
				mtStationaryTime[i] = 0f;
			}
			else if(Input.GetTouch(i).phase == TouchPhase.Stationary) {
				endTap[i].tapPosition = Input.GetTouch(i).position;
				endTap[i].time = Time.time;
				
				mtStationaryTime[i] += Time.deltaTime;
				
				// After mMaxStationaryTime (0.1 s) without motion, the start is re-anchored to the
				// current point. A finger that rests 0.15 s and then moves produces a swipe
				// measured from the resting point.
				if(mtStationaryTime[i] > mMaxStationaryTime) {
					startTap[i].tapPosition = Input.GetTouch(i).position;
					startTap[i].time = Time.time;
				}
				
			}
			else if(Input.GetTouch(i).phase == TouchPhase.Moved) {
				endTap[i].tapPosition = Input.GetTouch(i).position;
				endTap[i].time = Time.time;
				mtStationaryTime[i] = 0f;
			}
		}
		// Check mouse usage
		if (Input.GetMouseButtonDown(0)) {
			mtLastTapPostion = startTap[0].tapPosition = endTap[0].tapPosition = Input.mousePosition;
			startTap[0].time = endTap[0].time = Time.time;
			mtStationaryTime[0] = 0f;
		} else if(Input.GetMouseButtonUp(0)) {
			endTap[0].tapPosition = Input.mousePosition;
			endTap[0].time = Time.time;
		} else if(Input.GetMouseButton(0)) {
			endTap[0].tapPosition = Input.mousePosition;
			endTap[0].time = Time.time;
			
			// The mouse has no stationary phase, so stillness is detected by comparing with last
			// frame's position.
			if(mtLastTapPostion == endTap[0].tapPosition) {
				mtStationaryTime[0] += Time.deltaTime;
				
				if(mtStationaryTime[0] > mMaxStationaryTime) {
					startTap[0].tapPosition = Input.mousePosition;
					startTap[0].time = Time.time;
				}
			} else {
				mtStationaryTime[0] = 0;
			}
			
			mtLastTapPostion = endTap[0].tapPosition;
		}
	}
	
	/**
	 * Checks if given character is on a balancing surface.
	 *
	 * @param pc Character to check.
	 * @return True if character is balancing, false otherwise.
	 */
	public bool OnBalanceSurface(PlatformerController pc) {
		Transform tempPlat = pc.moveSkill.activePlatform;
		if(!tempPlat || !tempPlat.collider)
			return false;
		BalancingSurface balanceSurface = tempPlat.GetComponent<BalancingSurface>();
		if(!balanceSurface)
			return false;		
		// && binds tighter than ||, so each direction is paired with its own stop flag.
		if(pc.GetDirection().x > 0 && balanceSurface.StopRight || pc.GetDirection().x < 0 && balanceSurface.StopLeft)
			return true;
		return false;
	}
	
	/**
	* Resets values (if needed) when input component goes to sleep.
	*/
	public virtual void Reset(){
	}
	
	/**
	 * Calculates swipe information.
	 *
	 * @return SwipeData to be used.
	 */
	protected virtual SwipeData CalculateSwipe() {
		// A duration of zero or less returns all-zero data.
		float time 			= endTap[0].time - startTap[0].time;		
		SwipeData swipeData = new SwipeData();
		
		if(time > 0) {
			// Both axes are divided by Screen.width so they share one scale. On a 1920 px wide
			// screen, a 480 px swipe in 0.25 s gives distance.x 0.25 and speed.x 1.0.
			swipeData.distance.x	= (endTap[0].tapPosition.x - startTap[0].tapPosition.x) / Screen.width;
			swipeData.distance.y	= (endTap[0].tapPosition.y - startTap[0].tapPosition.y) / Screen.width;
			
			swipeData.speed.x		= Mathf.Abs(swipeData.distance.x) / time;
			swipeData.speed.y		= Mathf.Abs(swipeData.distance.y) / time;
		}
		
		return swipeData;
	}
	
	/// <summary>
	/// Same as CalculateSwipe but in world units, projected at the camera's distance.
	/// </summary>
	protected virtual SwipeData CalculateVirtualWorldSwipe() {
		float time 			= endTap[0].time - startTap[0].time;		
		SwipeData swipeData = new SwipeData();
		
		if(time > 0) {
			Vector3 v2			= GetScreenToWorld(new Vector3(endTap[0].tapPosition.x, endTap[0].tapPosition.y, 0));
			Vector3 v1			= GetScreenToWorld(new Vector3(startTap[0].tapPosition.x, startTap[0].tapPosition.y, 0));

			swipeData.distance.x= v2.x - v1.x;
			swipeData.distance.y= v2.y - v1.y;
						
			swipeData.speed.x	= Mathf.Abs(swipeData.distance.x) / time;
			swipeData.speed.y	= Mathf.Abs(swipeData.distance.y) / time;
		}
		
		return swipeData;
	}
	
	/**
	 * Checks if given index was pressed down.
	 *
	 * @param index Tap id.
	 * @return True if tap was pressed down, false otherwise.
	 */
	public virtual bool TapDown(int index) {
		// index is a mouse button number, not a touch slot.
		if(Input.GetMouseButtonDown(index)) {
			return true;
		}
		
		return false;
	}
	
	/**
	 * Checks if given index was released.
	 *
	 * @param index Tap id.
	 * @return True if tap was released, false otherwise.
	 */
	public virtual bool TapUp(int index) {		
		if(Input.GetMouseButtonUp(index)) {
			return true;
		}
		
		return false;
	}
	
	/**
	 * Checks if given index is down.
	 *
	 * @param index Tap id.
	 * @return True if tap is pressed, false otherwise.
	 */
	public virtual bool Tap(int index) {
		if(Input.GetMouseButton(index)) {
			return true;
		}
		
		return false;
	}
	
	public virtual bool TapMoved(int index) {
		if(Input.GetMouseButton(index)) {
			Vector3 difference = Input.mousePosition - new Vector3(endTap[0].tapPosition.x, endTap[0].tapPosition.y,0);
			return difference.x != 0 || difference.y != 0;
		}
		
		return false;
	}
	
	/**
	 * Checks if there was a swipe.
	 *
	 * @return True if there was a swipe, false otherwise.
	 */
	public virtual bool DidSwipe() {
		// Both tests use squared values: distance in screen widths, and speed in screen widths per
		// second.
		Vector2 difference	= (endTap[0].tapPosition - startTap[0].tapPosition) / Screen.width;
		Vector2 speed		= difference / (endTap[0].time - startTap[0].time);
		
		return difference.sqrMagnitude > minSwipeDifference && speed.sqrMagnitude > minSwipeSpeed;
	}

	/**
	 * Checks if there was a swipe in two taps.
	 *
	 * @return True if there was a double swipe, false otherwise.
	 */
	public bool DidDoubleSwipe() {
		// Uses raw pixel vectors. Either finger passing the threshold is enough, but both must
		// share a horizontal sign, and x of 0 counts as left.
		if(Input.touchCount >= 2) {
			Vector2 firstVector		= GetTapVector(0);
			Vector2 secondVector	= GetTapVector(1);
			
			if(firstVector.sqrMagnitude > minDoubleSwipeDifference || secondVector.sqrMagnitude > minDoubleSwipeDifference) {
				if((firstVector.x > 0) == (secondVector.x > 0)) {
					return true;
				}
			}
		}
		
		return false;		
	}
	
	/**
	 * Gets information regarding the swipe.
	 *
	 * @return SwipeData of the previous swipe.
	 */
	public virtual SwipeData GetSwipeInformation() {		
		return CalculateSwipe();
	}
	
	public virtual SwipeData GetVirtualWorldSwipeInformation() {
		return CalculateVirtualWorldSwipe();
	}
	
	/**
	 * Calculates minimum and maximum x and y values of a character in viewport coordinates.
	 *
	 * @param	characterPosition	Position of the character to calculate bounds.
	 * @param	characterBounds		Bounds of the character.
	 * @param	maxBounds			Receives the top right corner in viewport coordinates.
	 * @param	minBounds			Receives the bottom left corner in viewport coordinates.
	 */
	protected virtual void CalculateCharacterScreenBounds(Vector3 characterPosition, Vector2 characterBounds, out Vector3 maxBounds, out Vector3 minBounds) {
		// The box is not vertically symmetric. The top is at y plus characterBounds.y, the bottom
		// a fixed 0.1 below y. The result is in viewport coordinates.
		maxBounds = Camera.main.WorldToViewportPoint(new Vector3(characterPosition.x + characterBounds.x, characterPosition.y + characterBounds.y, characterPosition.z));
		minBounds = Camera.main.WorldToViewportPoint(new Vector3(characterPosition.x - characterBounds.x, characterPosition.y - .1f, characterPosition.z));
	}
	
	/**
	 * Checks if a tap is over a character.
	 *
	 * @param pc Character to be tested.
	 * @param tapPosition Position of the tap.
	 * @return True if tap is over character, false otherwise.
	 */
	public bool CheckTapOverCharacter(PlatformerController pc, Vector3 tapPosition, out Vector3 centerOffset) {
		Vector3 characterPosition	= pc.myTransform.position;
		// Same box as CalculateCharacterScreenBounds but in screen pixels, with z forced to 0.
		Vector3 maxBounds			= Camera.main.WorldToScreenPoint(new Vector3(characterPosition.x + pc.characterBounds.x, characterPosition.y + pc.characterBounds.y, 0));
		Vector3 minBounds			= Camera.main.WorldToScreenPoint(new Vector3(characterPosition.x - pc.characterBounds.x, characterPosition.y - .1f, 0));
		bool isIt					= true;
		
		centerOffset				= Vector3.zero;
		
		// Check if tap is to the right
		if(tapPosition.x > maxBounds.x) 
			isIt = false;
		// Check if tap is to the left
		else if(tapPosition.x < minBounds.x)
			isIt = false;
		// Check if tap is above
		else if(tapPosition.y > maxBounds.y) 
			isIt = false;
		// Check if tap is below
		else if(tapPosition.y < minBounds.y) 
			isIt = false;
		
		if(!isIt)
			return false;
		
		// Offset from the tap to the character centre in screen pixels. It stays zero when the tap
		// misses.
		centerOffset = Camera.main.WorldToScreenPoint(characterPosition) - tapPosition;
		return true;
	}
	
	/**
	 * Checks if a segment crosses a rectangle.
	 *
	 * @param segmentStartScreen Position of one of the points of the segment to be tested.
	 * @param segmentEndScreen Position of the other point of the segment to be tested.
	 * @param maxBox Max coordinates of the rectangle.
	 * @param minBox Min coordinates of the rectangle.
	 * @return True if segment crosses the rectangle, false otherwise.
	 */
	protected bool CheckSegmentRectangleIntersection(Vector2 segmentStartScreen, Vector2 segmentEndScreen, Vector3 maxBox, Vector3 minBox) {
		// The box must be in viewport coordinates too, as produced by
		// CalculateCharacterScreenBounds. Swapping start and end does not change the line.
		Vector3 segmentStart		= Camera.main.ScreenToViewportPoint(segmentEndScreen);
		Vector3 segmentEnd			= Camera.main.ScreenToViewportPoint(segmentStartScreen);
		
		// Calculate the line equation
		float coef 	= float.PositiveInfinity;
		
		if(segmentStart.x - segmentEnd.x != 0)
			coef = (segmentStart.y - segmentEnd.y)/(segmentStart.x - segmentEnd.x);

		float solidBound	= segmentEnd.y - coef * segmentEnd.x;
		
		// Force segment to be viewed
		float maxX 	= Mathf.Max(segmentEnd.x, segmentStart.x);
		float minX	= Mathf.Min(segmentEnd.x, segmentStart.x);
		float maxY	= Mathf.Max(segmentEnd.y, segmentStart.y);
		float minY	= Mathf.Min(segmentEnd.y, segmentStart.y);
		
		// Checking if the line crosses the x line
		float x		= coef * maxBox.x + solidBound;
		
		if(x < maxBox.y && x > minBox.y && x < maxY && x > minY)
			return true;
		
		x			= coef * minBox.x + solidBound;
		
		if(x < maxBox.y && x > minBox.y && x < maxY && x > minY)
			return true;

		// Checking if the line crosses the y line
		float y		= 0;
		
		// Horizontal edges are tested only for non-horizontal lines.
		if(coef != 0) {
			y			= (maxBox.y - solidBound)/coef;
			
			if(y < maxBox.x && y > minBox.x && y < maxX && y > minX) 
				return true;
			
			y			= (minBox.y - solidBound)/coef;
			
			if(y < maxBox.x && y > minBox.x && y < maxX && y > minX)
				return true;
		}
		
		return false;
	}
	
	protected Transform CheckPushable(PlatformerController pc) {
		if(!pc || !pc.pushSkill)
			return null;
		
		Ray mouseOrTouchRay 	= Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		
		// Casts from the mouse position against layer 20 only. The hit counts only if its object
		// carries a Pushable.
		if(Physics.Raycast(mouseOrTouchRay, out hit, Mathf.Infinity, (1 << 20)))
			return hit.transform.gameObject.GetComponent<Pushable>() ? hit.transform : null;
		else
			return null;
	}
	
	/**
	* Checks if end tap is on the right of start tap.
	*
	* @param index	Tap index. 0 or 1
	* @return True if end tap is on the right, false otherwise.
	*/
	public bool EndTapOnRight(int index) {
		// Strict comparison, so no horizontal movement counts as not right.
		return endTap[index].tapPosition.x > startTap[index].tapPosition.x;
	}
	
	/**
	 * Checks if 'start tap' starts inside the bounds.
	 *
	 * @param	maxScreenBounds	Top right corner of the bounds.
	 * @param	minScreenBounds	Bottom left corner of the bounds.
	 * @return True if tap is inside bounds, false otherwise.
	 */	
	public bool BoundsContainStartTap(Vector3 maxScreenBounds, Vector2 minScreenBounds) {
		// Strict bounds, so a tap exactly on an edge is outside.
		return 
			startTap[0].tapPosition.x < maxScreenBounds.x && 
			startTap[0].tapPosition.x > minScreenBounds.x && 
			startTap[0].tapPosition.y < maxScreenBounds.y && 
			startTap[0].tapPosition.y > minScreenBounds.y;
	}
	
	/**
	 * Gets the current tap vector, from the beginning to the end.
	 *
	 * @param	index	Tap index (0, 1).
	 * @return Vector2 between tap start and tap end.
	 */
	public Vector2 GetTapVector(int index) {
		return endTap[index].tapPosition - startTap[index].tapPosition;
	}
	
	/**
	* Checks whether a camera switch needs to take place.
	*
	* @return True if camera switch is needed, false otherwise.
	*/
	public bool DidCameraSwitch() {
		bool switchCamera = false;
		
		return switchCamera;
	}
	
	/**
	 * Gets the amount of force the jump should have, depending on the swipe.
	 *
	 * @return Returns 0 for no added effect and 1 for maximum effect.
	 */
	public virtual Vector2 GetJumpIntensity() {
		return Vector2.one;
	}
	
	/**
	 * Gets Mouse/Touch position in screen coordinates.
	 *
	 * @return Vector3 containing the finger/mouse screen position.
	 */
	public Vector3 GetPointerScreenPosition() {
		Vector3 pointerPosition = Vector3.zero;
			
		pointerPosition = Input.mousePosition;
		// Depth equals the camera's distance, so ScreenToWorldPoint lands on world z 0 for a
		// camera at negative z facing forward.
		pointerPosition.z = -Camera.main.transform.position.z;
				
		return pointerPosition;
	}
	
	public Vector2 GetPointerScreenPositionV2() {
		return Input.mousePosition;
	}
	
	/**
	 * Gets offset from finger position to character center.
	 *
	 * @param pc					Player character to get the offset from.
	 * @param tapScreenPosition	Position in screen coordinates of the tap point.
	 * @return The offset in the form of Vector2(X, Y).
	 */
	public Vector2 GetCharacterTapOffset(PlatformerController pc, Vector3 tapScreenPosition) {
		Vector3 characterScreenPosition	= Camera.main.WorldToScreenPoint(pc.myTransform.position);
		
		return new Vector2(characterScreenPosition.x - tapScreenPosition.x, characterScreenPosition.y - tapScreenPosition.y);
	}
	
	/**
	 * Gets the target position in world cordinates.
	 *
	 * @return Mouse position converted to worldspace.
	 */
	public Vector3 GetTargetPosition() {
		return Camera.main.ScreenToWorldPoint(GetPointerScreenPosition());
	}
	
	/**
	 * Gets specific position in world position.
	 *
	 * @param position Position in screen.
	 * @return Same point in world coordinates.
	 */
	public Vector3 GetScreenToWorld(Vector3 position) {
		// Any incoming z is discarded and replaced by the camera distance.
		position			= new Vector3(position.x, position.y, 0);
		position.z			= -Camera.main.transform.position.z;
		
		return Camera.main.ScreenToWorldPoint(position);
	}
	
	/**
	 * Draws indicator.
	 * @useBig Whether to use the big arrow.	 
	 */
	protected virtual void DrawIndicator(bool useBig) {
		Vector3 pointerScreenPosition = GetPointerScreenPosition();

		HUDManager.ShowArrow(useBig, pointerScreenPosition.x, pointerScreenPosition.y, PointerAimsLeft());
	}

	protected bool PointerAimsLeft() {
		if (PlatformerController.GetControlled() == null) {
			return false;
		}
		// Positive when the pointer is left of the controlled character on screen.
		return Camera.main.WorldToScreenPoint(PlatformerController.GetControlled().myTransform.position).x - GetPointerScreenPosition().x > 0;
	}

	protected void DrawIndicatorTimed(bool useBig) {
		Vector3 pointerScreenPosition = GetPointerScreenPosition();
		HUDManager.SetArrowPosition(pointerScreenPosition.x, pointerScreenPosition.y);
	}

	/**
	 * Sets a fake pointer for other skills to check if pointing direction is also in another direction
	 *
	 * @param targetPosition New position in 3d world coordinates.
	 * @param characterXPosition Current character coordinates.
	 */
	public virtual void FakeTargetPosition(Vector3 targetPosition, float characterXPosition) {
		// Writes the shared static target, which every manager reads.
		worldTargetPosition 			= targetPosition;
	}

	// Special Properties & Methods

	/**
	 * Whether we should switch to basic gm.
	 */
	protected static bool ShouldSwitchToBasic {
		get;
		set;
	}

	/**
	 * Sets shouldswitchtobasic to true.
	 */
	public static void SwitchToBasic() {
		ShouldSwitchToBasic		= true;
	}
	
	public void DebugBounds(Vector3 maxBounds, Vector3 minBounds) {
		// Expects viewport corners, including a depth in z, and marks all four corners in world
		// space.
		Vector3 v1 = maxBounds; Vector3 v3 = maxBounds;
		v1.x = minBounds.x;
		Vector3 v2 = minBounds; Vector3 v4 = minBounds;
		v2.x = maxBounds.x;
		
		v1 = Camera.main.ViewportToWorldPoint(v1);
		v2 = Camera.main.ViewportToWorldPoint(v2);
		v3 = Camera.main.ViewportToWorldPoint(v3);
		v4 = Camera.main.ViewportToWorldPoint(v4);
		
		Tests.DrawStillCross(v1, 1, 3, Color.red);
		Tests.DrawStillCross(v3, 1, 3, Color.red);
		Tests.DrawStillCross(v2, 1, 3, Color.red);
		Tests.DrawStillCross(v4, 1, 3, Color.red);
	}
}
