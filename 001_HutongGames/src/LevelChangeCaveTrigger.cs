/*
 * Once both characters are inside this trigger and the controlled one is past mValidXPosition, it
 * runs WalkIntoCave a single time. That routine locks input and character switching, walks the
 * left character up to the right one, and then walks both toward mCaveStartX. After FadeDelay it
 * fades audio and screen in parallel and waits on both flags. It then clears the per-level start
 * keys that LevelStartCaveTrigger reads, saves to the cloud and loads the next level. IsFading is
 * static so other code can see that a fade is under way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelChangeCaveTrigger : MonoBehaviour
{	
	public static bool IsFading { get; private set; }

	public float mValidXPosition = 0f;
	public float mCaveStartX = 0f;
	
	public float fadeOutTime = 2f;
	public bool fadeToWhite = false;
	public float audioFadeOutTime = -1;
	
	public float mMinWaitDistance = 3f;
	public float mWaitTargetDistance = 1f;
	public float mvWaitAfterControlledTurns = 1.1f;
	
	public bool Locked = false;
	
	public float FadeDelay = 1f;

	bool fatherInside = false;
	bool sonInside = false;
	
	bool startedWalking = false;
	bool audioFaded = false;
	bool screenFaded = false;

	private void Awake()
	{
		IsFading = false;
	}

	/// <summary>
	/// Stored through OneGamePrefab. Each assignment of 5 or more reports FiveScenes, and 10 or
	/// more also reports TenScenes.
	/// </summary>
	public static int NoDeathCounter
	{
		get { return OneGamePrefab.Get<int>("NoDeathCounter", 0); }
		set
		{
			OneGamePrefab.Set<int>("NoDeathCounter", value, false);
			if (value >= 5)
			{
				Achievements.Report(Achievements.Achievement.FiveScenes, 100);
			}

			if (value >= 10)
			{
				Achievements.Report(Achievements.Achievement.TenScenes, 100);
			}
		}
	}
	
	void OnTriggerEnter(Collider c)
	{
		// The exact type must match; a subclass of CharacterController is not counted.
		if (c.GetType() == typeof(CharacterController))
		{
			PlatformerController pc = c.GetComponent<PlatformerController>();
			
			if (pc == null) 
			{
				return;
			}
			
			if (pc.IsFather())
			{
				fatherInside = true;
			}
			else
			{
				// Any PlatformerController that is not the father is treated as the son.
				sonInside = true;
			}
		}
	}
	
	void OnTriggerExit(Collider c)
	{
		if (c.GetType() == typeof(CharacterController))
		{
			PlatformerController pc = c.GetComponent<PlatformerController>();
			
			if (pc == null) 
			{
				return;
			}
			
			if (pc.IsFather())
			{
				fatherInside = false;
			}
			else
			{
				sonInside = false;
			}
		}
	}
	
	void Update()
	{
		if (!Locked && 
			fatherInside && sonInside && 
			!startedWalking &&
			PlatformerController.GetControlled().myTransform.position.x > mValidXPosition)
		{
			// The coroutine runs synchronously up to its first yield, so startedWalking is already
			// true before the next Update and the walk starts once.
			StartCoroutine_Auto(WalkIntoCave());
		}
	}
	
	IEnumerator WalkIntoCave()
	{
		NoDeathCounter++;
		startedWalking = true;
		HUDManager.Singleton.PauseEnabled = false;
		
		PlatformerController controlled = PlatformerController.GetControlled();
		PlatformerController notControlled = PlatformerController.GetNotControlled();

		InputManager.GetInstance().SetStatus(false);
		PlatformerController.BlockCharacters(true);
		PlatformerController.SetSwitchingBlock(true);
		
		if (controlled.revealSkill)
		{
			controlled.revealSkill.Disable();
		}
		
		if (notControlled.revealSkill)
		{
			notControlled.revealSkill.Disable();
		}
		
		Analytics.ReportCounter(Analytics.Counters.ScenePlayTimes);
				
		PlatformerController leftPlayer = controlled;
		// The character with the smaller x becomes leftPlayer. On equal x, the controlled one
		// stays leftPlayer.
		if (notControlled.myTransform.position.x < controlled.myTransform.position.x)
		{
			leftPlayer = notControlled;
		}
		
		PlatformerController rightPlayer = PlatformerController.GetOther(leftPlayer);
		
		leftPlayer.SetFollow(true);
		rightPlayer.SetFollow(false);
		leftPlayer.SetControllable(false, true);
		
		Resources.UnloadUnusedAssets();
		
		// If the right player is at x = 10 and mWaitTargetDistance is 1, the left player is forced
		// to follow until it reaches x ≥ 9.
		while (leftPlayer.myTransform.position.x < rightPlayer.myTransform.position.x - mWaitTargetDistance)
		{
			leftPlayer.followSkill.Force(false);
			yield return 0;
		}
		
		// Make it so characters don't collide. I added this customization to the walk in the caves
		// for the case that players are using a core to fly, and collide with the cave walls (specially
		// on the green cave).
		foreach(Transform t in this.transform)
		{
			if (t.collider)
			{
				t.collider.isTrigger = true;
			}
		}
		
		StartCoroutine_Auto(CharacterWalkIntoCave(leftPlayer));
		StartCoroutine_Auto(CharacterWalkIntoCave(rightPlayer));
			
		yield return new WaitForSeconds(FadeDelay);
		
		IsFading = true;

		// A negative value means the audio follows the screen fade. With -1 and fadeOutTime 2, the
		// audio fades over 2 seconds.
		if (audioFadeOutTime < 0)
		{
			audioFadeOutTime = fadeOutTime;
		}

		StartCoroutine_Auto(FadeOutAudio());
		StartCoroutine_Auto(FadeOutScreen());

		// The level change waits until both parallel fades have set their flags.
		while (!audioFaded || !screenFaded)
		{
			yield return 0;
		}

		Resources.UnloadUnusedAssets();
		
		// Removing these keys means a later reload of this level does not treat the characters as
		// already started.
		PlayerPrefs.DeleteKey(Application.loadedLevelName + "_father");
		PlayerPrefs.DeleteKey(Application.loadedLevelName + "_son");
		
 		PlatformerController.SetSwitchingBlock(false, true);
		
		SaveSlotManager.sharedManager().SaveDataToCloud();
		
		LevelManager.GetInstance().NextLevel(fadeToWhite);
	}

	private IEnumerator FadeOutAudio()
	{
		// Flags are reset here so that the wait loop in WalkIntoCave cannot pass before each fade
		// really ends.
		audioFaded = false;
		yield return AudioManager.FadeAudio(audioFadeOutTime, 1, 0);
		audioFaded = true;
	}

	private IEnumerator FadeOutScreen()
	{
		screenFaded = false;

		if (fadeToWhite)
		{
			yield return CameraFade.FadeToWhite(fadeOutTime, 2);
		}
		else
		{
			yield return CameraFade.FadeToBlack(fadeOutTime, 2);
		}

		screenFaded = true;
	}

	/// <summary>
	/// Keeps forcing the character to follow until its x passes mCaveStartX.
	/// </summary>
	IEnumerator CharacterWalkIntoCave(PlatformerController pc)
	{
		pc.SetFollow(true);
		while(pc.myTransform.position.x < mCaveStartX)
		{
			pc.followSkill.Force(false);
			yield return 0;
		}
	}
}
