/*
 * Plays the Trinity shrine scene once the shrine is clicked or ACTION is pressed, and times the
 * wait with the ActivateTrinity counter. On a repeat visit, presses after activation first show a
 * skip prompt. A further press then sends FADEOUT to the FadeOut state machine and removes the
 * prompt a second later.
 */
using System.Collections;
using UnityEngine;

public class TrinityShrine : MonoBehaviour
{
    public GameObject SkipTextPrefab;
    public PlayMakerFSM FadeOut;
    private bool skipTextShown = false;
    private bool skipping = false;
    private bool enableSkipping = false;
    /// <summary>
    /// Stays 0 until activation, then counts frames since activation.
    /// </summary>
    private int playing = 0;
	private GameObject skipText;

	void Start () {
		MainFlow.OnSceneStart();
		GameProgression.RegisterLevel(Application.loadedLevelName);
		// The flag is read before it is set, so skipping is enabled only if Trinity was reached on
		// an earlier visit.
		enableSkipping = GameProgression.TrinityReached;
		GameProgression.TrinityReached.Set(true);
        Analytics.StartCounter(Analytics.Counters.ActivateTrinity);
	}

	private void OnApplicationQuit() {
		MainFlow.OnGameQuit();
	}

    void OnMouseDown()
    {
        if(playing == 0) {
            Analytics.ReportCounter(Analytics.Counters.ActivateTrinity);
            playing = 1;
        }
    }

    void Update()
    {
        // Skip input counts only once playing exceeds 1. The frame after activation always falls
        // through to the increment and raises playing from 1 to 2, so the activating press is
        // never also taken as a skip.
        if (playing > 1 && (Input.GetMouseButtonDown(0) || UniversalKey.GetButtonDown(GameInputs.ACTION)) && enableSkipping)
        {
            if (!skipTextShown)
            {
                skipTextShown = true;
				skipText = Instantiate(SkipTextPrefab) as GameObject;
                StartCoroutine(showSkipText());
            }
            else if (!skipping) {
                StartCoroutine(Skip());
            }
        }
        else if(playing > 0) playing++;

        if (playing == 0 && UniversalKey.GetButtonDown(GameInputs.ACTION)) {
            Analytics.ReportCounter(Analytics.Counters.ActivateTrinity);
            playing = 1;
        }
    }

	private IEnumerator showSkipText() {
		yield return null;
		yield return null;
		skipText.transform.GetChild(0).camera.enabled = true;
	}
	
	private IEnumerator Skip()
    {
        skipping = true;
        CameraFade.SetGrayscale(0, false);
        Analytics.ReportCounter(Analytics.Counters.MonologueSkipped);
        FadeOut.SendEvent("FADEOUT");
		yield return new WaitForSeconds(1f);
		Destroy(skipText);
    }

    private void OnApplicationPause(bool paused)
    {
        if (paused)
            MainFlow.SetUpNotifications();
    }
}
