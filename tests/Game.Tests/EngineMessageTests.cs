using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs that wait on what the engine sends or sets: OnGUI and its buttons, particle collisions,
/// the serialized fields of a new component, the network's reachability, a mesh's vertices (the
/// snow's deform).
/// </summary>
public class EngineMessageTests : GameTest
{
    [Fact]
    public void APixelRevealOrbsEffectRevealsTheRevealablesUnderItWhileTheSonDragsIt()
    {
        PixelRevealOrb orb = RevealLevel();
        PixelRevealable[] hidden = { Revealable<PixelRevealable>(-4f), Revealable<PixelRevealMovable>(-2f) };
        StartAsTheSon();

        Host.SetMouse(Camera.main.WorldToScreenPoint(orb.transform.position));
        Host.SetMouseButton(0, true);
        Host.Step(10);
        Assert.All(hidden, r => Assert.False(r.renderer.enabled));
        // The eleventh hit reveals.
        Host.Step(2);
        Assert.All(hidden, r => Assert.True(r.renderer.enabled));
    }

    [Fact]
    public void CollisionEnabledByParticlesTurnsSolidUnderASprayAndBackToATriggerAfterIt()
    {
        GameObject bridge = DemoLevel.Solid("Bridge", new Vector3(0f, 1f, 0f), new Vector3(4f, 1f, 4f));
        bridge.collider.isTrigger = true;
        bridge.AddComponent<CollisionEnabledByParticles>();
        ParticleSystem spray = Spray(new Vector3(0f, 3f, 0f));

        // The switch comes with hit minExecutions + 2, one a frame.
        Host.Step(101);
        Assert.True(bridge.collider.isTrigger);
        Host.Step(1);
        Assert.False(bridge.collider.isTrigger);

        spray.Stop();
        Host.Step(5 * 60 + 1);
        Assert.True(bridge.collider.isTrigger);
    }

    [Fact]
    public void PlayAllAnimsStepsThroughTheClipsByItsButtons()
    {
        Animation animation = new GameObject("Preview").AddComponent<Animation>();
        foreach (string name in new[] { "Idle", "Walk" })
        {
            AnimationClip clip = new AnimationClip();
            clip.name = name;
            animation.AddClip(clip, name);
        }
        animation.clip = animation["Idle"].clip;
        animation.gameObject.AddComponent<PlayAllAnims>();
        Host.Step(1);
        Assert.True(animation.IsPlaying("Idle"));

        Click(285f, 34f);
        Assert.True(animation.IsPlaying("Walk"));
        Assert.False(animation.IsPlaying("Idle"));
        Click(35f, 34f);
        Assert.True(animation.IsPlaying("Idle"));
        // Back from the first, it wraps round to the last.
        Click(35f, 34f);
        Assert.True(animation.IsPlaying("Walk"));
    }

    [Fact]
    public void ShowTutorialSlideClosesOnAClickOnceItsTimeHasPassed()
    {
        StartLevel();
        PlayMakerFSM fsm = new GameObject("Tutorial").AddComponent<PlayMakerFSM>();
        FsmState slide = fsm.AddState("Slide");
        slide.AddAction(new ShowTutorialSlide());
        slide.AddTransition(Fsm.FinishedEvent, "Done");
        fsm.AddState("Done");

        // A click before its 3 s are up does not close it; one after does.
        Click(500f, 400f);
        Host.Step(3 * 60);
        Assert.Equal("Slide", fsm.ActiveStateName);
        Click(500f, 400f);
        Assert.Equal("Done", fsm.ActiveStateName);
    }

    [Fact]
    public void AZombieWithNoDieSoundDiesOfALongFallAndIsReported()
    {
        StartLevel();
        Achievements.ClearAllAchievements();
        DemoLevel.Solid("Pillar", new Vector3(20f, 4f, 0f), new Vector3(1f, 8f, 10f));
        Zombie zombie = DemoLevel.ZombieEnemy<Zombie>(20f);
        zombie.transform.position = new Vector3(20f, 8f, 0f);
        zombie.DieParticleFX = new GameObject("ZombieDeathFx");

        StepUntil(() => zombie == null, 600);

        Assert.True(zombie == null);
        Assert.True(SteamManager.sharedManager().GetAchievementStatus("EnemyDefeat"));
    }

    [Fact]
    public void ShowRatePopupRecordsEachPopupOnceAndOnlyWithANetwork()
    {
        MainFlow.ShowRatePopup(0);
        Assert.False(PlayerPrefs.HasKey("RatePopupsShown"));

        Host.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
        MainFlow.ShowRatePopup(0);
        string shown = PlayerPrefs.GetString("RatePopupsShown");
        MainFlow.ShowRatePopup(0);
        Assert.Equal("{\"0\":true}", shown);
        Assert.Equal(shown, PlayerPrefs.GetString("RatePopupsShown"));
    }

    /// <summary>
    /// A flat level whose son has the pixel reveal skill, with one reveal orb near his start.
    /// </summary>
    static PixelRevealOrb RevealLevel()
    {
        SpawnPoint[] points = DemoLevel.Flat(-40f, 40f, 0f, -3f);
        Camera.main.gameObject.AddComponent<GlowEffect>();
        GameObject mainOrb = new GameObject("MainOrb");
        mainOrb.SetActive(false);
        mainOrb.AddComponent<MainOrb>();
        points[1].character.gameObject.AddComponent<PixelRevealSkill>().MainOrb = mainOrb;
        return Orb(new Vector3(-3f, 3.5f, 0f));
    }

    static void StartAsTheSon()
    {
        StepUntil(() => MainFlow.Initialized, 60);
        Host.Step(30);
        Host.SetKey(KeyCode.Tab, true);
        Host.Step(1);
        Host.SetKey(KeyCode.Tab, false);
        Host.Step(2);
    }

    /// <summary>
    /// A reveal orb as the level holds it, with its particles, glow and idle emitter, and the
    /// prefab of its reveal effect: a spray with collision on, stopped until a drag plays it.
    /// </summary>
    static PixelRevealOrb Orb(Vector3 place)
    {
        GameObject go = new GameObject("PixelRevealOrb");
        go.SetActive(false);
        go.transform.position = place;
        go.AddComponent<ParticleSystem>();
        PixelRevealOrb orb = go.AddComponent<PixelRevealOrb>();
        orb.ActivationRange = 3f;
        orb.PixelRevealGlow = DemoLevel.Child(go, "Glow");
        orb.InactiveParticleEmitter = DemoLevel.Child(go, "InactiveEmitter");
        orb.PixelRevealEffectPrefab = Spray(new Vector3(0f, -50f, 0f)).gameObject;
        orb.PixelRevealEffectPrefab.particleSystem.Stop();
        go.SetActive(true);
        return orb;
    }

    static T Revealable<T>(float x) where T : PixelRevealable
    {
        GameObject go = DemoLevel.Solid(typeof(T).Name, new Vector3(x, 2f, 0f), Vector3.one);
        go.AddComponent<MeshRenderer>();
        return go.AddComponent<T>();
    }

    /// <summary>A spray pointing down from place, its particles reaching 2 units; collision on.</summary>
    static ParticleSystem Spray(Vector3 place)
    {
        GameObject go = new GameObject("Spray");
        go.transform.position = place;
        go.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        ParticleSystem spray = go.AddComponent<ParticleSystem>();
        spray.startSpeed = 2f;
        spray.startLifetime = 1f;
        spray.collisionEnabled = true;
        return spray;
    }

    /// <summary>A click at a GUI point (origin top left): the mouse goes down one frame, up the next.</summary>
    static void Click(float x, float y)
    {
        Host.SetMouse(new Vector3(x, Screen.height - y, 0f));
        Host.SetMouseButton(0, true);
        Host.Step(1);
        Host.SetMouseButton(0, false);
        Host.Step(1);
    }

    [Fact]
    public void DeformMeshDentsTheSnowUnderTheObjectThatHitItOnBothFacesLessWithDistance()
    {
        // A strip's top edge: a vertex at each x from -3 to 3 on the front (z 1) and back (z -1).
        Vector3[] snow = new Vector3[14];
        for (int i = 0; i < snow.Length; i++)
            snow[i] = new Vector3(i / 2 - 3, 1f, i % 2 == 0 ? 1f : -1f);
        GameObject strip = new GameObject("Snow");
        strip.transform.position = new Vector3(10f, 0f, 0f);
        strip.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = snow };
        strip.AddComponent<DeformMesh>();
        GameObject rock = new GameObject("Rock");
        rock.transform.position = new Vector3(10f, 1.1f, 0f);
        Host.Step(1);

        // The scene hands it the object that hit it, then enables it.
        strip.SendMessage("SetTriggerObject", rock.transform);
        strip.GetComponent<DeformMesh>().enabled = true;
        Host.Step(1);

        Vector3[] dented = strip.GetComponent<MeshFilter>().mesh.vertices;
        for (int i = 0; i < snow.Length; i++)
        {
            float d = Mathf.Abs(snow[i].x);
            Assert.Equal(d == 0f ? 0.5f : d == 1f ? 0.25f : 0f, snow[i].y - dented[i].y, 4);
        }
    }

    [Fact]
    public void TouchInputComesBackWhenTheSonLetsGoOfAMovableHeRevealed()
    {
        PixelRevealOrb orb = RevealLevel();
        PixelRevealMovable movable = Revealable<PixelRevealMovable>(-2f);
        // The plane the movable's drag casts the pointer onto.
        GameObject screen = DemoLevel.Solid("ScreenToWorld", new Vector3(0f, 0f, 5f), new Vector3(200f, 200f, 0.1f));
        screen.layer = LayerMask.NameToLayer("ScreenToWorld");
        StartAsTheSon();
        MainFlow.GetInstance().SwitchInput(UniversalInputManager.InputType.Touch);
        Host.Step(2);

        Host.SetMouse(Camera.main.WorldToScreenPoint(orb.transform.position));
        Host.SetMouseButton(0, true);
        Host.Step(12);
        Assert.True(movable.renderer.enabled);
        Host.SetMouseButton(0, false);
        Host.Step(2);

        // The son drags the revealed movable and lets go.
        Host.SetMouse(Camera.main.WorldToScreenPoint(movable.transform.position));
        Host.SetMouseButton(0, true);
        Host.Step(5);
        Host.SetMouseButton(0, false);
        Host.Step(2);

        // A drag to the right on the joystick walks right again.
        Host.SetMouse(new Vector3(100f, 100f, 0f));
        Host.SetMouseButton(0, true);
        Host.Step(1);
        Host.SetMouse(new Vector3(160f, 100f, 0f));
        Host.Step(2);
        Assert.True(InputManager.GetInstance().GetAxis("Horizontal") > 0.5f, "axis " + InputManager.GetInstance().GetAxis("Horizontal"));
    }
}
