using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The level flow: MainFlow's start with the spawn points, checkpoints and reloads, the checkpoint
/// register, the change to the next level, and the save slots.
/// </summary>
public class LevelFlowTests : GameTest
{
    static readonly Vector3 FatherStart = new Vector3(-4f, 0f, 0f);
    static readonly Vector3 SonStart = new Vector3(-6f, 0f, 0f);
    static readonly Vector3 FatherCheckpoint = new Vector3(12f, 0f, 0f);

    [Fact]
    public void MainFlowSpawnsFatherAndSonAtTheirPointsAndEndsInitialized()
    {
        StartLevel("Level1");
        Host.Step(30);

        PlatformerController father = PlatformerController.GetFather();
        PlatformerController son = PlatformerController.GetSon();
        Assert.True(MainFlow.Initialized);
        Assert.Same(father, PlatformerController.GetControlled());
        Assert.Equal("Father", father.name);
        Assert.Equal("Son", son.name);
        Assert.Equal(FatherStart.x, father.transform.position.x, 3);
        Assert.Equal(SonStart.x, son.transform.position.x, 3);
        Assert.Same(GameObject.Find("FatherSpawn").GetComponent<SpawnPoint>().ThemePackage, father.CurrentTheme);
    }

    [Fact]
    public void AReloadStartsAtTheCheckpointReachedAndARestartAtTheStart()
    {
        StartLevel("Level1");

        // The father reaches his checkpoint.
        PlatformerController.GetFather().transform.position = FatherCheckpoint;
        Host.Step(2);
        LoadAndStart(() => LevelManager.GetInstance().ReloadLevel());

        Assert.Equal(FatherCheckpoint.x, PlatformerController.GetFather().transform.position.x, 3);
        Assert.Equal(SonStart.x, PlatformerController.GetSon().transform.position.x, 3);

        // The pause menu's restart button.
        LoadAndStart(() => HUDManager.Singleton.gameObject.SendMessage("Pause_Restart"));

        Assert.Equal(FatherStart.x, PlatformerController.GetFather().transform.position.x, 3);
    }

    [Fact]
    public void ACheckpointReachedCommitsTheEntitiesThatARollBackRestores()
    {
        StartLevel("Level1");
        GameObject block = new GameObject("Block");
        block.AddComponent<Entity>();
        Host.Step(2);

        block.transform.position = new Vector3(5f, 2f, 0f);
        PlatformerController.GetFather().transform.position = FatherCheckpoint;
        Host.Step(2);
        block.transform.position = new Vector3(9f, 2f, 0f);
        LevelManager.GetInstance().RollBack();

        Assert.Equal(new Vector3(5f, 2f, 0f), block.transform.position);
    }

    [Fact]
    public void NextLevelLoadsTheNextRegisteredLevel()
    {
        RegisterLevels();
        Host.RegisterLevel("Level", () => new GameObject("Level").AddComponent<LevelManager>());
        Host.RegisterLevel("NextOne", () => new GameObject("NextOne"));
        Application.LoadLevel("Level");
        Host.Step(1);

        LevelManager.GetInstance().NextLevel();
        StepUntil(() => GameObject.Find("NextOne") != null);

        Assert.Equal("NextOne", Application.loadedLevelName);
    }

    [Fact]
    public void ASavedSlotRestoresPrefsAndProgression()
    {
        OneGamePrefab.Set("TestScore", 5, false);
        GameProgression.TrinityReached.Set(true);
        GameProgression.RegisterLevel("Level1");
        SaveSlotManager.sharedManager().SaveDataToCloud();

        OneGamePrefab.Set("TestScore", 9, false);
        GameProgression.TrinityReached.Set(false);
        GameProgression.LevelsCompleted.Set(new List<object>());
        RestartSaveSlotManager();
        SaveSlotManager.sharedManager().SetCurrentSlotIndex(0);

        Assert.Equal(5, OneGamePrefab.Get("TestScore", 0));
        Assert.True(GameProgression.TrinityReached);
        Assert.True(GameProgression.PlayedLevel("Level1"));
    }

    [Fact]
    public void ACollectedRuneCountsAndSurvivesASaveAndLoad()
    {
        CollectibleItemManager items = new GameObject("Items").AddComponent<CollectibleItemManager>();

        items.CollectItem(CollectibleItems.Rune3);
        Assert.True(items.isItemCollected(CollectibleItems.Rune3));
        Assert.False(items.isItemCollected(CollectibleItems.Rune4));

        // The prefs are lost, as by "delete stats"; the save slot still holds the rune.
        OneGamePrefab.Clear();
        Assert.False(items.isItemCollected(CollectibleItems.Rune3));
        RestartSaveSlotManager();
        SaveSlotManager.sharedManager().SetCurrentSlotIndex(0);

        Assert.True(items.isItemCollected(CollectibleItems.Rune3));
    }

    /// <summary>
    /// Drops the save manager, so the next one reads the slots from the file.
    /// </summary>
    static void RestartSaveSlotManager()
    {
        Object.DestroyImmediate(SaveSlotManager.sharedManager().gameObject);
    }

    static void StartLevel(string name)
    {
        RegisterLevels();
        LoadAndStart(() => Application.LoadLevel(name));
    }

    /// <summary>
    /// Runs the load, then steps until the new level's MainFlow has finished its start.
    /// </summary>
    static void LoadAndStart(System.Action load)
    {
        object previous = MainFlow.GetInstance();
        load();
        StepUntil(() => (object)MainFlow.GetInstance() != previous && MainFlow.Initialized);
    }

    static void StepUntil(System.Func<bool> done)
    {
        for (int i = 0; i < 600 && !done(); i++)
            Host.Step(1);
        Assert.True(done());
    }

    static void RegisterLevels()
    {
        Host.RegisterLevel("TransitionScene", () => new GameObject("Transition").AddComponent<TransitionScene>());
        Host.RegisterLevel("Level1", BuildLevel);
    }

    #region Level

    /// <summary>
    /// A level as its scene holds it: ground, the camera, the HUD, the father and the son with their
    /// spawn points (the father's with a checkpoint), and MainFlow.
    /// </summary>
    static void BuildLevel()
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
        // MainFlow starts before the characters, as its early script order puts it.
        new GameObject("MainFlow").AddComponent<MainFlow>();

        PlatformerController father = BuildCharacter("Father", true);
        PlatformerController son = BuildCharacter("Son", false);
        SpawnPoint fatherPoint = BuildSpawnPoint("FatherSpawn", father, true, FatherStart);
        BuildSpawnPoint("SonSpawn", son, false, SonStart);

        GameObject checkpoint = new GameObject("Checkpoint1");
        checkpoint.transform.parent = fatherPoint.transform;
        checkpoint.transform.position = FatherCheckpoint;
        BoxCollider checkpointTrigger = checkpoint.AddComponent<BoxCollider>();
        checkpointTrigger.isTrigger = true;
        checkpointTrigger.size = new Vector3(1f, 4f, 4f);
        checkpoint.AddComponent<Checkpoint>();
    }

    static SpawnPoint BuildSpawnPoint(string name, PlatformerController character, bool father, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        SpawnPoint point = go.AddComponent<SpawnPoint>();
        point.character = character;
        point.isFather = father;
        point.startsControlled = father;
        return point;
    }

    static PlatformerController BuildCharacter(string name, bool father)
    {
        GameObject go = new GameObject(name);
        go.tag = "Player";
        go.layer = LayerMask.NameToLayer("Players");
        CharacterController controller = go.AddComponent<CharacterController>();
        controller.center = new Vector3(0f, 1f, 0f);
        controller.height = 2f;
        controller.radius = 0.4f;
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
        if (father)
        {
            go.AddComponent<PunchSkill>();
            go.AddComponent<ClimbSkill>();
        }
        return pc;
    }

    static void BuildCamera()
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
    static void BuildHud()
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
        hud.transform.Find("Camera").gameObject.AddComponent<Camera>().orthographic = true;

        HUDManager manager = hud.AddComponent<HUDManager>();
        manager.LvlSelectMenu = hud.transform.Find("Camera/Anchor/Panel_LvlSelect").gameObject;
        manager.PauseMenu = hud.transform.Find("Camera/Anchor/Panel_Pause").gameObject;
        manager.HUDCamera = hud.transform.Find("Camera").camera;
        manager.HUDMirrorNode = hud.transform.Find("Camera/Anchor_Bottom_Left");
        manager.PauseButton = hud.transform.Find("Camera/Anchor_Top_Left/Panel_HUD/btn_pause").gameObject;
        manager.PlayButton = hud.transform.Find("Camera/Anchor_Top_Left/Panel_HUD/btn_play").gameObject;
        manager.Switch_Head_Ataa = hud.transform.Find("Camera/Anchor_Bottom_Left/Panel_HUD/Input/btn_switch/Head_Ataa").gameObject;
        manager.Switch_Head_Fenlerix = hud.transform.Find("Camera/Anchor_Bottom_Left/Panel_HUD/Input/btn_switch/Head_Fenlerix").gameObject;
        manager.switchControlHelp = hud.AddComponent<PlayMakerFSM>();
        manager.actionControlHelp = hud.AddComponent<PlayMakerFSM>();
        manager.punchControlHelp = hud.AddComponent<PlayMakerFSM>();
        manager.teleportControlHelp = hud.AddComponent<PlayMakerFSM>();
        manager.flyControlHelp = hud.AddComponent<PlayMakerFSM>();
        hud.SetActive(true);
    }

    static GameObject Child(Transform parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent;
        child.transform.localPosition = Vector3.zero;
        return child;
    }

    /// <summary>
    /// The object at a slash-separated path under parent, made where missing.
    /// </summary>
    static GameObject Path(Transform parent, string path)
    {
        foreach (string name in path.Split('/'))
        {
            Transform next = parent.Find(name);
            parent = next != null ? next : Child(parent, name).transform;
        }
        return parent.gameObject;
    }

    #endregion
}
