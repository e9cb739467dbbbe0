using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One effect made of the particle systems on this object and its children, played together.
/// </summary>
public class EvlalixParticleSystem : MonoBehaviour
{
    /// <summary>
    /// How long the effect plays, in seconds. PlayWithCallback stops it then and reports the end.
    /// </summary>
    public float duration = 2.0f;

    /// <summary>
    /// Starts every particle system of the effect from the beginning.
    /// </summary>
    public void Play()
    {
        foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
        {
            system.Stop();
            system.Play();
        }
    }

    /// <summary>
    /// Plays the effect and calls onComplete once, when it has played for its duration.
    /// </summary>
    public void PlayWithCallback(Action onComplete)
    {
        Play();
        StartCoroutine(WaitForEnd(onComplete));
    }

    private IEnumerator WaitForEnd(Action onComplete)
    {
        yield return new WaitForSeconds(duration);

        foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
        {
            system.Stop();
        }

        onComplete();
    }
}
