/*
 * Draws a texture over the whole screen until a minimum time has passed and input arrives.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Caltalor GUI")]
[Tooltip("Shows a texture, waits for n seconds or for input, then hides it again")]
public class ShowTutorialSlide : FsmStateAction 
{
	public Texture2D Texture;
	public float VisibleTime = 3f;

	float endTime;

	public override void OnEnter() 
	{
		// Real time since startup, so the wait does not change with Time.timeScale.
		endTime = Time.realtimeSinceStartup + VisibleTime;
	}
	
	public override void OnGUI() 
	{
		// Both are needed: input before VisibleTime has passed does not close the slide.
		if(Time.realtimeSinceStartup > endTime && InputManager.GetInstance().GotAnyInput())
		{
			Finish();
		}
		
		// Drawn on every GUI pass, including the one where the action finishes.
		GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), Texture);
	}
}
