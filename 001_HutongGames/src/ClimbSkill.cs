using UnityEngine;

/// <summary>
/// Ice-pick wall climbing. Touching a wall tagged "Climbable" shows where the father can climb;
/// with picks, pressing up while facing it hangs him on the wall. From there each press of the
/// climb button moves him up one step (down one step with the axis down), until the wall's top or
/// the ground; jumping kicks him off the wall. PlatformerController calls UpdateSkill every frame.
/// </summary>
public class ClimbSkill : MonoBehaviour
{
    public float ClimbingSpeed = 2f;
    public float ClimbStepSize = 1f;
    public float ClimbingSpeedDown = 2f;
    public float ClimbStepSizeDown = 1f;
    /// <summary>
    /// Rest on the wall after a step before the next may start.
    /// </summary>
    public float ClimbButtonDelay = 0.1f;
    public float ClimbGroundOffset = 0.5f;
    public float HorizontalOffset = 0.1f;
    public float JumpAwaySpeed = 1f;
    public Vector3 JumpAwayVelocity = new Vector3(4f, 6f, 0f);
    public float cameraSpeed = 1f;
    public float xOffset = 0f;
    public float fallHorizontalSpeed = 1f;

    public Transform climbingParticles;
    public Vector3 particlesOffsetLeft = Vector3.zero;
    public Vector3 particlesOffsetRight = Vector3.zero;
    public Transform climbDownParticles;
    public Vector3 climbDownParticlesOffsetLeft = Vector3.zero;
    public Vector3 climbDownParticlesOffsetRight = Vector3.zero;
    public AudioClip climbingSound;
    public AudioClip climbDownSound;
    public Transform IndicateClimbParticle;
    public GameObject icePickLeft;
    public GameObject icePickRight;

    /// <summary>
    /// Swipe limits for the touch controls (ClimbGestureManager): the shortest swipe that jumps,
    /// and the angles in degrees below which a swipe always jumps and up to which it jumps away
    /// from the wall.
    /// </summary>
    public float minJumpSwipeLength = 0.05f;
    public float LowerAngleLimit = 20f;
    public float UpperAngleLimit = 60f;

    /// <summary>
    /// Inside a StopClimbTrigger the father cannot take hold of a wall.
    /// </summary>
    public bool PathBlocked { get; set; }

    public bool GotPicks { get; private set; }

    private PlatformerController pController;
    private CharacterController controller;

    private Collider indicatedWall;
    private Transform indicator;

    private Collider wall;
    private bool climbing = false;
    private bool stepping = false;
    private bool stepUp;
    private float stepTargetY;
    private float lastStepEnd;

    public void Startup()
    {
        pController = GetComponent<PlatformerController>();
        controller = GetComponent<CharacterController>();
        SetPicksVisibility(false);
    }

    /// <summary>
    /// Reads the "Climb skill" group. Objects left empty in the configuration keep the inspector's.
    /// </summary>
    public void ReadConfig(ConfigReader cr)
    {
        if (cr == null)
            return;

        ConfigurationManager cm = ConfigurationManager.GetInstance();
        ConfigurationManager.ConfigurationName conf = pController.IsFather() ? ConfigurationManager.ConfigurationName.FatherElement : ConfigurationManager.ConfigurationName.SonElement;

        ClimbingSpeed = (float)cm.GetAttribute(conf, "Climb skill", "Climbing speed");
        ClimbStepSize = (float)cm.GetAttribute(conf, "Climb skill", "Climb step size");
        ClimbingSpeedDown = (float)cm.GetAttribute(conf, "Climb skill", "Climbing speed down");
        ClimbStepSizeDown = (float)cm.GetAttribute(conf, "Climb skill", "Climb step size down");
        ClimbButtonDelay = (float)cm.GetAttribute(conf, "Climb skill", "Climb button delay");
        ClimbGroundOffset = (float)cm.GetAttribute(conf, "Climb skill", "Climb ground offset");
        HorizontalOffset = (float)cm.GetAttribute(conf, "Climb skill", "Horizontal offset");
        JumpAwaySpeed = (float)cm.GetAttribute(conf, "Climb skill", "Jump away speed");
        JumpAwayVelocity = (Vector3)cm.GetAttribute(conf, "Climb skill", "Jump away velocity");
        cameraSpeed = (float)cm.GetAttribute(conf, "Climb skill", "Camera speed");
        xOffset = (float)cm.GetAttribute(conf, "Climb skill", "XOffset");
        particlesOffsetLeft = (Vector3)cm.GetAttribute(conf, "Climb skill", "Particles offset left");
        particlesOffsetRight = (Vector3)cm.GetAttribute(conf, "Climb skill", "Particles offset right");
        climbDownParticlesOffsetLeft = (Vector3)cm.GetAttribute(conf, "Climb skill", "Climb down particles offset left");
        climbDownParticlesOffsetRight = (Vector3)cm.GetAttribute(conf, "Climb skill", "Climb down particles offset right");
        fallHorizontalSpeed = (float)cm.GetAttribute(conf, "Climb skill", "Fall horizontal speed");
        GotPicks = (bool)cm.GetAttribute(conf, "Climb skill", "Got picks");

        climbingParticles = ReadObject(cm, conf, "Climbing particles", climbingParticles);
        climbDownParticles = ReadObject(cm, conf, "Climb down particles", climbDownParticles);
        climbingSound = ReadObject(cm, conf, "Climbing sound", climbingSound);
        climbDownSound = ReadObject(cm, conf, "Climb down sound", climbDownSound);
        IndicateClimbParticle = ReadObject(cm, conf, "Indicate climb particle", IndicateClimbParticle);
        icePickLeft = ReadObject(cm, conf, "Ice pick left", icePickLeft);
        icePickRight = ReadObject(cm, conf, "Ice pick right", icePickRight);
    }

    private static T ReadObject<T>(ConfigurationManager cm, ConfigurationManager.ConfigurationName conf, string attribute, T current) where T : Object
    {
        T value = cm.GetAttribute(conf, "Climb skill", attribute) as T;
        return value != null ? value : current;
    }

    public void GivePicks()
    {
        GotPicks = true;
    }

    public bool IsActive()
    {
        return climbing;
    }

    public bool IsClimbing()
    {
        return climbing;
    }

    public void SetPicksVisibility(bool active)
    {
        if (icePickLeft)
            icePickLeft.SetActive(active);
        if (icePickRight)
            icePickRight.SetActive(active);
    }

    /// <summary>
    /// Shows where the father can take hold of this wall.
    /// </summary>
    public void IndicateClimb(GameObject climbable)
    {
        if (climbing || !climbable.collider)
            return;

        indicatedWall = climbable.collider;
        if (IndicateClimbParticle && !indicator)
        {
            Vector3 position = transform.position;
            position.y = controller.bounds.max.y;
            indicator = Instantiate(IndicateClimbParticle, position, Quaternion.identity) as Transform;
        }
    }

    /// <summary>
    /// Drops the indication, and the wall if the father hangs on one.
    /// </summary>
    public void StopClimbing()
    {
        HideIndication();
        if (climbing)
            EndClimbing();
    }

    /// <summary>
    /// Lets go of the wall; the father falls.
    /// </summary>
    public void Stop()
    {
        StopClimbing();
    }

    /// <summary>
    /// Leaves the wall; with jump set the father leaps off it with JumpAwayVelocity.
    /// </summary>
    public void JumpAway(bool jump)
    {
        if (!climbing)
            return;

        float away = -pController.GetLookingDirection();
        EndClimbing();
        if (!jump)
            return;

        transform.rotation = Quaternion.AngleAxis(away > 0 ? 90 : 270, new Vector3(0, 1, 0));
        MoveSkill moveSkill = pController.moveSkill;
        moveSkill.movementDirection = Vector3.right * away;
        moveSkill.movementSpeed = Mathf.Abs(JumpAwayVelocity.x) * JumpAwaySpeed;
        moveSkill.verticalSpeed = JumpAwayVelocity.y * JumpAwaySpeed;
        moveSkill.jumping = true;
        pController.animationManager.PushEvent(CharacterAnimationManager.AnimEvent.Jump);
    }

    /// <summary>
    /// On death: off the wall, nothing indicated, picks hidden.
    /// </summary>
    public void Reset()
    {
        HideIndication();
        climbing = false;
        stepping = false;
        wall = null;
        SetPicksVisibility(false);
    }

    public void UpdateSkill()
    {
        if (!climbing)
        {
            if (indicatedWall && !Touches(indicatedWall))
                HideIndication();
            else if (indicatedWall && CanTakeHold())
                StartClimbing();
            return;
        }

        if (stepping)
        {
            StepUpdate();
            return;
        }

        if (!pController.canControl)
            return;

        InputManager input = InputManager.GetInstance();
        if (input.GetButtonDown(InputManager.Button.JUMP))
        {
            JumpAway(true);
            return;
        }

        if (Time.time - lastStepEnd < ClimbButtonDelay)
            return;

        if (input.GetButtonDown(InputManager.Button.ACTION) && input.GetAxisRaw("Vertical") < 0)
            StartStep(false);
        else if (input.GetButton(InputManager.Button.ACTION))
            StartStep(true);
    }

    /// <summary>
    /// Walking into a climbable wall side-on indicates it, as the hands touching it do.
    /// </summary>
    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (!climbing && hit.collider.tag == "Climbable" && Mathf.Abs(hit.normal.x) > 0.7f)
            IndicateClimb(hit.gameObject);
    }

    /// <summary>
    /// Holding on needs the picks, control, no StopClimbTrigger, facing the wall and pressing up.
    /// </summary>
    private bool CanTakeHold()
    {
        if (!GotPicks || PathBlocked || !pController.canControl || pController.moveSkill.IsSwitchingDirection)
            return false;
        if (WallSide(indicatedWall) != pController.GetLookingDirection())
            return false;
        return UniversalInput.key.W || TouchscreenInput.GetMovementJoystick().Value.y > 0;
    }

    private void StartClimbing()
    {
        wall = indicatedWall;
        HideIndication();
        climbing = true;
        stepping = false;
        lastStepEnd = Time.time;

        MoveSkill moveSkill = pController.moveSkill;
        moveSkill.IsSwitchingDirection = false;
        moveSkill.movementSpeed = 0f;
        moveSkill.verticalSpeed = 0f;
        moveSkill.jumping = false;
        pController.ResetHangTime();
        pController.LockPivot();

        SetPicksVisibility(true);
        pController.SetState(PlatformerController.State.SideClimbIdle);
        if (pController.IsControlled())
            CameraController.GetInstance().ChangeCameraScrolling(CameraController.ScrollingType.Climb, pController.IsFather() ? CameraController.TargetMode.Father : CameraController.TargetMode.Son, false);
    }

    private void EndClimbing()
    {
        climbing = false;
        stepping = false;
        wall = null;
        SetPicksVisibility(false);
        pController.ResetHangTime();
        pController.SetState(PlatformerController.State.Basic);
        if (pController.IsControlled())
            CameraController.GetInstance().ChangeCameraScrolling(CameraController.ScrollingType.Normal, pController.IsFather() ? CameraController.TargetMode.Father : CameraController.TargetMode.Son, false);
    }

    /// <summary>
    /// A step up needs the whole step below the wall's top; at the top the hoist skill pulls the
    /// character up onto the wall.
    /// </summary>
    private void StartStep(bool up)
    {
        if (up && controller.bounds.max.y + ClimbStepSize > wall.bounds.max.y)
        {
            if (pController.hoistSkill)
                pController.hoistSkill.PerformHighHoist(wall as BoxCollider);
            return;
        }

        stepping = true;
        stepUp = up;
        stepTargetY = transform.position.y + (up ? ClimbStepSize : -ClimbStepSizeDown);
        pController.SetState(up ? PlatformerController.State.SideClimb : PlatformerController.State.SideClimbDown);

        if (up)
        {
            SpawnParticles(climbingParticles, particlesOffsetLeft, particlesOffsetRight);
            pController.SfxSources.SkillSource.Play(climbingSound);
        }
        else
        {
            SpawnParticles(climbDownParticles, climbDownParticlesOffsetLeft, climbDownParticlesOffsetRight);
            pController.SfxSources.SkillSource.Play(climbDownSound);
        }
    }

    private void StepUpdate()
    {
        float speed = stepUp ? ClimbingSpeed : ClimbingSpeedDown;
        float remaining = stepTargetY - transform.position.y;
        float move = Mathf.Sign(remaining) * Mathf.Min(Mathf.Abs(remaining), speed * Time.deltaTime);
        CollisionFlags flags = controller.Move(new Vector3(0f, move, 0f));

        // Climbing down onto the ground ends the climb.
        if (!stepUp && (flags & CollisionFlags.Below) != 0)
        {
            EndClimbing();
            return;
        }

        if (Mathf.Abs(stepTargetY - transform.position.y) < 0.0001f || (flags & CollisionFlags.Above) != 0)
        {
            stepping = false;
            lastStepEnd = Time.time;
            pController.SetState(PlatformerController.State.SideClimbIdle);
        }
    }

    private void SpawnParticles(Transform particles, Vector3 offsetLeft, Vector3 offsetRight)
    {
        if (!particles)
            return;
        Vector3 offset = pController.GetLookingDirection() > 0 ? offsetRight : offsetLeft;
        Instantiate(particles, transform.position + offset, Quaternion.identity);
    }

    private void HideIndication()
    {
        indicatedWall = null;
        if (indicator)
            Destroy(indicator.gameObject);
        indicator = null;
    }

    /// <summary>
    /// 1 when the wall is on the right of the father, -1 when on the left.
    /// </summary>
    private float WallSide(Collider other)
    {
        return other.bounds.center.x > transform.position.x ? 1f : -1f;
    }

    /// <summary>
    /// The father stands against the wall: side by side, less than 0.1 apart.
    /// </summary>
    private bool Touches(Collider other)
    {
        Bounds own = controller.bounds;
        Bounds b = other.bounds;
        float gap = Mathf.Max(b.min.x - own.max.x, own.min.x - b.max.x);
        return gap < 0.1f && own.min.y < b.max.y && own.max.y > b.min.y;
    }
}
