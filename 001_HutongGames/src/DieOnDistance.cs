/*
 * Watches how far this character lags behind the father and, when the gap stays too large, runs a
 * ghost sequence. CustomUpdate must be called each frame by an owner. It measures the squared
 * distance, and once this character has stayed over the limit for longer than the minimum time,
 * StartGhosts launches DangerStateProcess. That coroutine hands camera and control to this
 * character and spawns three enemies around it. It then waits until the character escapes the area
 * or DistanceDieCallback flags it as killed, and ends through DeathManager or through Reset.
 */
using System.Collections;
using UnityEngine;

public class DieOnDistance : MonoBehaviour
{
    /// <summary>
    /// CustomUpdate compares this against sqrMagnitude. Awake squares the inspector value (24
    /// becomes 576) before DelayedStart replaces it with the configured value.
    /// </summary>
    public float mMaxDistance = 24;
    public float mMinTimeInMaxDistance = 2;
    public DistanceEnemy[] mEnemies;
    public float mTimeBetweenUpdates = 1.2f;
    public float mTimeBetweenAttacks = 1.5f;
    public float mTimeBetweenGhostsActivation = 4; // Countdown to next dangerous environment
    /// <summary>
    /// While true, CustomUpdate does nothing. It starts true until DelayedStart's 5 second wait
    /// ends, is set again by StartGhosts, and only Reset clears it.
    /// </summary>
    private bool mvWaitForReset = true;
    /// <summary>
    /// Starting at -100 lets the grace check pass from the first frame: at time 0, 0 - (-100) = 100
    /// is not below the default 4.
    /// </summary>
    private float mvLastGhostsEnd = -100;
    private float mvGhostHitDamage = 0.25f;

    private bool mvEnabled = true;

    // Monobehaviours
    private PlatformerController mvPlatformerController;
    private Transform mvTransform;

    /// <summary>
    /// True from the start of DangerStateProcess until it finishes or Reset runs, and
    /// AreGhostsActive reports it.
    /// </summary>
    private bool mvCoroutineStarted;
    private float mvLastUpdate;
    private bool mvSonGotKilled; // Flag to acknowledge if son WAS killed or not
    private bool mvMaxDistanceReached; // Flag to know if max distance has been reached
    /// <summary>
    /// The time the current over-distance streak began, read only while mvMaxDistanceReached is
    /// true.
    /// </summary>
    private float mvMaxDistanceReachedTime;

    private float mvLastAttack;

    /// <summary>
    /// The x position where the ghosts were started, and the escape loop measures horizontal
    /// distance from it.
    /// </summary>
    private float mvEscapeAreaCenter;
    public float mvEscapeAreaSize = 15;

    private int mvNumberOfGhostsRespawn;
    /// <summary>
    /// Filled in DelayedStart from configuration, with every entry set to Vector3.one when the
    /// first offset is missing.
    /// </summary>
    private Vector3[] mvGhostsOffsets;

    private void Awake()
    {
        this.mvPlatformerController = this.GetComponent<PlatformerController>();
        this.mvTransform = this.transform;

        this.mMaxDistance *= this.mMaxDistance;

        // Reading configuration is deferred to a coroutine that first yields one frame.
        this.StartCoroutine("DelayedStart");
    }

    private IEnumerator DelayedStart()
    {
        yield return null;

        ConfigurationManager cm = ConfigurationManager.GetInstance();

        ConfigurationManager.ConfigurationName cn = ConfigurationManager.ConfigurationName.DeathElement;

        // Each value is unboxed straight to float, so a missing or non-float attribute throws here
        // and the rest of DelayedStart, including clearing mvWaitForReset, never runs.
        this.mMaxDistance = (float)cm.GetAttribute(cn, "Distance death", "Max distance");
        this.mMinTimeInMaxDistance = (float)cm.GetAttribute(cn, "Distance death", "Min time in max distance");
        this.mTimeBetweenUpdates = (float)cm.GetAttribute(cn, "Distance death", "Time between updates");
        this.mTimeBetweenGhostsActivation = (float)cm.GetAttribute(cn, "Distance death", "Time between ghosts activation");
        this.mvGhostHitDamage = (float)cm.GetAttribute(cn, "Distance death", "Ghost hit damage");
        this.mvGhostsOffsets = new Vector3[3];

        object ghost1Offset = cm.GetAttribute(cn, "Distance death", "Ghost 1 offset");
        // Only the first offset is checked for null, and when it exists the other two are unboxed
        // without a check.
        if (ghost1Offset != null)
        {
            this.mvGhostsOffsets[0] = (Vector3)(ghost1Offset);
            this.mvGhostsOffsets[1] = (Vector3)cm.GetAttribute(cn, "Distance death", "Ghost 2 offset");
            this.mvGhostsOffsets[2] = (Vector3)cm.GetAttribute(cn, "Distance death", "Ghost 3 offset");
        }
        else
        {
            Debug.LogWarning("Death is not properly initialized. Please go to Configuration hub, Death tab, press init button and then save button.");
            this.mvGhostsOffsets[0] = this.mvGhostsOffsets[1] = this.mvGhostsOffsets[2] = Vector3.one;
        }

        // Distance checks stay blocked for 5 seconds after configuration is read.
        yield return new WaitForSeconds(5);

        this.mvWaitForReset = false;
    }

    public void CustomUpdate()
    {
        // Every early exit here also drops any pending over-distance streak, so the minimum time
        // is counted again from scratch. For example, if ghosts ended at t = 10 with an activation
        // gap of 4, checks resume after t = 14.
        if (this.mvWaitForReset ||
            this.mvPlatformerController.IsControlled() ||
            Time.time - this.mvLastGhostsEnd < this.mTimeBetweenGhostsActivation ||
            !this.mvEnabled)
        {
            this.mvMaxDistanceReached = false;
            return;
        }

        // Checks run at most once per mTimeBetweenUpdates.
        if (Time.time - this.mvLastUpdate < this.mTimeBetweenUpdates)
        {
            return;
        }

        PlatformerController otherController = PlatformerController.GetOther(this.mvPlatformerController);
        // Checks run only while the other character is player-controlled and the camera isn't
        // following this one. mvLastUpdate is not stamped on this path, so the interval isn't used
        // up.
        if (!otherController.IsControlled() ||
            CameraController.GetInstance().GetCameraScrolling().GetTarget() == this.mvTransform)
        {
            this.mvMaxDistanceReached = false;
            return;
        }

        this.mvLastUpdate = Time.time;

        // A positive x means the father is to the right of this character, and only that side
        // counts as falling behind.
        Vector3 direction = PlatformerController.GetFather().myTransform.position - this.mvTransform.position;

        // A streak needs at least two samples, one to stamp the start and a later one past the
        // minimum time. With updates every 1.2 s and a 2 s minimum, the start is at t, t + 1.2 is
        // too early, and t + 2.4 starts the ghosts.
        if (direction.x > 0 && direction.sqrMagnitude > this.mMaxDistance)
        {
            if (!this.mvMaxDistanceReached)
            {
                this.mvMaxDistanceReached = true;
                this.mvMaxDistanceReachedTime = Time.time;
            }
            else
            {
                if (Time.time - this.mvMaxDistanceReachedTime > this.mMinTimeInMaxDistance)
                {
                    this.StartGhosts();
                }
            }
        }
        else
        {
            this.mvMaxDistanceReached = false;
        }		
    }

    /// <summary>
    /// StartGhosts clears the streak and blocks CustomUpdate in both branches. When the other
    /// character is dead, it stops there without starting the sequence, and it stays blocked until
    /// Reset.
    /// </summary>
    public void StartGhosts()
    {
        this.mvMaxDistanceReached = false;

        PlatformerController otherCharacter = PlatformerController.GetOther(this.mvPlatformerController);
        if(otherCharacter.IsDead())
        {
            this.mvWaitForReset = true;
            return;
        }
        this.mvWaitForReset = true;

        // Get position of escape area center
        this.mvEscapeAreaCenter = this.mvTransform.position.x;

        // Start danger state
        this.StartCoroutine("DangerStateProcess");
        this.mvNumberOfGhostsRespawn++;
    }

    /// <summary>
    /// With setGraceTime true, the end time is recorded, so CustomUpdate waits
    /// mTimeBetweenGhostsActivation before checking again. With false, checks may resume at once,
    /// subject to the other gates.
    /// </summary>
    public void Reset(bool setGraceTime)
    {
        if (setGraceTime)
        {
            this.mvLastGhostsEnd = Time.time;
        }
        this.mvCoroutineStarted = false;
        this.mvMaxDistanceReached = false;
        this.mvWaitForReset = false;
    }

    private IEnumerator DangerStateProcess()
    {
        this.mvCoroutineStarted = true;

        PlatformerController otherCharacter = PlatformerController.GetOther(this.mvPlatformerController);

        ConfigurationManager cm = ConfigurationManager.GetInstance();
        ConfigurationManager.ConfigurationName cn = ConfigurationManager.ConfigurationName.DeathElement;

        // The prefab may be stored as a GameObject or a Transform, and any other type leaves
        // mCloudAI null, so no ghosts are spawned.
        object cloudAI = cm.GetAttribute(cn, "Distance death", "Ghost prefab");
        Transform mCloudAI = null;
        if (cloudAI.GetType() == typeof(GameObject))
        {
            mCloudAI = ((GameObject)cloudAI).transform;
        }
        else if (cloudAI.GetType() == typeof(Transform))
        {
            mCloudAI = (Transform)cloudAI;
        }

        // Switch camera from Son to Father
        CameraController.GetInstance().SwitchToCharacter(this.mvPlatformerController);

        // Switch character control
        PlatformerController.SwitchCharactersControl();

        // Block characters switching
        PlatformerController.SetSwitchingBlock(true);

        // Reset gesture manager
        GestureManager.GetCurrent().Reset();

        // Block input manager
        InputManager.GetInstance().SetStatus(false);

        // Wait for camera to take a look on the ghouls
        Camera currentCamera = CameraController.GetInstance().GetCameraScrolling().GetCamera();

        // Input stays disabled until this character is inside the central viewport box (x 0.3 to
        // 0.7, y 0.1 to 0.9) or 4 seconds have passed.
        float startTime = Time.time;
        if (!!currentCamera)
        {
            Vector3 viewportPosition = currentCamera.WorldToViewportPoint(this.mvTransform.position);
            while ((viewportPosition.x < 0.3f || viewportPosition.x > 0.7f ||
                    viewportPosition.y < 0.1f || viewportPosition.y > 0.9f) && Time.time - startTime < 4)
            {
                // On this abort, input and switching are restored here because the coroutine ends
                // before the code that would otherwise restore them.
                if (otherCharacter.IsDead())
                {
                    this.Reset(false);
                    InputManager.GetInstance().SetStatus(true);
                    PlatformerController.SetSwitchingBlock(false);
                    yield break;
                }

                viewportPosition = currentCamera.WorldToViewportPoint(this.mvTransform.position);
                yield return null;
            }
        }

        // Unblock InputManager
        InputManager.GetInstance().SetStatus(true);

        // Start spawn sequence
        if (mCloudAI != null)
        {
            // Yielding the started coroutine suspends this one until SpawnEnemiesProcess
            // completes.
            yield return this.StartCoroutine("SpawnEnemiesProcess", mCloudAI);
        }

        yield return null;

        // Start threat sequence
        this.StartEnemies(this.mvPlatformerController, this.mEnemies);

        yield return null;

        // Unblock switching (so for example father can switch control to son to avoid the danger)
        PlatformerController.SetSwitchingBlock(false);
        // Ends once the character has moved mvEscapeAreaSize along x from the start point, or a
        // hit has killed it. With a center of 100 and a size of 15, that means x at or below 85 or
        // at or above 115.
        while (Mathf.Abs(this.mvTransform.position.x - this.mvEscapeAreaCenter) < this.mvEscapeAreaSize &&
               !this.mvSonGotKilled)
        {
            if (otherCharacter.IsDead())
            {
                this.Reset(false);
                this.EnemiesRetreat(this.mEnemies);
                yield break;
            }
            yield return null;
        }

        // After a kill, switching stays blocked and DeathManager takes over. Reset is not called
        // on this path.
        if (this.mvSonGotKilled)
        {
            PlatformerController.SetSwitchingBlock(true);
            DeathManager.GetInstance().StartDieProcess(this.mvPlatformerController, this.mvPlatformerController.dieSkill, otherCharacter);
        }
        else
        {
            PlatformerController.SetSwitchingBlock(false);
            this.EnemiesRetreat(this.mEnemies);

            // Wait for character change to son
            while (this.mvPlatformerController.IsControlled())
            {
                if (otherCharacter.IsDead())
                {
                    this.Reset(false);
                    this.EnemiesRetreat(this.mEnemies);
                    yield break;
                }

                yield return null;
            }

            // The extra wait and Reset(true) together keep new checks off for
            // mMinTimeInMaxDistance plus mTimeBetweenGhostsActivation after control leaves.
            yield return new WaitForSeconds(this.mMinTimeInMaxDistance);
            this.Reset(true);
        }

        this.mvSonGotKilled = false;
        this.mvCoroutineStarted = false;

        yield break;
    }

    public bool AreGhostsActive()
    {
        return this.mvCoroutineStarted;
    }

    private void EnemiesRetreat(DistanceEnemy[] enemies)
    {
    }

    private void StartEnemies(PlatformerController character, DistanceEnemy[] enemies)
    {
    }

    /// <summary>
    /// Hits are throttled to one per mTimeBetweenAttacks, and it returns false when a hit is
    /// ignored. A hit reduces lives only while lives exceed the damage. Otherwise it flags a kill
    /// for DangerStateProcess, so with 0.25 lives and 0.25 damage the son is killed rather than
    /// reduced to 0.
    /// </summary>
    public bool DistanceDieCallback()
    {
        if (Time.time - this.mvLastAttack < this.mTimeBetweenAttacks)
        {
            return false;
        }

        this.mvLastAttack = Time.time;
        if (this.mvPlatformerController.health.GetLifes() > this.mvGhostHitDamage)
        {
            this.mvPlatformerController.health.AddLifes(-this.mvGhostHitDamage, false);
        }
        else
        {
            this.mvSonGotKilled = true;
        }

        return true;
    }

    public void EnemyDeadCallback(DistanceEnemy enemy)
    {
        // Removing the last enemy, or finding none, ends the sequence through Reset(true) with a
        // grace period.
        if (this.mEnemies == null || this.mEnemies.Length <= 1)
        {
            this.mEnemies = null;
            this.Reset(true);
            return;
        }

        // The new array is filled from the back, skipping the given enemy. For [A, B, C] minus B,
        // b = 2 copies C to slot 1, b = 1 is skipped, and b = 0 copies A to slot 0, giving [A, C].
        DistanceEnemy[] enemies = new DistanceEnemy[this.mEnemies.Length - 1];
        for (int a = enemies.Length - 1, b = this.mEnemies.Length - 1; a >= 0; b--)
        {
            if (this.mEnemies[b] != enemy)
            {
                enemies[a] = this.mEnemies[b];
                a--;
            }
        }
        this.mEnemies = enemies;
    }

    private IEnumerator SpawnEnemiesProcess(Transform mCloudAI)
    {
        // Each spawn replaces mEnemies with three fresh instances, and each slot holds the
        // DistanceEnemy component found on its instance.
        this.mEnemies = new DistanceEnemy[3];

        Vector3[] calculatedPosition = new Vector3[3];
        // Calculate proper position for ghosts
        calculatedPosition[0] = this.mvTransform.position + this.mvGhostsOffsets[0];
        calculatedPosition[1] = this.mvTransform.position + this.mvGhostsOffsets[1];
        calculatedPosition[2] = this.mvTransform.position + this.mvGhostsOffsets[2];

        // The positions actually used come from the viewport layout in GetScreenBasedPositions.
        Vector3[] screenBasedPositions = this.GetScreenBasedPositions();
        calculatedPosition = screenBasedPositions;

        // Create first ghost and remember attached script ref
        Transform tmpEnemy = Instantiate(mCloudAI, calculatedPosition[0], Quaternion.identity) as Transform;
        this.mEnemies[0] = tmpEnemy.GetComponent<DistanceEnemy>();

        // Create second ghost and remember attached script ref
        tmpEnemy = Instantiate(mCloudAI, calculatedPosition[1], Quaternion.identity) as Transform;
        this.mEnemies[1] = tmpEnemy.GetComponent<DistanceEnemy>();

        // Create third ghost and remember attached script ref
        tmpEnemy = Instantiate(mCloudAI, calculatedPosition[2], Quaternion.identity) as Transform;
        this.mEnemies[2] = tmpEnemy.GetComponent<DistanceEnemy>();

        yield return null;
    }

    private bool FindGhostPosition(ref Vector3 position)
    {
        bool position_found = false;

        float startSearch = Time.time;
        while(Time.time - startSearch < 0.025f && !position_found)
        {

        }

        return position_found;
    }

    /// <summary>
    /// Starting from this character's viewport point, the three ghosts are lifted about half a
    /// screen, capped at 0.95, and spread horizontally. At x 0.7 and y 0.3, this gives y values of
    /// 0.79, 0.80 and 0.84 and x values of 0.25, 0.5 and 0.95. At x 0.4, the x values are 0.15,
    /// 0.55 and 0.95.
    /// </summary>
    private Vector3[] GetScreenBasedPositions()
    {
        Vector3[] ghostPositions = new Vector3[3];
        ghostPositions[0] = ghostPositions[1] = ghostPositions[2] = CameraScrolling.GetCamera().WorldToViewportPoint(this.mvTransform.position);

        // Depth is zeroed before each point goes from viewport to screen pixels and then to world
        // space through GestureManager.
        ghostPositions[0].z = ghostPositions[1].z = ghostPositions[2].z = 0;
        ghostPositions[0].y = Mathf.Min(0.95f, ghostPositions[0].y + 0.49f);
        ghostPositions[1].y = Mathf.Min(0.95f, ghostPositions[1].y + 0.50f);
        ghostPositions[2].y = Mathf.Min(0.95f, ghostPositions[2].y + 0.54f);

        if(ghostPositions[0].x > 0.55f) // Les furies es posen per l'esquerra
        {
            ghostPositions[0].x = Mathf.Max(0.05f, ghostPositions[0].x - 0.45f);
            ghostPositions[1].x = Mathf.Max(0.15f, ghostPositions[1].x - 0.20f);
            ghostPositions[2].x = Mathf.Min(0.95f, ghostPositions[2].x + 0.25f);
        }
        else // Les furies es posen per la dreta
        {
            ghostPositions[0].x = Mathf.Max(0.05f, ghostPositions[0].x - 0.25f);
            ghostPositions[1].x = Mathf.Max(0.55f, ghostPositions[1].x + 0.15f);
            ghostPositions[2].x = Mathf.Min(0.95f, ghostPositions[2].x + 0.6f);
        }

        for (int i = 0; i < ghostPositions.Length; i++)
        {
            ghostPositions[i] = CameraScrolling.GetCamera().ViewportToScreenPoint(ghostPositions[i]);
            ghostPositions[i] = GestureManager.GetCurrent().GetScreenToWorld(ghostPositions[i]);
        }

        return ghostPositions;
    }

    /// <summary>
    /// False makes CustomUpdate return early and also clears any pending streak.
    /// </summary>
    public void SetStatus(bool status)
    {
        this.mvEnabled = status;
    }
}
