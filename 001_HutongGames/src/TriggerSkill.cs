/*
 * Turns the jump or punch skill on or off and updates the matching HUD visuals, then finishes.
 * Jump changes the skill's Enabled flag; Punch only changes the visuals.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Caltalor Character")]
[Tooltip("Turns a skill on/off")]
public class TriggerSkill : FsmStateAction 
{
	public enum Skills
	{
		Jump = 0,
		Punch = 1
	};

	public Skills Skill;
	public bool Enable = true;

	public override void OnEnter() 
	{
		switch(Skill)
		{
			case Skills.Jump: 
				JumpSkill.Enabled = Enable;
				// Disabling always hides the visuals with a one-second fade. Enabling shows them
				// only when AlwaysShowControls is set.
				if(!Enable)
					HUDManager.HideJumpVisuals(1);
				else if(HUDManager.AlwaysShowControls)
					HUDManager.ShowJumpVisuals(1);
				break;
			case Skills.Punch: 
				if(!Enable)
					HUDManager.HidePunchVisuals(1);
				else if(HUDManager.AlwaysShowControls)
					HUDManager.ShowPunchVisuals(1);
				break;
		}
		Finish();
	}
}
