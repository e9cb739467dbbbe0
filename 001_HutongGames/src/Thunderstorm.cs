using System.Collections;
using UnityEngine;

/// <summary>
/// Lightning over the level: each Flash lights up the sky renderers, which then fade back to their
/// own colour, and the thunder follows a moment later.
/// </summary>
public class Thunderstorm : MonoBehaviour
{
    /// <summary>
    /// Sky and cloud renderers that the strike lights up.
    /// </summary>
    public Renderer[] flashRenderers = new Renderer[0];
    public Color flashColor = Color.white;
    public float flashTime = 0.4f;

    public AudioClip[] thunderSounds = new AudioClip[0];
    public float thunderDelay = 0.6f;

    private Color[] ownColors;

    void Awake()
    {
        ownColors = new Color[flashRenderers.Length];
        for (int i = 0; i < flashRenderers.Length; i++)
        {
            ownColors[i] = flashRenderers[i].material.color;
        }
    }

    /// <summary>
    /// One strike. With thunder true, a thunder sound plays thunderDelay seconds later on this
    /// object's AudioSource.
    /// </summary>
    public void Flash(bool thunder)
    {
        StartCoroutine(FlashProcess());

        if (thunder && thunderSounds.Length > 0 && audio)
        {
            StartCoroutine(ThunderProcess());
        }
    }

    private IEnumerator FlashProcess()
    {
        float start = Time.time;
        float ratio;
        while ((ratio = (Time.time - start) / flashTime) < 1)
        {
            SetColors(ratio);
            yield return null;
        }
        SetColors(1);
    }

    /// <summary>
    /// 0 is the full flash, 1 the renderers' own colours.
    /// </summary>
    private void SetColors(float ratio)
    {
        for (int i = 0; i < flashRenderers.Length; i++)
        {
            flashRenderers[i].material.color = Color.Lerp(flashColor, ownColors[i], ratio);
        }
    }

    private IEnumerator ThunderProcess()
    {
        yield return new WaitForSeconds(thunderDelay);

        audio.PlayOneShot(thunderSounds[Random.Range(0, thunderSounds.Length)]);
    }
}
