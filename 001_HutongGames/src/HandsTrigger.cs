using UnityEngine;

/// <summary>
/// The trigger on a character's "Hands" child. It tells the hoist skill and the ceiling climb skill
/// what the hands touch and let go of.
/// </summary>
public class HandsTrigger : MonoBehaviour
{
    private PlatformerController pController;

    void Start()
    {
        pController = transform.parent.GetComponent<PlatformerController>();
    }

    void OnTriggerEnter(Collider other)
    {
        // The skills are set when the character is initialized; only the father climbs ceilings.
        if (pController.hoistSkill)
            pController.hoistSkill.HandTriggerEnter(other);
        if (pController.mCeilingClimbSkill)
            pController.mCeilingClimbSkill.HandsTriggerEnter(other);
    }

    void OnTriggerExit(Collider other)
    {
        if (pController.hoistSkill)
            pController.hoistSkill.HandTriggerExit(other);
        if (pController.mCeilingClimbSkill)
            pController.mCeilingClimbSkill.HandsTriggerExit(other);
    }
}
