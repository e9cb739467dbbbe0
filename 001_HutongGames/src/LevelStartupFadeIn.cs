/*
 * After a short delay at start, disables this object's camera and starts a fade from black lasting
 * fadeInDuration.
 */
using UnityEngine;
using System.Collections;

public class LevelStartupFadeIn : MonoBehaviour
{
	public bool dontWaitForGameInformation=false;
	public float fadeInDuration=2f;
	
	void Start () 
	{
		StartCoroutine(Init());
	}
	
	IEnumerator Init()
	{
		yield return new WaitForSeconds(0.01f);
			
		camera.enabled=false;
		CameraFade.FadeFromBlack(fadeInDuration, 2);
	}
}
