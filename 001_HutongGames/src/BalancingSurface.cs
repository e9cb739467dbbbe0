/*
 * Trigger that puts a character into balancing TimeBeforeBalance seconds after entry, unless by
 * then it is jumping, not grounded or following. Balancing sets the controller flag, resets the
 * current gestures, registers this surface on the move skill and raises the Balance animation
 * event; exit clears the flag but unregisters the surface only if it is still the registered one.
 */
using UnityEngine;
using System.Collections;

public class BalancingSurface : CharacterTrigger
{
    public bool StopLeft;
    public bool StopRight;

    public bool JumpLeft;
    public bool JumpRight;

    public float TimeBeforeBalance = 0.2f;

    protected override void OnEnter(PlatformerController pc)
    {
        StartCoroutine(BalanceCoroutine(pc));
    }

    protected override void OnExit(PlatformerController pc)
    {
        MoveSkill ms = pc.moveSkill;
        pc.Balancing = false;
        // Another surface entered since then may hold the slot; in that case it is left in place.
        if (ms.ActiveBalancingSurface == this)
        {
            ms.ActiveBalancingSurface = null;
        }
    }

    private IEnumerator BalanceCoroutine(PlatformerController pc)
    {
        yield return new WaitForSeconds(TimeBeforeBalance);

        PlatformerController.State s = pc.GetState();
        if (s == PlatformerController.State.Jump)
        {
            yield break;
        }

        if (!pc.IsGrounded() || pc.IsFollowing())
        {
            yield break;
        }
        
        pc.Balancing = true;
        GestureManager.GetCurrent().Reset();
        pc.moveSkill.ActiveBalancingSurface = this;
        pc.animationManager.PushEvent(CharacterAnimationManager.AnimEvent.Balance);
    }
}
