/*
 * Keeps the character running left or right toward the pointer, based on where the pointer sits
 * relative to the character on screen. Each frame, Update may stop for balancing, and CheckStates
 * hands control to a hoist, climb, push or ceiling manager as the controller's state changes. On
 * release, a qualifying swipe can trigger a jump before SwitchToBaseGestureManager returns control
 * to the base manager. InContinuousRun is set on construction and cleared only by that switch.
 */
using UnityEngine;using System.Collections;

public class ContinuousRunGestureManager : GestureManager
{
	/// <summary>
	/// Static, so every construction overwrites this shared value from configuration.
	/// </summary>
	public static	Vector2	autoJumpIntensity = new Vector2(0.01f, 0.7f);
		
	public	float		minSwipeJumpSpeed = 100.0f;
	public	Vector2		normalJumpIntensity = new Vector2(1.0f, 1.0f);
	
	public float ClickToWalkTimeLimit = 0.3f;
	
	float startTime;
	
	Vector2 jumpIntensity = Vector2.one;
	
	bool mouseOnCharacter;

	public static bool InContinuousRun{ get; private set; }

	public	ContinuousRunGestureManager(GestureManager.TapData[] startTap, GestureManager.TapData[] endTap) : base()
	{
		// Needs a controlled character, since pc is read without a null check; the tap arrays
		// below are adopted by reference, not copied.
		PlatformerController pc = PlatformerController.GetControlled();

		if(pc.Balancing)
		{
			pc.Balancing = false;
		}
		
		
		ConfigurationManager config = ConfigurationManager.GetInstance();
		ConfigurationManager.ConfigurationName configurationName = ConfigurationManager.ConfigurationName.InputElement;
		minSwipeJumpSpeed = (float)config.GetAttribute(configurationName, "Continuous run gesture manager", "Min swipe jump speed");
		autoJumpIntensity = (Vector2)config.GetAttribute(configurationName, "Continuous run gesture manager", "Auto jump intensity");
		normalJumpIntensity = (Vector2)config.GetAttribute(configurationName, "Continuous run gesture manager", "Normal jump intensity");
		
		this.startTap = startTap;
		this.endTap = endTap;
		
		worldTargetPosition = GetTargetPosition();
		startTime = Time.time;
		
		InContinuousRun = true;
	}
	
	public	override GestureManager Update(ref TouchscreenInput.ButtonsStruct buttons, 
										   ref Vector2 axis)
	{
		UpdateInput();
		UpdateGUIFade();

		PlatformerController pc = PlatformerController.GetControlled();
		
		if(pc == null)
		{
			return this;
		}
		axis.x = pc.GetLookingDirection();
		
		// While balancing, the character stands still as long as Tap(0) is true; otherwise control
		// returns to the base manager.
		if(pc.Balancing)
		{
			if(this.Tap(0))
			{
				axis.x = 0;
				DrawIndicator(true);
				return this;
			}
			
			return SwitchToBaseGestureManager();
		}
			
		GestureManager manager = CheckStates(pc, ref buttons);
		if(manager != null)
		{
			return manager;
		}

		if(TapUp(0))
		{						
			worldTargetPosition = GetTargetPosition();
			// A release jumps only if the flick qualifies within ClickToWalkTimeLimit + 0.2 (0.5
			// s) of construction; either way control returns to the base manager.
			if(JumpSwipe() && (Time.time - startTime < ClickToWalkTimeLimit+0.2f))
			{
				axis.x = pc.GetLookingDirection();
				buttons.jumpButtonDown = true;
				jumpIntensity = normalJumpIntensity;
			}
			
			return SwitchToBaseGestureManager();
		}
		
		Vector3 pcPosition = PlatformerController.GetControlled().myTransform.position;
		axis.x = CalculateHorizontalAxis(ref pcPosition);
		DrawIndicator(true);
		
		return this;
	}
	
	public bool JumpSwipe()
	{
		PlatformerController pc = PlatformerController.GetControlled();
		
		// Both angle bounds are strict: with a minimum of 30, angles strictly between 30 and 150
		// qualify, but exactly 30 or 150 do not.
		return (GestureManager.jumpFlick.Length > pc.moveSkill.jumpSkill.minJumpSwipe && 
			GestureManager.jumpFlick.Angle > pc.moveSkill.jumpSkill.MinJumpSwipeAngle && 
			GestureManager.jumpFlick.Angle < (180f - pc.moveSkill.jumpSkill.MinJumpSwipeAngle));
	}
	
	GestureManager CheckStates(PlatformerController pc, ref TouchscreenInput.ButtonsStruct buttons)
	{
		if(GestureManager.ShouldSwitchToBasic)
		{
			return SwitchToBaseGestureManager();
		}
		
		if(pc.GetState() == PlatformerController.State.HoistHook)
		{
			HUDManager.HideArrow();
			HoistGestureManager manager = new HoistGestureManager(worldTargetPosition);
			GestureManager.SetManager(manager);
			return manager;
		}
		else if(pc.GetState() == PlatformerController.State.SideClimbIdle)
		{
			HUDManager.HideArrow();
			ClimbGestureManager manager = new ClimbGestureManager(!TapUp(0), worldTargetPosition);
			GestureManager.SetManager(manager);
			buttons.actionButtonDown = true;
			return manager;
		}
		else if(pc.GetState() == PlatformerController.State.Push)
		{
			PushGestureManager manager = new PushGestureManager();
			GestureManager.SetManager(manager);
			return manager;
		}
		else if(pc.GetState() == PlatformerController.State.CeilingClimb ||
		   pc.GetState() == PlatformerController.State.CeilingClimbIdle)
		{
			CeilingClimgGestureManager manager = new CeilingClimgGestureManager(worldTargetPosition);
			GestureManager.SetManager(manager);
			return manager;
		}
		else if(pc.GetState() != PlatformerController.State.Basic && 
			pc.GetState() != PlatformerController.State.Jump &&
			pc.GetState() != PlatformerController.State.HoistPullUp)
		{
			worldTargetPosition = GetTargetPosition();
			
			return SwitchToBaseGestureManager();
		}
		else if(DidCameraSwitch())
		{
			buttons.cameraSwitchButton = true;
			return SwitchToBaseGestureManager();
		}
		
		return null;
	}
	
	float CalculateHorizontalAxis(ref Vector3 position)
	{	
		float axis = 1.0f;
		
		Vector3 screenPosition = Camera.main.WorldToScreenPoint(position);
		// Horizontal gap between character and pointer as a percentage of screen width: with width
		// 1000, character at x 500 and pointer at 520, it is 2.
		float criticalXDistance = Mathf.Abs((screenPosition.x - GetPointerScreenPosition().x)/Screen.width)*100;
			
		// Hysteresis: stopping begins when the gap falls under 1 and lasts until it exceeds 5, so
		// a gap of 2 keeps whichever mode is current. The frame that leaves stopping still returns
		// 0.
		if(mouseOnCharacter)
		{
			if(criticalXDistance > 5)
			{
				mouseOnCharacter = false;
			}
			axis = 0;
		}
		else
		{
			if(criticalXDistance < 1)
			{
				mouseOnCharacter = true;
			}
		}
		
		//determine axis direction //
		if(screenPosition.x > GetPointerScreenPosition().x)
		{
			axis = -axis;
		}
		
		return axis;
	}
	
	public override Vector2 GetJumpIntensity()
	{
		return jumpIntensity;
	}
	
			GestureManager SwitchToBaseGestureManager()
			{
			GestureManager.ShouldSwitchToBasic = false;
				HUDManager.HideArrow();
				//remove the manager
			BaseGestureManager manager;
				// A release within ClickToWalkTimeLimit of construction also passes
				// worldTargetPosition to the base manager; later releases pass only the tap
				// arrays.
				if(UnityEngine.Time.time - startTime < ClickToWalkTimeLimit)
				{
					manager = new BaseGestureManager(startTap, endTap, worldTargetPosition);
				}
				else
				{
					manager = new BaseGestureManager(startTap, endTap);
				}
				GestureManager.SetManager(manager);
			manager.SetContinuousStartTime();
			InContinuousRun = false;
				return manager;
			}
}
