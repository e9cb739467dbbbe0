using UnityEngine;
using Xunit;

/// <summary>
/// The father's skills and the other enemies in a flat level of the demo's (GameTest.StartLevel):
/// the cold, ice, ceilings, the son's teleport, and the wolf's and the yeti's attacks.
/// </summary>
public class SkillTests : GameTest
{
    [Fact]
    public void InTheColdWarmthDrainsAFireRefillsItAndRunningOutKillsTheFather()
    {
        StartLevel();
        PlatformerController father = PlatformerController.GetFather();
        FreezeSkill freeze = father.gameObject.AddComponent<FreezeSkill>();
        freeze.FreezePerSecond = 25f;
        ColdZone(2f);

        Host.SetKey(KeyCode.D, true);
        StepUntil(() => father.transform.position.x > 3f, 300);
        Host.SetKey(KeyCode.D, false);
        Host.Step(30);
        float cold = freeze.FreezeAmount;
        Assert.True(cold < 90f, "warmth " + cold);

        GameObject fire = new GameObject("Fire");
        fire.transform.position = father.transform.position;
        BoxCollider box = fire.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(4f, 4f, 4f);
        fire.AddComponent<HeatSource>();
        Host.Step(60);
        Assert.True(freeze.FreezeAmount > cold + 15f, "warmth " + freeze.FreezeAmount + " from " + cold);

        Object.Destroy(fire);
        StepUntil(() => father.IsDead(), 60 * 5);
        Assert.True(father.IsDead());
    }

    [Fact]
    public void OnIceTheFatherSlidesOnWithoutInputAndStopsWhereItEnds()
    {
        StartLevel();
        PlatformerController father = PlatformerController.GetFather();
        // The ground from 3 to 10 is ice.
        Object.Destroy(GameObject.Find("Ground"));
        DemoLevel.Solid("Ground", new Vector3(-98.5f, -0.5f, 0f), new Vector3(203f, 1f, 10f));
        DemoLevel.Solid("Ground", new Vector3(105f, -0.5f, 0f), new Vector3(190f, 1f, 10f));
        GameObject ice = DemoLevel.Solid("Ice", new Vector3(6.5f, -0.5f, 0f), new Vector3(7f, 1f, 10f));
        ice.tag = "Sliding";
        ice.AddComponent<SlidingSurface>();

        Host.SetKey(KeyCode.D, true);
        StepUntil(() => father.GetState() == PlatformerController.State.Sliding, 600);
        Host.SetKey(KeyCode.D, false);
        Assert.Equal(PlatformerController.State.Sliding, father.GetState());

        StepUntil(() => father.GetState() != PlatformerController.State.Sliding, 60 * 15);
        Host.Step(60);
        Assert.Equal(PlatformerController.State.Basic, father.GetState());
        Assert.Equal(10f + father.controller.radius, father.transform.position.x, 1);
    }

    [Fact]
    public void TheCeilingListenerTellsATapOnTheCeilingAboveTheFatherUntilHeWalksFromUnderIt()
    {
        StartLevel();
        PlatformerController father = PlatformerController.GetFather();
        father.climbSkill.GivePicks();
        GameObject ceiling = DemoLevel.Solid("Ceiling", new Vector3(0f, 3.6f, 0f), new Vector3(8f, 1f, 10f));
        ceiling.AddComponent<Ceiling>();
        Host.Step(2);
        Ray tap = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(new Vector3(1f, 3.3f, -5f)));

        Assert.True(father.mCeilingClimbSkill.CheckCeilingTap(tap));

        Host.SetKey(KeyCode.D, true);
        StepUntil(() => father.transform.position.x > 6f, 900);
        Host.SetKey(KeyCode.D, false);
        Host.Step(2);
        Assert.False(father.mCeilingClimbSkill.CheckCeilingTap(tap));
    }

    [Fact]
    public void UnderACeilingTheFatherJumpsToHangFromItClimbsAlongAndDropsAtItsEnd()
    {
        StartLevel(canJump: true);
        PlatformerController father = PlatformerController.GetFather();
        father.climbSkill.GivePicks();
        // Its bottom 1.1 above the father's head, within the connect distances (1 to 1.2).
        GameObject ceiling = DemoLevel.Solid("Ceiling", new Vector3(0f, 3.6f, 0f), new Vector3(8f, 1f, 10f));
        ceiling.AddComponent<Ceiling>();
        Host.Step(300);

        Host.SetKey(KeyCode.Space, true);
        Host.Step(1);
        Host.SetKey(KeyCode.Space, false);
        Host.Step(30);
        // He hangs with his head the connected offset (0.8) below the ceiling.
        Assert.True(father.mCeilingClimbSkill.IsActive());
        Assert.Equal(3.1f - 2.8f, father.transform.position.y, 2);
        float x = father.transform.position.x;

        Host.SetKey(KeyCode.D, true);
        Host.Step(60);
        Assert.True(father.mCeilingClimbSkill.IsActive());
        Assert.True(father.transform.position.x > x + 1f, "climbed from " + x + " to " + father.transform.position.x);
        Assert.Equal(0.3f, father.transform.position.y, 2);

        StepUntil(() => !father.mCeilingClimbSkill.IsActive(), 300);
        Host.SetKey(KeyCode.D, false);
        Host.Step(120);
        Assert.True(father.transform.position.x > 4f, "let go at " + father.transform.position.x);
        Assert.True(father.IsGrounded());
        Assert.Equal(0f, father.transform.position.y, 2);
    }

    [Fact]
    public void AFatherWhoWalkedFromUnderACeilingDoesNotHangFromItOnHisNextJump()
    {
        StartLevel(canJump: true);
        PlatformerController father = PlatformerController.GetFather();
        father.climbSkill.GivePicks();
        // His hands touch a ceiling 0.9 above his head, too close to hang from, and leave it
        // within 2.5 s as he walks on. From 1.5 on the ground is 0.2 lower: a jump there starts
        // 1.1 below that ceiling's height.
        Object.Destroy(GameObject.Find("Ground"));
        DemoLevel.Solid("Ground", new Vector3(-99.25f, -0.5f, 0f), new Vector3(201.5f, 1f, 10f));
        DemoLevel.Solid("Ground", new Vector3(100.75f, -0.7f, 0f), new Vector3(198.5f, 1f, 10f));
        GameObject ceiling = DemoLevel.Solid("Ceiling", new Vector3(0f, 3.4f, 0f), new Vector3(2f, 1f, 10f));
        ceiling.AddComponent<Ceiling>();
        Host.SetKey(KeyCode.D, true);
        Host.Step(200);
        Host.SetKey(KeyCode.D, false);
        Host.Step(300);

        Host.SetKey(KeyCode.Space, true);
        Host.Step(1);
        Host.SetKey(KeyCode.Space, false);
        Host.Step(30);
        Assert.False(father.mCeilingClimbSkill.IsActive());
    }

    [Fact]
    public void EachCharacterWalkingIntoACrateAtShoulderHeightHoistsHimselfOntoIt()
    {
        StartLevel();
        foreach (PlatformerController pc in new[] { PlatformerController.GetFather(), PlatformerController.GetSon() })
        {
            if (!pc.IsControlled())
            {
                Host.SetKey(KeyCode.Tab, true);
                Host.Step(1);
                Host.SetKey(KeyCode.Tab, false);
            }
            DemoLevel.Solid("Crate", new Vector3(pc.transform.position.x + 3f, 0.5f, 0f), new Vector3(1f, 1f, 10f)).tag = "Hoistable";
            Host.SetKey(KeyCode.D, true);
            StepUntil(() => pc.hoistSkill.IsLowHoistActive(), 300);
            Assert.True(pc.hoistSkill.IsLowHoistActive(), pc.name);
            StepUntil(() => pc.GetState() == PlatformerController.State.Basic, 300);
            Host.SetKey(KeyCode.D, false);
            Host.Step(30);
            Assert.Equal(1f, pc.transform.position.y, 1);
        }
    }

    [Fact]
    public void TheFatherJumpingAtALedgeFourHighTakesHoldOfItsTopAndPullsHimselfUp()
    {
        StartLevel(canJump: true);
        PlatformerController father = PlatformerController.GetFather();
        DemoLevel.Solid("Ledge", new Vector3(5f, 2f, 0f), new Vector3(4f, 4f, 10f)).tag = "Hoistable";
        Host.Step(300);

        Host.SetKey(KeyCode.D, true);
        StepUntil(() => father.transform.position.x > 2f, 300);
        Host.SetKey(KeyCode.Space, true);
        Host.Step(1);
        Host.SetKey(KeyCode.Space, false);
        StepUntil(() => father.GetState() == PlatformerController.State.HoistHook, 60);
        Assert.Equal(PlatformerController.State.HoistHook, father.GetState());

        StepUntil(() => father.GetState() == PlatformerController.State.Basic, 600);
        Host.SetKey(KeyCode.D, false);
        Assert.Equal(4f, father.transform.position.y, 1);
    }

    [Fact]
    public void AYetiPunchKnocksTheFatherBackAsItLands()
    {
        StartLevel();
        PlatformerController father = PlatformerController.GetFather();
        // The father's prefab times the reaction to the yeti's blow: the prepare clip (1 s here),
        // then the punch clip's hit at 0.4 s.
        father.hitReactionSkill.YetiHitReaction.Delay = 1.4f;
        Yeti yeti = MakeEnemy<Yeti>(6f, null);

        StepUntil(() => father.HealthPoints < 100, 900);
        Assert.Equal(100 - yeti.attackDamage, father.HealthPoints);
        float hit = father.transform.position.x;
        Host.Step(60);

        Assert.True(father.transform.position.x < hit - 0.8f, "knocked from " + hit + " to " + father.transform.position.x);
    }

    [Fact]
    public void AWolfSeesTheFatherHoldsForItsWindupThenChasesAndPunches()
    {
        StartLevel();
        PlatformerController father = PlatformerController.GetFather();
        Wolf wolf = MakeEnemy<Wolf>(6f, w =>
        {
            w.EyeParticles = new ParticleSystem[0];
            w.EyeTrails = new TrailRenderer[0];
        });

        StepUntil(() => wolf.GetState() == Enemy.eState.DashPrepare, 300);
        Assert.Equal(Enemy.eState.DashPrepare, wolf.GetState());
        float x = wolf.transform.position.x;
        Host.Step(30);
        Assert.Equal(x, wolf.transform.position.x, 3);

        StepUntil(() => father.HealthPoints < 100, 600);
        Assert.Equal(100 - wolf.attackDamage, father.HealthPoints);
        Assert.True(wolf.transform.position.x < x - 2f, "wolf at " + wolf.transform.position.x);
    }

    [Fact]
    public void TheSonsActionInATeleportStartTakesHimToItsLocationAndWithinTheWindowOnToTheNext()
    {
        SpawnPoint[] points = DemoLevel.Flat(-40f, 40f, -10f, 0f);
        points[0].startsControlled = false;
        points[1].startsControlled = true;
        PlatformerController son = points[1].character;
        // The son's prefab holds the teleport skill and its form; the camera, the FOV animator.
        GameObject form = new GameObject("TeleportForm");
        form.SetActive(false);
        son.gameObject.AddComponent<TeleportSkill>().TeleportForm = form;
        DemoLevel.Child(Camera.main.gameObject, "GlowDepthCamera").AddComponent<Camera>();
        Camera.main.gameObject.AddComponent<CameraFovAnimator>();
        TeleportLocation first = Location(new Vector3(10f, 4f, 0f));
        TeleportLocation second = Location(new Vector3(16f, 4f, 0f));
        first.Next = second;
        Portal(new Vector3(4f, 1f, 0f)).Next = first;
        StepUntil(() => MainFlow.Initialized, 60);
        Host.Step(30);
        Assert.True(son.IsControlled());

        // Away from any start Action does nothing.
        Action(30);
        Assert.Equal(0f, son.transform.position.x, 2);
        Assert.False(TeleportStart.Teleporting);

        Host.SetKey(KeyCode.D, true);
        StepUntil(() => son.IsStandingInTeleport, 300);
        Host.SetKey(KeyCode.D, false);
        Host.Step(10);
        // The flight's last frame leaves him a frame's step short of the location.
        Action(70);
        Assert.True(Vector2.Distance(first.transform.position, son.transform.position) < 0.2f, "at " + son.transform.position);
        Action(70);
        Assert.True(Vector2.Distance(second.transform.position, son.transform.position) < 0.2f, "at " + son.transform.position);
        // The window over, the stay ends.
        Host.Step(90);
        Assert.False(TeleportStart.Teleporting);
        Assert.False(son.teleportSkill.IsTeleporting);
    }

    /// <summary>
    /// A trigger at x whose FSM turns the cold on for the father walking in.
    /// </summary>
    private static void ColdZone(float x)
    {
        PlayMakerFSM fsm = DemoLevel.FatherTrigger("Cold", x, "Freeze");
        ActivateFreezeMechanic activate = new ActivateFreezeMechanic();
        activate.Activate = true;
        fsm.AddState("Freeze").AddAction(activate);
        fsm.gameObject.SetActive(true);
    }

    /// <summary>
    /// An enemy built as the demo's zombie is (DemoLevel.ZombieEnemy), facing left at x; it sees
    /// ten units, runs at 3 and punches sooner, from 2.5.
    /// </summary>
    private static T MakeEnemy<T>(float x, System.Action<T> setup) where T : Zombie
    {
        T enemy = DemoLevel.ZombieEnemy<T>(x);
        enemy.sightDistance = 10f;
        enemy.runSpeed = 3f;
        enemy.prepareForAttack = 0.5f;
        enemy.attackDamageRange = 2.5f;
        if (setup != null)
            setup(enemy);
        return enemy;
    }

    /// <summary>
    /// Presses Action for a frame and steps the frames after.
    /// </summary>
    private static void Action(int frames)
    {
        Host.SetKey(KeyCode.Space, true);
        Host.Step(1);
        Host.SetKey(KeyCode.Space, false);
        Host.Step(frames);
    }

    /// <summary>
    /// A teleport start as its prefab holds it: a trigger sphere, the idle portal's particles as its
    /// first child, a sound source and a straight flight curve.
    /// </summary>
    private static TeleportStart Portal(Vector3 place)
    {
        GameObject go = new GameObject("Teleport");
        go.transform.position = place;
        SphereCollider sphere = go.AddComponent<SphereCollider>();
        sphere.isTrigger = true;
        sphere.radius = 1f;
        DemoLevel.Child(go, "TeleportStartPortalFX").AddComponent<ParticleSystem>();
        go.AddComponent<AudioSource>();
        TeleportStart start = go.AddComponent<TeleportStart>();
        start.TeleportSpeedCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        return start;
    }

    /// <summary>
    /// A teleport location: a start whose portal swells as the son flies to it.
    /// </summary>
    private static TeleportLocation Location(Vector3 place)
    {
        TeleportStart start = Portal(place);
        TeleportLocation location = start.gameObject.AddComponent<TeleportLocation>();
        location.ParticleToScale = start.transform.GetChild(0).particleSystem;
        return location;
    }
}
