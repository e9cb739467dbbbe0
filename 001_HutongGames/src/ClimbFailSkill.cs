/*
 * Holds an on/off flag with a timer that SetStatus clears, reads an optional hook time from config
 * in Startup, and reports no activity from UpdateSkill.
 */
using UnityEngine;

public class ClimbFailSkill : MonoBehaviour
{
	private bool mvEnable;

	private PlatformerController mvPlatformerController;

	private float mvElapsedTime;

	public float mWallTime = 0.8f;

	public void SetStatus(bool status)
	{
		mvElapsedTime = 0f;
		mvEnable = status;
	}

	public void Startup(PlatformerController pc)
	{
		mvPlatformerController = pc;
		ConfigurationManager instance = ConfigurationManager.GetInstance();
		ConfigurationManager.ConfigurationName configurationName = ConfigurationManager.ConfigurationName.FatherElement;
		object attribute = instance.GetAttribute(configurationName, "Climb skill", "Climb fail hook time");
		// The inspector default of 0.8 stays when the config has no such entry.
		if (attribute != null)
		{
			mWallTime = (float)attribute;
		}
	}

	public bool UpdateSkill()
	{
		return false;
	}
}
