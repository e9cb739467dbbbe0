using UnityEngine;

/// <summary>
/// An enemy that flies straight at its target character and, once within attackDistance, hits it
/// every waitTimeAfterHittingTarget seconds. The hits go through the target's DieOnDistance, which
/// takes the lives and flags the kill. It is the base of the Ghost.
/// </summary>
public class DistanceEnemy : Enemy
{
    public float attackDistance = 1.5f;

    /// <summary>
    /// Cleared by a subclass for the frames it must not attack, e.g. while the ghost is held.
    /// </summary>
    [System.NonSerialized]
    public bool canAttack = true;

    private bool targetDead = false;

    /// <summary>
    /// The character this enemy goes after. With Target.Auto it is the controlled character.
    /// </summary>
    public PlatformerController getCharacterTarget()
    {
        if (target == Target.Auto)
        {
            characterTarget = PlatformerController.GetControlled();
        }
        return characterTarget;
    }

    public float getDistance(Transform other)
    {
        return Vector3.Distance(transform.position, other.position);
    }

    /// <summary>
    /// The unit vector from this enemy toward other.
    /// </summary>
    public Vector3 getDirection(Transform other)
    {
        return (other.position - transform.position).normalized;
    }

    /// <summary>
    /// Moves toward a living target until within attackDistance, then attacks it. When the target
    /// dies, OnTargetDeath runs and the enemy goes: its work is done (Ghost.Update then counts no
    /// ghosts left).
    /// </summary>
    protected override void Update()
    {
        PlatformerController pc = getCharacterTarget();

        if (pc.IsDead())
        {
            if (!targetDead)
            {
                targetDead = true;
                OnTargetDeath();
                destroySelf();
            }
        }
        else
        {
            targetDead = false;
            elapsedTimeAfterHittingTarget += Time.deltaTime;

            if (getDistance(pc.myTransform) > attackDistance)
            {
                move(getDirection(pc.myTransform));
            }
            else if (canAttack)
            {
                DoAttackVisuals();

                if (elapsedTimeAfterHittingTarget >= waitTimeAfterHittingTarget && pc.mvDieOnDistance)
                {
                    elapsedTimeAfterHittingTarget = 0;
                    if (pc.mvDieOnDistance.DistanceDieCallback() && audio)
                    {
                        audio.Play(hitTargetSound);
                    }
                }
            }
        }

        base.Update();
    }

    /// <summary>
    /// Called every frame the enemy attacks.
    /// </summary>
    protected virtual void DoAttackVisuals()
    {
    }

    /// <summary>
    /// Called once when the target dies.
    /// </summary>
    protected virtual void OnTargetDeath()
    {
    }

    /// <summary>
    /// An enemy sent by the target's DieOnDistance is struck off its list when it goes.
    /// </summary>
    public override void destroySelf()
    {
        PlatformerController pc = getCharacterTarget();
        if (pc && pc.mvDieOnDistance && pc.mvDieOnDistance.mEnemies != null
            && System.Array.IndexOf(pc.mvDieOnDistance.mEnemies, this) >= 0)
        {
            pc.mvDieOnDistance.EnemyDeadCallback(this);
        }

        base.destroySelf();
    }
}
