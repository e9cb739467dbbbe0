using UnityEngine;

public class Flick {
    private int touchIndex = 0;
    private bool touchDown = false;
    /// <summary>
    /// Direction of the last flick in degrees, counter-clockwise from screen right, from -180 to
    /// 180 as Atan2 gives it; -1 marks no flick and is reset on every update.
    /// </summary>
    private float angleInDegrees = -1f;
    private Vector3 startPosition = Vector3.zero;
    private float elapsedTime = 0f;
    /// <summary>
    /// Minimum screen-pixel distance between press and release for a release to set an angle.
    /// </summary>
    private float length = 50f;
    /// <summary>
    /// Seconds a press stays armed: elapsedTime starts here on press and counts down, and a release
    /// counts only while it is above zero.
    /// </summary>
    private float time = 1f;

	public Flick(int touchIndex=0) {
        this.touchIndex = touchIndex;
		// Reads input once at construction so the direction flags hold from the start.
		Update ();
	}

	/// <summary>
	/// Call once per frame; each call clears the angle, so a flick shows only in the frame it is
	/// detected.
	/// </summary>
	public void Update () {
		AngleTracking ();
	}

	public float Angle {
		get {
			return angleInDegrees;
		}
	}

	/// <summary>
	/// Distance from the press point to the current pointer in viewport units, where the screen
	/// spans 0 to 1, so a corner-to-corner drag gives about 1.41.
	/// </summary>
	public float Length {
		get {
			Camera camera = CameraController.MainCamera;
			Vector2 startPosition = camera.ScreenToViewportPoint (this.startPosition);
			Vector2 currentPosition;
			if (SystemInfo.deviceType != DeviceType.Handheld) {
				currentPosition = camera.ScreenToViewportPoint (Input.mousePosition);
			} else {
				currentPosition = camera.ScreenToViewportPoint (Input.GetTouch (touchIndex).position);
			}
			return Vector2.Distance (startPosition, currentPosition);
		}
	}

	/// <summary>
	/// Each direction test rejects the -1 marker, then checks an inclusive sector, so an angle
	/// exactly on a border such as 67.5 counts for both neighbours.
	/// </summary>
	public bool Up {
		get {
			if (angleInDegrees == -1){
				return false;
			}
			if (angleInDegrees >= 67.5f && angleInDegrees <= 122.5f){
				return true;
			} else {
				return false;
			}
		}
	}

	public bool UpRight {
		get {
			if (angleInDegrees == -1){
				return false;
			}
			// A drag 30 right and 60 up gives Atan2(60, 30) ≈ 63.4, inside this sector.
			if (angleInDegrees <= 67.5f && angleInDegrees >= 22.5f){
				return true;
			} else {
				return false;
			}
		}
	}

	public bool UpLeft {
		get {
			if (angleInDegrees == -1){
				return false;
			}
			if (angleInDegrees <= 167.5f && angleInDegrees >= 122.5f){
				return true;
			} else {
				return false;
			}
		}
	}

	public bool Down {
		get {
			if (angleInDegrees == -1){
				return false;
			}
			if (angleInDegrees <= -67.5f && angleInDegrees >= -122.5f) {
				return true;
			} else {
				return false;
			}
		}
	}

	public bool DownRight {
		get {
			if (angleInDegrees == -1){
				return false;
			}
			if (angleInDegrees >= -67.5f && angleInDegrees <= -22.5f) {
				return true;
			}
			return false;
		}
	}

	public bool DownLeft {
		get {
			if (angleInDegrees == -1){
				return false;
			}
			if (angleInDegrees >= -167.5f && angleInDegrees <= -122.5f) {
				return true;
			}
			return false;
		}
	}

	public bool Left {
		get {
			if (angleInDegrees == -1){
				return false;
			}
			// Atan2 jumps from 180 to -180 at screen left, so this sector is split in two.
			if ((angleInDegrees >= 167.5f && angleInDegrees <= 180) || (angleInDegrees <= -167.5 && angleInDegrees >= -180)) {
				return true;
			}
			return false;
		}
	}

	public bool Right {
		get {
			if (angleInDegrees == -1) {
				return false;
			}
			if ((angleInDegrees <= 22.5f && angleInDegrees >= 0) || (angleInDegrees <= 0 && angleInDegrees >= -22.5f)) {
				return true;
			}
			return false;
		}
	}


    private void AngleTracking(){
		if (SystemInfo.deviceType != DeviceType.Handheld) {
			angleInDegrees = -1;
			// Check if it's a mouse
			if (touchIndex > 2) {
				// Unity reports mouse buttons 0 to 2 only; returning here also leaves the timer
				// untouched.
				return;
			}
			if (Input.GetMouseButtonDown (touchIndex)) {
				startPosition = Input.mousePosition;
				touchDown = true;
				elapsedTime = time;
			} else if (Input.GetMouseButtonUp (touchIndex) && touchDown && startPosition != Input.mousePosition && elapsedTime > 0) {
				if (Vector3.Distance (Input.mousePosition, startPosition) > length) {
					Vector3 difference = Input.mousePosition - startPosition;
					difference.Normalize ();
					angleInDegrees = Mathf.Atan2 (difference.y, difference.x) * 180 / Mathf.PI;
				}
				touchDown = false;
				elapsedTime = 0f;
			} else if (Input.GetMouseButtonUp (touchIndex) && touchDown) {
				touchDown = false;
				elapsedTime = 0f;
			} else if (touchDown && startPosition != Input.mousePosition) {
				Vector3 difference = Input.mousePosition - startPosition;
				difference.Normalize ();
				angleInDegrees = Mathf.Atan2 (difference.y, difference.x) * 180 / Mathf.PI;
			}
			elapsedTime -= Time.deltaTime;
			if (elapsedTime < 0f) {
				elapsedTime = 0f;
			}
		}

		if (SystemInfo.deviceType == DeviceType.Handheld) {
			angleInDegrees = -1;
			// Keeps GetTouch within the active touches.
			if(touchIndex < Input.touchCount){
				Touch touch = Input.GetTouch(touchIndex);
				if (touch.phase.Equals(TouchPhase.Began)) {
					startPosition = touch.position;
					touchDown = true;
					elapsedTime = time;
				} else if (touch.phase.Equals (TouchPhase.Ended) && touchDown && elapsedTime > 0) {
					if (Vector3.Distance(touch.position, startPosition) > length){
						Vector3 difference = (touch.position - (Vector2) startPosition).normalized;
						angleInDegrees = Mathf.Atan2(difference.y, difference.x) * 180 / Mathf.PI;
					}
					touchDown = false;
					elapsedTime = 0f;
				} else if (touch.phase.Equals(TouchPhase.Canceled)){
					touchDown = false;
					elapsedTime = 0f;
				}
			}
			elapsedTime -= Time.deltaTime;
			if (elapsedTime < 0f) {
				elapsedTime = 0f;
			}
		}
	}
}
