using UnityEngine;

/// <summary>
/// The sounds and effects of a level's look: footsteps, landings, pushes and punches, the foot and
/// land particles, and the wind that drifts the characters' breath. Each spawn point holds one.
/// </summary>
[System.Serializable]
public class ThemePackage
{
    /// <summary>
    /// Breath drift: the sign gives the direction along x, the size the strength.
    /// </summary>
    public float WindDirection = 0f;

    public SoundSamples FootSounds = new SoundSamples();
    public SoundSamples LandSounds = new SoundSamples();
    public SoundSamples JumpLandSounds = new SoundSamples();
    public SoundSamples SwivelSounds = new SoundSamples();
    public SoundSamples CeilingClimbSounds = new SoundSamples();
    public SoundSamples PunchSounds = new SoundSamples();
    public SoundSamples SuperPunchSounds = new SoundSamples();
    public SoundSamples PushSounds = new SoundSamples();

    public GameObject FootParticle;
    public GameObject LandParticles;
}
