/*
 * Listens to the OnDestroy event of a Destroyable, either the assigned one or this object's own,
 * and fires the trigger when it is raised, unhooking itself first.
 */
using UnityEngine;

[AddComponentMenu("Triggers/Object destroyed")]
public class OnObjectDestroyed : BaseTrigger
{
    public Destroyable Object;

    private void Awake()
    {
        Object = Object ?? GetComponent<Destroyable>();
        if (Object)
        {
            Object.OnDestroy += Object_OnDestroy;
        }
    }

    public void Object_OnDestroy(Destroyable obj)
    {
        if (Object)
        {
            Object.OnDestroy -= Object_OnDestroy;
        }
        Activate();
    }
}
