// The demo levels, built in code as their scene files would hold them: the objects, their components
// and the values set on them in the editor. What the objects then do is the game's own code.
using HutongGames.PlayMaker;
using UnityEngine;

public static class DemoLevel
{
    public const string FirstLevel = "Demo";
    public const string SecondLevel = "Demo2";

    // Where things stand in the first level (x; the ground's top is at y 0).
    public const float LevelLeft = -20f;
    public const float LevelRight = 82f;
    public const float LedgeRight = -14f;
    public const float LedgeTop = 4f;
    public const float PicksX = -9f;
    public const float SonStartX = -3f;
    public const float FatherStartX = 0f;
    public const float MoveTriggerX = 4f;
    public const float BlockX = 9f;
    public const float PitLeft = 11.5f;
    public const float PitRight = 14f;
    public const float DestroyableX = 18f;
    public const float CheckpointX = 22f;
    public const float RuneX = 26f;
    public const float HazardX = 31.5f;
    public const float ZombieX = 47f;
    public const float ExitX = 56f;

    /// <summary>
    /// Registers the levels in build order: the transition scene that LevelManager goes through,
    /// the demo level and the level its exit leads to.
    /// </summary>
    public static void Register()
    {
        Host.RegisterLevel("TransitionScene", () => new GameObject("Transition").AddComponent<TransitionScene>());
        Host.RegisterLevel(FirstLevel, BuildFirst);
        Host.RegisterLevel(SecondLevel, BuildSecond);
        Host.RegisterPrefab("Ghost", Ghost);
    }

    #region Levels

    static void BuildFirst()
    {
        // Start order is creation order here, as the game's script order has it: the HUD starts
        // before MainFlow (whose input reads the HUD), and MainFlow before the characters, whose
        // skills and the enemy look up the father and the son that MainFlow sets up.
        Common(LevelLeft, LevelRight);

        // The ground, with the pit the block is pushed into: as deep as the block is tall (and two
        // millimetres more, so the sunk block, resting a contact skin above the pit's floor, is
        // not higher than the ground the father walks on).
        Ground(LevelLeft, PitLeft);
        Solid("Pit floor", new Vector3((PitLeft + PitRight) / 2f, -3.002f, 0f), new Vector3(PitRight - PitLeft, 1f, 10f));
        Ground(PitRight, LevelRight);

        SpawnPoint[] points = FatherAndSon(FatherStartX, SonStartX);
        Checkpoint(points[0], CheckpointX);
        Checkpoint(points[1], CheckpointX);

        ClimbWall();
        Picks();
        Mover();
        Block();
        Wall(DestroyableX);
        Rune();
        Hazard();
        ZombieEnemy<Zombie>(ZombieX);
        Exit();
    }

    static void BuildSecond()
    {
        Flat(-20f, 40f, 0f, -3f);
    }

    /// <summary>
    /// A level of flat ground from left to right, with the father (controlled) and the son at their
    /// spawn points. Returns the father's spawn point and the son's.
    /// </summary>
    internal static SpawnPoint[] Flat(float left, float right, float fatherX, float sonX)
    {
        Common(left, right);
        Ground(left, right);
        return FatherAndSon(fatherX, sonX);
    }

    /// <summary>
    /// What every level holds: its bounds from left to right, walls at both ends, the switch
    /// manager, the sound manager, the camera, the HUD, MainFlow and the collectible item manager.
    /// </summary>
    static void Common(float left, float right)
    {
        new GameObject("LevelAttributes").AddComponent<LevelAttributes>().bounds = new Rect(left, -10f, right - left, 40f);
        Solid("Left end", new Vector3(left - 0.5f, 10f, 0f), new Vector3(1f, 40f, 10f));
        Solid("Right end", new Vector3(right + 0.5f, 10f, 0f), new Vector3(1f, 40f, 10f));
        new GameObject("SwitchSensitiveManager").AddComponent<SwitchSensitiveManager>();
        new GameObject("AudioManager").AddComponent<AudioManager>();
        Camera();
        Hud().gameObject.SetActive(true);
        new GameObject("MainFlow").AddComponent<MainFlow>();
        new GameObject("CollectibleItemManager").AddComponent<CollectibleItemManager>();
    }

    #endregion

    #region Characters

    /// <summary>
    /// The father or the son as the character prefab holds them: the controller, the skills, the
    /// sound source, the body collider the level triggers see, the indicator, the staff, the
    /// pivot and the body left behind on a death.
    /// </summary>
    static PlatformerController Character(string name, bool isFather)
    {
        GameObject go = Body(name);

        // The model comes first: the die skill copies the ragdoll's pose from the first child.
        GameObject model = Child(go, name + "Model");
        model.layer = LayerMask.NameToLayer("PlayerSubObjects");
        BoxCollider bodyCollider = Child(go, "Body").AddComponent<BoxCollider>();
        bodyCollider.gameObject.layer = LayerMask.NameToLayer("PlayerSubObjects");
        bodyCollider.isTrigger = true;
        bodyCollider.center = new Vector3(0f, 1f, 0f);
        bodyCollider.size = new Vector3(0.6f, 1.8f, 0.6f);
        // The hands reach a little ahead, from the waist (a box at shoulder height) to above the
        // head (a ceiling; in the air the hoist skill raises them by its hand height offset, to a
        // ledge 4 high), and tell the hoist and ceiling skills what they touch.
        BoxCollider hands = Child(go, "Hands").AddComponent<BoxCollider>();
        hands.isTrigger = true;
        hands.transform.localPosition = new Vector3(0f, 1.75f, 0.3f);
        hands.size = new Vector3(1f, 2.5f, 0.6f);
        hands.gameObject.AddComponent<HandsTrigger>();
        GameObject indicator = Child(go, "Indicator");
        indicator.AddComponent<MeshRenderer>();
        indicator.AddComponent<SphereIndicator>();

        PlatformerController pc = go.AddComponent<PlatformerController>();
        // The character left behind follows the one the player controls.
        pc.isFollowing = true;
        pc.mIndicator = indicator.transform;
        pc.Staff = Child(go, "Staff").transform;
        pc.PivotNode = Child(go, "Pivot").transform;
        go.AddComponent<PlatformerPlayerAnimation>().punchTransforms = new Transform[0];
        go.AddComponent<MoveSkill>();
        go.AddComponent<JumpSkill>();
        go.AddComponent<FollowSkill>();
        go.AddComponent<HoistSkill>();
        go.AddComponent<CharacterPushSkill>();
        go.AddComponent<HitReactionSkill>();
        DieSkill die = go.AddComponent<DieSkill>();
        die.deadReplacement = DeadBody(name);
        die.LightningFlashOnDeath = false;
        if (isFather)
        {
            go.AddComponent<PunchSkill>();
            go.AddComponent<ClimbSkill>();
        }
        return pc;
    }

    /// <summary>
    /// A character's root as its prefab holds it: the Player tag and layer, the controller 2 high,
    /// a kinematic body, the sound source and the animation.
    /// </summary>
    internal static GameObject Body(string name)
    {
        GameObject go = new GameObject(name);
        go.tag = "Player";
        go.layer = LayerMask.NameToLayer("Players");
        CharacterController controller = go.AddComponent<CharacterController>();
        controller.height = 2f;
        controller.radius = 0.4f;
        controller.center = new Vector3(0f, 1f, 0f);
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.isKinematic = true;
        body.useGravity = false;
        go.AddComponent<AudioSource>();
        go.AddComponent<Animation>();
        return go;
    }

    /// <summary>
    /// The ragdoll prefab: an inactive template that the die skill copies on a death.
    /// </summary>
    static Transform DeadBody(string name)
    {
        GameObject dead = new GameObject(name + "Dead");
        dead.SetActive(false);
        Child(dead, name + "Model");
        return dead.transform;
    }

    /// <summary>
    /// The father and the son, then their spawn points at fatherX and sonX; the father starts
    /// controlled. Returns the father's spawn point and the son's.
    /// </summary>
    static SpawnPoint[] FatherAndSon(float fatherX, float sonX)
    {
        PlatformerController father = Character("Father", true);
        PlatformerController son = Character("Son", false);
        return new[] { Spawn("FatherSpawn", father, true, fatherX), Spawn("SonSpawn", son, false, sonX) };
    }

    static SpawnPoint Spawn(string name, PlatformerController character, bool isFather, float x)
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, 0f, 0f);
        SpawnPoint point = go.AddComponent<SpawnPoint>();
        point.character = character;
        point.isFather = isFather;
        point.startsControlled = isFather;
        return point;
    }

    /// <summary>
    /// A checkpoint is a child of the character's spawn point: walking through it makes it the
    /// place the character comes back to.
    /// </summary>
    internal static GameObject Checkpoint(SpawnPoint point, float x)
    {
        GameObject go = Child(point.gameObject, "Checkpoint1");
        go.transform.position = new Vector3(x, 0f, 0f);
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.center = new Vector3(0f, 2f, 0f);
        box.size = new Vector3(1f, 4f, 4f);
        go.AddComponent<Checkpoint>();
        return go;
    }

    #endregion

    #region Level objects

    /// <summary>
    /// A ledge at the left end, whose right side is an ice wall: the father climbs it once he has
    /// the ice picks.
    /// </summary>
    static void ClimbWall()
    {
        Solid("Ledge", new Vector3((LevelLeft + LedgeRight - 1f) / 2f, LedgeTop / 2f, 0f), new Vector3(LedgeRight - 1f - LevelLeft, LedgeTop, 10f));
        GameObject wall = Solid("Ice wall", new Vector3(LedgeRight - 0.5f, LedgeTop / 2f, 0f), new Vector3(1f, LedgeTop, 10f));
        wall.tag = "Climbable";
        wall.AddComponent<Climbable>();
    }

    /// <summary>
    /// The ice picks: a trigger whose FSM gives the father his picks when he walks through.
    /// </summary>
    static void Picks()
    {
        PlayMakerFSM fsm = FatherTrigger("Ice picks", PicksX, "Grant");
        fsm.AddState("Grant").AddAction(new GrantIcePicks());
        fsm.gameObject.SetActive(true);
    }

    /// <summary>
    /// A trigger at x whose FSM waits, then enters state when the father walks in. It is left
    /// inactive, for the caller to add that state with its actions and wake it.
    /// </summary>
    internal static PlayMakerFSM FatherTrigger(string name, float x, string state)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.transform.position = new Vector3(x, 1f, 0f);
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(1f, 2f, 4f);
        PlayMakerFSM fsm = go.AddComponent<PlayMakerFSM>();
        fsm.AddState("Wait").AddTransition("Triggered", state);
        go.AddComponent<OnCharacterEnterTrigger>().Character = CharacterType.Father;
        return fsm;
    }

    /// <summary>
    /// A stone (a trigger) that rises when a character walks into it.
    /// </summary>
    static void Mover()
    {
        GameObject origin = new GameObject("Stone origin");
        origin.transform.position = new Vector3(MoveTriggerX, 1f, 0f);
        GameObject end = new GameObject("Stone end");
        end.transform.position = new Vector3(MoveTriggerX, 6f, 0f);

        GameObject go = new GameObject("Rising stone");
        go.SetActive(false);
        go.transform.position = origin.transform.position;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(1f, 2f, 4f);
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.useGravity = false;
        go.AddComponent<AudioSource>();
        MoveTrigger mover = go.AddComponent<MoveTrigger>();
        mover.origin = origin;
        mover.target = end;
        mover.speed = 0.5f;
        go.SetActive(true);
    }

    /// <summary>
    /// An ice block taller than the father, which he pushes by walking into it; pushed into the pit
    /// it makes a bridge.
    /// </summary>
    static void Block()
    {
        GameObject go = new GameObject("Pushable block");
        go.SetActive(false);
        go.tag = "Pushable";
        go.layer = LayerMask.NameToLayer("Entities");
        go.transform.position = new Vector3(BlockX, 1.25f, 0f);
        go.AddComponent<BoxCollider>().size = new Vector3(1.5f, 2.5f, 2f);
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
        go.AddComponent<Pushable>();
        go.SetActive(true);
    }

    /// <summary>
    /// A cracked wall the father breaks with his punches.
    /// </summary>
    internal static Destroyable Wall(float x)
    {
        GameObject go = new GameObject("Destroyable wall");
        go.SetActive(false);
        go.transform.position = new Vector3(x, 1.5f, 0f);
        go.AddComponent<BoxCollider>().size = new Vector3(1f, 3f, 4f);
        go.AddComponent<MeshRenderer>();
        // A cracked wall: three punches break it.
        Destroyable destroyable = go.AddComponent<Destroyable>();
        destroyable.life = 3;
        go.SetActive(true);
        return destroyable;
    }

    /// <summary>
    /// A rune, taken by the character the player controls.
    /// </summary>
    static void Rune()
    {
        GameObject go = new GameObject("Rune");
        go.SetActive(false);
        go.transform.position = new Vector3(RuneX, 1f, 0f);
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(1f, 2f, 4f);
        GameObject graphic = Child(go, "Graphic");
        graphic.SetActive(false);
        CollectibleItem item = go.AddComponent<CollectibleItem>();
        item.itemId = CollectibleItems.Rune1;
        item.collectSound = go.AddComponent<AudioSource>();
        item.graphicPivot = graphic;
        // The idle tween: the rune swells and shrinks.
        iTweenEvent idle = go.AddComponent<iTweenEvent>();
        idle.tweenName = "idle";
        idle.type = iTweenEvent.TweenType.ScaleTo;
        idle.Values = new System.Collections.Generic.Dictionary<string, object>
        {
            { "scale", new Vector3(1.2f, 1.2f, 1.2f) },
            { "time", 1f },
            { "looptype", "pingPong" },
        };
        go.SetActive(true);
    }

    /// <summary>
    /// Icicles hanging above the path: walking under them is safe, jumping into them kills.
    /// </summary>
    static void Hazard()
    {
        GameObject go = new GameObject("Icicles");
        go.SetActive(false);
        // Their bottom is at 2.25: above the head of a character standing (2), below it in a jump.
        go.transform.position = new Vector3(HazardX, 2.55f, 0f);
        go.AddComponent<BoxCollider>().size = new Vector3(3f, 0.6f, 4f);
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.useGravity = false;
        body.constraints = RigidbodyConstraints.FreezeAll;
        go.AddComponent<KillOnContact>();
        go.SetActive(true);
    }

    /// <summary>
    /// A zombie (or an enemy of its kind) facing left: it patrols, chases a character it sees and
    /// punches.
    /// </summary>
    internal static T ZombieEnemy<T>(float x) where T : Zombie
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.layer = LayerMask.NameToLayer("Zombie");
        go.transform.position = new Vector3(x, 0f, 0f);
        go.transform.rotation = Quaternion.AngleAxis(270f, Vector3.up);
        CharacterController controller = go.AddComponent<CharacterController>();
        controller.height = 2f;
        controller.radius = 0.4f;
        controller.center = new Vector3(0f, 1f, 0f);
        go.AddComponent<AudioSource>();
        // The punch clip calls DealDamage as the fist lands, as the clip's event does.
        AnimationClip punch = new AnimationClip();
        AnimationEvent hit = new AnimationEvent();
        hit.functionName = "DealDamage";
        hit.time = 0.4f;
        punch.AddEvent(hit);
        go.AddComponent<Animation>().AddClip(punch, "LeftPunch");
        BoxCollider hands = Child(go, "Hands").AddComponent<BoxCollider>();
        hands.isTrigger = true;
        hands.center = new Vector3(0f, 1f, 0.6f);
        go.AddComponent<AIAnimationController>();
        T zombie = go.AddComponent<T>();
        zombie.seeableLayers = (1 << LayerMask.NameToLayer("Players")) | (1 << LayerMask.NameToLayer("Platforms"));
        zombie.collisionLayers = 1 << LayerMask.NameToLayer("Platforms");
        zombie.eyeOffset = new Vector3(0f, 1.6f, 0f);
        zombie.walkCollisionCheckOffset = new Vector3(0f, 1f, 0f);
        zombie.CTRL_ALL = Child(go, "CTRL_ALL").transform;
        go.SetActive(true);
        return zombie;
    }

    /// <summary>
    /// The ghost prefab, named in the death configuration: a floating body with the ghost, whose
    /// copies DieOnDistance sends after a son left behind. Its attack effect is an inactive child.
    /// </summary>
    internal static GameObject Ghost()
    {
        GameObject go = new GameObject("Ghost");
        go.SetActive(false);
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.useGravity = false;
        body.drag = 2f;
        go.AddComponent<SphereCollider>().isTrigger = true;
        go.AddComponent<AudioSource>();
        GameObject effect = Child(go, "Attack effect");
        effect.SetActive(false);
        go.AddComponent<Ghost>().AttackVisualFX = effect;
        return go;
    }

    /// <summary>
    /// The way out: with both characters inside it, the level changes to the next one.
    /// </summary>
    static void Exit()
    {
        GameObject go = new GameObject("Level exit");
        go.SetActive(false);
        go.transform.position = new Vector3(ExitX, 2f, 0f);
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(6f, 4f, 4f);
        go.AddComponent<LevelChangeTrigger>().mode = LevelChangeTrigger.Mode.TwoPlayers;
        go.SetActive(true);
    }

    #endregion

    #region Camera and HUD

    static void Camera()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 2f, -20f);
        // A long lens: from the configured distance of 600 it frames about 20 units of height.
        camera.AddComponent<UnityEngine.Camera>().fieldOfView = 2f;
        camera.AddComponent<CameraFade>();
        camera.AddComponent<CameraShake>();
        Child(camera, "3D Main Camera").AddComponent<UnityEngine.Camera>().fieldOfView = 2f;
        Child(camera, "AudioListenerHolder");
        camera.AddComponent<CameraController>();
    }

    /// <summary>
    /// The HUD prefab's hierarchy, as HUDManager finds it, and the screen rect it looks for. The
    /// HUD is left inactive, for the caller to finish and wake.
    /// </summary>
    internal static HUDManager Hud()
    {
        new GameObject("Scale Down Screen Rect");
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
            "Camera/Anchor/Panel_Pause/Container/04_Visuals/Label",
            "Camera/Anchor/Panel_Pause/Container/06_HandToggle/Label",
        };
        foreach (string path in widgets)
        {
            GameObject widget = Path(hud, path);
            if (widget.name == "Label")
                widget.AddComponent<UILabel>();
            else
                widget.AddComponent<UISprite>();
        }

        HUDManager manager = hud.AddComponent<HUDManager>();
        manager.LvlSelectMenu = hud.transform.Find("Camera/Anchor/Panel_LvlSelect").gameObject;
        manager.PauseMenu = hud.transform.Find("Camera/Anchor/Panel_Pause").gameObject;
        manager.switchControlHelp = hud.AddComponent<PlayMakerFSM>();
        manager.actionControlHelp = hud.AddComponent<PlayMakerFSM>();
        manager.punchControlHelp = hud.AddComponent<PlayMakerFSM>();
        manager.teleportControlHelp = hud.AddComponent<PlayMakerFSM>();
        manager.flyControlHelp = hud.AddComponent<PlayMakerFSM>();
        manager.Switch_Head_Ataa = hud.transform.Find("Camera/Anchor_Bottom_Left/Panel_HUD/Input/btn_switch/Head_Ataa").gameObject;
        manager.Switch_Head_Fenlerix = hud.transform.Find("Camera/Anchor_Bottom_Left/Panel_HUD/Input/btn_switch/Head_Fenlerix").gameObject;
        manager.HUDMirrorNode = hud.transform.Find("Camera/Anchor_Bottom_Left/Panel_HUD/Input");
        manager.HUDCamera = hud.transform.Find("Camera").gameObject.AddComponent<UnityEngine.Camera>();
        manager.PauseButton = hud.transform.Find("Camera/Anchor_Top_Left/Panel_HUD/btn_pause").gameObject;
        manager.PlayButton = hud.transform.Find("Camera/Anchor_Top_Left/Panel_HUD/btn_play").gameObject;
        manager.BasicArrow = hud.transform.Find("Camera/Anchor/Panel_HUD/Arrows/Sprite (tapIndicator_small)");
        manager.ContinuousArrow = hud.transform.Find("Camera/Anchor/Panel_HUD/Arrows/Sprite (tapIndicator_big)");
        manager.ThoughText = Child(hud.transform.Find("Camera/Anchor/Panel_HUD").gameObject, "Thought").AddComponent<UILabel>();
        // The thumbstick's press area: the lower left quarter of the screen.
        manager.JoystickPressArea = new Rect(0f, 0f, 0.5f, 0.5f);

        // The pause and help windows, each with a widget; Awake dismisses both.
        manager.pauseMenuWindow = Path(hud, "Camera/Anchor/Panel_Pause/Container").AddComponent<UIWindow>();
        manager.controlHelpWindow = Path(hud, "Camera/Anchor/Panel_Help/Container").AddComponent<UIWindow>();
        Path(hud, "Camera/Anchor/Panel_Help/Container/Hint").AddComponent<UIWidget>();
        // The tap hints, particle systems the HUD plays and stops.
        manager.JumpTapHint = Path(hud, "Camera/Anchor/Hints/JumpTapHint");
        manager.JumpTapHintLeft = Path(hud, "Camera/Anchor/Hints/JumpTapHintLeft");
        manager.SwitchTapHint = Path(hud, "Camera/Anchor/Hints/SwitchTapHint");
        manager.SwitchTapHintLeft = Path(hud, "Camera/Anchor/Hints/SwitchTapHintLeft");
        manager.MoveTapHint = Path(hud, "Camera/Anchor/Hints/MoveTapHint");
        manager.MoveTapHintLeft = Path(hud, "Camera/Anchor/Hints/MoveTapHintLeft");
        manager.PunchTapHint = Path(hud, "Camera/Anchor/Hints/PunchTapHint");
        manager.PunchTapHintLeft = Path(hud, "Camera/Anchor/Hints/PunchTapHintLeft");
        foreach (Transform hint in hud.transform.Find("Camera/Anchor/Hints"))
            hint.gameObject.AddComponent<ParticleSystem>();

        HudButtons(manager);
        return manager;
    }

    /// <summary>
    /// The HUD camera sees the UI layer alone, one unit a pixel of the 1024x768 screen, and sends
    /// NGUI's clicks to the buttons: the pause area and the pause and play buttons in the top left
    /// corner; in the pause window play, restart and level select; in the level selector one item a
    /// reached level. Then the touch controls the game reads itself. The anchors sit at the
    /// screen's centre and corners, in front of the camera.
    /// </summary>
    static void HudButtons(HUDManager manager)
    {
        GameObject hud = manager.gameObject;
        UnityEngine.Camera camera = manager.HUDCamera;
        camera.orthographic = true;
        camera.orthographicSize = 384f;
        camera.cullingMask = 1 << LayerMask.NameToLayer("UILayer");
        camera.gameObject.AddComponent<UICamera>();
        Path(hud, "Camera/Anchor").transform.localPosition = new Vector3(0f, 0f, 10f);
        Path(hud, "Camera/Anchor_Top_Left").transform.localPosition = new Vector3(-512f, 384f, 10f);
        Path(hud, "Camera/Anchor_Bottom_Left").transform.localPosition = new Vector3(-512f, -384f, 10f);
        Path(hud, "Camera/Anchor_Bottom_Right").transform.localPosition = new Vector3(512f, -384f, 10f);

        // btnPause and btnPlay are empty in the game's HUD: the pause area's function shows the
        // pause button, then pauses and plays.
        Button(Path(hud, "Camera/Anchor_Top_Left/Panel_HUD/btn_pauseArea"), new Vector2(100f, -75f), new Vector2(200f, 150f), manager, "btnPauseArea");
        Button(manager.PauseButton, new Vector2(50f, -50f), new Vector2(80f, 80f), manager, "btnPauseArea");
        Button(manager.PlayButton, new Vector2(50f, -50f), new Vector2(80f, 80f), manager, "btnPauseArea");
        Button(Path(hud, "Camera/Anchor/Panel_Pause/Container/01_Resume"), new Vector2(0f, 100f), new Vector2(300f, 80f), manager, "btnPauseArea");
        Button(Path(hud, "Camera/Anchor/Panel_Pause/Container/02_Restart"), new Vector2(0f, 0f), new Vector2(300f, 80f), manager, "Pause_Restart");
        Button(Path(hud, "Camera/Anchor/Panel_Pause/Container/03_LvlSelect"), new Vector2(0f, -100f), new Vector2(300f, 80f), manager, "Pause_LvlSelect");

        // The touch controls: the thumbstick takes presses in the lower left quarter (the press
        // area above), the jump (and punch) and switch buttons sit at the lower right.
        Path(hud, "Camera/Anchor_Bottom_Left/Panel_HUD/Input/Thumbstick").transform.localPosition = new Vector3(256f, 192f, 0f);
        OnScreen(Path(hud, "Camera/Anchor_Bottom_Left/Panel_HUD/Input/btn_jump"), new Rect(0.8f, 0f, 0.2f, 0.25f), manager, "btnJump");
        OnScreen(Path(hud, "Camera/Anchor_Bottom_Left/Panel_HUD/Input/btn_switch"), new Rect(0.6f, 0f, 0.2f, 0.25f), manager, "btnSwitch");

        // The level selector: an item for each reached level, from the top down, a step nearer the
        // camera than the pause window it replaces.
        UILevelSelector selector = manager.LvlSelectMenu.AddComponent<UILevelSelector>();
        selector.gameSlots = new[] { LevelSlot(FirstLevel), LevelSlot(SecondLevel) };
        selector.grid = Child(manager.LvlSelectMenu, "Grid").transform;
        selector.grid.localPosition = new Vector3(0f, 100f, -1f);
        GameObject template = Child(manager.LvlSelectMenu, "LevelItem");
        template.SetActive(false);
        Button(template, Vector2.zero, new Vector2(300f, 80f), null, null);
        LevelSelectorItem item = template.AddComponent<LevelSelectorItem>();
        item.levelSprite = Child(template, "Sprite").AddComponent<UISprite>();
        item.lbTitle = Child(template, "Title").AddComponent<UILabel>();
        item.lbTitle.gameObject.AddComponent<LocalizedObject>();
        item.lbDescription = Child(template, "Description").AddComponent<UILabel>();
        selector.itemPrefab = item;
    }

    /// <summary>
    /// An NGUI button: a trigger box on the UI layer at that place (pixels from its anchor), and,
    /// given a function, the message that calls it on the HUD.
    /// </summary>
    static void Button(GameObject go, Vector2 place, Vector2 size, HUDManager target, string function)
    {
        go.layer = LayerMask.NameToLayer("UILayer");
        go.transform.localPosition = place;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(size.x, size.y, 1f);
        if (function == null)
            return;
        UIButtonMessage message = go.AddComponent<UIButtonMessage>();
        message.target = target.gameObject;
        message.functionName = function;
    }

    /// <summary>
    /// A button the game reads itself: a rect in screen fractions that calls function on the HUD
    /// when pressed, placed where the rect is on the screen.
    /// </summary>
    static void OnScreen(GameObject go, Rect rect, HUDManager target, string function)
    {
        go.transform.localPosition = new Vector3((rect.x + rect.width / 2f) * 1024f, (rect.y + rect.height / 2f) * 768f, 0f);
        OnScreenButton button = go.AddComponent<OnScreenButton>();
        button.ScreenRect = rect;
        button.Camera = target.HUDCamera;
        button.Target = target.gameObject;
        button.Function = function;
    }

    static UILevelSelector.GameSlot LevelSlot(string level)
    {
        UILevelSelector.GameSlot slot = new UILevelSelector.GameSlot();
        slot.LevelTitle = level;
        slot.Level = level;
        return slot;
    }

    #endregion

    /// <summary>
    /// Ground from left to right, its top at y 0.
    /// </summary>
    static void Ground(float left, float right)
    {
        Solid("Ground", new Vector3((left + right) / 2f, -0.5f, 0f), new Vector3(right - left, 1f, 10f));
    }

    internal static GameObject Solid(string name, Vector3 center, Vector3 size)
    {
        GameObject go = new GameObject(name);
        go.layer = LayerMask.NameToLayer("Platforms");
        go.transform.position = center;
        go.AddComponent<BoxCollider>().size = size;
        return go;
    }

    internal static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = Vector3.zero;
        return child;
    }

    /// <summary>
    /// The object at a slash-separated path under root, made where missing.
    /// </summary>
    internal static GameObject Path(GameObject root, string path)
    {
        Transform parent = root.transform;
        foreach (string name in path.Split('/'))
        {
            Transform next = parent.Find(name);
            parent = next != null ? next : Child(parent.gameObject, name).transform;
        }
        return parent.gameObject;
    }
}
