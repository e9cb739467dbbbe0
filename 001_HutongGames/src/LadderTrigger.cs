/*
 * While active, the ladder sends LadderCollisionEnter and LadderCollisionExit, with its own
 * collider as the argument, to a player object crossing its trigger; it sends nothing on stay. All
 * ladders register in a static list in Awake. SetLaddersState switches every listed ladder and
 * then every landing pad to the same state.
 */
using System.Collections;
using UnityEngine;

public class LadderTrigger : MonoBehaviour
{
    public float outLadderDepth;
    public float ladderDepth = 1f;
    public bool alwaysActive;
    private bool nowActive = true;
    private static ArrayList ladders = new ArrayList();

    private void Awake()
    {
        ladders.Add(this);
    }

    public void SetState(bool state)
    {
        // alwaysActive ladders refuse to be turned off.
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

    public static void SetLaddersState(bool state)
    {
        for (var i = 0; i < ladders.Count; i++)
        {
            if (ladders[i] != null)
            {
                ((LadderTrigger) ladders[i]).SetState(state);
            }
        }
        // Ladders and landing pads are switched together, so one call enables or disables both
        // kinds of trigger.
        LadderLandingPad.SetLandingPadsState(state);
    }

    private void OnTriggerEnter(Collider c)
    {
        if (((c.tag.CompareTo("Player") == 0) && nowActive))
        {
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

    private void SetDepth(float depth)
    {
        ladderDepth = depth;
    }
}
