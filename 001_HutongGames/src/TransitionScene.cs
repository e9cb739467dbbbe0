/*
 * Loads a level through a black or white intermediate scene. LoadLevel stores the target in static
 * fields, which outlive the scene change, and then opens the transition scene. That scene's own
 * instance runs Start: it waits a frame, waits for unused assets to unload, pauses 0.1 s and then
 * loads the stored target asynchronously.
 */
using UnityEngine;
using System.Collections;

public class TransitionScene : MonoBehaviour
{	
	
	private static string levelToLoadString = string.Empty;
	/// <summary>
	/// -1 means there is no index target, so the name is used. Each setter clears the other field,
	/// so only one target is ever live.
	/// </summary>
	private static int levelToLoadInt = -1;
	
	private static string blackTransitionSceneName = "TransitionScene";
	private static string whiteTransitionSceneName = "TransitionSceneWhite";
	
	 static string GetTransitionName(bool useWhite){
	
		if (useWhite)
			return whiteTransitionSceneName;
		
		return blackTransitionSceneName;
	}
	
	// public
	public static void LoadLevel (int level, bool useWhite = false)
	{
		levelToLoadString = string.Empty;
		levelToLoadInt = level;
		Application.LoadLevel (GetTransitionName(useWhite));
	}
	
	public static void LoadLevel (string level, bool useWhite = false)
	{
		levelToLoadString = level;
		levelToLoadInt = -1;
		Application.LoadLevel (GetTransitionName(useWhite));
	}
	
	public static void SetNextLevel(int level){
		levelToLoadInt = level;
		levelToLoadString = string.Empty;
	}		

	public static void SetNextLevel(string level){	
		levelToLoadInt = -1;
		levelToLoadString = level;
	}
	
	/// <summary>
	/// Opens only the transition scene; the target must already be set through SetNextLevel.
	/// </summary>
	public static AsyncOperation LoadAsync(bool useWhite = false){
		return Application.LoadLevelAsync(GetTransitionName(useWhite));
	}
	
	IEnumerator Start ()
	{

		yield return null;

		AsyncOperation unload = Resources.UnloadUnusedAssets();
		while(!unload.isDone)
			yield return null;

		// wait for 100 ms
		yield return new WaitForSeconds (0.1f);
		
		// load the next level
		if (levelToLoadInt != -1) {
			Application.LoadLevelAsync (levelToLoadInt);
		} else {
			Application.LoadLevelAsync (levelToLoadString);
		}	
	}

	void OnGUI ()
	{
		// For these listed targets, CameraFade draws the last frame over the transition scene.
		if (levelToLoadInt == 17 
		    || levelToLoadInt == 28
		    || levelToLoadString == "Teleport"
		    || levelToLoadString == "Ceiling_Climb")
			CameraFade.RenderLastFrame ();
	}
}
