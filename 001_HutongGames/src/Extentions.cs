using UnityEngine;

/// <summary>
/// AudioSource helpers shared by the characters, orbs and enemies.
/// </summary>
public static class Extentions
{
    /// <summary>
    /// Copies the playback settings of source onto target, as AudioManager does for its layer
    /// sources. The clip, looping and the playing state are not copied.
    /// </summary>
    public static void CopyFrom(this AudioSource target, AudioSource source)
    {
        target.volume = source.volume;
        target.pitch = source.pitch;
        target.dopplerLevel = source.dopplerLevel;
        target.minDistance = source.minDistance;
        target.maxDistance = source.maxDistance;
        target.rolloffMode = source.rolloffMode;
        target.spread = source.spread;
        target.pan = source.pan;
    }

    /// <summary>
    /// Plays the next clip of the set at the set's volume. A missing or empty set plays nothing.
    /// </summary>
    public static void Play(this AudioSource source, SoundSamples samples)
    {
        if (samples == null)
            return;

        AudioClip clip = samples.GetNext();
        if (clip == null)
            return;

        source.volume = samples.Volume;
        source.Play(clip);
    }

    /// <summary>
    /// Plays the clip from the start on this source; a null clip plays nothing.
    /// </summary>
    public static void Play(this AudioSource source, AudioClip clip)
    {
        if (clip == null)
            return;

        source.clip = clip;
        source.Play();
    }
}
