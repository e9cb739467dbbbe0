/*
 * PlayMaker actions for spawned ghosts. GhostExist branches on whether any ghost is registered.
 * GhostSpawner holds the static list of living spawned ghosts and configures each spawn's Ghost
 * component before the base Spawner runs, tightening the values across calls so that later ghosts
 * move faster and must come closer to the father to die.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;

[ActionCategory("_Caltalor Enemy")]
public class GhostExist : FsmStateAction
{

    [Tooltip("Event triggered if there exist more than 1 ghost")]
    public FsmEvent ghostExistEvent;
    [Tooltip("Event triggered if there are no")]
    public FsmEvent ghostNotExistEvent;
   
    public override void OnEnter()
    {
        // Fires the exist event when at least one spawned ghost is registered, and the other event
        // otherwise.
        if (GhostSpawner.Ghosts.Count > 0)
        {
            this.Fsm.Event(ghostExistEvent);
        }
        else
        {
            this.Fsm.Event(ghostNotExistEvent);
        }
    }
}

[ActionCategory("_Caltalor Enemy")]
public class GhostSpawner : Spawner
{

    public static List<Ghost> Ghosts = new List<Ghost>();

    [UIHint(UIHint.FsmFloat)]
    [Tooltip("speed of ghost")]
    public FsmFloat ghostSpeed;

    [UIHint(UIHint.FsmFloat)]
    [Tooltip("max speed of ghost")]
    public FsmFloat maxGhostSpeed;

    [UIHint(UIHint.FsmFloat)]
    [Tooltip("increase speed of ghost at each spawn")]
    public FsmFloat increaseSpeed;

    [Tooltip("Can die by father")]
    public FsmBool deathByFather;

    [UIHint(UIHint.FsmFloat)]
    [Tooltip("Death by father distance")]
    public FsmFloat deathByFatherDistance;

    [Tooltip("Death by father min distance")]
    [UIHint(UIHint.FsmFloat)]
    public FsmFloat deathByFatherMinDistance;

    [UIHint(UIHint.FsmFloat)]
    [Tooltip("Death by father Decrease distance")]
    public FsmFloat deathByFatherDecreaseDistance;

    private int lastGhostCount = 0;

    public static void AddGhost(Ghost _ghost)
    {
        Ghosts.Add(_ghost);
    }

    public static void RemoveGhost(Ghost _ghost)
    {
        Ghosts.Remove(_ghost);
    }

    public override void OnEnter()
    {
        // At the cap, nothing is spawned and the success event fires in place of the base
        // behaviour.
        if (Ghosts.Count >= maxNumber.Value)
        {
            Fsm.Event(successEvent);
            return;
        }

        spawn();
        base.OnEnter();
    }

    void spawn()
    {
        Ghost _ghost = gameObject.Value.GetComponent<Ghost>();
        _ghost.speed = ghostSpeed.Value;
        _ghost.createdBySpawner = true;

        // The kill distance shrinks by one step per call down to the minimum: with 5, step 1 and
        // minimum 2 it goes 4, 3, 2, then stays at 2. An overshoot such as 2.5 to 1.5 is used once
        // and then snapped back to 2.
        if (deathByFatherDistance.Value > deathByFatherMinDistance.Value)
        {
            deathByFatherDistance.Value -= deathByFatherDecreaseDistance.Value;
        }
        else
        {
            deathByFatherDistance.Value = deathByFatherMinDistance.Value;
        }
        _ghost.deathByFather = deathByFather.Value;
        _ghost.deathByFatherDistance = deathByFatherDistance.Value;    
       
        // Speed rises only if the list grew since the last call, and the raise applies to the next
        // spawn, because this ghost's speed was already set above.
        if (lastGhostCount < Ghosts.Count)
        {
            if (ghostSpeed.Value < maxGhostSpeed.Value)
            {
                ghostSpeed.Value += increaseSpeed.Value;
            }
            else
            {
                ghostSpeed.Value = maxGhostSpeed.Value;
            }
        }
        
        lastGhostCount = Ghosts.Count;

    }

}
