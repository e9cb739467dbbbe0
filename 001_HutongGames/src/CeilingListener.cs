using UnityEngine;

/// <summary>
/// The trigger box above the father's head. It tells the ceiling climb skill which ceiling is in
/// reach, so a tap on that ceiling can start a climb.
/// </summary>
public class CeilingListener : MonoBehaviour
{
    private PlatformerController pController;

    public void Setup(PlatformerController pc)
    {
        pController = pc;
    }

    void OnTriggerEnter(Collider other)
    {
        Ceiling ceiling = other.GetComponent<Ceiling>();
        if (ceiling != null)
            pController.mCeilingClimbSkill.CeilingListenerEnter(ceiling);
    }

    void OnTriggerExit(Collider other)
    {
        if (other.GetComponent<Ceiling>() != null)
            pController.mCeilingClimbSkill.CeilingListenerExit();
    }
}
