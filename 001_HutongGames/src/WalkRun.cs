using UnityEngine;

/// <summary>
/// Works out each physics step how fast and which way the character goes on its own feet: from the
/// controls for the controlled character, from FollowSkill for the follower. On the ground a push
/// below the run value walks, a full push runs and speeds up from the low to the high run speed;
/// letting go brakes to a stop. In the air the in-air acceleration, deceleration and friction
/// apply instead. Added by MoveSkill.ReadConfig.
/// </summary>
public class WalkRun : MonoBehaviour
{
    public float inAirAcceleration = 8f;
    public float inAirDeceleration = 12f;
    public float inAirFriction = 0.3f;

    /// <summary>
    /// True while the character runs on the ground.
    /// </summary>
    public bool wasRunning { get; set; }

    private CharacterController controller;
    private PlatformerController pController;
    private MoveSkill moveSkill;
    private FollowSkill followSkill;

    /// <summary>
    /// When the current run began; the run speed ramps up from it.
    /// </summary>
    private float runStartTime;

    public void SetSkills(CharacterController _controller, PlatformerController _pController, MoveSkill _moveSkill, FollowSkill _followSkill)
    {
        controller = _controller;
        pController = _pController;
        moveSkill = _moveSkill;
        followSkill = _followSkill;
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

        inAirAcceleration = (float)cm.GetAttribute(conf, "Walk run skill", "In air acceleration");
        inAirDeceleration = (float)cm.GetAttribute(conf, "Walk run skill", "In air deceleration");
        inAirFriction = (float)cm.GetAttribute(conf, "Walk run skill", "In air friction");
    }

    /// <summary>
    /// The horizontal push for this step, -1 to 1: the controls for the controlled character, the
    /// follow skill for a following or forced one, nothing otherwise.
    /// </summary>
    private float GetHorizontal()
    {
        if (pController.canControl)
            return InputManager.GetInstance().GetAxisRaw("Horizontal");
        if (followSkill && (pController.isFollowing || followSkill.IsForced))
            return followSkill.GetFollowAxis();
        return 0f;
    }

    public void UpdateSmoothedMovementDirection(ref float hangTime, ref Vector3 movementDirection, ref float movementSpeed)
    {
        float h = GetHorizontal();
        float dt = Time.deltaTime;
        bool pushing = Mathf.Abs(h) > moveSkill.walk.deadZone;
        float direction = h < 0 ? -1f : 1f;
        MoveSkill.GradualAcceleration accel = moveSkill.gradualAccel;
        float stopDeceleration = accel.stopAcceleration * accel.highRunSpeed;

        if (!controller.isGrounded)
        {
            hangTime += dt;

            // In the air the direction stays (a jump keeps to the facing); the push only speeds
            // up or slows down.
            if (!pushing)
                movementSpeed -= movementSpeed * inAirFriction * dt;
            else if (direction == Mathf.Sign(movementDirection.x) || movementSpeed <= 0f)
            {
                if (movementSpeed <= 0f)
                    movementDirection = new Vector3(direction, 0f, 0f);
                if (movementSpeed < accel.highRunSpeed)
                    movementSpeed = Mathf.MoveTowards(movementSpeed, accel.highRunSpeed, inAirAcceleration * dt);
            }
            else
                movementSpeed = Mathf.Max(0f, movementSpeed - inAirDeceleration * dt);
            return;
        }

        hangTime = 0f;

        // On the desktop a jump (JumpSkill sets the flag) ends where it lands unless a key is held.
        JumpSkill jumpSkill = moveSkill.jumpSkill;
        if (jumpSkill && jumpSkill.doNotWalkAfterJumpDesktopOnly && !moveSkill.jumping && UniversalInputManager.CurrentInputType == UniversalInputManager.InputType.Keyboard)
        {
            jumpSkill.doNotWalkAfterJumpDesktopOnly = false;
            if (!pushing)
                movementSpeed = 0f;
        }

        if (!pushing)
        {
            wasRunning = false;
            movementSpeed = Mathf.MoveTowards(movementSpeed, 0f, stopDeceleration * dt);
            return;
        }

        // Reversing brakes to a stop first, then sets off the other way.
        if (movementSpeed > 0f && direction != Mathf.Sign(movementDirection.x))
        {
            wasRunning = false;
            movementSpeed = Mathf.MoveTowards(movementSpeed, 0f, stopDeceleration * dt);
            if (movementSpeed > 0f)
                return;
        }
        movementDirection = new Vector3(direction, 0f, 0f);

        float targetSpeed;
        if (Mathf.Abs(h) >= moveSkill.walk.axisRunValue)
        {
            if (!wasRunning)
            {
                wasRunning = true;
                runStartTime = Time.time;
            }
            // From the low to the high run speed over highRunSpeedTime, e.g. 5 to 10 over 2 s.
            float ramp = accel.highRunSpeedTime > 0f ? Mathf.Clamp01((Time.time - runStartTime) / accel.highRunSpeedTime) : 1f;
            targetSpeed = Mathf.Lerp(accel.lowRunSpeed, accel.highRunSpeed, ramp);
            // Off a boost surface maxBoostSpeed is the slope's top speed; once a boost surface's
            // delay is over MoveSkill raises it, and the run speeds up to it.
            if (moveSkill.maxBoostSpeed != moveSkill.slope.slopeMaxSpeed)
                targetSpeed = Mathf.Max(targetSpeed, moveSkill.maxBoostSpeed);
            if (!pController.canControl && followSkill)
                targetSpeed *= followSkill.GetSpeedFactor();
        }
        else
        {
            wasRunning = false;
            targetSpeed = moveSkill.walk.walkSpeed * Mathf.Clamp01(Mathf.Abs(h) / moveSkill.walk.axisWalkValue);
        }

        // Faster than the target (after a jump or a slide) eases down by overspeedReduce.
        if (movementSpeed <= targetSpeed)
            movementSpeed = targetSpeed;
        else
            movementSpeed = Mathf.MoveTowards(movementSpeed, targetSpeed, accel.overspeedReduce * accel.highRunSpeed * dt);
    }

    /// <summary>
    /// Landing off an ice slide: the run carries on at full speed in the slide's direction.
    /// </summary>
    public void OutFromIce(float directionX)
    {
        wasRunning = true;
        runStartTime = Time.time - moveSkill.gradualAccel.highRunSpeedTime;
        moveSkill.movementDirection = new Vector3(directionX < 0 ? -1f : 1f, 0f, 0f);
    }

    /// <summary>
    /// Drops the run, so the next one starts again from the low run speed.
    /// </summary>
    public void Freeze()
    {
        wasRunning = false;
        runStartTime = Time.time;
    }
}
