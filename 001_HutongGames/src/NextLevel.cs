/*
 * Moves to the next level in one of three ways, chosen by the MainFlow flags. Preload entries
 * start an async load and hold it back, and only when async loading is on. Switch entries fade
 * audio out and then release that load, go through the transition scene, or load directly. Because
 * the async handle is static and LoadLevel is public static, any caller can release a preloaded
 * level. Indices wrap, so the last level leads back to level 0.
 */
using System.Collections;
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Caltalor Level")]
[Tooltip("Switches to the next level")]
public class NextLevel : FsmStateAction 
{
	public float FadeOutTime = 1f;
	public bool JustPreload = false;
	
	/// <summary>
	/// Shared by all instances and by the static LoadLevel, so preload and switch can happen in
	/// different states.
	/// </summary>
	static AsyncOperation load;

	public override void OnEnter() 
	{
		if(JustPreload)
		{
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
		// Without async loading nothing is preloaded, so LoadLevel falls back to one of the other
		// two paths.
		if(!MainFlow.UseAsyncLoading) yield break;
		
		yield return new WaitForSeconds(0.1f);

		if(MainFlow.UseTransitionScene)
		{
			TransitionScene.SetNextLevel((Application.loadedLevel+1) % Application.levelCount);
			// The transition scene is always loaded here without the white variant.
			load = TransitionScene.LoadAsync(false);
		}
		else
		{
			load = Application.LoadLevelAsync((Application.loadedLevel+1) % Application.levelCount);
		}
		LevelManager.loading = load;
		
		load.allowSceneActivation = false;
	}

	IEnumerator Load()
	{
		yield return AudioManager.FadeAudio(FadeOutTime, 1f, 0f);

		LoadLevel();
	}

	public static void LoadLevel()
	{
		Debug.Log("USETRANSITIONSCENE: " + MainFlow.UseTransitionScene + " USEASYNC: " + MainFlow.UseAsyncLoading);
		if(MainFlow.UseAsyncLoading)
		{
			// Depends on a PreLoad having stored load first; the flag it checks is the same one
			// PreLoad checked.
			load.allowSceneActivation = true;
		}
		else if(MainFlow.UseTransitionScene)
		{
			TransitionScene.LoadLevel((Application.loadedLevel+1) % Application.levelCount, false);
		}
		else
		{
			Application.LoadLevel((Application.loadedLevel+1) % Application.levelCount);
		}
	}
}
