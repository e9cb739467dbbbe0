using UnityEngine;

/// <summary>
/// A set of footstep sounds for one kind of ground. Footsteps now come from the level's
/// ThemePackage; this is kept for the list in MoveSkill.
/// </summary>
[System.Serializable]
public class FootSoundPackage
{
}
