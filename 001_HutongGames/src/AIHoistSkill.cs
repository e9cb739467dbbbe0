using System.Collections;
using UnityEngine;

/// <summary>
/// Lets an enemy climb onto a "Hoistable" box in its way. The climb is an Enemy skill: it runs
/// between StartSkill and EndSkill("Hoist"), and the enemy goes back to what it was doing on top of
/// the box.
/// </summary>
public class AIHoistSkill : MonoBehaviour
{
    /// <summary>
    /// The highest box top the enemy can climb, measured from its feet.
    /// </summary>
    public float maxHoistHeight = 2.5f;

    /// <summary>
    /// Seconds from the ground to the top of the box.
    /// </summary>
    public float hoistTime = 0.8f;

    private Enemy enemy;
    private bool hoisting;

    void Start()
    {
        enemy = GetComponent<Enemy>();
    }

    /// <summary>
    /// Starts climbing onto the box and returns true, or returns false when the box is too high or
    /// the enemy is already busy with a skill.
    /// </summary>
    public bool Hoist(Collider hoistable)
    {
        if (hoisting || enemy.GetState() == Enemy.eState.PerformingSkill)
        {
            return false;
        }

        Bounds box = hoistable.bounds;
        float feet = enemy.characterController ? enemy.characterController.bounds.min.y : transform.position.y;
        if (box.max.y - feet > maxHoistHeight)
        {
            return false;
        }

        StartCoroutine(HoistProcess(box, transform.position.y - feet));
        return true;
    }

    /// <summary>
    /// Moves the enemy in a straight line to the top of the box, just inside its nearer edge.
    /// </summary>
    private IEnumerator HoistProcess(Bounds box, float feetOffset)
    {
        hoisting = true;
        enemy.StartSkill();
        enemy.SetVelocity(Vector3.zero);

        float inset = enemy.characterController ? enemy.characterController.radius : 0.5f;
        Vector3 start = transform.position;
        Vector3 end = new Vector3(start.x < box.center.x ? box.min.x + inset : box.max.x - inset,
                                  box.max.y + feetOffset + 0.01f,
                                  start.z);

        float ratio = 0;
        while (ratio < 1)
        {
            ratio = Mathf.Min(1, ratio + Time.deltaTime / hoistTime);
            transform.position = Vector3.Lerp(start, end, ratio);
            yield return null;
        }

        hoisting = false;
        enemy.EndSkill("Hoist");
    }
}
