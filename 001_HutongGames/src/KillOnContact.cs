/*
 * Kills a player object that collides with this one, unless that kind of player is excluded:
 * IsFather decides whether killsFather or killsSon applies. After reporting the death, it can
 * start a camera shake. DisableKill switches the behaviour off until isEnabled is set again.
 */
using UnityEngine;

public class KillOnContact : MonoBehaviour
{
    public bool crushDieTrigger;
    public bool shakeCamera;
    public bool isEnabled = true;
    public bool killsFather = true;
    public bool killsSon = true;
    public float shakeTime = 0.9f;
    public float shakeWidth = 0.2f;
    public float shakeFreq = 150f;
    public float shakeDecay = 5.5f;

    private void OnCollisionEnter(Collision c)
    {
        if ((isEnabled && (c.gameObject.tag.CompareTo("Player") == 0)))
        {
            var controller = c.gameObject.GetComponent<PlatformerController>();
            if (controller.IsFather() ? !killsFather : !killsSon)
                return;
            controller.OnDeath(DeathReason.DeathTriggers);
            if (shakeCamera)
            {
                var instance = CameraShake.GetInstance();
                // The shake settings are packed as width, frequency, decay and time.
                instance.StartShaking(new Vector4(shakeWidth, shakeFreq, shakeDecay, shakeTime));
            }
        }
    }

    public void DisableKill()
    {
        isEnabled = false;
    }

    private void OnTriggerEnter(Collider c)
    {
        if (((isEnabled && (c.tag.CompareTo("Player") == 0)) && crushDieTrigger) && (c.GetType() != typeof (BoxCollider)))
        {
        }
    }
}
