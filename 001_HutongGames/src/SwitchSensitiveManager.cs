using System;
using UnityEngine;

/// <summary>
/// Tells the level which character the player controls. Each switch raises OnCharacterSwitch and
/// sets every WorldVariableEntity to the father's or the son's view. Lives in the level scene.
/// </summary>
public class SwitchSensitiveManager : MonoBehaviour
{
    private static SwitchSensitiveManager instance = null;

    /// <summary>
    /// Raised when control passes to the other character; true when the father is now controlled.
    /// </summary>
    public static event Action<bool> OnCharacterSwitch;

    /// <summary>
    /// Null until the first switch, so the first one is always announced.
    /// </summary>
    private bool? fatherControlled = null;

    /// <summary>
    /// Null until the manager of the loaded level has woken.
    /// </summary>
    public static SwitchSensitiveManager GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    public void SwitchToFather()
    {
        Switch(true);
    }

    public void SwitchToSon()
    {
        Switch(false);
    }

    /// <summary>
    /// A manual switch calls this twice (SetControl, then SwitchConfigureRelated), so only a
    /// change of character is applied and announced.
    /// </summary>
    private void Switch(bool father)
    {
        if (fatherControlled == father)
            return;
        fatherControlled = father;

        // The entities change their collision with the son, so they wait until he exists.
        if (PlatformerController.GetSon() != null)
        {
            foreach (WorldVariableEntity entity in FindObjectsOfType(typeof(WorldVariableEntity)))
            {
                if (father)
                    entity.SwitchToFather();
                else
                    entity.SwitchToSon();
            }
        }

        if (OnCharacterSwitch != null)
            OnCharacterSwitch(father);
    }

    /// <summary>
    /// Applies again the collision state each entity last had, after something (a hoist) reset
    /// the characters' collisions.
    /// </summary>
    public void RefreshCollisions()
    {
        if (fatherControlled == null || PlatformerController.GetSon() == null)
            return;

        foreach (WorldVariableEntity entity in FindObjectsOfType(typeof(WorldVariableEntity)))
            entity.RefreshCollision();
    }
}
