// Stand-in for the Facebook like-button plug-in: the button's NGUI widgets fade out and it hides; there is no Facebook here.
using System.Collections;
using UnityEngine;

/// <summary>
/// The Facebook "like" button on the start menu. It fades out when a level starts loading.
/// </summary>
public class FBLikeButton : MonoBehaviour
{
    private static FBLikeButton instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Fades the button's widgets out over seconds of real time, then hides it. Does nothing when
    /// the scene has no button.
    /// </summary>
    public static void FadeOut(float seconds)
    {
        if (instance && instance.gameObject.activeInHierarchy)
        {
            instance.StartCoroutine(instance.Fade(seconds));
        }
    }

    private IEnumerator Fade(float seconds)
    {
        UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
        float[] startValues = new float[widgets.Length];
        for (int i = 0; i < widgets.Length; i++)
        {
            startValues[i] = widgets[i].alpha;
        }

        float startTime = Time.realtimeSinceStartup;
        float t = 0;
        while (t < 1)
        {
            yield return null;
            t = seconds > 0 ? Mathf.Clamp01((Time.realtimeSinceStartup - startTime) / seconds) : 1;
            for (int i = 0; i < widgets.Length; i++)
            {
                widgets[i].alpha = Mathf.Lerp(startValues[i], 0, t);
            }
        }
        gameObject.SetActive(false);
    }
}
