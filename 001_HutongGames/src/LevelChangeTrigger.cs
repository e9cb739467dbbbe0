/*
 * Changes level when character controllers enter its collider. In OnePlayer mode any entry is
 * enough. In TwoPlayers mode two concurrent entries are needed. In LinkedMode a permitted
 * character must be inside this trigger while the linked trigger reports its own status as true.
 * ChangeLevel first waits fadeOutTime and unblocks characters and switching. It then loads
 * loadLevel by index, or asks LevelManager for the next level or a reload.
 */
using UnityEngine;
using System.Collections;

public class LevelChangeTrigger : MonoBehaviour
{
	bool status = false;
	int inside = 0;
	public bool justReloadLevel = false;
	
	public enum Mode { OnePlayer, TwoPlayers, LinkedMode };
	
	public Mode mode = Mode.TwoPlayers;
	
	public int loadLevel = -1;
	
	public bool fatherTriggers = true;
	public bool sonTriggers = true;
	
	public LevelChangeTrigger link;
	
	public float fadeOutTime;
	
	void OnTriggerEnter(Collider c)
	{
		if (c.GetType() == typeof(CharacterController))
		{
			switch(mode)
			{
				case Mode.OnePlayer:
					StartCoroutine("ChangeLevel");
					break;
				case Mode.TwoPlayers:
					// Counts CharacterController entries minus exits. Two entries without an exit
					// start the change.
					inside++;
					if (inside >= 2)
					{
						StartCoroutine("ChangeLevel");
					}
					break;
				case Mode.LinkedMode:
					if (CorrectCharacter(c))
					{
						status = true;
						
						// LinkedMode needs link assigned. Whichever trigger receives the second
						// permitted character starts the change.
						if (link.GetStatus())
						{
							StartCoroutine("ChangeLevel");
						}
					}
					break;
			}
		}
	}

	private bool CorrectCharacter(Collider c)
	{
		// && binds tighter than ||, so each flag only gates its own character's check.
		if (fatherTriggers && c.gameObject == PlatformerController.GetFather().gameObject ||
		    sonTriggers && c.gameObject == PlatformerController.GetSon().gameObject)
		{
			return true;
		}
		
		return false;
	}
	
	void OnTriggerExit(Collider c)
	{
		if (c.GetType() == typeof(CharacterController))
		{
			switch(mode)
			{
				case Mode.TwoPlayers:
					inside--;
					break;
				case Mode.LinkedMode:
					if (CorrectCharacter(c))
					{
						status = false;
					}
					break;
			}
		}
	}
	
	IEnumerator ChangeLevel()
	{
		if (fadeOutTime > 0)
		{
			yield return new WaitForSeconds(fadeOutTime);
		}

		PlatformerController.BlockCharacters(false);
 		PlatformerController.SetSwitchingBlock(false);

		// The default of -1 skips direct loading and defers to LevelManager.
		if (loadLevel > -1)
		{
			Application.LoadLevel(loadLevel);
		}
		else if (!justReloadLevel)
		{
			LevelManager.GetInstance().NextLevel();
		}
		else
		{
			LevelManager.GetInstance().ReloadLevel();
		}
	}
	
	public bool GetStatus()
	{
		return status;
	}

	void OnDrawGizmos() 
	{
		Gizmos.DrawIcon(this.transform.position, "LevelChange.tif");
	}
}
