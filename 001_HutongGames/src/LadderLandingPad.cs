/*
 * While active, the pad sends LadderCollisionEnter or LadderCollisionExit, with its own collider
 * as the argument, to a player object in its trigger. Every pad registers itself in a shared
 * static list in Awake, so SetLandingPadsState can switch them all at once.
 */
using System.Collections;
using UnityEngine;

public class LadderLandingPad : MonoBehaviour
{
    public bool alwaysActive;
    private bool nowActive = true;
    /// <summary>
    /// Shared by all instances; entries are added in Awake and never removed here.
    /// </summary>
    private static ArrayList landingPads = new ArrayList();

    private void Awake()
    {
        landingPads.Add(this);
    }

    public void SetState(bool state)
    {
        // alwaysActive pads ignore requests to turn off but still accept being turned on.
        if ((!state && alwaysActive))
        {
            return;
        }
        nowActive = state;
    }

    public bool GetState()
    {
        return nowActive;
    }

    public static void SetLandingPadsState(bool state)
    {
        for (var i = 0; i < landingPads.Count; i++)
        {
            if (landingPads[i] != null)
            {
                ((LadderLandingPad) landingPads[i]).SetState(state);
            }
        }
    }

    private void OnTriggerEnter(Collider c)
    {
        if (((c.tag.CompareTo("Player") == 0) && nowActive))
        {
            c.SendMessage("LadderCollisionEnter", collider, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void OnTriggerStay(Collider c)
    {
        if (((c.tag.CompareTo("Player") == 0) && nowActive))
        {
            // Stay resends LadderCollisionEnter on each physics step, so a receiver gets repeated
            // entry messages while the player stays inside.
            c.SendMessage("LadderCollisionEnter", collider, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void OnTriggerExit(Collider c)
    {
        if (((c.tag.CompareTo("Player") == 0) && nowActive))
        {
            c.SendMessage("LadderCollisionExit", collider, SendMessageOptions.DontRequireReceiver);
        }
    }
}
