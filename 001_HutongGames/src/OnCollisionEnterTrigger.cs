/*
 * Calls Activate on any collision or trigger entry, whatever the other object is.
 */
using UnityEngine;

[AddComponentMenu("Triggers/Object enters collision with another object")]
public class OnCollisionEnterTrigger : BaseTrigger
{
    void OnCollisionEnter()
    {
        Activate();
    }

    void OnTriggerEnter()
    {
        Activate();
    }
}
