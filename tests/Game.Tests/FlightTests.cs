using UnityEngine;
using Xunit;

/// <summary>
/// A flight level: the demo's flat level with the son as the flight levels hold him (Fenlerix, who
/// flies), the goal manager and the goal orbs he collects.
/// </summary>
public class FlightTests : GameTest
{
    [Fact]
    public void SonSinksWithoutActionRisesWhileItIsHeldAndTheLastGoalCompletesTheLevel()
    {
        // He comes in high up, between a goal below him and one above.
        GoalManager goals = StartFlightLevel(9f, new Vector3(0f, 6f, -0.5f), new Vector3(0f, 14f, -0.5f));
        PlatformerController son = PlatformerController.GetSon();
        int completions = 0;
        goals.OnLevelCompleted += () => completions++;

        // After his spawn sequence he takes off by himself; without Action he sinks onto the first.
        StepUntil(() => son.flightSkill.isFlying, 300);
        float start = son.transform.position.y;
        StepUntil(() => goals.remainingGoals < 2, 120);
        float low = son.transform.position.y;
        Assert.Equal(1, goals.remainingGoals);
        Assert.Equal(0, completions);
        Assert.True(low < start - 1f, "sank from " + start + " to " + low);
        Assert.Equal(BaseState.StateName.FlightDown, son.animationManager.CurrentStateName);

        Host.SetKey(KeyCode.Space, true);
        StepUntil(() => completions > 0, 300);
        Assert.Equal(1, completions);
        Assert.True(goals.isCompleted);
        Assert.True(son.transform.position.y > start + 1f, "rose from " + low + " to " + son.transform.position.y);

        // The flight stops and he strikes the completion pose in the air.
        Host.Step(60);
        float end = son.transform.position.y;
        Host.Step(60);
        Assert.Equal(BaseState.StateName.FlightPose, son.animationManager.CurrentStateName);
        Assert.Equal(end, son.transform.position.y, 3);
        Assert.Equal(1, completions);
    }

    /// <summary>
    /// The flat level with the flying son at 0, sonY up (controlled), the father at -10, the goal
    /// manager, and a goal orb at each of the places; stepped until MainFlow has started it.
    /// </summary>
    static GoalManager StartFlightLevel(float sonY, params Vector3[] goalPlaces)
    {
        SpawnPoint[] points = DemoLevel.Flat(-40f, 40f, -10f, 0f);
        points[0].character.isFollowing = false;
        points[0].startsControlled = false;
        UnityEngine.Object.DestroyImmediate(points[1].character.gameObject);
        points[1].character = FlyingSon();
        points[1].startsControlled = true;
        points[1].transform.position = new Vector3(0f, sonY, 0f);

        GoalManager manager = new GameObject("GoalManager").AddComponent<GoalManager>();
        foreach (Vector3 place in goalPlaces)
            Goal(place);

        StepUntil(() => MainFlow.Initialized, 60);
        return manager;
    }

    /// <summary>
    /// The son of the flight levels, as the demo builds its characters but with Fenlerix's
    /// controller, the move skill that rests while he flies, the teleport skill his spawn sequence
    /// uses and the flight skill; his body collider is the one the goal orbs look for.
    /// </summary>
    static PlatformerController FlyingSon()
    {
        GameObject go = DemoLevel.Body("Son");
        BoxCollider sonCollider = DemoLevel.Child(go, "SonCollider").AddComponent<BoxCollider>();
        sonCollider.gameObject.layer = LayerMask.NameToLayer("PlayerSubObjects");
        sonCollider.isTrigger = true;
        sonCollider.center = new Vector3(0f, 1f, 0f);
        sonCollider.size = new Vector3(0.6f, 1.8f, 0.6f);
        GameObject indicator = DemoLevel.Child(go, "Indicator");
        indicator.AddComponent<MeshRenderer>();
        indicator.AddComponent<SphereIndicator>();

        PlatformerControllerFenlerix pc = go.AddComponent<PlatformerControllerFenlerix>();
        pc.mIndicator = indicator.transform;
        pc.PivotNode = DemoLevel.Child(go, "Pivot").transform;
        pc.teleportExitPrefab = Prefab("TeleportExit");
        // Seconds he floats in teleport form before he takes off.
        pc.spawnDelay = 1f;
        go.AddComponent<PlatformerPlayerAnimation>().punchTransforms = new Transform[0];
        go.AddComponent<EvlalixMoveSkill>();
        go.AddComponent<JumpSkill>();
        go.AddComponent<FollowSkill>();
        go.AddComponent<TeleportSkill>().TeleportForm = Prefab("TeleportForm");
        FlightSkill flight = go.AddComponent<FlightSkill>();
        flight.sound_land = go.AddComponent<AudioSource>();
        return pc;
    }

    /// <summary>
    /// A goal orb as the prefab holds it: under a parent it shrinks on being collected, with its
    /// particles, sounds, collect effect and the infection it clears.
    /// </summary>
    static GoalOrb Goal(Vector3 place)
    {
        GameObject parent = new GameObject("Goal");
        parent.transform.position = place;
        GameObject go = DemoLevel.Child(parent, "GoalOrb");
        go.SetActive(false);
        go.AddComponent<ParticleSystem>();
        go.AddComponent<AudioSource>();
        GoalOrb orb = go.AddComponent<GoalOrb>();
        orb.MouseInterceptRange = 1f;
        // It bobs gently about its place.
        orb.IdleMovementSpeed = 0.25f;
        orb.PixelRevealGlow = DemoLevel.Child(go, "Glow");
        GameObject reveal = Prefab("PixelRevealEffect");
        reveal.AddComponent<ParticleSystem>();
        orb.PixelRevealEffectPrefab = reveal;
        GameObject collect = DemoLevel.Child(go, "CollectFx");
        collect.AddComponent<ParticleSystem>();
        orb.fxCollect = collect.AddComponent<EvlalixParticleSystem>();
        orb.fxInfected = DemoLevel.Child(go, "Infected");
        orb.collectedSound = DemoLevel.Child(go, "CollectedSound").AddComponent<AudioSource>();
        orb.ambientSound = DemoLevel.Child(go, "AmbientSound").AddComponent<AudioSource>();
        go.SetActive(true);
        return orb;
    }

    static GameObject Prefab(string name)
    {
        GameObject prefab = new GameObject(name);
        prefab.SetActive(false);
        return prefab;
    }

    [Fact]
    public void TheLastGoalWithoutACollectSoundStillCompletesTheLevel()
    {
        GoalManager goals = StartFlightLevel(9f, new Vector3(0f, 6f, -0.5f));
        foreach (GoalOrb orb in Object.FindObjectsOfType(typeof(GoalOrb)))
            orb.collectedSound = null;
        int completions = 0;
        goals.OnLevelCompleted += () => completions++;
        PlatformerController son = PlatformerController.GetSon();
        StepUntil(() => son.flightSkill.isFlying, 300);
        StepUntil(() => completions > 0, 300);

        Assert.Equal(1, completions);
        Assert.True(goals.isCompleted);
    }
}
