/*
 * Calls Activate on any collision or trigger exit, whatever the other object is.
 */
using UnityEngine;

[AddComponentMenu("Triggers/Object exits collision with another object")]
public class OnCollisionExitTrigger : BaseTrigger
{

    void OnCollisionExit()
    {
        Activate();
    }

    void OnTriggerExit()
    {
        Activate();
    }
}
