/*
 * Passes the configured thought text, font, placement, colour and fade timings to the HUD in a
 * single call when the state is entered.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Caltalor GUI")]
[Tooltip("Displays a thought text.")]
public class DisplayThought : FsmStateAction 
{
	public string Text;
	public UIFont Font;
	/// <summary>
	/// By default the thought sits 160 units below the reference point.
	/// </summary>
	public Vector2 Position = new Vector2(0, -160f);
	public float Size = 15;
	public Color Color;
	
	public float FadeInTime = 1f;
	public float DisplayTime = 5f;
	public float FadeOutTime = 1f;

	public override void OnEnter() 
	{
		HUDManager.DisplayThought(Text, Font, Position, Size, Color, FadeInTime, DisplayTime, FadeOutTime);
	}
}
