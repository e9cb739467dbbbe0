using System.Collections;
using UnityEngine;

/// <summary>
/// One character's death, from the moment it dies until it is back in play. DeathManager adds a new
/// one to its own object for every death and runs Execute; it removes itself when done. The steps
/// follow DeathManager.DyingState: the character disappears, the other character reacts, the screen
/// fades out, the level rolls back to its last checkpoint with the dead character at its spawn
/// point, and the screen fades in. Subclasses say how the character disappears.
/// </summary>
public abstract class DeathMode : MonoBehaviour
{
    protected PlatformerController character;
    protected DieSkill dieSkill;
    protected PlatformerController otherCharacter;

    /// <summary>
    /// Starts the death. With respawn true the character comes back at its spawn point, i.e. the
    /// last checkpoint it reached; with false, where it died.
    /// </summary>
    public void Execute(PlatformerController character, DieSkill characterDieSkill, PlatformerController otherCharacter, bool respawn)
    {
        this.character = character;
        this.dieSkill = characterDieSkill;
        this.otherCharacter = otherCharacter;

        StartCoroutine(DeathProcess(respawn));
        // As DieSkill.Die does, after the death has started; Revive clears it.
        character.isDead = true;
    }

    /// <summary>
    /// Takes the character's body out of play; the death goes on when it ends.
    /// </summary>
    protected abstract IEnumerator Disappear();

    /// <summary>
    /// Brings the character back: visible, solid, alive and with full health, at its spawn point
    /// when respawn is true.
    /// </summary>
    protected virtual void Revive(bool respawn)
    {
        dieSkill.ShowCharacter(respawn);
        character.collider.enabled = true;
        character.Show();
        dieSkill.ResetSkills(false);
        character.health.Reset();
        // Enemy hits count down HealthPoints from its starting value of 100.
        character.HealthPoints = 100;
        character.platformerPlayerAnimation.enabled = true;
        character.isDead = false;
    }

    /// <summary>
    /// When both characters die, the death that is behind at a step gives up (DeathManager.UpdateState)
    /// and the one ahead brings both back at the rollback.
    /// </summary>
    private IEnumerator DeathProcess(bool respawn)
    {
        DeathManager manager = DeathManager.GetInstance();
        bool father = character.IsFather();

        manager.UpdateState(father, DeathManager.DyingState.Disappear);
        PlatformerController.BlockCharacters(true);
        dieSkill.ResetSkills(true);
        yield return StartCoroutine(Disappear());

        if (!manager.UpdateState(father, DeathManager.DyingState.Reaction))
        {
            yield break;
        }

        // The other character looks at what happened, for as long as its reaction takes.
        bool reacted = !otherCharacter.IsDead();
        if (reacted)
        {
            yield return new WaitForSeconds(otherCharacter.platformerPlayerAnimation.PlayReaction());
        }

        if (!manager.UpdateState(father, DeathManager.DyingState.FadeOut))
        {
            yield break;
        }

        if (CameraFade.Singleton)
        {
            yield return CameraFade.FadeToBlack(manager.timeToSwitchCamera);
        }

        if (!manager.UpdateState(father, DeathManager.DyingState.Rollback))
        {
            yield break;
        }

        if (LevelManager.GetInstance())
        {
            LevelManager.GetInstance().RollBack();
        }

        // Every death still waiting on this object, this one included, comes back now.
        foreach (DeathMode death in GetComponents<DeathMode>())
        {
            death.Revive(respawn);
            if (death != this)
            {
                Destroy(death);
            }
        }

        if (reacted)
        {
            otherCharacter.platformerPlayerAnimation.enabled = true;
        }

        // While the screen is black the camera cuts to the controlled character.
        PlatformerController controlled = PlatformerController.GetControlled();
        CameraController cameraController = CameraController.GetInstance();
        if (cameraController.GetCameraScrolling() != null)
        {
            cameraController.GetCameraScrolling().SetPosition(new Vector2(controlled.myTransform.position.x, controlled.myTransform.position.y));
        }
        cameraController.SwitchToCharacter(controlled);

        manager.UpdateState(father, DeathManager.DyingState.FadeIn);

        if (CameraFade.Singleton)
        {
            CameraFade.FadeFromBlack(manager.timeToFadeIn);
        }
        yield return new WaitForSeconds(manager.timeToFadeIn);

        PlatformerController.SetSwitchingBlock(false);
        PlatformerController.BlockCharacters(false);

        manager.ResetStates();
        manager.DyingProcessStarted = false;

        Destroy(this);
    }
}
