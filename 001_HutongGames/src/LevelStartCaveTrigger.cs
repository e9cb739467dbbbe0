/*
 * At level start, each character that stays in this trigger is made to walk out of the cave once.
 * Input is switched off, characters are blocked and the character is force-followed until one
 * passes mCaveEndX, and then control returns. On a reload, the "<level>_father" and "<level>_son"
 * PlayerPrefs keys mark a character as already started, so it does not walk again. endReached is
 * static, so it is shared by every instance and reset in Start.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;
using System.Collections;

public class LevelStartCaveTrigger : MonoBehaviour
{
	public bool ShowRatePopup = false;
	public int RateMessageIndex = 0;
	public float mCaveEndX = 0f;

	bool sonStarted = false;
	bool fatherStarted = false;

	static bool endReached;

	void Start()
	{
		string fatherPrefString = Application.loadedLevelName + "_father";
		string sonPrefString = Application.loadedLevelName + "_son";

		if (LevelManager.ReloadingLevel && PlayerPrefs.HasKey(fatherPrefString))
		{
			fatherStarted = true;
		}
		
		if (LevelManager.ReloadingLevel && PlayerPrefs.HasKey(sonPrefString))
		{
			sonStarted = true;
		}

		endReached = false;

		Analytics.StartCounter(Analytics.Counters.ScenePlayTimes);
	}
	
	void OnTriggerStay(Collider c)
	{
		if (c.GetType() == typeof(CharacterController))
		{
			PlatformerController pc = c.GetComponent<PlatformerController>();

			// Nothing happens until MainFlow exists and is enabled. OnTriggerStay retries every
			// physics step until then.
			if (!MainFlow.GetInstance() || 
			    !MainFlow.GetInstance().enabled ||
			    pc == null)
			{
				return;
			}
			
			// Due to a bad design in the first game, there is no clear way to set that these checkpoints
			// should work only for one character. This should be improved.
			bool isFather = pc.IsFather();

			if ((isFather && !fatherStarted) || 
			    (!isFather && !sonStarted))
			{
				if (isFather)
				{
					fatherStarted = true;
				}
				else
				{
					sonStarted = true;
				}

				StartWalk(pc);
			}
		}
	}
	
	void StartWalk(PlatformerController pc)
	{
		InputManager.GetInstance().SetStatus(false);
		StartCoroutine(WalkOutOfCave(pc));
	}

	IEnumerator WalkOutOfCave(PlatformerController pc)
	{
		// Saves the current follow state so it can be restored after the walk.
		bool follows = pc.isFollowing;

		// Make it walk out of the cave
		PlatformerController.BlockCharacters(true);
		pc.SetFollow(true);
		
		pc.followSkill.Force(false, true);
		
		// endReached is static, so as soon as any walking character passes mCaveEndX, every
		// running walk ends.
		while(!endReached)
		{
			if (pc.transform.position.x > mCaveEndX)
			{
				endReached = true;
			}

			yield return null;
		}
		
		PlatformerController.BlockCharacters(false);
		pc.SetFollow(follows);
		pc.followSkill.ForceUnlock();

		InputManager.GetInstance().SetStatus(true);
	}


	void OnDrawGizmosSelected()
	{
		Vector3 top = this.transform.position;
		Vector3 bottom = top;
		
		top.x = mCaveEndX;
		top.y += 5;
		
		bottom.x = mCaveEndX;
		bottom.y -= 5;

		Gizmos.DrawLine(bottom, top);
	}
}
