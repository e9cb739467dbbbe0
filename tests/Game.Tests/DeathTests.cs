using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Deaths through the game's own code: what kills a character, the report of why, and the death
/// sequence that brings the character back at its spawn point or last checkpoint.
/// </summary>
public class DeathTests : GameTest
{
    private StringWriter console;
    private TextWriter previousOut;

    public DeathTests()
    {
        previousOut = Console.Out;
        console = new StringWriter();
        Console.SetOut(console);
    }

    public override void Dispose()
    {
        Console.SetOut(previousOut);
        base.Dispose();
    }

    [Fact]
    public void ARockWithKillOnContactKillsTheFatherWhoRespawnsAtHisSpawnPoint()
    {
        DeathLevel level = DeathLevel.Start();
        PlatformerController father = level.father;
        Vector3 spawn = father.transform.position;
        level.WalkFather(KeyCode.D, 3f);

        GameObject rock = DeathLevel.Solid("Rock", father.transform.position + new Vector3(0f, 4f, 0f), Vector3.one);
        rock.AddComponent<Rigidbody>();
        rock.AddComponent<KillOnContact>();
        DeathLevel.StepUntil(() => father.IsDead(), 300);

        Assert.True(father.IsDead());
        Assert.Contains("\"Reason\":\"DeathTriggers\"", console.ToString());
        Assert.Equal(1, DieSkill.TotalDeaths);

        DeathLevel.StepUntil(() => !father.IsDead(), 1200);
        Host.Step(30);

        Assert.False(father.IsDead());
        Assert.Equal(spawn.x, father.transform.position.x, 1);
        Assert.Equal(spawn.y, father.transform.position.y, 1);
        Assert.False(DeathManager.GetInstance().DyingProcessStarted);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(DeathMode)));
    }

    [Fact]
    public void AFallThatTakesAllLivesKillsTheFatherWhoRespawnsAtHisLastCheckpoint()
    {
        DeathLevel level = DeathLevel.Start();
        PlatformerController father = level.father;
        GameObject checkpoint = level.Checkpoint(father, new Vector3(2f, 1f, 0f));
        level.WalkFather(KeyCode.D, 3f);

        // Lifted above the killer height (30), he falls back to the ground, at the configured
        // fall speed of one unit a second. Meanwhile the son is left too far behind for his
        // distance death, which is switched off here.
        level.son.mvDieOnDistance.SetStatus(false);
        father.transform.position += new Vector3(0f, 31f, 0f);
        DeathLevel.StepUntil(() => father.IsDead(), 2400);

        Assert.True(father.IsDead());
        Assert.Contains("\"Reason\":\"Falling\"", console.ToString());

        DeathLevel.StepUntil(() => !father.IsDead(), 1200);
        Host.Step(30);

        Assert.Equal(checkpoint.transform.position.x, father.transform.position.x, 1);
        Assert.Equal(father.health.maxLifes, father.health.GetLifes());
    }

    [Fact]
    public void WhenBothDieTogetherOneDeathBringsBothBack()
    {
        DeathLevel level = DeathLevel.Start();
        Vector3 fatherSpawn = level.father.transform.position;
        Vector3 sonSpawn = level.son.transform.position;
        level.WalkFather(KeyCode.D, 3f);

        level.son.OnDeath(DeathReason.Enemy);
        Host.Step(10);
        level.father.OnDeath(DeathReason.Enemy);
        DeathLevel.StepUntil(() => !level.father.IsDead() && !level.son.IsDead(), 1200);
        Host.Step(30);

        Assert.False(level.father.IsDead());
        Assert.False(level.son.IsDead());
        Assert.Equal(fatherSpawn.x, level.father.transform.position.x, 1);
        Assert.Equal(sonSpawn.x, level.son.transform.position.x, 1);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(DeathMode)));
    }
}

/// <summary>
/// A small level built the way a scene holds it: ground, camera, HUD, MainFlow, and the father and
/// the son at their spawn points, each with a die skill and a ragdoll to leave behind.
/// </summary>
internal class DeathLevel
{
    public PlatformerController father;
    public PlatformerController son;

    /// <summary>
    /// The father starts controlled at x 0, the son at sonX.
    /// </summary>
    public static DeathLevel Start(float sonX = -3f)
    {
        DeathLevel level = new DeathLevel();
        Solid("Ground", new Vector3(0f, -0.5f, 0f), new Vector3(400f, 1f, 10f));
        new GameObject("LevelAttributes").AddComponent<LevelAttributes>().bounds = new Rect(-200f, -10f, 400f, 80f);
        new GameObject("SwitchSensitiveManager").AddComponent<SwitchSensitiveManager>();
        new GameObject("Scale Down Screen Rect");
        BuildCamera();
        BuildHud();
        new GameObject("MainFlow").AddComponent<MainFlow>();

        level.father = Character("Father", true, new Vector3(0f, 0f, 0f));
        level.son = Character("Son", false, new Vector3(sonX, 0f, 0f));

        StepUntil(() => MainFlow.Initialized, 60);
        Host.Step(30);
        Assert.True(MainFlow.Initialized);
        return level;
    }

    /// <summary>
    /// Holds the key until the father has walked the distance.
    /// </summary>
    public void WalkFather(KeyCode key, float distance)
    {
        float start = father.transform.position.x;
        Host.SetKey(key, true);
        StepUntil(() => Mathf.Abs(father.transform.position.x - start) >= distance, 600);
        Host.SetKey(key, false);
        Host.Step(60);
    }

    /// <summary>
    /// A checkpoint trigger under the character's spawn point.
    /// </summary>
    public GameObject Checkpoint(PlatformerController character, Vector3 position)
    {
        GameObject checkpoint = new GameObject("Checkpoint1");
        checkpoint.transform.parent = character.spawnPoint.transform;
        checkpoint.transform.position = position;
        BoxCollider box = checkpoint.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(1f, 2f, 10f);
        checkpoint.AddComponent<Checkpoint>();
        return checkpoint;
    }

    /// <summary>
    /// An object under an inactive holder, so it stays out of play like a prefab, while
    /// Instantiate makes active copies of it.
    /// </summary>
    public static GameObject Prefab(string name)
    {
        GameObject holder = new GameObject(name + " prefab");
        holder.SetActive(false);
        return Child(holder, name);
    }

    public static void SetConfig(ConfigurationManager.ConfigurationName element, string script, string attribute, object value)
    {
        foreach (Renronex.ConfigElement.ScriptElement s in ConfigurationManager.GetInstance().GetConfiguration(element).scripts)
        {
            if (s.name != script)
                continue;
            foreach (ConfigAttribute a in s.attributes)
            {
                if (a.name == attribute)
                    a.attrValue = value;
            }
        }
    }

    public static void StepUntil(Func<bool> done, int maxFrames)
    {
        for (int i = 0; i < maxFrames && !done(); i++)
        {
            Host.Step(1);
        }
    }

    public static GameObject Solid(string name, Vector3 center, Vector3 size)
    {
        GameObject go = new GameObject(name);
        go.layer = LayerMask.NameToLayer("Platforms");
        go.transform.position = center;
        go.AddComponent<BoxCollider>().size = size;
        return go;
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = Vector3.zero;
        return child;
    }

    private static void BuildCamera()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 2f, -20f);
        // The level camera stands far back with a narrow view.
        camera.AddComponent<Camera>().fieldOfView = 2f;
        camera.AddComponent<CameraFade>();
        Child(camera, "3D Main Camera").AddComponent<Camera>();
        Child(camera, "AudioListenerHolder");
        camera.AddComponent<CameraController>();
    }

    /// <summary>
    /// The HUD prefab's hierarchy, as HUDManager.Sprites.Init finds it.
    /// </summary>
    private static void BuildHud()
    {
        GameObject hud = new GameObject("HUD");
        hud.SetActive(false);
        string[] widgets =
        {
            "Camera/Anchor/Panel_HUD/Arrows/Sprite (tapIndicator_big)",
            "Camera/Anchor/Panel_HUD/Arrows/Sprite (tapIndicator_small)",
            "Camera/Anchor/Panel_HUD/Compass",
            "Camera/Anchor_Top_Left/Panel_HUD/btn_pause/Sprite (pause)",
            "Camera/Anchor_Top_Left/Panel_HUD/btn_play/Sprite (playButton)",
            "Camera/Anchor_Bottom_Right/Panel_HUD",
            "Camera/Anchor_Bottom_Left/Panel_HUD/Input/btn_jump/Sprite_punch_outline",
            "Camera/Anchor_Bottom_Left/Panel_HUD/Input/btn_jump/Sprite_jump",
            "Camera/Anchor_Bottom_Left/Panel_HUD/Input/btn_jump/Indicator_fly",
            "Camera/Anchor_Bottom_Left/Panel_HUD/Input/btn_jump/Indicator_Jump",
            "Camera/Anchor_Bottom_Left/Panel_HUD/Input/btn_jump/Indicator_Punch",
            "Camera/Anchor_Bottom_Left/Panel_HUD/Input/btn_jump/Indicator_MaxExec",
            "Camera/Anchor_Bottom_Left/Panel_HUD/Input/btn_jump/Indicator_Teleport",
            "Camera/Anchor_Bottom_Left/Panel_HUD/Input/btn_punch/Sprite_punch",
            "Camera/Anchor_Bottom_Left/Panel_HUD/Input/btn_switch/Head_Ataa",
            "Camera/Anchor_Bottom_Left/Panel_HUD/Input/btn_switch/Head_Fenlerix",
            "Camera/Anchor_Bottom_Left/Panel_HUD/Input/btn_switch/Sprite_switch",
            "Camera/Anchor_Bottom_Left/Panel_HUD/Input/Thumbstick/Sprite_Joystick_Inner",
            "Camera/Anchor_Bottom_Left/Panel_HUD/Input/Thumbstick/Sprite_Joystick_Outer",
            "Camera/Anchor/Panel_Pause/Sprite (resume)",
            "Camera/Anchor/Panel_LvlSelect/Sprite (level)",
        };
        foreach (string path in widgets)
        {
            Transform parent = hud.transform;
            foreach (string name in path.Split('/'))
            {
                Transform next = parent.Find(name);
                parent = next != null ? next : Child(parent.gameObject, name).transform;
            }
            parent.gameObject.AddComponent<UISprite>();
        }

        HUDManager manager = hud.AddComponent<HUDManager>();
        manager.LvlSelectMenu = hud.transform.Find("Camera/Anchor/Panel_LvlSelect").gameObject;
        manager.PauseMenu = hud.transform.Find("Camera/Anchor/Panel_Pause").gameObject;
        manager.HUDMirrorNode = hud.transform.Find("Camera/Anchor_Bottom_Left");
        manager.Switch_Head_Ataa = hud.transform.Find("Camera/Anchor_Bottom_Left/Panel_HUD/Input/btn_switch/Head_Ataa").gameObject;
        manager.Switch_Head_Fenlerix = hud.transform.Find("Camera/Anchor_Bottom_Left/Panel_HUD/Input/btn_switch/Head_Fenlerix").gameObject;
        manager.switchControlHelp = hud.AddComponent<PlayMakerFSM>();
        manager.actionControlHelp = hud.AddComponent<PlayMakerFSM>();
        manager.punchControlHelp = hud.AddComponent<PlayMakerFSM>();
        manager.teleportControlHelp = hud.AddComponent<PlayMakerFSM>();
        manager.flyControlHelp = hud.AddComponent<PlayMakerFSM>();
        hud.SetActive(true);
    }

    private static PlatformerController Character(string name, bool isFather, Vector3 position)
    {
        GameObject spawnObject = new GameObject(name + " spawn");
        spawnObject.transform.position = position;
        SpawnPoint spawn = spawnObject.AddComponent<SpawnPoint>();
        spawn.themePackage = new ThemePackage();

        GameObject go = new GameObject(name);
        go.tag = "Player";
        go.layer = LayerMask.NameToLayer("Players");
        go.transform.position = position;
        CharacterController controller = go.AddComponent<CharacterController>();
        controller.height = 2f;
        controller.radius = 0.4f;
        controller.center = new Vector3(0f, 1f, 0f);
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.isKinematic = true;
        body.useGravity = false;
        go.AddComponent<AudioSource>();
        go.AddComponent<Animation>();

        Child(go, "Hands").AddComponent<BoxCollider>().isTrigger = true;
        GameObject indicator = Child(go, "Indicator");
        indicator.AddComponent<MeshRenderer>();
        indicator.AddComponent<SphereIndicator>();

        PlatformerController pc = go.AddComponent<PlatformerController>();
        pc.mIndicator = indicator.transform;
        pc.Staff = Child(go, "Staff").transform;
        pc.PivotNode = Child(go, "Pivot").transform;
        go.AddComponent<PlatformerPlayerAnimation>().punchTransforms = new Transform[0];
        go.AddComponent<MoveSkill>();
        go.AddComponent<JumpSkill>();
        go.AddComponent<FollowSkill>();
        go.AddComponent<HoistSkill>();
        go.AddComponent<CharacterPushSkill>();
        if (isFather)
        {
            go.AddComponent<PunchSkill>();
            go.AddComponent<ClimbSkill>();
        }

        // The body left behind: a prefab-like object kept out of the scene.
        GameObject ragdoll = new GameObject(name + " ragdoll");
        ragdoll.SetActive(false);
        Child(ragdoll, "Hands");
        go.AddComponent<DieSkill>().deadReplacement = ragdoll.transform;

        spawn.character = pc;
        spawn.isFather = isFather;
        spawn.startsControlled = isFather;
        return pc;
    }
}
