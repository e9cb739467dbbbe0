/*
 * Detects when registered transforms enter or leave this object's box, then calls the OnEnter and
 * OnExit hooks that subclasses override. Detection works one of two ways: each frame Update tests
 * every observed transform's position against the collider's bounds, or, when UsePhysicsTrigger is
 * set, the physics trigger callbacks are used instead. All instances share one static list of
 * observed transforms, filled through RegisterForTriggers and by Awake when Target is Objects.
 * Each hit passes a Target filter, and the per-instance ActiveObjects list makes sure the hooks
 * fire once per crossing rather than every frame.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public abstract class FailSafeTrigger : MonoBehaviour
{
    public enum eTarget { Both, Son, Father, AI, Objects }

    public bool Once = false;
    public bool UsePhysicsTrigger = false;
    public eTarget Target = eTarget.Both;
    public Transform TargetObject;

    public List<Transform> ActiveObjects { get; private set; }
    /// <summary>
    /// Static and shared by all instances. The list is created once and kept, so registrations made
    /// earlier remain.
    /// </summary>
    protected static List<Transform> ObservedObjects { get; private set; }

    protected virtual void OnEnter(Transform tr)
    {}

    protected virtual void OnExit(Transform tr)
    {}

    Bounds bounds;

    protected virtual void Awake()
    {
        ActiveObjects = new List<Transform>();
        ObservedObjects = ObservedObjects ?? new List<Transform>();
        // Objects of a scene that was unloaded are gone; the others stay registered.
        ObservedObjects.RemoveAll(t => t == null);
        if (TargetObject != null && Target == eTarget.Objects)
        {
            RegisterForTriggers(TargetObject);
        }

        // Bounds are captured once here, so Contains always tests against this snapshot of the
        // collider.
        bounds = collider.bounds;
    }

    /// <summary>
    /// Can run before any Awake, which is why it creates the list itself. Duplicates are not
    /// checked, but ActiveObjects still keeps the hooks to one call per crossing.
    /// </summary>
    public static void RegisterForTriggers(Transform tr)
    {
        if (ObservedObjects == null)
        {
            ObservedObjects = new List<Transform>();
        }

        ObservedObjects.Add(tr);
    }

    void Update()
    {
        if (!UsePhysicsTrigger)
        {
            int i = 0;
            int length = ObservedObjects.Count;

            for (i = 0; i < length; i++)
            {
                // Tests the point one unit above the transform. For a transform at (2, 0, 0), the
                // point tested is (2, 1, 0).
                if (!Contains(ObservedObjects[i].position + Vector3.up))
                {
                    Trigger(ObservedObjects[i], false);
                }
                else
                {
                    Trigger(ObservedObjects[i], true);
                }
            }
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (UsePhysicsTrigger && ObservedObjects.Contains(col.transform))
        {
            Trigger(col.transform, true);
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (UsePhysicsTrigger && ObservedObjects.Contains(col.transform))
        {
            Trigger(col.transform, false);
        }
    }

    /// <summary>
    /// Only x and y are compared, with strict bounds, so depth is ignored. With bounds x 0..4 and y
    /// 0..2, the point (3, 1.5, 10) counts as inside.
    /// </summary>
    bool Contains(Vector3 v)
    {
        return bounds.min.x < v.x && bounds.max.x > v.x
            && bounds.max.y > v.y && bounds.min.y < v.y;
    }

    void Trigger(Collider other, bool on)
    {
        PlatformerController pc;
        if (((pc = other.GetComponent<PlatformerController>()) != null) || (other.transform.root) && ((pc = other.transform.root.GetComponent<PlatformerController>()) != null))
        {
            Trigger(pc.myTransform, on);
        }
    }

    /// <summary>
    /// Both passes every transform. Son and Father need a PlatformerController of that character,
    /// AI needs an Enemy component, and Objects needs exactly TargetObject.
    /// </summary>
    void Trigger(Transform tr, bool on)
    {
        PlatformerController pc = tr.GetComponent<PlatformerController>();

        if ((Target == eTarget.Son && (pc == null || !pc.IsSon())) ||
            (Target == eTarget.Father && (pc == null || !pc.IsFather())))
        {
            return;
        }

        if (Target == eTarget.AI && !tr.GetComponent<Enemy>())
        {
            return;
        }

        if (Target == eTarget.Objects && tr != TargetObject)
        {
            return;
        }

        if (on)
        {
            // Update reports "inside" every frame, so this check stops OnEnter from firing again
            // while the transform stays in the box.
            if (!ActiveObjects.Contains(tr))
            {
                ActiveObjects.Add(tr);
                OnEnter(tr);

                if (Once)
                {
                    // Disabling stops the per-frame Update check after the first enter.
                    enabled = false;
                }
            }
        }
        else if (ActiveObjects.Contains(tr))
        {
            ActiveObjects.Remove(tr);
            OnExit(tr);
        }
    }
}
