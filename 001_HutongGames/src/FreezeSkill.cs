using UnityEngine;

/// <summary>
/// The cold: while active the character's warmth (FreezeAmount) drains, a HeatSource within reach
/// refills it, and running out of warmth kills the character.
/// </summary>
public class FreezeSkill : MonoBehaviour
{
    public float MaxFreezeAmount = 100f;

    /// <summary>
    /// Warmth lost per second away from a fire.
    /// </summary>
    public float FreezePerSecond = 5f;

    private float freezeAmount = 100f;
    private bool active = false;
    private PlatformerController pController;

    /// <summary>
    /// Warmth left, kept within 0 and MaxFreezeAmount.
    /// </summary>
    public float FreezeAmount
    {
        get { return freezeAmount; }
        set { freezeAmount = Mathf.Clamp(value, 0f, MaxFreezeAmount); }
    }

    /// <summary>
    /// Set by a HeatSource on each physics step the character stands at it; cleared before the
    /// next step.
    /// </summary>
    public bool IsStandingAtFire { get; set; }

    void Awake()
    {
        pController = GetComponent<PlatformerController>();
    }

    /// <summary>
    /// Turning the cold on starts with full warmth.
    /// </summary>
    public void Activate(bool activate)
    {
        if (activate && !active)
            FreezeAmount = MaxFreezeAmount;
        active = activate;
    }

    void FixedUpdate()
    {
        IsStandingAtFire = false;
    }

    void Update()
    {
        if (!active)
            return;

        // A dead character comes back warm.
        if (pController.IsDead())
        {
            FreezeAmount = MaxFreezeAmount;
            return;
        }

        if (IsStandingAtFire)
            return;

        FreezeAmount -= FreezePerSecond * Time.deltaTime;
        if (FreezeAmount <= 0f)
            pController.OnDeath(DeathReason.DeathTriggers);
    }
}
