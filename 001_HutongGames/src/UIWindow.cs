using System.Collections;
using UnityEngine;

/// <summary>
/// A menu panel whose widgets fade in on Show and out on Dismiss. A dismissed window is inactive.
/// The fades run on real time, because the pause menu opens with Time.timeScale at 0.
/// </summary>
public class UIWindow : MonoBehaviour
{
    public float transitionTime = 0.3f;

    /// <summary>
    /// True while a show or dismiss fade is running.
    /// </summary>
    public bool isInTransition { get; private set; }

    /// <summary>
    /// Activates the window and fades its widgets in, or sets them opaque at once when immediate.
    /// </summary>
    public void Show(bool immediate)
    {
        StopAllCoroutines();
        gameObject.SetActive(true);
        if (immediate || transitionTime <= 0)
        {
            SetAlpha(1);
            isInTransition = false;
        }
        else
        {
            StartCoroutine(Fade(1));
        }
    }

    /// <summary>
    /// Fades the widgets out and then deactivates the window. An inactive window, which cannot run
    /// the fade, is hidden at once, as with immediate.
    /// </summary>
    public void Dismiss(bool immediate = false)
    {
        StopAllCoroutines();
        if (immediate || transitionTime <= 0 || !gameObject.activeInHierarchy)
        {
            SetAlpha(0);
            isInTransition = false;
            gameObject.SetActive(false);
        }
        else
        {
            StartCoroutine(Fade(0));
        }
    }

    private IEnumerator Fade(float endValue)
    {
        isInTransition = true;
        UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
        float[] startValues = new float[widgets.Length];
        for (int i = 0; i < widgets.Length; i++)
        {
            startValues[i] = widgets[i].alpha;
        }

        // Time.realtimeSinceStartup keeps running while the game is paused.
        float startTime = Time.realtimeSinceStartup;
        float t = 0;
        while (t < 1)
        {
            yield return null;
            t = Mathf.Clamp01((Time.realtimeSinceStartup - startTime) / transitionTime);
            for (int i = 0; i < widgets.Length; i++)
            {
                widgets[i].alpha = Mathf.Lerp(startValues[i], endValue, t);
            }
        }

        isInTransition = false;
        if (endValue == 0)
        {
            gameObject.SetActive(false);
        }
    }

    private void SetAlpha(float alpha)
    {
        foreach (UIWidget widget in GetComponentsInChildren<UIWidget>(true))
        {
            widget.alpha = alpha;
        }
    }
}
