using UnityEngine;
using Xunit;

/// <summary>
/// Keyboard and pointer input as MainFlow feeds it to the gesture managers, in a level with the
/// father controlled.
/// </summary>
public class InputTests : GameTest
{
    [Fact]
    public void HeldDAndAGiveThePositiveAndNegativeHorizontalAxis()
    {
        StartLevel();
        InputManager input = InputManager.GetInstance();

        Host.SetKey(KeyCode.D, true);
        Host.Step(1);
        Assert.Equal(1f, input.GetAxisRaw("Horizontal"));

        Host.SetKey(KeyCode.D, false);
        Host.SetKey(KeyCode.A, true);
        Host.Step(1);
        Assert.Equal(-1f, input.GetAxisRaw("Horizontal"));
    }

    [Fact]
    public void AnActionPressIsTheJumpButtonForOneFrame()
    {
        StartLevel();
        MainFlow.GetInstance().SwitchInput(UniversalInputManager.InputType.Touch);
        InputManager input = InputManager.GetInstance();

        Host.SetKey(KeyCode.Space, true);
        Host.Step(1);
        Assert.True(input.GetButtonDown(InputManager.Button.JUMP));
        Host.Step(1);
        Assert.False(input.GetButtonDown(InputManager.Button.JUMP));
    }

    [Fact]
    public void APressAndReleaseReachesTheGestureManagerThroughTheSharedPress()
    {
        StartLevel();
        HUDManager.Singleton.JoystickPressArea = new Rect(0f, 0f, 0.5f, 0.5f);
        MainFlow.GetInstance().SwitchInput(UniversalInputManager.InputType.Touch);
        InputManager input = InputManager.GetInstance();
        Press press = UniversalInputManager.GetPress(0);

        Host.SetMouse(new Vector3(100f, 100f, 0f));
        Host.SetMouseButton(0, true);
        Host.Step(1);
        Assert.Equal(TouchPhase.Began, press.Phase);
        Assert.Equal(new Vector2(100f, 100f), press.Position);

        // A drag to the right on the joystick walks right.
        Host.SetMouse(new Vector3(160f, 100f, 0f));
        Host.Step(2);
        Assert.True(input.GetAxis("Horizontal") > 0.5f, "axis " + input.GetAxis("Horizontal"));

        Host.SetMouseButton(0, false);
        Host.Step(1);
        Assert.Equal(TouchPhase.Ended, press.Phase);
        Host.Step(1);
        Assert.Null(press.Phase);
    }

    #region Level

    /// <summary>
    /// Ground, camera, HUD, MainFlow, then the father (controlled) and the son, as a scene holds
    /// them; steps until MainFlow has started the level.
    /// </summary>
    private static void StartLevel()
    {
        GameObject ground = new GameObject("Ground");
        ground.layer = LayerMask.NameToLayer("Platforms");
        ground.transform.position = new Vector3(0f, -0.5f, 0f);
        ground.AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 10f);
        new GameObject("LevelAttributes").AddComponent<LevelAttributes>().bounds = new Rect(-50f, -10f, 100f, 40f);
        new GameObject("SwitchSensitiveManager").AddComponent<SwitchSensitiveManager>();
        new GameObject("Scale Down Screen Rect");
        BuildCamera();
        BuildHud();
        new GameObject("MainFlow").AddComponent<MainFlow>();
        Character("Father", true, new Vector3(0f, 0f, 0f));
        Character("Son", false, new Vector3(-3f, 0f, 0f));

        for (int i = 0; i < 60 && !MainFlow.Initialized; i++)
            Host.Step(1);
        // The keyboard moves the father once the punch skill's cooldown from its Awake is over.
        Host.Step(90);
        Assert.True(PlatformerController.GetControlled().IsFather());
    }

    private static void BuildCamera()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 2f, -20f);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraFade>();
        Child(camera.transform, "3D Main Camera").AddComponent<Camera>();
        Child(camera.transform, "AudioListenerHolder");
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
            Path(hud.transform, path).AddComponent<UISprite>();
        Path(hud.transform, "Camera/Anchor/Panel_Pause/Container/04_Visuals/Label").AddComponent<UILabel>();
        Path(hud.transform, "Camera/Anchor/Panel_Pause/Container/06_HandToggle/Label").AddComponent<UILabel>();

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

    private static void Character(string name, bool isFather, Vector3 position)
    {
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
        Child(go.transform, "Hands").AddComponent<BoxCollider>().isTrigger = true;

        PlatformerController pc = go.AddComponent<PlatformerController>();
        pc.mIndicator = Child(go.transform, "Indicator").transform;
        pc.mIndicator.gameObject.AddComponent<MeshRenderer>();
        pc.mIndicator.gameObject.AddComponent<SphereIndicator>();
        pc.Staff = Child(go.transform, "Staff").transform;
        pc.PivotNode = Child(go.transform, "Pivot").transform;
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

        GameObject spawnObject = new GameObject(name + " spawn");
        spawnObject.transform.position = position;
        SpawnPoint spawn = spawnObject.AddComponent<SpawnPoint>();
        spawn.character = pc;
        spawn.isFather = isFather;
        spawn.startsControlled = isFather;
    }

    private static GameObject Child(Transform parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent;
        child.transform.localPosition = Vector3.zero;
        return child;
    }

    /// <summary>
    /// The object at a slash-separated path under root, made where missing.
    /// </summary>
    private static GameObject Path(Transform root, string path)
    {
        Transform parent = root;
        foreach (string name in path.Split('/'))
        {
            Transform next = parent.Find(name);
            parent = next != null ? next : Child(parent, name).transform;
        }
        return parent.gameObject;
    }

    #endregion
}
