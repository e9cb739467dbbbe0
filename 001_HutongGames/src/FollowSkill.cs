using UnityEngine;

/// <summary>
/// Moves the character the player does not control toward its target (the other character, or an
/// orb being dragged). It stops within a distance band, runs when far behind, waits a moment
/// before setting off or turning, and steps away when the target comes too close. WalkRun asks it
/// every physics step for the direction and strength to move, as it asks the controls for the
/// controlled character.
/// </summary>
public class FollowSkill : MonoBehaviour
{
    /// <summary>
    /// Read with the rest of the "Follow skill" group; hoisting itself is left to HoistSkill.
    /// </summary>
    public float minHoistDistance = 1f;
    /// <summary>
    /// The follower rests between minDistance and minDistance + rangeMinDistance from its target,
    /// and sets off when the target goes beyond; where it stops is drawn each time it sets off.
    /// </summary>
    public float minDistance = 2f;
    public float rangeMinDistance = 1f;
    /// <summary>
    /// Farther than runDistance (plus up to rangeRunDistance) the follower runs.
    /// </summary>
    public float runDistance = 6f;
    public float rangeRunDistance = 2f;
    /// <summary>
    /// Closer than half minDistance for this long (plus up to timeMoveAwayRange), the follower
    /// steps away.
    /// </summary>
    public float timeMoveAway = 1f;
    public float timeMoveAwayRange = 1f;
    /// <summary>
    /// Delay, drawn in this range, between the target moving off and the follower setting off.
    /// </summary>
    public float startMoveMinTime = 0.1f;
    public float startMoveMaxTime = 0.5f;
    /// <summary>
    /// How long a target behind the follower waits before the follower turns to it.
    /// </summary>
    public float timeToTurn = 0.3f;
    /// <summary>
    /// Strength of a walk, as a share of a full push on the controls.
    /// </summary>
    public float currentRatio = 0.5f;
    /// <summary>
    /// Running speed as a share of the character's high run speed; FarSpeed starts from it.
    /// </summary>
    public float runSpeedPercentage = 1f;

    /// <summary>
    /// Strength of a forced walk, as a share of a full push on the controls.
    /// </summary>
    public float ForcedWalkAxis = 0.5f;

    /// <summary>
    /// Forbid following toward the left or the right.
    /// </summary>
    [HideInInspector]
    public bool BlockLeft;
    [HideInInspector]
    public bool BlockRight;

    /// <summary>
    /// Signed strength of the last step, like a horizontal axis: 0 stands, below the run value
    /// walks, a full 1 runs.
    /// </summary>
    [System.NonSerialized]
    public float lastSpeed;

    /// <summary>
    /// Share of the high run speed used when running.
    /// </summary>
    public float FarSpeed { get; set; }

    public Transform targetObject { get; private set; }

    private PlatformerController pController;

    private float configMinDistance;
    private float configRunDistance;
    private float stopDistance;
    private float currentRunDistance;

    private bool moving = false;
    private float startTime = -1f;
    private float turnStartTime = -1f;
    private float tooCloseSince = -1f;
    private bool movingAway = false;

    /// <summary>
    /// Side (-1 left, 1 right) where an obstacle stopped the follower; 0 when free.
    /// </summary>
    private float blockedDirection = 0f;

    private bool alwaysFollow = false;
    private float alwaysFollowDistance = -1f;

    private bool forceLocked = false;
    private bool forceLeft = false;
    private float forceUntil = -1f;

    void Awake()
    {
        pController = GetComponent<PlatformerController>();
        FarSpeed = runSpeedPercentage;
        configMinDistance = minDistance;
        configRunDistance = runDistance;
        PickDistances();
    }

    /// <summary>
    /// A null reader leaves the inspector values.
    /// </summary>
    public void ReadConfig(ConfigReader cr)
    {
        if (cr == null)
            return;

        ConfigurationManager cm = ConfigurationManager.GetInstance();
        ConfigurationManager.ConfigurationName conf = pController.IsFather() ? ConfigurationManager.ConfigurationName.FatherElement : ConfigurationManager.ConfigurationName.SonElement;

        minHoistDistance = (float)cm.GetAttribute(conf, "Follow skill", "Min hoist distance");
        minDistance = (float)cm.GetAttribute(conf, "Follow skill", "Min distance");
        rangeMinDistance = (float)cm.GetAttribute(conf, "Follow skill", "Range min distance");
        runDistance = (float)cm.GetAttribute(conf, "Follow skill", "Run distance");
        rangeRunDistance = (float)cm.GetAttribute(conf, "Follow skill", "Range run distance");
        timeMoveAway = (float)cm.GetAttribute(conf, "Follow skill", "Time move away");
        timeMoveAwayRange = (float)cm.GetAttribute(conf, "Follow skill", "Time move away range");
        startMoveMinTime = (float)cm.GetAttribute(conf, "Follow skill", "Start move min time");
        startMoveMaxTime = (float)cm.GetAttribute(conf, "Follow skill", "Start move max time");
        timeToTurn = (float)cm.GetAttribute(conf, "Follow skill", "Time to turn");
        currentRatio = (float)cm.GetAttribute(conf, "Follow skill", "Current ratio");
        runSpeedPercentage = (float)cm.GetAttribute(conf, "Follow skill", "Run speed percentage");

        FarSpeed = runSpeedPercentage;
        configMinDistance = minDistance;
        configRunDistance = runDistance;
        PickDistances();
    }

    public void SetTarget(Transform target)
    {
        targetObject = target;
    }

    public bool GetAlwaysFollowMode()
    {
        return alwaysFollow;
    }

    public float GetAlwaysFollowDistance()
    {
        return alwaysFollowDistance;
    }

    /// <summary>
    /// In always-follow mode the follower sets off and turns at once, and runs beyond maxDistance
    /// (a negative distance keeps the usual run distance).
    /// </summary>
    public void SetAlwaysFollowMode(bool mode, float maxDistance)
    {
        alwaysFollow = mode;
        alwaysFollowDistance = maxDistance;
    }

    /// <summary>
    /// The character has just been left behind: it may set off after the usual delay.
    /// </summary>
    public void StartFollow()
    {
        moving = false;
        startTime = -1f;
        turnStartTime = -1f;
        tooCloseSince = -1f;
        movingAway = false;
    }

    public void UnBlock()
    {
        blockedDirection = 0f;
    }

    public bool BlockStatus()
    {
        return blockedDirection != 0f;
    }

    /// <summary>
    /// Walks the character one way whatever its target: toward -x when left is set, else +x. A
    /// plain force lasts a moment and is renewed by calling again; a locked one lasts until
    /// ForceUnlock.
    /// </summary>
    public void Force(bool left, bool lockForce = false)
    {
        forceLeft = left;
        forceUntil = Time.time + 0.1f;
        if (lockForce)
            forceLocked = true;
    }

    public void ForceUnlock()
    {
        forceLocked = false;
        forceUntil = -1f;
    }

    public bool IsForced
    {
        get { return forceLocked || Time.time < forceUntil; }
    }

    public bool IsMoving
    {
        get { return lastSpeed != 0f; }
    }

    /// <summary>
    /// True once the follower is within the distance band of the target.
    /// </summary>
    public bool ReachedTarget()
    {
        Transform target = GetTarget();
        if (target == null)
            return true;
        return Mathf.Abs(target.position.x - transform.position.x) <= minDistance + rangeMinDistance;
    }

    /// <summary>
    /// Used while an orb is dragged: stop at min, run beyond max.
    /// </summary>
    public void SetMinMaxDistances(float min, float max)
    {
        minDistance = min;
        runDistance = max;
        PickDistances();
    }

    public void ResetMinMaxDistances()
    {
        minDistance = configMinDistance;
        runDistance = configRunDistance;
        PickDistances();
    }

    /// <summary>
    /// On death: no target, no force, no block, standing.
    /// </summary>
    public void Reset()
    {
        targetObject = null;
        ForceUnlock();
        UnBlock();
        StartFollow();
        lastSpeed = 0f;
    }

    /// <summary>
    /// Share of the high run speed for the current step.
    /// </summary>
    public float GetSpeedFactor()
    {
        return Mathf.Abs(lastSpeed) >= 1f ? FarSpeed : 1f;
    }

    /// <summary>
    /// Works out this physics step's move and keeps it in lastSpeed: the sign is the direction,
    /// the size the strength (see lastSpeed).
    /// </summary>
    public float GetFollowAxis()
    {
        lastSpeed = ComputeAxis();
        return lastSpeed;
    }

    private Transform GetTarget()
    {
        if (targetObject != null)
            return targetObject;
        // With no target set the follower goes after the other character.
        PlatformerController other = PlatformerController.GetOther(pController);
        return other != null ? other.myTransform : null;
    }

    private void PickDistances()
    {
        stopDistance = minDistance + Random.Range(0f, rangeMinDistance);
        currentRunDistance = runDistance + Random.Range(0f, rangeRunDistance);
    }

    private float ComputeAxis()
    {
        if (IsForced)
            return forceLeft ? -ForcedWalkAxis : ForcedWalkAxis;

        Transform target = GetTarget();
        if (target == null)
            return 0f;

        CheckBlocked();

        float dx = target.position.x - transform.position.x;
        float distance = Mathf.Abs(dx);
        float direction = dx < 0 ? -1f : 1f;
        // Stopping takes this much ground, so the follower lets go that much earlier.
        float braking = BrakingDistance();

        if (StepAway(distance, braking))
            return Allowed(-direction) ? -direction * currentRatio : 0f;

        if (moving)
        {
            if (distance <= stopDistance + braking)
            {
                moving = false;
                startTime = -1f;
                return 0f;
            }
        }
        else
        {
            // At rest anywhere within the band; only a target beyond it sets the follower off.
            if (distance <= minDistance + rangeMinDistance)
            {
                startTime = -1f;
                return 0f;
            }
            if (startTime < 0f)
                startTime = Time.time + (alwaysFollow ? 0f : Random.Range(startMoveMinTime, startMoveMaxTime));
            if (Time.time < startTime)
                return 0f;
            moving = true;
            PickDistances();
        }

        // A target behind waits timeToTurn before the follower turns to it.
        if (direction != pController.GetLookingDirection() && !alwaysFollow)
        {
            if (turnStartTime < 0f)
                turnStartTime = Time.time;
            if (Time.time - turnStartTime < timeToTurn)
                return 0f;
        }
        else
        {
            turnStartTime = -1f;
        }

        if (!Allowed(direction))
            return 0f;

        float run = (alwaysFollow && alwaysFollowDistance >= 0f) ? alwaysFollowDistance : currentRunDistance;
        return direction * (distance > run ? 1f : currentRatio);
    }

    /// <summary>
    /// Ground the follower needs to come to a stop from its current speed.
    /// </summary>
    private float BrakingDistance()
    {
        MoveSkill moveSkill = pController.moveSkill;
        if (moveSkill == null)
            return 0f;
        float deceleration = moveSkill.gradualAccel.stopAcceleration * moveSkill.gradualAccel.highRunSpeed;
        if (deceleration <= 0f)
            return 0f;
        return moveSkill.movementSpeed * moveSkill.movementSpeed / (2f * deceleration);
    }

    /// <summary>
    /// Starts and ends the step away from a target that stays closer than half minDistance; the
    /// follower backs off to minDistance.
    /// </summary>
    private bool StepAway(float distance, float braking)
    {
        if (movingAway)
        {
            if (distance >= minDistance - braking)
            {
                movingAway = false;
                tooCloseSince = -1f;
            }
            return movingAway;
        }

        if (distance < minDistance * 0.5f)
        {
            if (tooCloseSince < 0f)
                tooCloseSince = Time.time + timeMoveAway + Random.Range(0f, timeMoveAwayRange);
            else if (Time.time >= tooCloseSince)
            {
                movingAway = true;
                moving = false;
            }
        }
        else
        {
            tooCloseSince = -1f;
        }
        return movingAway;
    }

    private bool Allowed(float direction)
    {
        if (direction < 0f)
            return !BlockLeft && blockedDirection >= 0f;
        return !BlockRight && blockedDirection <= 0f;
    }

    /// <summary>
    /// A follower that pushed into a wall on the last step and did not move is blocked that way
    /// until UnBlock; heading the other way frees it.
    /// </summary>
    private void CheckBlocked()
    {
        MoveSkill moveSkill = pController.moveSkill;
        if (moveSkill == null || lastSpeed == 0f)
            return;

        float lastDirection = Mathf.Sign(lastSpeed);
        if ((moveSkill.collisionFlags & CollisionFlags.Sides) != 0 && Mathf.Abs(moveSkill.velocity.x) < 0.001f)
            blockedDirection = lastDirection;
        else if (blockedDirection != 0f && blockedDirection != lastDirection)
            blockedDirection = 0f;
    }
}
