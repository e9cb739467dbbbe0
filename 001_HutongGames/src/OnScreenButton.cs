/*
 * Makes a rectangle of the screen act as a button that sends a named message to a target object
 * and enlarges its own transform hierarchy while held. Rectangles are given in fractions of the
 * screen from 0 to 1 and are mirrored horizontally in left-handed mode. Each button adds itself to
 * a static list in Awake, so IsAreaFree can tell other input code whether a screen point lies on
 * any button. Desktop builds use the mouse and the ACTION button; other devices track one finger
 * per button by its id.
 */
using System.Collections.Generic;

using UnityEngine;

public class OnScreenButton : MonoBehaviour
{
	public Rect ScreenRect;
	public float ScaleByOnTap = 1.2f;
	public Camera Camera;
	public GameObject Target;
	public string Function;

	private Rect realScreenRect
	{
		get
		{
			if (HUDManager.LeftHandedControls)
			{
				// Mirrors about the screen centre: x 0.8 with width 0.15 becomes 1 - 0.8 - 0.15 =
				// 0.05.
				return new Rect( 1f - ScreenRect.x - ScreenRect.width, ScreenRect.y, ScreenRect.width, ScreenRect.height);
			}
			return ScreenRect;
		}
	}

	static List<OnScreenButton> AllButtons;
	Transform[] scaleTransforms;
	/// <summary>
	/// -1 means not held; otherwise it holds the finger id of the pressing touch, or 1 for the
	/// mouse.
	/// </summary>
	int fingerID = -1;
	
	void Awake()
	{
		if(AllButtons == null) AllButtons = new List<OnScreenButton>();
		AllButtons.Add(this);
		// Includes this object's own transform, so the whole hierarchy scales on a tap.
		scaleTransforms = GetComponentsInChildren<Transform>();
	}
	
	public static bool IsAreaFree(Vector2 pos)
	{
		if (AllButtons == null)
		{
			return true;
		}
		for(int i = 0; i < AllButtons.Count; ++i)
		{
			if(AllButtons[i].realScreenRect.Contains(S2V(pos))) return false;
		}
		return true;
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.cyan;

		Gizmos.DrawLine(
			Camera.ViewportToWorldPoint(new Vector3(realScreenRect.x, realScreenRect.y, 1)),
			Camera.ViewportToWorldPoint(new Vector3(realScreenRect.x + realScreenRect.width, realScreenRect.y, 1))
			);
		Gizmos.DrawLine(
			Camera.ViewportToWorldPoint(new Vector3(realScreenRect.x + realScreenRect.width, realScreenRect.y, 1)),
			Camera.ViewportToWorldPoint(new Vector3(realScreenRect.x + realScreenRect.width, realScreenRect.y + realScreenRect.height, 1))
			);
		Gizmos.DrawLine(
			Camera.ViewportToWorldPoint(new Vector3(realScreenRect.x + realScreenRect.width, realScreenRect.y + realScreenRect.height, 1)),
			Camera.ViewportToWorldPoint(new Vector3(realScreenRect.x, realScreenRect.y + realScreenRect.height, 1))
			);
		Gizmos.DrawLine(
			Camera.ViewportToWorldPoint(new Vector3(realScreenRect.x, realScreenRect.y + realScreenRect.height, 1)),
			Camera.ViewportToWorldPoint(new Vector3(realScreenRect.x, realScreenRect.y, 1))
			);
	}
	
	void Update()
	{
		if(SystemInfo.deviceType == DeviceType.Desktop)
	    {
	    	// While ACTION is down, the message fires for every button except btnSwitch, and the
	    	// mouse checks below are skipped that frame.
	    	if(InputManager.GetInstance().GetButtonDown(InputManager.Button.ACTION) && Function != "btnSwitch")
	  		{
	  			Target.SendMessage(Function);
	  		}
	  		else if (fingerID == -1 && Input.GetMouseButtonDown(0))
	  		{
	  			if(realScreenRect.Contains(S2V(Input.mousePosition)))
	  			{
	  				Target.SendMessage(Function);
	  	 			fingerID = 1;
	  				foreach(Transform t in scaleTransforms) t.localScale *= ScaleByOnTap;
	 	 		}
	  		}

		  else if (fingerID != -1 && Input.GetMouseButtonUp(0))
	  		{
	  				fingerID = -1;
	  				foreach(Transform t in scaleTransforms) t.localScale /= ScaleByOnTap;
		  	}

		  }
		  else
		  {
		    if(Input.touchCount > 0)
		    {
		    	for(int i = 0; i < Input.touchCount; ++i)
		    	{
		            Touch touch = Input.GetTouch(i);
		           if (fingerID == -1 && touch.phase == TouchPhase.Began)
		            {
						if(realScreenRect.Contains(S2V(touch.position)))
			            {
				            foreach(Transform t in scaleTransforms) t.localScale *= ScaleByOnTap;
							Target.SendMessage(Function);
				 	 		fingerID = touch.fingerId;
				 	 		// Returns at once, so later touches in this frame are not examined.
				 	 		return;
			    	    }
			    	}
				    if(fingerID == touch.fingerId && (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled))
				    {
		            	foreach(Transform t in scaleTransforms) t.localScale /= ScaleByOnTap;
	                    fingerID = -1;
				    }
	
		    	}
		    }
		    
    	}
	}
	
	static Vector2 S2V(Vector2 pos)
	{
		// Converts pixels to screen fractions, e.g. (480, 270) on 1920×1080 gives (0.25, 0.25).
		return new Vector2(pos.x/Screen.width, pos.y/Screen.height);
	}
}
