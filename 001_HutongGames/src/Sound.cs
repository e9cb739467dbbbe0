/*
 * Plays a randomly chosen clip from audioClips. audioSource is not serialized, so addAudioSource
 * must add it at runtime; until then playRandom does nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class Sound
{
    public AudioClip[] audioClips;
    [NonSerialized] public AudioSource audioSource;

    public void playRandom()
    {
        if (!audioSource)
        {
            return;
        }
        // The integer Range excludes its upper bound, so with three clips the index is 0, 1 or 2.
        audioSource.clip = audioClips[UnityEngine.Random.Range(0, audioClips.Length)];
        audioSource.Play();
    }

    public void addAudioSource(GameObject obj)
    {
        audioSource = obj.AddComponent<AudioSource>();
    }
}
