/*
 * Turns its own camera into a black background and shrinks every other camera's viewport, either
 * by a percentage or to a 16:9 band. This happens on load and after each level load.
 */
using UnityEngine;

public class ScaleDownScreenRect : MonoBehaviour
{
	public float ScaleDownPercent=0f;
	public bool Persistent=false;
	public bool DontAffectThisLevel=false;
	
	public bool ChangeAspectTo16_9 = false;

    public static ScaleDownScreenRect Singleton
    {
        get;
        private set;
    }

	// Use this for initialization
	void Awake ()
	{
        if (!Singleton)
            Singleton = this;
		if(Persistent==true)
			DontDestroyOnLoad(gameObject);
		gameObject.GetComponent<Camera>().backgroundColor=Color.black;
		gameObject.GetComponent<Camera>().clearFlags=CameraClearFlags.SolidColor;
		gameObject.GetComponent<Camera>().depth=-2;
		gameObject.GetComponent<Camera>().cullingMask=0;
		if(DontAffectThisLevel==false)
			OnLevelWasLoaded(0);
	}
	
	void OnLevelWasLoaded(int level)
	{
		Camera[] camerasInScene=FindObjectsOfType(typeof(Camera)) as Camera[];
		// For example, ScaleDownPercent 10 gives 0.9, which makes a centered rect from 0.05 to
		// 0.95 on both axes.
		float scaleP=1f - ScaleDownPercent/100f;
		// For example, a 1920x1200 screen gives 1080/1200 = 0.9, so the 16:9 rect spans y from
		// 0.05 to 0.95.
		float scaleY= (((float)Screen.width) / 16 * 9)/Screen.height;
		foreach(Camera cameraInScene in camerasInScene)
		{
			if(cameraInScene!=camera && cameraInScene.tag != "DontScale")
			{
				if(ChangeAspectTo16_9)
				{
					cameraInScene.rect = new Rect(0f, (1f - scaleY) / 2, 1f, scaleY);
				}
				else
				{
					cameraInScene.rect=new Rect((1f-scaleP)/2, (1f-scaleP)/2, scaleP, scaleP);
				}
			}
		}
	}
}
