using UnityEngine;

/// <summary>
/// Alternative clips for one sound event, played at one shared volume.
/// </summary>
[System.Serializable]
public class SoundSamples
{
    public AudioClip[] Samples = new AudioClip[0];

    public float Volume = 1f;

    /// <summary>
    /// Index of the clip returned last, so the same clip does not play twice in a row.
    /// </summary>
    private int lastIndex = -1;

    /// <summary>
    /// Returns a clip drawn at random, never the one returned last when there are several. An empty
    /// or missing set gives null.
    /// </summary>
    public AudioClip GetNext()
    {
        if (Samples == null || Samples.Length == 0)
            return null;

        int index = Random.Range(0, Samples.Length);
        // With several clips a repeat is moved on to the next one.
        if (Samples.Length > 1 && index == lastIndex)
            index = (index + 1) % Samples.Length;

        lastIndex = index;
        return Samples[index];
    }
}
