/*
 * Keeps a static list of every live repel trigger's transform, which ghosts scan to decide when to
 * flee.
 */
using UnityEngine;
using System.Collections.Generic;

public class GhostRepelTrigger : MonoBehaviour
{
    public static List<Transform> AllTriggers = new List<Transform>();

    void Awake()
    {
        AllTriggers.Add(transform);
    }

    void OnDestroy()
    {
        AllTriggers.Remove(transform);
    }
}
