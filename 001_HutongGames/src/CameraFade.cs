using UnityEngine;

using System.Collections;

/// <summary>
/// Draws a 1x1 white texture tinted by grayscale over the screen. All fade state is static, so
/// every instance shares one fade, and the last Awake sets Singleton.
/// </summary>
public class CameraFade : MonoBehaviour 
{
	public static CameraFade Singleton { get; private set; }
	
	private static Texture2D fadeTexture; 
	private static bool fading			   = false;
	private static float alpha             = 0;
	private static float endAlpha          = 0;
	private static float grayscale         = 0;
	/// <summary>
	/// Fade time from the last StartFade call. A zero time makes deltaTime / fadeTime infinite, which Lerp
	/// clamps to an immediate jump.
	/// </summary>
	private static float fadeTime          = 0;
	private static bool fullScreenFade     = true;
	private static Rect gameWindowRect     = new Rect ();
		
	private static int priority            = 0;
	
	private void Awake()
	{
		Singleton = this;
	}	

	void Start () 
	{
		if (!fadeTexture)
		{
			fadeTexture                = new Texture2D(1, 1, TextureFormat.RGB24, false);
			fadeTexture.SetPixel(0, 0, Color.white);
			fadeTexture.Apply();
	
			// keep a centered rectangle in relation to the size of the screen
			float windowHeight         = (Screen.width / 16f) * 9f;
			
			gameWindowRect             = new Rect(0, (Screen.height - windowHeight) / 2, Screen.width, windowHeight);
		}
	}
	
	void OnGUI()
	{
		// Drawing continues after a fade ends while alpha stays above zero, so a finished fade to
		// black keeps covering the screen.
		if (fading || alpha > 0)
		{
			// Nothing is drawn while paused, even in the middle of a fade.
			if (!HUDManager.Paused)
			{
					GUI.color = new Color (grayscale, grayscale, grayscale, alpha);
			
					if (fullScreenFade)
					{
						GUI.DrawTexture (new Rect (0.0f, 0.0f, Screen.width, Screen.height), fadeTexture);
					}
					else
					{
						GUI.DrawTexture (gameWindowRect, fadeTexture);	
					}
			}
		}
	}	
	
	public void Update()
	{
		if (fading) 
		{				
			// detecting full transparent frames
			bool emptyFrame = Mathf.Abs(alpha - endAlpha) <= 0.05f;			
			if (!emptyFrame) 
			{
				// Each frame closes deltaTime / fadeTime of the remaining gap, e.g. 0.016 / 0.5 ≈ 3% per
				// frame. Time sets the rate, not an exact duration.
				alpha = Mathf.Lerp (alpha, endAlpha, Time.deltaTime / fadeTime);
			} 
			else 
			{
				alpha = endAlpha;
				fading = false;
				priority = 0;
			}
		}
	}

	public static Coroutine FadeToBlack( float time, int priority = 0 )
	{
		// if we try to start a fade with lower priority, return null and don't do it. Higher priorities get lower priority fades overwritten.
		if (priority < CameraFade.priority)
			return null;
		
		CameraFade.priority = priority;
		alpha               = 0f;
		fullScreenFade      = true;
		// The returned coroutine can be yielded on; it ends once the screen reaches opaque black.
		return Singleton.StartCoroutine(StartFade(0, 1, time));
	}
	
	public static Coroutine FadeToWhite( float time, int priority = 0 )
	{
		// if we try to start a fade with lower priority, return null and don't do it. Higher priorities get lower priority fades overwritten.
		if (priority < CameraFade.priority)
			return null;
		
		CameraFade.priority = priority;
		alpha               = 0f;
		fullScreenFade      = true;
		return Singleton.StartCoroutine(StartFadeIn(1, 1, time));
	}

	public static Coroutine FadeFromBlack( float time, int priority = 0 )
	{
		// if we try to start a fade with lower priority, return null and don't do it. Higher priorities get lower priority fades overwritten.
		if (priority < CameraFade.priority)
			return null;
		
		CameraFade.priority = priority;
		alpha               = 1f;
		fullScreenFade      = true;

		// The returned coroutine finishes at once, since StartFade only waits for fades to opaque
		// black.
		return Singleton.StartCoroutine(StartFade (0, 0, time));
	}

	public static Coroutine FadeFromWhite( float time, bool fullScreen = true, int priority = 0 )
	{
		// if we try to start a fade with lower priority, return null and don't do it. Higher priorities get lower priority fades overwritten.
		if (priority < CameraFade.priority)
			return null;
		
		CameraFade.priority = priority;
		alpha               = 1;
		fullScreenFade      = fullScreen;

		return Singleton.StartCoroutine(StartFade (1, 0, time));
	}
	
	public static Coroutine Fade(float rgb, float startAlpha, float endAlpha, float time, bool fullscreen = true, int priority = 0)
	{
		// if we try to start a fade with lower priority, return null and don't do it. Higher priorities get lower priority fades overwritten.
		if (priority < CameraFade.priority)
			return null;
		
		CameraFade.priority = priority;
		alpha = startAlpha;
		fullScreenFade = fullscreen;
		
		return Singleton.StartCoroutine(StartFade (rgb, endAlpha, time));
	}
	
	// Set alpha without fading (to avoid stutters).  Restores to last fade value when fading is complete.
	public static void SetColor(float rgb, float alpha)
	{
		// With alpha above zero, Update snaps on its next frame because alpha already equals
		// endAlpha, which also resets priority to 0.
		fading                 = alpha > 0f;
		grayscale              = rgb;
		CameraFade.alpha       = alpha;
		endAlpha               = alpha;
		fullScreenFade         = true;
	}

	public static void SetGrayscale(float rgb, bool fullScreen)
	{
		fullScreenFade = fullScreen;
		grayscale      = rgb;
	}
		
	/// <summary>
	/// Sets shared state for Update to animate. It only waits when the target is opaque black, so
	/// callers can yield until the screen is covered.
	/// </summary>
	static IEnumerator StartFade(float rgb, float _endAlpha, float time) 
	{
		grayscale      = rgb;
		endAlpha       = _endAlpha;
		fadeTime       = time;
		fading         = true;
		while (endAlpha == 1f && rgb == 0f && fading) yield return null;		
	}
	
	static IEnumerator StartFadeIn(float rgb, float _endAlpha, float time) 
	{
		grayscale      = rgb;
		endAlpha       = _endAlpha;
		fadeTime       = time;
		fading         = true;
		while (endAlpha == 1f && rgb == 1f && fading) yield return null;		
	}
		
	public static void RenderLastFrame()
	{
		// May run before Start, so the texture and letterbox rect are built here as well.
		if (!fadeTexture)
		{
			fadeTexture                = new Texture2D(1, 1, TextureFormat.RGB24, false);
			fadeTexture.SetPixel(0, 0, Color.white);
			fadeTexture.Apply();
	
			// keep a centered rectangle in relation to the size of the screen
			float windowHeight         = (Screen.width / 16f) * 9f;
			
			gameWindowRect             = new Rect(0, (Screen.height - windowHeight) / 2, Screen.width, windowHeight);
		}
		
		if (fadeTexture)
		{
			// Always drawn opaque, whatever the current alpha.
			GUI.color = new Color (grayscale, grayscale, grayscale, 1);
	
			if (fullScreenFade)
			{
				GUI.DrawTexture (new Rect (0.0f, 0.0f, Screen.width, Screen.height), fadeTexture);
			}
			else
			{
				GUI.DrawTexture (gameWindowRect, fadeTexture);	
			}
		}
	}
}
