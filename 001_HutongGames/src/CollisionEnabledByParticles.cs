/*
 * Makes the collider solid after enough particle hits and a trigger again later. Each particle
 * collision is counted. Once the count passes minExecutions, the collider stops being a trigger.
 * TimedDisable waits until the hitting emitter stops emitting or is disabled, then waits
 * collisionReEnableTime, restores the trigger and resets the count.
 */
using UnityEngine;
using System.Collections;

public class CollisionEnabledByParticles : MonoBehaviour {

    public int minExecutions=100;
	public float particleEmitterSizeCheck=2.0f;
    public float collisionReEnableTime=5.0f;

    private int executed = 0;
    private bool limitReached=false;
    private ParticleEmitter emitter;

    private void OnParticleCollision(GameObject other)
    {
        // With minExecutions 100 the count climbs to 101, so the 102nd collision is the one that
        // flips the collider.
        if (executed <= minExecutions)
        {
            executed++;
        }
        else
        {
            if (!limitReached)
            {
                collider.isTrigger = false;
                limitReached = true;
                emitter = other.particleEmitter;
                StartCoroutine("TimedDisable");
            }
        }        
    }

    private IEnumerator TimedDisable()
    {
        while ((emitter != null) && (emitter.emit && emitter.enabled))
        {
            yield return null;
        }

        yield return new WaitForSeconds(collisionReEnableTime);
        collider.isTrigger = true;
        limitReached = false;
        executed = 0;
    }
}
