/*
 * Provides two per-frame pointer trackers built on Unity's mouse and touch input. Press follows
 * one mouse button or one finger from the first contact inside an optional sensitivity area. It
 * exposes position, hold time and a touch phase that is cleared from Ended back to null at the
 * start of the next update. Tap reports true for one frame when a press is released without moving
 * within about one second. Both must be updated once per frame, since their timers use
 * Time.deltaTime.
 */
using System.Linq;
using UnityEngine;

public class Press {
	public bool Hold {
		get {
			return hold;
		}
	}
	public float Time {
		get;
		private set;
	}
	
	public bool TouchDown {
		get {
			return touchDown;
		}
	}
	
	public Vector2 Position {
		get;
		private set;
	}
	
	public TouchPhase? Phase {
		get;
		private set;
	}
	
	public float x {
		get {
			return Position.x;
		}
	}
	
	public float y {
		get {
			return Position.y;
		}
	}

	public bool AimsLeft
	{
		get
		{
			PlatformerController character = PlatformerController.GetControlled();
			if(character == null)
			{
				return false;
			}
			// Compares screen x positions; a positive result means the pointer is left of the
			// character.
			return Camera.main.WorldToScreenPoint(character.transform.position).x - x > 0;
		}
	}

	bool touchDown;
	/// <summary>
	/// Finger id of the tracked touch on handheld devices, or -1 while none is tracked.
	/// </summary>
	int touchIndex = -1;
	bool hold;
	public Rect? SensitivityArea;
	
	public Press(int touchIndex = 0) {
		Update();
	}
	
	public void Update() {
		TouchDetection();
	}
	
	Vector2 startPos;
	public void TouchDetection() 	
	{
		// Stops an Ended phase from carrying into later frames unless it is set again below.
		if(Phase == TouchPhase.Ended) Phase = null;
		
		if(SystemInfo.deviceType != DeviceType.Handheld) 
		{
			hold = false;
			touchIndex = 0;
			if(touchIndex > 2) return;
			if(touchDown) {
				if(Position == (Vector2)Input.mousePosition){ 
					Phase = TouchPhase.Stationary;
				} else {
					Phase = TouchPhase.Moved;
				}
			}
			
			// Presses that start on an on-screen button do not begin tracking.
			if(Input.GetMouseButtonDown(touchIndex) && OnScreenButton.IsAreaFree(Input.mousePosition)) 
			{
				if(SensitivityArea == null || SensitivityArea.Value.Contains(Input.mousePosition)) 
				{				
					touchDown = true;
					Time = 0;
					Phase = TouchPhase.Began;
				}
			}
			
			// Also ends a press when button 0 is no longer held, even if no up event was seen this
			// frame.
			if(Input.GetMouseButtonUp(touchIndex) || (Phase != null && !Input.GetMouseButton(0)))
			{
				touchDown = false;
				Phase = TouchPhase.Ended;
				Position = Input.mousePosition;
			}
			
			if(touchDown) 
			{
				hold = true;
				Position = Input.mousePosition;
				Time += UnityEngine.Time.deltaTime;
			}
		}
		if(SystemInfo.deviceType == DeviceType.Handheld) 
		{
			hold = false;
			
			bool trackedTouchActive = false;
			for(int i = 0; i < Input.touchCount; ++i)
			{
				Touch touch = Input.GetTouch(i);
				// Claims the first touch inside the area while nothing is tracked, in any phase;
				// the checks below then apply to it in the same iteration.
				if(touchIndex == -1 && (SensitivityArea == null || SensitivityArea.Value.Contains(touch.position))) 
				{
					touchDown = true;
					Time = 0;
					startPos = touch.position;
					touchIndex = touch.fingerId;
				}
				else if (touch.fingerId == touchIndex && touch.phase.Equals(TouchPhase.Ended)) 
				{
					touchDown = false;
					Position = touch.position;
					touchIndex = -1;
					break;
				}
				if(touch.fingerId == touchIndex && touchDown)  
				{
					Position = touch.position;
					hold = true;
					Time += UnityEngine.Time.deltaTime;
				}
				// Copies the phase only when the finger started outside every on-screen button, so
				// such touches leave the joystick idle.
				if (touch.fingerId == touchIndex && OnScreenButton.IsAreaFree(startPos))
				{
					Phase = touch.phase;
				}
				if(touch.fingerId == touchIndex) trackedTouchActive = true;
			}
			// The tracked finger reported Ended or left the touch list, so it is treated as
			// released.
			if(!trackedTouchActive) {
				if(Phase != null) {
					touchDown = false;
					Phase = TouchPhase.Ended;
					touchIndex = -1;
				}
			}
			
		} 
		

	}
}

public class Tap {
	public bool Touch {
		get {
			return touch;
		}
	}

	public bool Started {
		get;
		private set;
	}

	bool touchDown;
	bool touch;
	int touchIndex;
	float elapsedTime;
	Vector3 startMousePosition = Vector3.zero;
	/// <summary>
	/// Tap window in seconds; a release counts only while elapsedTime is above zero.
	/// </summary>
	float time = 1f;

	public Tap(int touchIndex = 0) {
		this.touchIndex = touchIndex;
		Update();
	}

	public void Update() {
		TouchDetection();
	}

	void TouchDetection()
	{
		if(SystemInfo.deviceType != DeviceType.Handheld) 
		{
			touch = false;
			if(touchIndex > 2) return;
			Started = false;
			if(Input.GetMouseButtonDown(touchIndex)) 
			{
				startMousePosition = Input.mousePosition;
				touchDown = true;
				elapsedTime = time;
			}
			else if(Input.GetMouseButtonUp(touchIndex) && touchDown && startMousePosition == Input.mousePosition && elapsedTime > 0) 
			{
				touchDown = false;
				touch = true;
				elapsedTime = 0;
			}
			else if(startMousePosition != Input.mousePosition) 
			{
				touchDown = false;
				elapsedTime = 0;
			}
			elapsedTime -= Time.deltaTime;
			if(elapsedTime < 0) elapsedTime = 0;
		}
		if(SystemInfo.deviceType == DeviceType.Handheld) 
		{
			touch = false;
			if(Input.touchCount > touchIndex) 
			{
				// touchIndex here is a position in the touch list, not a finger id.
				UnityEngine.Touch current = Input.GetTouch(touchIndex);
				if(current.phase.Equals(TouchPhase.Began)) 
				{
					touchDown = true;
					elapsedTime = time;
					Started = false;
				}
				else if(current.phase.Equals(TouchPhase.Ended) && touchDown && elapsedTime > 0) 
				{
					touchDown = false;
					touch = true;
					elapsedTime = 0;
				}
				else if(current.phase.Equals(TouchPhase.Moved)) 
				{
					touchDown = false;
					elapsedTime = 0;
				}
			}
			elapsedTime -= Time.deltaTime;
			if(elapsedTime < 0) elapsedTime = 0;
		}
	}
}
