using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The father and the son in a small level built the way a scene holds it: ground, camera, HUD,
/// the switch manager, MainFlow, and the two characters with their spawn points.
/// </summary>
public class CharacterTests : GameTest
{
    private PlatformerController father;
    private PlatformerController son;

    [Fact]
    public void ControlledFatherWalksRightWhileDIsHeldAndStopsAfter()
    {
        StartLevel(-3f);
        float start = father.transform.position.x;

        Host.SetKey(KeyCode.D, true);
        Host.Step(90);
        float walked = father.transform.position.x;
        Host.SetKey(KeyCode.D, false);
        Host.Step(180);
        float stopped = father.transform.position.x;
        Host.Step(30);

        Assert.True(walked > start + 0.5f, "walked from " + start + " to " + walked);
        Assert.True(stopped >= walked);
        Assert.Equal(stopped, father.transform.position.x, 3);
    }

    [Fact]
    public void FatherJumpsOnActionAndLands()
    {
        // One physics step a frame. Standing still, the controller touches the ground only on the
        // steps that pull it down, so the press comes right after a step without contact.
        Host.FrameTime = Time.fixedDeltaTime;
        StartLevel(-3f, canJump: true);
        // A jump may follow the previous one only after jumpRepeatTime, counted from -1 s.
        Host.Step(300);
        float ground = father.transform.position.y;
        for (int i = 0; i < 10 && father.IsGrounded(); i++)
            Host.Step(1);

        Host.SetKey(KeyCode.Space, true);
        Host.Step(1);
        Host.SetKey(KeyCode.Space, false);
        float highest = ground;
        for (int i = 0; i < 600 && (i < 10 || !father.IsGrounded()); i++)
        {
            Host.Step(1);
            highest = Mathf.Max(highest, father.transform.position.y);
        }

        Assert.True(highest > ground + 0.3f, "highest " + highest + " from " + ground);
        Assert.True(father.IsGrounded());
        Assert.Equal(ground, father.transform.position.y, 1);
    }

    [Fact]
    public void SwitchingHandsControlToTheSonAndRaisesOnCharacterSwitch()
    {
        StartLevel(-3f);
        bool? fatherControlled = null;
        Action<bool> listener = isFather => fatherControlled = isFather;
        SwitchSensitiveManager.OnCharacterSwitch += listener;
        try
        {
            Host.SetKey(KeyCode.Tab, true);
            Host.Step(1);
            Host.SetKey(KeyCode.Tab, false);
            Host.Step(2);
        }
        finally
        {
            SwitchSensitiveManager.OnCharacterSwitch -= listener;
        }

        Assert.Same(son, PlatformerController.GetControlled());
        Assert.True(son.IsControlled());
        Assert.False(father.IsControlled());
        Assert.Equal(false, fatherControlled);
    }

    [Fact]
    public void UncontrolledSonFollowsTheFatherAndStopsWithinTheFollowDistance()
    {
        StartLevel(-10f);
        son.SetFollow(true, father.myTransform);

        Host.Step(1200);
        float x = son.transform.position.x;
        Host.Step(30);

        FollowSkill follow = son.followSkill;
        float gap = father.transform.position.x - son.transform.position.x;
        Assert.True(x > -7f, "son at " + x);
        Assert.True(gap >= 0f && gap <= follow.minDistance + follow.rangeMinDistance, "gap " + gap);
        Assert.Equal(x, son.transform.position.x, 3);
    }

    [Fact]
    public void ClimbingAClimbableWallWithPicksMovesTheFatherUpInSteps()
    {
        StartLevel(-3f);
        GameObject wall = Solid("Ice wall", new Vector3(3f, 5f, 0f), new Vector3(1f, 10f, 10f));
        wall.tag = "Climbable";
        father.climbSkill.GivePicks();
        float ground = father.transform.position.y;

        // Walk into the wall, then hold up to take hold of it and climb.
        Host.SetKey(KeyCode.D, true);
        Host.Step(300);
        Host.SetKey(KeyCode.D, false);
        Host.SetKey(KeyCode.W, true);
        Host.Step(300);
        Host.SetKey(KeyCode.W, false);
        Host.Step(120);

        float step = father.climbSkill.ClimbStepSize;
        float steps = (father.transform.position.y - ground) / step;
        Assert.True(father.climbSkill.IsActive());
        Assert.True(Mathf.Round(steps) >= 2f, "climbed " + steps + " steps");
        Assert.Equal(Mathf.Round(steps), steps, 2);
        Assert.Equal(PlatformerController.State.SideClimbIdle, father.GetState());
    }

    [Fact]
    public void SoundSamplesGetNextOnAnEmptySetGivesNothing()
    {
        SoundSamples samples = new SoundSamples();
        AudioSource source = new GameObject("Source").AddComponent<AudioSource>();

        Assert.Null(samples.GetNext());
        samples.Samples = null;
        Assert.Null(samples.GetNext());
        source.Play(samples);
        Assert.False(source.isPlaying);
    }

    /// <summary>
    /// The father starts controlled at x 0, the son at sonX; both stand on the ground.
    /// </summary>
    private void StartLevel(float sonX, bool canJump = false)
    {
        Solid("Ground", new Vector3(0f, -0.5f, 0f), new Vector3(400f, 1f, 10f));
        new GameObject("LevelAttributes").AddComponent<LevelAttributes>().bounds = new Rect(-200f, -10f, 400f, 60f);
        new GameObject("SwitchSensitiveManager").AddComponent<SwitchSensitiveManager>();
        new GameObject("Scale Down Screen Rect");
        BuildCamera();
        BuildHud();

        // MainFlow starts before the characters, as its early script order puts it: the push
        // skill's Start looks for the father it sets up.
        new GameObject("MainFlow").AddComponent<MainFlow>();
        // The level's configuration: MainFlow has just made it, the characters read it when they
        // start.
        if (canJump)
            SetConfig(ConfigurationManager.ConfigurationName.FatherElement, "Move skill", "Can jump", true);

        father = Character("Father", true, new Vector3(0f, 0f, 0f));
        son = Character("Son", false, new Vector3(sonX, 0f, 0f));

        for (int i = 0; i < 60 && !MainFlow.Initialized; i++)
            Host.Step(1);
        Host.Step(30);
        Assert.True(MainFlow.Initialized);
        Assert.Same(father, PlatformerController.GetControlled());
    }

    private static void BuildCamera()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 2f, -20f);
        camera.AddComponent<Camera>();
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
            Path(hud, path).AddComponent<UISprite>();

        Path(hud, "Camera/Anchor/Panel_Pause/Container/04_Visuals/Label").AddComponent<UILabel>();
        Path(hud, "Camera/Anchor/Panel_Pause/Container/06_HandToggle/Label").AddComponent<UILabel>();

        HUDManager manager = hud.AddComponent<HUDManager>();
        manager.LvlSelectMenu = hud.transform.Find("Camera/Anchor/Panel_LvlSelect").gameObject;
        manager.PauseMenu = hud.transform.Find("Camera/Anchor/Panel_Pause").gameObject;
        manager.switchControlHelp = hud.AddComponent<PlayMakerFSM>();
        manager.actionControlHelp = hud.AddComponent<PlayMakerFSM>();
        manager.punchControlHelp = hud.AddComponent<PlayMakerFSM>();
        manager.teleportControlHelp = hud.AddComponent<PlayMakerFSM>();
        manager.flyControlHelp = hud.AddComponent<PlayMakerFSM>();
        manager.HUDMirrorNode = hud.transform.Find("Camera/Anchor_Bottom_Left");
        manager.PauseButton = hud.transform.Find("Camera/Anchor_Top_Left/Panel_HUD/btn_pause").gameObject;
        manager.PlayButton = hud.transform.Find("Camera/Anchor_Top_Left/Panel_HUD/btn_play").gameObject;
        manager.Switch_Head_Ataa = hud.transform.Find("Camera/Anchor_Bottom_Left/Panel_HUD/Input/btn_switch/Head_Ataa").gameObject;
        manager.Switch_Head_Fenlerix = hud.transform.Find("Camera/Anchor_Bottom_Left/Panel_HUD/Input/btn_switch/Head_Fenlerix").gameObject;
        hud.SetActive(true);
    }

    private static PlatformerController Character(string name, bool isFather, Vector3 position)
    {
        GameObject spawnObject = new GameObject(name + " spawn");
        spawnObject.transform.position = position;
        SpawnPoint spawn = spawnObject.AddComponent<SpawnPoint>();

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

        spawn.character = pc;
        spawn.isFather = isFather;
        spawn.startsControlled = isFather;
        return pc;
    }

    private static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = Vector3.zero;
        return child;
    }

    /// <summary>
    /// The object at a slash-separated path under root, made where missing.
    /// </summary>
    private static GameObject Path(GameObject root, string path)
    {
        Transform parent = root.transform;
        foreach (string name in path.Split('/'))
        {
            Transform next = parent.Find(name);
            parent = next != null ? next : Child(parent.gameObject, name).transform;
        }
        return parent.gameObject;
    }

    private static GameObject Solid(string name, Vector3 center, Vector3 size)
    {
        GameObject go = new GameObject(name);
        go.layer = LayerMask.NameToLayer("Platforms");
        go.transform.position = center;
        go.AddComponent<BoxCollider>().size = size;
        return go;
    }

    private static void SetConfig(ConfigurationManager.ConfigurationName element, string script, string attribute, object value)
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
}
