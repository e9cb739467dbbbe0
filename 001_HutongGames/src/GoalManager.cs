using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// In flight levels: the goal orbs register here and are collected; collecting the last one
/// completes the level.
/// </summary>
public class GoalManager : MonoBehaviour
{
    private static GoalManager sharedInstance = null;

    /// <summary>
    /// Null in levels without goals.
    /// </summary>
    public static GoalManager sharedManager()
    {
        return sharedInstance;
    }

    public event System.Action OnLevelCompleted;

    public int remainingGoals { get; private set; }

    public bool isCompleted { get; private set; }

    /// <summary>
    /// The HUD pointer toward the nearest remaining goal, shown by ShowCompass.
    /// </summary>
    public Transform compass;

    private List<GoalOrb> goals = new List<GoalOrb>();

    /// <summary>
    /// Set here rather than in Start: the orbs and the flight skill look the manager up in theirs.
    /// </summary>
    void Awake()
    {
        sharedInstance = this;
    }

    public void RegisterGoal(GoalOrb goal)
    {
        if (goals.Contains(goal))
            return;

        goals.Add(goal);
        remainingGoals++;
    }

    public void CollectGoal(GoalOrb goal)
    {
        if (!goals.Remove(goal))
            return;

        remainingGoals--;

        if (remainingGoals == 0 && !isCompleted)
        {
            isCompleted = true;

            if (compass)
                compass.gameObject.SetActive(false);

            if (OnLevelCompleted != null)
                OnLevelCompleted();
        }
    }

    public void ShowCompass()
    {
        if (compass && !isCompleted)
            compass.gameObject.SetActive(true);
    }

    /// <summary>
    /// Turns the compass toward the nearest goal still to collect.
    /// </summary>
    void LateUpdate()
    {
        if (!compass || !compass.gameObject.activeSelf || PlatformerController.GetControlled() == null)
            return;

        Vector3 from = PlatformerController.GetControlled().transform.position;
        GoalOrb nearest = null;
        float nearestDistance = float.MaxValue;

        foreach (GoalOrb goal in goals)
        {
            if (!goal)
                continue;

            float distance = Vector3.Distance(from, goal.transform.position);
            if (distance < nearestDistance)
            {
                nearestDistance = distance;
                nearest = goal;
            }
        }

        if (nearest)
        {
            Vector3 direction = nearest.transform.position - from;
            compass.rotation = Quaternion.AngleAxis(Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg, Vector3.forward);
        }
    }
}
