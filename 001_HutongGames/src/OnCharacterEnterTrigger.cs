/*
 * Fires the BaseTrigger event when an accepted character or enemy touches this object. Trigger
 * entries can be delayed by delayTime seconds; collisions always activate at once. isCorrectObject
 * decides acceptance and returns the object that is stored in LastActiveGameObject before Activate
 * runs.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Triggers/Character enters object")]
public class OnCharacterEnterTrigger : BaseTrigger
{
    public CharacterType Character = CharacterType.Controlled;
    public float delayTime = 0;

    /// <summary>
    /// Gets the lasts game object (character) used for the activation of the trigger.
    /// </summary>
    /// <value>The last active game object.</value>
    public GameObject LastActiveGameObject { get; protected set; }

    private void Awake()
    {

    }

    void OnCollisionEnter(Collision c)
    {
        GameObject go;
        if (isCorrectObject(c.collider, out go))
        {
            LastActiveGameObject = go;
            Activate();
        }
    }

    void OnTriggerEnter(Collider col)
    {
        GameObject go;
        if (isCorrectObject(col, out go))
        {
            if (delayTime > 0)
            {
                // Each qualifying entry starts its own delay. With Once set, only the first
                // delayed Activate sends the event.
                StartCoroutine(ApplyDelay(go));
            }
            else
            {
                LastActiveGameObject = go;
                Activate();
            }
        }
    }

    IEnumerator ApplyDelay(GameObject go)
    {
        yield return new WaitForSeconds(delayTime);
        LastActiveGameObject = go;
        Activate();
    }



    /// <summary>
    /// Colliders that carry a PlatformerController themselves are rejected. Enemies pass for Any
    /// and Enemy. Otherwise the collider must be a child not named Hands or CeilingListener, and
    /// its parent must hold the PlatformerController. go then becomes that parent, and Character
    /// picks the test. For example, with Father, a child collider of the father's object returns
    /// true and reports the father object.
    /// </summary>
    bool isCorrectObject(Collider col, out GameObject go)
    {
        go = col.gameObject;

        // Ignore player collisions.
        if (col.GetComponent<PlatformerController>())
        {
            return false;
        }

        if (Character == CharacterType.Any || Character == CharacterType.Enemy)
        {
            if (col.gameObject.GetComponent<Enemy>())
            {
                return true;
            }
        }

        if (col.transform.parent == null ||
            col.name == "Hands" ||
            col.name == "CeilingListener")
        {
            return false;
        }
        
        PlatformerController pc = col.transform.parent.GetComponent<PlatformerController>();

        if (!pc)
        {
            return false;
        }

        go = pc.gameObject;
        
        if (Character == CharacterType.Any)
        {
            return pc != null;
        }

        if (Character == CharacterType.Controlled)
        {
            return pc != null && PlatformerController.GetControlled() == pc;
        }

        if (Character == CharacterType.Father)
        {
            // Look on the characetr's parent
            return pc.IsFather();
        }
        
        if (Character == CharacterType.Son)
        {
            return pc.IsSon();
        }

        if (Character == CharacterType.FatherControlled)
        {
            return pc.IsFather() && pc.IsControlled();
        }

        if (Character == CharacterType.SonControlled)
        {
            return pc.IsSon() && pc.IsControlled();
        }

        // Types with no matching test, such as Enemy when no Enemy component was found, are
        // rejected here.
        return false;
    }
}
