using System.Collections;
using UnityEngine;

/// <summary>
/// A death in flight: no ragdoll; the character vanishes in the die skill's flight death effect.
/// </summary>
public class FlightDeath : DeathMode
{
    protected override IEnumerator Disappear()
    {
        dieSkill.HideCharacter();

        yield return StartCoroutine(dieSkill.ShowFlightDeathFx());
    }
}
