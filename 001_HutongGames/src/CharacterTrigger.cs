/*
 * Base class for trigger volumes that react to characters. It records which PlatformerControllers
 * are inside and calls the overridable OnEnter and OnExit hooks once per entry and exit. Start
 * adds a kinematic rigidbody so trigger events fire. Entries are filtered by the Character setting
 * through ShouldDetect. Update forces an exit for a tracked controller that has moved more than 3
 * units from this object.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class CharacterTrigger : MonoBehaviour
{
    public CharacterType Character = CharacterType.Controlled;
    protected List<PlatformerController> activeControllers = new List<PlatformerController>();

    protected virtual void OnEnter(PlatformerController pc)
    {

    }

    protected virtual void OnExit(PlatformerController pc)
    {

    }

    void Start()
    {
        // Unity only sends trigger messages when one side has a rigidbody; making it kinematic
        // keeps physics from moving this object.
        gameObject.AddComponent<Rigidbody>().isKinematic = true;
        rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
    }

    void OnTriggerEnter(Collider col)
    {
        // Only the CharacterController collider counts, so other colliders on a character never
        // register.
        if (col is CharacterController)
        {
            PlatformerController pc = col.GetComponent<PlatformerController>();
            if (pc && ShouldDetect(pc))
            {
                // The list check keeps OnEnter from firing twice for a controller already inside.
                if (!activeControllers.Contains(pc))
                {
                    activeControllers.Add(pc);
                    OnEnter(pc);
                }
            }
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col is CharacterController)
        {
            PlatformerController pc = col.GetComponent<PlatformerController>();
            // ShouldDetect is not checked again on exit, so any recorded controller gets its
            // OnExit even if it is no longer controlled.
            if (pc && activeControllers.Contains(pc))
            {
                activeControllers.Remove(pc);
                OnExit(pc);
            }
        }
    }

    private bool ShouldDetect(PlatformerController pc)
    {
        if (Character == CharacterType.Father)
        {
            return pc.IsFather();
        }
        else if (Character == CharacterType.Son)
        {
            return pc.IsSon();
        }
        else if (Character == CharacterType.Controlled)
        {
            // Controlled accepts only the controlled character; any type not listed here accepts
            // every character.
            return pc.IsControlled();
        }
        else if (Character == CharacterType.FatherControlled)
        {
            return pc.IsFather() && pc.IsControlled();
        }
        else if (Character == CharacterType.SonControlled)
        {
            return pc.IsSon() && pc.IsControlled();
        }
        else
        {
            return true;
        }
    }

    void Update()
    {
        for (int i = 0; i < activeControllers.Count; i++)
        {
            float distance = Vector3.Distance(activeControllers[i].transform.position, transform.position);
            // Covers controllers that leave without an exit event; for example, one 3.5 units away
            // is removed. The break handles one removal per frame, since removing shifts later
            // entries down one index.
            if (distance > 3.0f)
            {
                OnTriggerExit(activeControllers[i].controller);
                break;
            }
        }
    }
}
