/*
 * Fires the BaseTrigger event when an object whose own GameObject holds a PlatformerController
 * leaves collision or trigger contact. Father and Son restrict the check to that character; every
 * other Character value accepts any PlatformerController.
 */
using UnityEngine;

[AddComponentMenu("Triggers/Character exits object")]
public class OnCharacterExitTrigger : BaseTrigger
{
    public CharacterType Character = CharacterType.Controlled;

    void OnCollisionExit(Collision c)
    {
        if (isCorrectObject(c.collider))
        {
            Activate();
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (isCorrectObject(collider))
        {
            Activate();
        }
    }

    bool isCorrectObject(Collider collider)
    {
        PlatformerController pc = collider.gameObject.GetComponent<PlatformerController>();

        if (!pc)
        {
            return false;
        }

        if (Character == CharacterType.Father)
        {
            return pc.IsFather();
        }

        if (Character == CharacterType.Son)
        {
            return pc.IsSon();
        }

        return true;
    }
}
