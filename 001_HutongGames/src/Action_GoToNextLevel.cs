/*
 * Plays a level change as an action on a state machine. It either starts loading the next level in
 * the background, held back from switching, or fades the audio out and then switches. The static
 * load handle is shared between entries and instances, so a preload entry must run before a switch
 * entry that depends on it. Next-level indices wrap around: with 5 levels, level 4 moves to
 * (4+1)%5 = 0.
 */
using System.Collections;
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Caltalor Level")]
[Tooltip("Switches to the next level")]
public class Action_GoToNextLevel : FsmStateAction 
{
	public float FadeOutTime = 1f;
	public bool JustPreload = false, useTransitionScene = false, useWhite = false;
	
	/// <summary>
	/// Static, so a load started by one instance's preload is the one a later switch lets through.
	/// </summary>
	static AsyncOperation load;

	public override void OnEnter() 
	{
		if(JustPreload)
		{
			// The coroutine runs on the owning PlayMakerFSM component, so it keeps going after
			// Finish below ends the action.
			Fsm.GameObject.GetComponent<PlayMakerFSM>().StartCoroutine(PreLoad());
		}
		else
		{
			Fsm.GameObject.GetComponent<PlayMakerFSM>().StartCoroutine(Load());
		}
		
		Finish();
	}

	IEnumerator PreLoad()
	{
		yield return new WaitForSeconds(0.1f);

		if(useTransitionScene)
		{
			TransitionScene.SetNextLevel((Application.loadedLevel+1) % Application.levelCount);
			load = TransitionScene.LoadAsync(useWhite);
		}
		else
		{
			load = Application.LoadLevelAsync((Application.loadedLevel+1) % Application.levelCount);
		}
		LevelManager.loading = load;
		
		// Holding activation back keeps the loaded level from replacing the current one until
		// LoadLevel allows it.
		load.allowSceneActivation = false;
	}

	IEnumerator Load()
	{
		yield return AudioManager.FadeAudio(FadeOutTime, 1f, 0f);

		LoadLevel();
	}

	void LoadLevel()
	{
		Debug.Log("USETRANSITIONSCENE: " + MainFlow.UseTransitionScene + " USEASYNC: " + MainFlow.UseAsyncLoading);
		if(MainFlow.UseAsyncLoading)
		{
			// Only works if PreLoad has already stored an operation in load.
			load.allowSceneActivation = true;
		}
		else if(MainFlow.UseTransitionScene)
		{
			TransitionScene.LoadLevel((Application.loadedLevel+1) % Application.levelCount, useWhite);
		}
		else
		{
			Application.LoadLevel((Application.loadedLevel+1) % Application.levelCount);
		}
	}
}
