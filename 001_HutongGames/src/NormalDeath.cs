using System.Collections;
using UnityEngine;

/// <summary>
/// A death on the ground: the body falls as a ragdoll, with the death particles where the character
/// stood.
/// </summary>
public class NormalDeath : DeathMode
{
    protected override IEnumerator Disappear()
    {
        dieSkill.CreateRagdoll();
        dieSkill.HideCharacter();

        Transform dieParticles = DeathManager.GetInstance().dieParticles;
        if (dieParticles)
        {
            Transform particles = (Transform)Instantiate(dieParticles, character.myTransform.position, Quaternion.identity);
            Destroy(particles.gameObject, DeathManager.GetInstance().particlesDuration);
        }

        yield return new WaitForSeconds(dieSkill.waitForParticles);
    }

    protected override void Revive(bool respawn)
    {
        dieSkill.DestroyRagdoll();
        base.Revive(respawn);
    }
}
