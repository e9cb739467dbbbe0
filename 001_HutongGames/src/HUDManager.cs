/*
 * Drives the in-game HUD for two player characters. It fades the on-screen control buttons, the
 * tap arrow, a compass pointing at the character not under control, floating thought text, and the
 * pause and level-select menus, and it passes button taps to the controlled character's skills.
 * Awake caches every widget through Sprites.Init. Start then waits for MainFlow.Initialized before
 * starting the idle-input watcher that reveals the pause button. The static show and hide calls
 * reach the scene through Singleton and the cached Sprites. Every fade goes through FadeTo, whose
 * per-widget fade ids let a newer fade cancel an older one and whose unscaled clock keeps fades
 * running while Time.timeScale is 0.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Awake registers this component as UIWindowManager.sharedInstance, which _Pause later uses to
/// open the pause window. Start publishes it as Singleton, which the static members dereference.
/// </summary>
[AddComponentMenu("Fenlerix/Singletons/EventsManager")]
public class HUDManager : UIWindowManager
{	
	/// <summary>
	/// Settings for one floating thought, editable in the Inspector and passed to
	/// DisplayThought(Thought). When UseRandomTexts is set, Text is skipped and one RandomTexts
	/// entry is picked, so that array then needs at least one element. A default instance supplies
	/// position (0,-160), size 15, red, and fade-in, display and fade-out times of 1, 5 and 1
	/// seconds to the shorter overloads.
	/// </summary>
	[System.Serializable]
	public class Thought
    {
        public string Text;
        public bool UseRandomTexts = false;
        public string[] RandomTexts = null;
        public UIFont Font;
        public Vector2 Position = new Vector2(0, -160);
        public float Size = 15;
        public Color Color = Color.red;
        public float FadeInTime = 1;
        public float DisplayTime = 5;
        public float FadeOutTime = 1;
    }

    /// <summary>
    /// PlayerPrefs flags, reset to 0 by Start and on every level load. ShowSwitchHelp sets the
    /// switch flag to 1, so its help runs at most once between resets.
    /// </summary>
    public const string KEY_HAS_SHOWN_ACTION_HELP = "HAS_SHOWED_ACTION_HELP";
    public const string KEY_HAS_SHOWN_SWITCH_HELP = "HAS_SHOWED_SWITCH_HELP";

	/// <summary>
	/// Both windows are dismissed in Awake. btnPauseArea ignores taps while either is in
	/// transition, and _Play dismisses both.
	/// </summary>
	public UIWindow controlHelpWindow;
	public UIWindow pauseMenuWindow;

    /// <summary>
    /// Static cache of HUD widgets, filled by Init from fixed child paths under four anchored
    /// Panel_HUD objects and the pause and level-select panels. The grouped arrays let one FadeTo
    /// or PingItem call act on a whole control. Because the fields are static, they point at
    /// whichever HUD ran Init last.
    /// </summary>
    public static class Sprites
    {
        public static UIWidget Arrow_Big;
        public static UIWidget Arrow_Small;
        public static UIWidget Btn_Pause;
        public static UIWidget Btn_Play;
        public static UIWidget Joy_Inner;
        public static UIWidget Joy_Outer;
        public static UIWidget Compass;
        public static UIWidget[] JumpSprite;
		public static UIWidget Indicator_Jump;
		public static UIWidget Indicator_Fly;
		public static UIWidget Indicator_Punch;
		public static UIWidget Indicator_MaxExec;
		public static UIWidget Indicator_Teleport;
        public static UIWidget PunchSprite;
        public static UIWidget PunchOutline;
        public static UIWidget[] SwitchSprite;
        public static UIWidget HeadFenlerix;
        public static UIWidget HeadAtaa;
        
        public static UIWidget[] AllSprites;
        public static UIWidget[] Arrows;
        public static UIWidget[] Pause;
        public static UIWidget[] PauseMenu;
		public static UIWidget[] LvlSelectMenu;
        public static UIWidget[] Joystick;
        public static UIWidget[] TouchInput;
		
        /// <summary>
        /// Each lookup uses a fixed path. A missing child makes FindChild return null and the
        /// chained GetComponent throw, so these names must match the prefab hierarchy.
        /// </summary>
        public static void Init(Transform transform)
        {
            var panel = transform.FindChild("Camera/Anchor/Panel_HUD");
            var panelB = transform.FindChild("Camera/Anchor_Top_Left/Panel_HUD");
            var panelC = transform.FindChild("Camera/Anchor_Bottom_Right/Panel_HUD");
            var panelD = transform.FindChild("Camera/Anchor_Bottom_Left/Panel_HUD");

            Arrow_Big = panel.FindChild("Arrows/Sprite (tapIndicator_big)").GetComponent<UIWidget>();
            Arrow_Small = panel.FindChild("Arrows/Sprite (tapIndicator_small)").GetComponent<UIWidget>();
            Btn_Pause = panelB.FindChild("btn_pause/Sprite (pause)").GetComponent<UIWidget>();
            Btn_Play = panelB.FindChild("btn_play/Sprite (playButton)").GetComponent<UIWidget>();
            Compass = panel.FindChild("Compass").GetComponent<UIWidget>();
			PunchOutline = panelD.FindChild("Input/btn_jump/Sprite_punch_outline").GetComponent<UIWidget>();
            PunchSprite = panelD.FindChild("Input/btn_punch/Sprite_punch").GetComponent<UIWidget>();
            HeadAtaa = panelD.FindChild("Input/btn_switch/Head_Ataa").GetComponent<UIWidget>();
            HeadFenlerix = panelD.FindChild("Input/btn_switch/Head_Fenlerix").GetComponent<UIWidget>();
            Joy_Inner = panelD.FindChild("Input/Thumbstick/Sprite_Joystick_Inner").GetComponent<UIWidget>();
            Joy_Outer = panelD.FindChild("Input/Thumbstick/Sprite_Joystick_Outer").GetComponent<UIWidget>();
			Indicator_Fly = panelD.FindChild("Input/btn_jump/Indicator_fly").GetComponent<UIWidget>();
			Indicator_Jump = panelD.FindChild("Input/btn_jump/Indicator_Jump").GetComponent<UIWidget>();
			Indicator_Punch = panelD.FindChild("Input/btn_jump/Indicator_Punch").GetComponent<UIWidget>();
			Indicator_MaxExec = panelD.FindChild("Input/btn_jump/Indicator_MaxExec").GetComponent<UIWidget>();
			Indicator_Teleport = panelD.FindChild("Input/btn_jump/Indicator_Teleport").GetComponent<UIWidget>();

			// Element 0 is the base jump sprite and the rest are the five action indicators, so
			// fading this array covers the whole action button.
			JumpSprite = new[] { panelD.FindChild("Input/btn_jump/Sprite_jump").GetComponent<UIWidget>(), Indicator_Jump,Indicator_Punch,Indicator_MaxExec,Indicator_Teleport,Indicator_Fly };
            // Element 0 is the base switch sprite, followed by the two heads.
            SwitchSprite = new[] { panelD.FindChild("Input/btn_switch/Sprite_switch").GetComponent<UIWidget>(), HeadFenlerix, HeadAtaa };

            Arrows = new[] { Arrow_Big, Arrow_Small };
            Pause = new[] { Btn_Pause, Btn_Play };
            Joystick = new[] { Joy_Inner, Joy_Outer };
            // Touch controls in one array: the switch sprites, both joystick parts, the punch
            // sprite and outline, then the jump sprites.
            TouchInput = Merge(SwitchSprite, new[] { Joy_Inner, Joy_Outer, PunchSprite,PunchOutline }, JumpSprite);
            PauseMenu = transform.Find("Camera/Anchor/Panel_Pause").GetComponentsInChildren<UIWidget>();
			// The level-select widgets are gathered before LvlSelectMenu is switched off.
			// GetComponentsInChildren without includeInactive returns components on active objects
			// only.
			LvlSelectMenu = transform.Find("Camera/Anchor/Panel_LvlSelect").GetComponentsInChildren<UIWidget>();
			HUDManager manager = transform.GetComponent<HUDManager>();
			manager.LvlSelectMenu.SetActive(false);

            // AllSprites is what Start sets to opacity 0, so the HUD begins hidden.
            AllSprites = Merge( Arrows, Pause, new[] { Compass }, TouchInput, PauseMenu,LvlSelectMenu);
        }

        /// <summary>
        /// Concatenates the arrays in argument order into a new array. Example: lengths 2, 2 and 1
        /// give a 5-slot array, copied at offsets 0, 2 and 4. A null argument throws when its
        /// Length is summed.
        /// </summary>
        private static UIWidget[] Merge(params UIWidget[][] spriteArrays)
        {
            var totalLenth = 0;
            foreach (var item in spriteArrays)
                totalLenth += item.Length;

            var mergedArray = new UIWidget[totalLenth];
            var soFar = 0;
            for (var i = 0; i < spriteArrays.Length; i++)
            {
                System.Array.Copy(spriteArrays[i], 0, mergedArray, soFar, spriteArrays[i].Length);
                soFar += spriteArrays[i].Length;
            }

            return mergedArray;
        }
    }	

    /// <summary>
    /// While false, UpdateCompass keeps the compass target at 0. While true, the compass fades in
    /// only when the other character is off screen.
    /// </summary>
    public bool CompassShown = true;
    /// <summary>
    /// Fraction of the initial compass scale added per metre between the characters. At 0.05 and 20
    /// m apart, the compass is drawn at twice its initial scale.
    /// </summary>
    public float CompassGrowthPerMeter = 0.05f;
    public float CompassOpacity = 0.8f;
    /// <summary>
    /// Seconds without qualifying input before CheckForNoInput reveals the pause button. Start also
    /// sets the screen sleep timeout to four times this value.
    /// </summary>
    public float DisplayPauseButtonAfter = 5f;
    public float ArrowFadeOutTime = 0.5f;
    public float NoInputTimeLimit = 3600;
    /// <summary>
    /// Ping timing and levels. With the defaults, a pinged button fades to 0.6 over 1 s, holds for
    /// 1 s, then settles at 0.3 over 1 s.
    /// </summary>
    public float MaxButtonOpacity = 0.3f;
    public float ButtonPingOpacity = 0.6f;
    public float ButtonPingFadeInTime = 1f;
    public float ButtonPingHoldTime = 1f;
    public float ButtonPingFadeBackTime = 1f;
    /// <summary>
    /// Multiplier on the stick vector after SetJoystick clamps it to length 2.
    /// </summary>
    public float JoystickRadius = 2f;
    /// <summary>
    /// Seconds that JumpCooldown keeps JumpSkill disabled after a punch.
    /// </summary>
    public float JumpCooldownAfterPunch = 1f;
    /// <summary>
    /// Hidden in the Inspector, but it must hold the HUD camera before any raycast, arrow placement
    /// or compass update, since all of them convert points through it.
    /// </summary>
    [HideInInspector]
    public Camera HUDCamera;
    public bool ShowHUD;
    public Transform BasicArrow;
    public Transform ContinuousArrow;
    public Transform HUDMirrorNode;
    public GameObject PauseButton;
    public GameObject PlayButton;
    public GameObject PauseMenu;
    public GameObject LvlSelectMenu;
    public GameObject JumpTapHint;
    public GameObject JumpTapHintLeft;
    public GameObject SwitchTapHint;
    public GameObject SwitchTapHintLeft;
    public GameObject MoveTapHint;
    public GameObject MoveTapHintLeft;
    public GameObject PunchTapHint;
    public GameObject PunchTapHintLeft;
    public GameObject Switch_Head_Fenlerix;
    public GameObject Switch_Head_Ataa;
    public UILabel ThoughText;
    /// <summary>
    /// Viewport fractions from 0 to 1. GetJoystickArea turns them into pixels, and
    /// OnDrawGizmosSelected outlines them in the editor.
    /// </summary>
    public Rect JoystickPressArea;

    /// <summary>
    /// Recording panel widgets, driven by Pause_ToggleEP, the btn_EP handlers and the static Handle
    /// methods.
    /// </summary>
    public GameObject EP_Panel;
    public UILabel EP_StateText;
    public UISprite EP_RecSprite;
    public Transform EP_btn_FaceCam;
    public GameObject EP_Preview;
    public Material EP_PreviewTexture;

    /// <summary>
    /// Static state survives a scene load. Start resets joystickShown, JumpVisaulsVisible and
    /// pauseDisplayed, while actionButtonMode, punchShown and joystickBlinking keep their last
    /// values.
    /// </summary>
    private static bool incritical = false;
    private static bool pauseDisplayed = false;
    private static bool joystickShown = false;
    private static bool alwayShowControls = false;
    /// <summary>
    /// Last mode passed to ChangeActionButtonIndicator: 0 jump, 1 punch, 2 teleport, 3 max exec, 4
    /// fly. ShowJumpVisuals re-pings when this is not 0.
    /// </summary>
    private static int actionButtonMode = 0 ;
    /// <summary>
    /// While true, ShowJoystick and _HideJoystick leave the joystick alone, so a blink sequence
    /// runs to its end.
    /// </summary>
    private static bool joystickBlinking = false;

    /// <summary>
    /// The arrow Transform on screen, BasicArrow or ContinuousArrow, or null. ShowArrow compares
    /// against it to decide whether to only move the arrow.
    /// </summary>
    private static Transform currentArrow;
    private static Transform compassTransform;
    private static Camera worldCamera;
    private static Vector3 compassInitialScale;
    private static Vector3 compasDirection = Vector3.zero;
    /// <summary>
    /// Default Thought whose field initializers feed the shorter DisplayThought overloads.
    /// </summary>
    private static HUDManager.Thought defaultThoughtValues = new HUDManager.Thought();
    private static bool JumpVisaulsVisible = false;
    private static bool punchShown = false;

    public PlayMakerFSM switchControlHelp;
    public PlayMakerFSM actionControlHelp;
    public PlayMakerFSM punchControlHelp;
    public PlayMakerFSM teleportControlHelp;
    public PlayMakerFSM flyControlHelp;

    private bool _pauseEnabled = true;
    /// <summary>
    /// While false, CheckForNoInput resets its idle timer on every tick and will not reveal the
    /// pause button, and btnPauseArea ignores taps.
    /// </summary>
    public bool PauseEnabled
    {
		get { return _pauseEnabled; }
        set
        {
            _pauseEnabled = value;
        }
    }

	
    public static bool ShouldShowJoystick { get; set; }

    public static bool AlwaysShowControls
    {
        get
        {
            return true;
        }
        // Reports the new value to Analytics. True shows the jump, switch and punch visuals with a
        // time argument of 1. False hides the joystick and those visuals.
        set
        {
            alwayShowControls = value;
            Analytics.ReportState(Analytics.Counters.AlwaysShowControls, value, "Value");
            if (alwayShowControls)
            {
                ShowJumpVisuals(1);
                ShowSwitchVisuals(1, false);
                ShowPunchVisuals(1);
            }
            else
            {
                HideJoystick();
                HideJumpVisuals(1);
                HideSwitchVisuals(1);
                HidePunchVisuals(1, false);
            }
        }
    }

    /// <summary>
    /// The arrow ShowArrow last displayed. HideArrow and SetArrowPosition use it to pick the widget
    /// or Transform, and it returns to None once the arrow is hidden.
    /// </summary>
    public static eArrowType ArrowShown { get; private set; }

    /// <summary>
    /// Any time scale under 0.1 counts as paused. _Pause sets it to 0 and _Play sets it to 1.
    /// </summary>
    public static bool Paused
    {
        get { return Time.timeScale < 0.1f; }
    }

	/// <summary>
	/// Set by a btnJump tap that finds a punch available, and cleared in LateUpdate. Readers must
	/// therefore check it within the same frame.
	/// </summary>
	public static bool PunchButtonPressed{ get; private set; }

    /// <summary>
    /// Polling period of CheckForNoInput, in seconds.
    /// </summary>
    private float checkFixedStep = 0.2f;

	/// <summary>
	/// Handedness setting stored under the key leftHandedControls. UpdateMirrorNode and the tap
	/// hints branch on it through LeftHandedControls.
	/// </summary>
	private static PlayerPrefAdv<bool> leftHandedControls = new PlayerPrefAdv<bool>("leftHandedControls");
	public static bool LeftHandedControls
	{
		get { return leftHandedControls.Get(); }
		set { leftHandedControls.Set(value); }
	}

    /// <summary>
    /// Assigned in Start. Until then it is null or a destroyed instance from an earlier scene, and
    /// static calls that dereference it throw.
    /// </summary>
    public static HUDManager Singleton { get; private set; }

    /// <summary>
    /// Each window is switched on first so Dismiss(true) is applied to an active object, leaving
    /// both dismissed at start. Sprites.Init then caches the widgets under this transform.
    /// </summary>
    private void Awake()
    {
	UIWindowManager.sharedInstance = this;
    if(controlHelpWindow){
		if(!controlHelpWindow.gameObject.activeSelf){
			controlHelpWindow.gameObject.SetActive(true);
		}
    	controlHelpWindow.Dismiss(true);
	}
    if(pauseMenuWindow){
		if(!pauseMenuWindow.gameObject.activeSelf){
			pauseMenuWindow.gameObject.SetActive(true);
		}
    	pauseMenuWindow.Dismiss(true);
	}
        Sprites.Init(transform); 
    }

    /// <summary>
    /// Resets the help flags so each newly loaded level can show its help again.
    /// </summary>
    void OnLevelWasLoaded()
    {
        PlayerPrefs.SetInt(KEY_HAS_SHOWN_ACTION_HELP, 0);
        PlayerPrefs.SetInt(KEY_HAS_SHOWN_SWITCH_HELP, 0);
    }

    /// <summary>
    /// Resets the help flags, publishes Singleton, and hooks or replays the recording state. It
    /// then hides every cached widget and stores the compass references. After that it yields each
    /// frame until MainFlow.Initialized, then applies mirroring, starts the idle watcher and syncs
    /// the switch heads. About 30 s later it sets Screen.sleepTimeout to ceil(5 × 4) = 20 with the
    /// default DisplayPauseButtonAfter.
    /// </summary>
    private System.Collections.IEnumerator Start()
    {
        PlayerPrefs.SetInt(KEY_HAS_SHOWN_ACTION_HELP, 0);
        PlayerPrefs.SetInt(KEY_HAS_SHOWN_SWITCH_HELP, 0);
        Singleton = this;
        // The Everyplay events are bound to static handlers only once. On later Start calls, the
        // current recording and face-cam state is replayed instead, so this instance's REC blink
        // and preview match it.
        if (!handlersSetUp)
        {
            handlersSetUp = true;
            Everyplay.SharedInstance.RecordingStarted +=HandleRecordingStarted;
            Everyplay.SharedInstance.RecordingStopped += HandleRecordingStopped;
            Everyplay.SharedInstance.FaceCamSessionStarted += HandleFaceCamSessionStarted;
            Everyplay.SharedInstance.FaceCamSessionStopped += HandleFaceCamSessionStopped;
            Everyplay.SharedInstance.FaceCamRecordingPermission += HandleFaceCamRecordingPermission;			
        }
        else
        {
            if (EP.Recording)
            {
                HandleRecordingStarted();
            }
            if (EP.FaceCamState)
            {
                HandleFaceCamSessionStarted();
            }
        }


        JumpVisaulsVisible = false;

        joystickShown = false;
        PauseEnabled = true;

        Analytics.StartCounter(Analytics.Counters.SceneRestarted);

        transform.position = Vector3.down * 10;

        // Every HUD widget starts transparent. Later pings and fades bring individual controls in.
        SetOpacity(Sprites.AllSprites, 0);

        compassTransform = Sprites.Compass.transform;
        worldCamera = Camera.main;
        // Base scale that UpdateCompass multiplies by its distance factor.
        compassInitialScale = compassTransform.localScale;

        // The Scale Down Screen Rect resource is instantiated only when GameObject.Find finds no
        // object with exactly that name.
        if (!GameObject.Find("Scale Down Screen Rect"))
            Instantiate(Resources.Load("Scale Down Screen Rect"));

        gameObject.AddComponent<AudioSource>();

        Singleton = this;

        // Everything below runs after MainFlow.Initialized, which is polled once per frame.
        while (!MainFlow.Initialized)
            yield return 0;

        pauseDisplayed = false;
        UILabel label = transform.FindChild("Camera/Anchor/Panel_Pause/Container/04_Visuals/Label").GetComponent<UILabel>();

        UpdateMirrorNode();

        // Loops for as long as this component's coroutines keep running.
        StartCoroutine(CheckForNoInput());
        OnCharacterSwitch();

        yield return new WaitForSeconds(30);

        Screen.sleepTimeout = Mathf.CeilToInt(DisplayPauseButtonAfter * 4);
    }

    /// <summary>
    /// Every 0.2 s, the timer resets on a first touch outside the left 20% of the width or in the
    /// lower half of the screen, or while PauseEnabled is false; a visible pause button also fades
    /// out unless paused. Example: on a 1000×600 screen, a touch at (150, 500) does not reset it.
    /// Time accrues only while the left mouse button is up.
    /// </summary>
    private System.Collections.IEnumerator CheckForNoInput()
    {
        float noInputFor = 0;
        while (true)
        {
            yield return new WaitForSeconds(checkFixedStep);
            if ((Input.touchCount > 0 && ((Input.GetTouch(0).position.x / Screen.width > 0.2f) || (Input.GetTouch(0).position.y < Screen.height / 2f))) || !PauseEnabled)
            {
                noInputFor = 0;
                if (pauseDisplayed && !Paused)
                {
                    pauseDisplayed = false;
                    FadeTo(Sprites.Pause, 0, 0.5f);
                }
            }

            if (!Input.GetMouseButton(0)) noInputFor += checkFixedStep;

            // After more than DisplayPauseButtonAfter seconds, or when pauseAreaClicked is set,
            // the pause button is activated, the timer cleared, and the button faded in over 0.5 s
            // one frame later.
            if (noInputFor > DisplayPauseButtonAfter || pauseAreaClicked)
            {
                if (!pauseDisplayed && PauseEnabled)
                {
                    PauseButton.SetActive(true);
                    pauseAreaClicked = false;
                    noInputFor = 0;
                    yield return 0;
                    FadeTo(Sprites.Btn_Pause, 1, 0.5f);
                    pauseDisplayed = true;
                }
            }
        }
    }

    /// <summary>
    /// Maps left to 180 degrees about the z axis and right to 0.
    /// </summary>
    public static void ShowArrow(bool continuous, float x, float y, bool left)
    {
        ShowArrow(continuous, x, y, left ? 180 : 0);
    }

    /// <summary>
    /// Continuous shows the big sprite on ContinuousArrow. Otherwise the small sprite on BasicArrow
    /// fades in over 0.1 s and starts fading out 0.2 s later via WaitAndFadeOut. If that arrow is
    /// already current, it is only moved and rotated. x and y are screen pixels, placed 2 units in
    /// front of HUDCamera.
    /// </summary>
    public static void ShowArrow(bool continuous, float x, float y, float angle)
    {
        CheckSingleton();
        if ((continuous && currentArrow == Singleton.ContinuousArrow) || (!continuous && currentArrow == Singleton.BasicArrow))
        {
            MoveArrow(x, y);
            RotateArrow(angle);
            return;
        }

        // A change of type clears the other type's sprite at once. Its coroutines are stopped
        // first so a running fade cannot raise it again.
        if (!continuous && Sprites.Arrow_Big.alpha > 0)
        {
            Sprites.Arrow_Big.StopAllCoroutines();
            SetOpacity(Sprites.Arrow_Big, 0);
        }
        else if (continuous && Sprites.Arrow_Small.alpha > 0)
        {
            Sprites.Arrow_Small.StopAllCoroutines();
            SetOpacity(Sprites.Arrow_Small, 0);
        }

        if (continuous)
        {
            FadeTo(Sprites.Arrow_Big, 1, 0.5f);
            currentArrow = Singleton.ContinuousArrow;
            RotateArrow(angle);
            ArrowShown = eArrowType.Big;
        }
        else
        {
            FadeTo(Sprites.Arrow_Small, 1, 0.1f);
            currentArrow = Singleton.BasicArrow;
            Singleton.StartCoroutine(Singleton.WaitAndFadeOut());
            ArrowShown = eArrowType.Small;
        }

        MoveArrow(x, y);
        RotateArrow(angle);
    }

    /// <summary>
    /// Casts a ray from HUDCamera through a screen point, up to 20 units, against the UILayer layer
    /// only. Returns the hit collider's GameObject, or null.
    /// </summary>
    public static GameObject HUDObjectAt(Vector2 position)
    {
        Ray ray = Singleton.HUDCamera.ScreenPointToRay(position);

        RaycastHit raycastHit;
        if (Physics.Raycast(ray, out raycastHit, 20f, 1 << LayerMask.NameToLayer("UILayer")))
            return raycastHit.collider.gameObject;

        return null;
    }

    /// <summary>
    /// Pings the joystick once per show, because joystickShown blocks repeats until _HideJoystick
    /// clears it. Does nothing while paused, while blinking, or when the controlled character is
    /// not under control.
    /// </summary>
    public static void ShowJoystick(Vector2 position)
    {
        if (!Paused && !joystickShown && !joystickBlinking && PlatformerController.GetControlled().IsControlled())
        {
            joystickShown = true;
            PingItem(Sprites.Joystick);
        }
    }

    /// <summary>
    /// Fades both joystick parts to full over 0.3 s, then down to a dim level over 0.7 s. Each
    /// yield waits on the first part's fade.
    /// </summary>
    private static System.Collections.IEnumerator LightUpJoystick()
    {
        yield return FadeTo(Sprites.Joystick, 1, 0.3f);
        yield return FadeTo(Sprites.Joystick, 0.1171875f, 0.7f);
    }

    /// <summary>
    /// Returns the coroutine so a caller can yield until the blinking ends. Each cycle takes 0.6 s,
    /// so times = 3 lasts about 1.8 s. Zero or fewer times ends at once with the flag cleared.
    /// </summary>
    public static Coroutine BlinkJoystick(int times)
    {
        return Singleton.StartCoroutine(_BlinkJoystick(times));
    }

    private static System.Collections.IEnumerator _BlinkJoystick(int times)
    {
        joystickBlinking = true;

        for (int i = 0; i < times; i++)
        {
            yield return FadeTo(Sprites.Joystick, 0.1171875f, 0.3f);
            yield return FadeTo(Sprites.Joystick, 0, 0.3f);
        }

        joystickBlinking = false;
    }

    /// <summary>
    /// Places the inner knob relative to the outer one. Example: val (3,0) clamps to (2,0), and
    /// with JoystickRadius 2 it sits 4 units to the right.
    /// </summary>
    public static void SetJoystick(Vector2 val)
    {
        Sprites.Joy_Inner.transform.position = Sprites.Joy_Outer.transform.position + Vector3.ClampMagnitude(val, 2) * Singleton.JoystickRadius;
    }

    /// <summary>
    /// Does nothing until a live Singleton exists to run the coroutine.
    /// </summary>
    public static void HideJoystick()
    {
        if (Singleton)
        {
            Singleton.StartCoroutine(_HideJoystick());
        }
    }

    /// <summary>
    /// Acts only on a shown, non-blinking joystick. It stops pings on both parts, fades them to 0
    /// over 1 s, and eases the knob toward the outer part, closing deltaTime × 10 of the gap per
    /// frame (about a sixth at 60 fps). A new ShowJoystick sets joystickShown and ends the easing
    /// loop.
    /// </summary>
    private static System.Collections.IEnumerator _HideJoystick()
    {
        if (joystickShown && !joystickBlinking)
        {
            Sprites.Joy_Inner.StopAllCoroutines();
            Sprites.Joy_Outer.StopAllCoroutines();
            FadeTo(Sprites.Joystick, 0, 1);
            joystickShown = false;
            float t = 0;

            while (t < 1f)
            {
                if (joystickShown)
                    break;

                Sprites.Joy_Inner.transform.position = Vector3.Lerp(Sprites.Joy_Inner.transform.position, Sprites.Joy_Outer.transform.position, Time.deltaTime * 10);
                yield return 0;
            }
        }
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so the fade-out of the small arrow is held back while the
    /// game is paused.
    /// </summary>
    private System.Collections.IEnumerator WaitAndFadeOut()
    {
        yield return new WaitForSeconds(0.2f);

        FadeTo(Sprites.Arrow_Small, 0, ArrowFadeOutTime);
    }

    /// <summary>
    /// Uses the default Thought's colour and its 1, 5 and 1 second timings.
    /// </summary>
    public static void DisplayThought(string text)
    {
        DisplayThought(text, defaultThoughtValues.Color, defaultThoughtValues.FadeInTime, defaultThoughtValues.DisplayTime, defaultThoughtValues.FadeOutTime);
    }

    /// <summary>
    /// Takes the font from ThoughText and the default position and size.
    /// </summary>
    public static void DisplayThought(string text, Color color, float fadeInTime, float displayTime, float fadeOutTime)
    {
        DisplayThought(text, Singleton.ThoughText.font, defaultThoughtValues.Position, defaultThoughtValues.Size, color, fadeInTime, displayTime, fadeOutTime);
    }

    /// <summary>
    /// Picks an index with the integer Random.Range, whose upper bound is exclusive, so every
    /// RandomTexts entry can be chosen.
    /// </summary>
    public static void DisplayThought(HUDManager.Thought thoughtToDisplay)
    {
        if (thoughtToDisplay.UseRandomTexts)
            Singleton.StartCoroutine(_DisplayThought(thoughtToDisplay.RandomTexts[Random.Range(0, thoughtToDisplay.RandomTexts.Length)],
				thoughtToDisplay.Font, thoughtToDisplay.Position, thoughtToDisplay.Size, thoughtToDisplay.Color, thoughtToDisplay.FadeInTime,
                thoughtToDisplay.DisplayTime, thoughtToDisplay.FadeOutTime));
        else
            Singleton.StartCoroutine(_DisplayThought(thoughtToDisplay.Text, thoughtToDisplay.Font,
                thoughtToDisplay.Position, thoughtToDisplay.Size, thoughtToDisplay.Color, thoughtToDisplay.FadeInTime,
                thoughtToDisplay.DisplayTime, thoughtToDisplay.FadeOutTime));
    }

    public static void DisplayThought(string text, UIFont font, Vector2 position, float size, Color color, float fadeInTime, float displayTime, float fadeOutTime)
    {
        Singleton.StartCoroutine(_DisplayThought(text, font, position, size, color, fadeInTime, displayTime, fadeOutTime));
    }

    static UILabel newLabel = null;
    /// <summary>
    /// Only one thought is visible at a time. A new call destroys the label held in newLabel, and
    /// each coroutine keeps its own label in ownLabel. Once replaced, a coroutine exits instead of
    /// fading or destroying the newer label.
    /// </summary>
    private static System.Collections.IEnumerator _DisplayThought(string text, UIFont font, Vector2 position, float size, Color color, float fadeInTime, float displayTime, float fadeOutTime)
    {
        if (newLabel != null)
            Destroy(newLabel.gameObject);

        newLabel = Instantiate(Singleton.ThoughText) as UILabel;
        UILabel ownLabel = newLabel;
        // The font comes from FontConfig rather than the font argument, and size is multiplied by
        // its scale. For example, size 15 at scale 1.2 gives a local scale of 18.
        newLabel.font = FontConfig.GetCurrentUIFont();
        size *= FontConfig.GetUIFontScale();
        // Typographic right single quotes become ASCII apostrophes before display.
        newLabel.text = text.Replace('’', '\'');
		
        // Position is local to the central Panel_HUD, so (0,-160) sits below that panel's origin.
        newLabel.transform.parent = Singleton.transform.Find("Camera/Anchor/Panel_HUD");
        newLabel.transform.localPosition = position;
        newLabel.transform.localScale = Vector3.one * size;
        // Starts with the requested colour at alpha 0 and waits one frame before fading in.
        newLabel.color = new Color(color.r, color.g, color.b, 0);
        yield return 0;

        yield return FadeTo(newLabel, 1, fadeInTime);

        yield return new WaitForSeconds(displayTime);

        // The label may have been destroyed or replaced by a newer thought during the display time.
        if (newLabel != ownLabel)
            yield break;

        yield return FadeTo(newLabel, 0, fadeOutTime);

        // Checked again because another thought can replace the label during the fade-out too.
        if (newLabel != ownLabel)
            yield break;

        // Unity's overloaded null check also skips a label already destroyed elsewhere.
        if (newLabel)
            Destroy(newLabel.gameObject);

        newLabel = null;

    }

    /// <summary>
    /// Turns a missing HUD into an explicit exception before ShowArrow dereferences Singleton.
    /// </summary>
    private static void CheckSingleton()
    {

        if (!Singleton)
            throw new UnityException("UI prefab is not added to the scene!");
    }

    /// <summary>
    /// Moves the Transform matching ArrowShown to a screen point at depth 2 in front of HUDCamera.
    /// With None, nothing moves.
    /// </summary>
    public static void SetArrowPosition(float x, float y)
    {
        if (ArrowShown == eArrowType.Big)
            Singleton.ContinuousArrow.position = Singleton.HUDCamera.ScreenToWorldPoint(new Vector3(x, y, 2));
        if (ArrowShown == eArrowType.Small)

            Singleton.BasicArrow.position = Singleton.HUDCamera.ScreenToWorldPoint(new Vector3(x, y, 2));
    }

    /// <summary>
    /// Mirrors the HUD for left-handed play by making the node's x scale negative. Abs keeps
    /// repeated calls stable: 1.5 becomes -1.5 every time while left-handed, and 1.5 otherwise.
    /// </summary>
    private void UpdateMirrorNode()
    {
        float mirror = LeftHandedControls ? -1 : 1;
        HUDMirrorNode.localScale = new Vector3(mirror * Mathf.Abs(HUDMirrorNode.localScale.x), HUDMirrorNode.localScale.y, HUDMirrorNode.localScale.z);

        UILabel label = transform.FindChild("Camera/Anchor/Panel_Pause/Container/06_HandToggle/Label").GetComponent<UILabel>();
    }
	
    /// <summary>
    /// UpdateCompass reads Singleton's settings and HUDCamera, so it runs only once Singleton is
    /// set.
    /// </summary>
    private void Update()
    {
        lastFadeTime = Time.realtimeSinceStartup;

        if (Singleton != null)
        {
            UpdateCompass();			
        }
    }

    /// <summary>
    /// Runs after every Update of the frame. It clears the punch flag and forces both joystick
    /// parts transparent, overriding any value a fade wrote this frame.
    /// </summary>
    private void LateUpdate()
    {
        PunchButtonPressed = false;
        Sprites.Joy_Inner.alpha = 0;
        Sprites.Joy_Outer.alpha = 0;
    }

    /// <summary>
    /// Clearing CompassShown keeps UpdateCompass's target at 0, and the fade takes it there within
    /// 0.3 s.
    /// </summary>
    public static void HideCompass()
    {
        Singleton.CompassShown = false;
        FadeTo(Sprites.Compass, 0, 0.3f);
    }

    /// <summary>
    /// Only sets the flag; UpdateCompass fades the compass in while the other character is off
    /// screen. Skipped during a switching block or before Singleton exists.
    /// </summary>
    public static void ShowCompass()
    {
        if (!PlatformerController.GetSwitchingBlock() && Singleton)
            Singleton.CompassShown = true;
    }

    private float lastFadeTime;
    private float pauseMenuOpacityTarget = 0;
    private float pauseMenuOpacity = 0;
    private bool pauseAreaClicked;
    /// <summary>
    /// Plays the particle hint on the side matching the handedness. The Hide methods stop both
    /// sides, so a handedness change between show and hide leaves none running.
    /// </summary>
    public static void ShowJumpTapHint()
    {
        if (LeftHandedControls){
			Singleton.JumpTapHintLeft.particleSystem.Play();
		}
		else{
			Singleton.JumpTapHint.particleSystem.Play();
		}
    }

    public static void HideJumpTapHint()
    {
        Singleton.JumpTapHintLeft.particleSystem.Stop();
        Singleton.JumpTapHint.particleSystem.Stop();
    }
    public static void ShowSwitchTapHint()
    {
        if (LeftHandedControls)
        {
            Singleton.SwitchTapHintLeft.particleSystem.Play();
        }
        else
        {
            Singleton.SwitchTapHint.particleSystem.Play();
        }
    }

    public static void HideSwitchTapHint()
    {
        Singleton.SwitchTapHintLeft.particleSystem.Stop();
        Singleton.SwitchTapHint.particleSystem.Stop();
    }

    /// <summary>
    /// Sends SHOW to the punch help only while punch visuals are up, and plays the jump tap hint in
    /// either case.
    /// </summary>
    public static void ShowPunchTapHint()
    {
        if(punchShown)
            Singleton.punchControlHelp.SendEvent("SHOW");

        ShowJumpTapHint();
    }

    public static void HidePunchTapHint()
    {
        Singleton.punchControlHelp.SendEvent("HIDE");

        HideJumpTapHint();
    }

    public static void ShowMoveTapHint()
    {
        if (LeftHandedControls)
        {
            Singleton.MoveTapHintLeft.particleSystem.Play();
        }
        else
        {
            Singleton.MoveTapHint.particleSystem.Play();
        }
    }

    public static void HideMoveTapHint()
    {
        Singleton.MoveTapHintLeft.particleSystem.Stop();
        Singleton.MoveTapHint.particleSystem.Stop();
    }

	
    /// <summary>
    /// Runs only outside a switching block, and only when the base switch sprite is nearly hidden
    /// (alpha under 0.1) or ignoreAlpha is set, so repeat calls do not restart the ping. It syncs
    /// the heads first, then pings the switch sprites and allows the compass.
    /// </summary>
    public static void ShowSwitchVisuals(float t, bool ignoreAlpha = false)
    {
        if (!PlatformerController.GetSwitchingBlock())
        {
            if (Sprites.SwitchSprite[0].alpha < 0.1f || ignoreAlpha)
            {
                OnCharacterSwitch();

                PingItem(Sprites.SwitchSprite);
                ShowCompass();
            }
        }
    }

    /// <summary>
    /// Running pings are stopped first so they cannot fade the switch sprites back in. The sprites
    /// then fade to 0 over t seconds and the compass is hidden.
    /// </summary>
    public static void HideSwitchVisuals(float t)
    {
        foreach (var item in Sprites.SwitchSprite)
            item.StopAllCoroutines();

        FadeTo(Sprites.SwitchSprite, 0, t);
        HideCompass();
    }

    public static void OnCharacterSwitch()
    {
        // Returns early before Start has run or when no character is controlled.
        if (!PlatformerController.GetControlled() || !Singleton) return;
        bool fenlerixControlled = PlatformerController.GetControlled().IsSon();
        // The head of the character being controlled is shown on the switch button. IsSon selects
        // Fenlerix's head.
        Singleton.Switch_Head_Fenlerix.SetActive(fenlerixControlled);
        Singleton.Switch_Head_Ataa.SetActive(!fenlerixControlled);

        // When control is allowed, the switch base goes to 0.2 and both heads to full alpha. Only
        // the head whose object was just activated shows.
        if (!PlatformerController.GetSwitchingBlock() && PlatformerController.GetControlled().canControl) {
			
	        Sprites.SwitchSprite[0].alpha = 0.2f;
			Sprites.HeadAtaa.alpha = 1f;
			Sprites.HeadFenlerix.alpha = 1f;
		}
    }
	
    /// <summary>
    /// Activates exactly one indicator: mode 0 jump, 1 punch, 2 teleport, 3 max exec, 4 fly. Any
    /// other mode leaves all five inactive. Alphas are reset to 1 because earlier fades, such as
    /// those in HidePunchVisuals, may have left them at 0.
    /// </summary>
    public static void ChangeActionButtonIndicator(int mode){
		Sprites.Indicator_Jump.gameObject.SetActive(mode == 0 );
		Sprites.Indicator_Punch.gameObject.SetActive(mode == 1 );
		Sprites.Indicator_Teleport.gameObject.SetActive(mode == 2 );
        Sprites.Indicator_MaxExec.gameObject.SetActive(mode == 3);
        Sprites.Indicator_Fly.gameObject.SetActive(mode == 4);

        actionButtonMode = mode;
		
		Sprites.Indicator_Jump.alpha = 1;
		Sprites.Indicator_Punch.alpha = 1;
        Sprites.Indicator_MaxExec.alpha = 1;
		Sprites.Indicator_Teleport.alpha = 1;
        Sprites.Indicator_Fly.alpha = 1;
	}

    public void ShowActionHelp()
    {
    }

    /// <summary>
    /// Runs the switch help at most once until Start or a level load resets the flag.
    /// </summary>
    public void ShowSwitchHelp()
    {
        if (PlayerPrefs.GetInt(KEY_HAS_SHOWN_SWITCH_HELP) == 1)
            return;

        Debug.Log("SHow Switch Help");
        PlayerPrefs.SetInt(KEY_HAS_SHOWN_SWITCH_HELP, 1);
        switchControlHelp.SendEvent("RUN");
    }

    //teleport skill visuals
    public static void ShowTeleportVisuals(float t)
    {
        if (PlatformerController.GetControlled().IsSon())
        {
            ChangeActionButtonIndicator(2);
            PingItem(Sprites.JumpSprite);
            JumpVisaulsVisible = true;

            Singleton.teleportControlHelp.SendEvent("SHOW");
        }
    }

    /// <summary>
    /// For the son only: switches to the fly indicator, pings the action button, and sends RUN and
    /// then SHOW to the fly help.
    /// </summary>
    public static void ShowFlyVisuals(float t)
    {
        if (PlatformerController.GetControlled().IsSon())
        {
            ChangeActionButtonIndicator(4);
            PingItem(Sprites.JumpSprite);
            JumpVisaulsVisible = true;

            Singleton.flyControlHelp.SendEvent("RUN");
            Singleton.flyControlHelp.SendEvent("SHOW");
        }
    }
	
    /// <summary>
    /// For the father with a punch available, the punch visuals are shown instead. Otherwise, while
    /// he is controlled and JumpSkill.Enabled, the jump button is re-pinged only if the jump
    /// visuals are not already up in jump mode, and the help FSMs switch to the action help.
    /// </summary>
    public static void ShowJumpVisuals(float t)
    {
        if (PlatformerController.GetControlled().IsFather() && PlatformerController.GetFather().punchSkill.CanPunch()){
            ShowPunchVisuals(t);
            return;
        }
        if (PlatformerController.GetControlled().IsFather() && PlatformerController.GetControlled().IsControlled() && JumpSkill.Enabled)
        {
            if (!JumpVisaulsVisible || actionButtonMode != 0){
                ChangeActionButtonIndicator(0);
				
				PingItem(Sprites.JumpSprite);
				JumpVisaulsVisible = true;
				
                Singleton.actionControlHelp.SendEvent("SHOW");
				
                Singleton.teleportControlHelp.SendEvent("HIDE");
                Singleton.flyControlHelp.SendEvent("HIDE");
			}
        }
    }

    /// <summary>
    /// Chooses indicator 3 when a super punch is possible, else 1. It pings only the punch outline
    /// and fades the base jump sprite out over t seconds. punchShown then stops btnJump from making
    /// a plain jump.
    /// </summary>
    public static void ShowPunchVisuals(float t)
    {
        if (PlatformerController.GetControlled().IsFather() && PlatformerController.GetControlled().IsControlled() && PunchSkill.Enabled)
        {
            Singleton.punchEnabled = true;
			ChangeActionButtonIndicator( PlatformerController.GetFather().punchSkill.CanSuperPunch() ? 3 : 1 );
            PingItem(new UIWidget[] { Sprites.PunchOutline});
            FadeTo( Sprites.JumpSprite[0], 0, t);
			
            JumpVisaulsVisible = false;
            punchShown = true;
            Singleton.punchControlHelp.SendEvent("SHOW");
        }
    }

    /// <summary>
    /// Stops pings on the whole action button, fades it out over t seconds, and hides the action,
    /// teleport and fly help.
    /// </summary>
    public static void HideJumpVisuals(float t)
    {
        foreach (var item in Sprites.JumpSprite)
            item.StopAllCoroutines();

        FadeTo(Sprites.JumpSprite, 0, t);

        JumpVisaulsVisible = false;
        Singleton.actionControlHelp.SendEvent("HIDE");
        Singleton.teleportControlHelp.SendEvent("HIDE");
        Singleton.flyControlHelp.SendEvent("HIDE");
    }

    /// <summary>
    /// Returns at once unless punch visuals are up. After fading the punch parts over t seconds,
    /// punched = true starts JumpCooldown; otherwise the jump visuals return right away.
    /// </summary>
    public static void HidePunchVisuals(float t, bool punched = false)
    {
        if (!punchShown)
            return;
		
        Sprites.PunchSprite.StopAllCoroutines();
        Singleton.punchEnabled = false;
        FadeTo(Sprites.PunchSprite, 0, t);

        FadeTo(Sprites.PunchOutline, 0, t);
		
		FadeTo(Sprites.Indicator_Punch, 0, t);
        FadeTo(Sprites.Indicator_MaxExec, 0, t);
		punchShown = false;

        Singleton.punchControlHelp.SendEvent("HIDE");

        if (punched)
        {
            Singleton.StartCoroutine(Singleton.JumpCooldown(Singleton.JumpCooldownAfterPunch));
        }
        else
        {
            ShowJumpVisuals(t);
        }
    }

    /// <summary>
    /// Disables JumpSkill for t seconds of scaled time, so a pause lengthens the wait. It then
    /// re-enables the skill and shows the jump visuals with t as their time.
    /// </summary>
    private System.Collections.IEnumerator JumpCooldown(float t)
    {
        JumpSkill.Enabled = false;
        yield return new WaitForSeconds(t);
        punchShown = false;
        JumpSkill.Enabled = true;

        ShowJumpVisuals(t);
    }

    /// <summary>
    /// Points at the character not under control. The point half its controller height above its
    /// transform is projected into the main camera's viewport, and it counts as on screen inside
    /// (0,1) on both axes. Opacity eases toward CompassOpacity when that character is off screen
    /// and the compass is shown, else toward 0, closing deltaTime × 3 of the gap per frame.
    /// </summary>
    private static void UpdateCompass()
    {
        PlatformerController controller = PlatformerController.GetNotControlled();
        if (controller == null)
            return;

        Vector3 characterPos = worldCamera.WorldToViewportPoint(controller.myTransform.TransformPoint(Vector3.up * controller.controller.height / 2));
        bool inScreen = characterPos.x > 0 && characterPos.x < 1 && characterPos.y > 0 && characterPos.y < 1;

        float endOpacity = 0;
        if (!inScreen && Singleton.CompassShown)
            endOpacity = Singleton.CompassOpacity;
        // In danger, the target pulses between 0 and its normal value following sin(4πt), a period
        // of 0.5 s.
        if (controller.IsInDanger)
            endOpacity = Mathf.Lerp(0f, endOpacity, Mathf.Sin(Time.time * 8f * Mathf.PI / 2f) * 0.5f + 0.5f);

        SetOpacity(Sprites.Compass, Mathf.Lerp(Sprites.Compass.alpha, endOpacity, Time.deltaTime * 3));

        Color color = Sprites.Compass.color;
        // Position and scale update only while the compass is at least slightly visible. The
        // viewport point is clamped to the screen edge and mapped through HUDCamera. Scale grows
        // with distance: 10 m at 0.05 per metre gives 1.5 times the initial scale.
        if (color.a > 0)
        {
            Vector3 clampedViewportPos = Vector3.zero;
            clampedViewportPos.x = Mathf.Clamp01(characterPos.x);
            clampedViewportPos.y = Mathf.Clamp01(characterPos.y);

            Vector3 compassWorldPos = Singleton.HUDCamera.ViewportToWorldPoint(clampedViewportPos);

            compassTransform.position = compassWorldPos;
            compassTransform.localScale = compassInitialScale * (1f + Vector3.Distance(controller.myTransform.position, 
                PlatformerController.GetControlled().myTransform.position) * Singleton.CompassGrowthPerMeter);
        }
    }
    private bool punchEnabled;
    /// <summary>
    /// Skips widgets inactive in the hierarchy. For the others, StopAllCoroutines cancels any
    /// running fade or ping before the new ping starts, so pings do not stack.
    /// </summary>
    public static void PingItem(params UIWidget[] item)
    {
        foreach (var i in item)
        {
            if (i.gameObject.activeInHierarchy)
            {
                i.StopAllCoroutines();

                i.StartCoroutine(_PingItem(i));
            }
        }
    }

    /// <summary>
    /// Rises to ButtonPingOpacity, holds for ButtonPingHoldTime, then settles at MaxButtonOpacity
    /// rather than 0, so a pinged control stays faintly visible.
    /// </summary>
    private static System.Collections.IEnumerator _PingItem(UIWidget item)
    {
        yield return FadeTo(item, Singleton.ButtonPingOpacity, Singleton.ButtonPingFadeInTime);
        yield return new WaitForSeconds(Singleton.ButtonPingHoldTime);
        yield return FadeTo(item, Singleton.MaxButtonOpacity, Singleton.ButtonPingFadeBackTime);
    }

    /// <summary>
    /// Starts a fade on every element but returns only element 0's coroutine, so a yielding caller
    /// waits on that one. Null or empty input returns null.
    /// </summary>
    static Coroutine FadeTo(UIWidget[] sprites, float endValue, float time)
    {
        if (sprites == null || sprites.Length == 0)
            return null;

        for (int i = 1; i < sprites.Length; i++)
            FadeTo(sprites[i], endValue, time);

        if (sprites.Length > 0)
            return FadeTo(sprites[0], endValue, time);

        return null;
    }

    /// <summary>
    /// An active widget gets a new _FadeTo. Bumping its fadeIds entry first makes any earlier
    /// _FadeTo on the same widget stop at its next step. An inactive widget cannot run coroutines,
    /// so its opacity is set at once and null is returned; yielding null waits one frame.
    /// </summary>
    static Coroutine FadeTo(UIWidget sprite, float endValue, float time)
    {
        if (sprite == null)
            return null;

        if (sprite.gameObject.activeInHierarchy)
        {
            sprite.StopCoroutine("_FadeTo");
            fadeIds[sprite] = FadeId(sprite) + 1;
            return sprite.StartCoroutine(_FadeTo(sprite, endValue, time));
        }
        else
        {
            SetOpacity(sprite, endValue);
            return null;
        }
    }

	/// <summary>
	/// Labels fade without fade ids. A time of zero or less, or an inactive label, sets the opacity
	/// at once.
	/// </summary>
	static Coroutine FadeTo(UILabel sprite, float endValue, float time)
    {
        if (sprite == null)
            return null;


            sprite.StopCoroutine("_FadeTo");
			if(sprite.gameObject.activeInHierarchy && time > 0){
				return sprite.StartCoroutine(_FadeTo(sprite, endValue, time));
			}
            SetOpacity(sprite, endValue);
            return null;
        
    }
	
	/// <summary>
	/// Fade generation per widget. FadeId returns 0 for a widget never faded.
	/// </summary>
	private static Dictionary<UIWidget, int> fadeIds = new Dictionary<UIWidget, int>();
	private static int FadeId(UIWidget sprite)
	{
		int id;
		fadeIds.TryGetValue(sprite, out id);
		return id;
	}

	private static float lastTime;
	private static float deltaT;
	private static int lastFrame;
	/// <summary>
	/// Unscaled frame time shared by all fades. The first read in a frame measures
	/// realtimeSinceStartup since the previous read, and later reads in that frame reuse it, so
	/// fades advance while Time.timeScale is 0. When lastTime is 0, the step is seeded from
	/// Time.deltaTime instead of the whole idle gap.
	/// </summary>
	private static float deltaTime{
		get{
			
			if(Time.frameCount == lastFrame){
				return deltaT;
			}
			if(lastTime == 0)
				lastTime = Time.realtimeSinceStartup - Time.deltaTime;
			deltaT = Time.realtimeSinceStartup - lastTime;
			lastTime = Time.realtimeSinceStartup;
			lastFrame = Time.frameCount;
			return deltaT;
		}
		
	}
    /// <summary>
    /// Widgets tagged FULLCOLOR go to full opacity for any positive target. Opacity follows
    /// Lerp(start, end, t), with t advancing deltaTime/time per frame, so a 0.5 s fade at 60 fps
    /// takes about 30 frames. The loop stops within 0.01 of the target, or when a newer fade
    /// changed the id, and then writes the exact end value. A TextMesh child is kept in step.
    /// </summary>
    private static System.Collections.IEnumerator _FadeTo(UIWidget sprite, float endValue, float time)
    {
        if (sprite.tag == "FULLCOLOR" && endValue > 0)
            endValue = 1;

        float startValue = sprite.alpha;
        float t = 0;
        float opacity = startValue;
        int fadeId = FadeId(sprite);

        TextMesh textMesh = sprite.GetComponentInChildren<TextMesh>();

        while (Mathf.Abs(opacity - endValue) > 0.01f)
        {
            if (FadeId(sprite) != fadeId)
                yield break;
            opacity = Mathf.Clamp01(Mathf.Lerp(startValue, endValue, t += deltaTime / time));

            if (textMesh)
                textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, opacity);

            sprite.alpha = opacity;

            yield return 0;
        }
        
        if (textMesh)
            textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, endValue);

        sprite.alpha = endValue;
		
		// Resetting lastTime makes the next deltaTime read reseed instead of measuring the gap
		// since this fade ended.
		lastTime = 0;
    }

    /// <summary>
    /// Applies each value immediately; the array itself must not be null.
    /// </summary>
    public static void SetOpacity(UIWidget[] sprites, float opacity)
    {
        foreach (var item in sprites)
            SetOpacity(item, opacity);
    }

    /// <summary>
    /// Sets alpha at once and copies it onto a TextMesh child when there is one, keeping its
    /// colour.
    /// </summary>
    public static void SetOpacity(UIWidget sprite, float opacity)
    {
        TextMesh textMesh = sprite.GetComponentInChildren<TextMesh>();
        if (textMesh)
            textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, opacity);

        sprite.alpha = opacity;
    }

	public static void SetOpacity(UILabel sprite, float opacity)
    {
        TextMesh textMesh = sprite.GetComponentInChildren<TextMesh>();
        if (textMesh)
            textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, opacity);

        sprite.alpha = opacity;
    }
	
    /// <summary>
    /// Fades the current arrow sprite out over 0.5 s and clears ArrowShown and currentArrow. The
    /// next ShowArrow therefore starts a fresh arrow rather than only moving this one.
    /// </summary>
    public static void HideArrow()
    {
        if (currentArrow)
        {
            if (ArrowShown == eArrowType.Big)
                FadeTo(Sprites.Arrow_Big, 0, 0.5f);
            else
                FadeTo(Sprites.Arrow_Small, 0, 0.5f);

            ArrowShown = eArrowType.None;
            currentArrow = null;
        }
    }
	
	/// <summary>
	/// Same as HideArrow, but with a fade time of 0.
	/// </summary>
	public static void HideArrowImmediately()
    {
        if (currentArrow)
        {
            if (ArrowShown == eArrowType.Big)
                FadeTo(Sprites.Arrow_Big, 0, 0f);
            else
                FadeTo(Sprites.Arrow_Small, 0, 0f);

            ArrowShown = eArrowType.None;
            currentArrow = null;
        }
    }

    /// <summary>
    /// Needs currentArrow set; unlike MoveArrow, it has no null check.
    /// </summary>
    public static void RotateArrow(float angle)
    {
        currentArrow.localRotation = Quaternion.Euler(0, 0, angle); 
    }

    /// <summary>
    /// Screen pixels are placed 2 units in front of HUDCamera, the same depth SetArrowPosition
    /// uses.
    /// </summary>
    public static void MoveArrow(float x, float y)
    {
        if (currentArrow)
            currentArrow.position = Singleton.HUDCamera.ScreenToWorldPoint(new Vector3(x, y, 2));
    }

    /// <summary>
    /// Outlines JoystickPressArea 1 unit in front of HUDCamera in the editor, one edge per line.
    /// HUDCamera must be assigned.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.magenta;
        Gizmos.DrawLine(HUDCamera.ViewportToWorldPoint(new Vector3(JoystickPressArea.x, JoystickPressArea.y, 1)),
            HUDCamera.ViewportToWorldPoint(new Vector3(JoystickPressArea.x + JoystickPressArea.width, JoystickPressArea.y, 1)));
        Gizmos.DrawLine(HUDCamera.ViewportToWorldPoint(new Vector3(JoystickPressArea.x + JoystickPressArea.width, JoystickPressArea.y, 1)),
            HUDCamera.ViewportToWorldPoint(new Vector3(JoystickPressArea.x + JoystickPressArea.width, JoystickPressArea.y + JoystickPressArea.height, 1)));
        Gizmos.DrawLine(HUDCamera.ViewportToWorldPoint(new Vector3(JoystickPressArea.x + JoystickPressArea.width, JoystickPressArea.y + JoystickPressArea.height, 1)),
            HUDCamera.ViewportToWorldPoint(new Vector3(JoystickPressArea.x, JoystickPressArea.y + JoystickPressArea.height, 1)));
        Gizmos.DrawLine(HUDCamera.ViewportToWorldPoint(new Vector3(JoystickPressArea.x, JoystickPressArea.y + JoystickPressArea.height, 1)),
            HUDCamera.ViewportToWorldPoint(new Vector3(JoystickPressArea.x, JoystickPressArea.y, 1)));
    }

    /// <summary>
    /// Converts the viewport fractions to pixels. Example: x 0.1 and width 0.3 on a 1920-wide
    /// screen give x 192 and width 576.
    /// </summary>
    public static Rect GetJoystickArea()
    {
        return new Rect(Screen.width * Singleton.JoystickPressArea.x, Screen.height * Singleton.JoystickPressArea.y,
            Screen.width * Singleton.JoystickPressArea.width, Screen.height * Singleton.JoystickPressArea.height);
    }

    /// <summary>
    /// Ignored while paused; otherwise PlatformerController swaps which character is controlled.
    /// </summary>
    private void btnSwitch()
    {
        if (Paused)
            return;

        PlatformerController.SwitchCharactersControl();
    }

    /// <summary>
    /// Ignored while paused. The son flies when a flight skill exists and he is not switching
    /// direction, or else teleports while the jump visuals are visible.
    /// </summary>
    public void btnJump()
    {
        if (Paused)
            return;

        PlatformerController controlled = PlatformerController.GetControlled();

        if (controlled.IsSon() && controlled.moveSkill.IsSwitchingDirection == false && controlled.flightSkill != null)
        {
            controlled.flightSkill.Fly();
        }
        else if (controlled.IsSon() && JumpVisaulsVisible)
        {
            controlled.teleportSkill.Teleport();
        }
        // Checked independently of the son branch above, so it runs after a fly or teleport too.
        // An available punch only raises PunchButtonPressed for this frame. Otherwise a plain jump
        // happens unless punch visuals are shown.
        if (controlled.punchSkill && PunchSkill.Enabled && controlled.punchSkill.CanPunch())
		{
			PunchButtonPressed = true;
		}
        else if (controlled && !punchShown)
            controlled.moveSkill.jumpSkill.Jump();
    }

    /// <summary>
    /// Ignored while pausing is disabled or a window is mid-transition. The first tap reveals the
    /// pause button; later taps toggle between pause and play.
    /// </summary>
    private void btnPauseArea()
    {
        Debug.Log( "PAUSE GAME enabled " + PauseEnabled);

        if (!PauseEnabled || controlHelpWindow.isInTransition || pauseMenuWindow.isInTransition)
            return;

        if (pauseDisplayed)
        {
            if (Paused)
                Play();
            else
                Pause();
        }
        else
        {
            PauseButton.SetActive(true);
            pauseAreaClicked = false;
            pauseDisplayed = true;
            FadeTo(Sprites.Btn_Pause, 1, 0.5f);
        }
    }

    /// <summary>
    /// Shows or hides the pause button directly, keeping pauseDisplayed in step so CheckForNoInput
    /// and btnPauseArea see the same state.
    /// </summary>
    public void SetPauseButtonActive( bool active )
    {

        if (active)
        {
            PauseButton.SetActive(true);
            pauseAreaClicked = false;
            pauseDisplayed = true;
            FadeTo(Sprites.Btn_Pause, 1, 0.5f);
        }
        else
        {
          
            PauseButton.SetActive(false);
            pauseAreaClicked = false;
            pauseDisplayed = false;
            FadeTo(Sprites.Btn_Pause, 0, 0.5f);
        }

    }
    private void btnPause()
    {
    }

    /// <summary>
    /// Shares the jump handler, which decides between punch and jump.
    /// </summary>
    private void btnPunch()
    {
        btnJump();
    }

    /// <summary>
    /// Starts _Pause unless time is already stopped.
    /// </summary>
    public static void Pause()
    {
        if (Time.timeScale <= 0)
            return;

        Singleton.StartCoroutine(_Pause());
    }

    /// <summary>
    /// Hides every tap hint, swaps to the play button at full opacity, stops time, and opens the
    /// pause window through the shared window manager.
    /// </summary>
    private static System.Collections.IEnumerator _Pause()
    {
        Singleton.StopCoroutine("_Play");

        HideJumpTapHint();
        HideMoveTapHint();
        HidePunchTapHint();
        HideSwitchTapHint();

        Singleton.PauseButton.SetActive(false);
        Singleton.PlayButton.SetActive(true);
        SetOpacity(Sprites.Btn_Play, 1);

        Time.timeScale = 0;
        UIWindowManager.sharedManager().TransitionTo(null, Singleton.pauseMenuWindow);
        Singleton.pauseMenuOpacityTarget = 1;
        yield return 0;
    }

    void btnPlay()
    {

    }

    /// <summary>
    /// Starts _Play only when Paused holds, that is, when the time scale is under 0.1.
    /// </summary>
    public static void Play()
    {
        if (Time.timeScale >= 0.1f)
            return;

        Singleton.StartCoroutine(_Play());
    }

    /// <summary>
    /// Swaps back to the pause button, restores a time scale of 1, dismisses the pause and help
    /// windows, and clears the UI selection.
    /// </summary>
    private static System.Collections.IEnumerator _Play()
    {
        Singleton.StopCoroutine("_Pause");

        Singleton.PauseButton.SetActive(true);
        Singleton.PlayButton.SetActive(false);
        SetOpacity(Sprites.Btn_Pause, 1);

        Time.timeScale = 1;
        Singleton.pauseMenuOpacityTarget = 0;
        Singleton.pauseMenuWindow.Dismiss();
		Singleton.controlHelpWindow.Dismiss();
		UICamera.selectedObject = null;
        yield return new WaitForSeconds(1);
    }

    /// <summary>
    /// Restores normal time before leaving, because Time.timeScale carries across scene loads. It
    /// then saves to the cloud and loads StartMenu.
    /// </summary>
    private void Pause_Main()
    {
        Time.timeScale = 1;
        SaveSlotManager.sharedManager().SaveDataToCloud();
        LevelManager.LoadLevel("StartMenu");
    }

    /// <summary>
    /// Counts the restart, restores time, and deletes this level's _son and _father PlayerPrefs
    /// keys before reloading, so the reload does not find them.
    /// </summary>
    private void Pause_Restart()
    {
        Analytics.ReportCounter(Analytics.Counters.SceneRestarted);
        Time.timeScale = 1;

        PlayerPrefs.DeleteKey(Application.loadedLevelName + "_son");
        PlayerPrefs.DeleteKey(Application.loadedLevelName + "_father");

        LevelManager.GetInstance().ReloadLevel();
    }

    /// <summary>
    /// Toggles the recording panel and its ON or OFF label, then re-localizes the label text.
    /// </summary>
    private void Pause_ToggleEP()
    {
        HUDManager.EP.Shown = !HUDManager.EP.Shown;
        EP_Panel.SetActive(HUDManager.EP.Shown);
        EP_StateText.text = HUDManager.EP.Shown ? ":ON" : ":OFF";
        EP_StateText.GetComponent<LocalizedObject>().Localize();
    }

    /// <summary>
    /// Starts a recording only when none is running. HandleRecordingStarted then sets the flag and
    /// starts the blink.
    /// </summary>
    private void btn_EP_Rec()
    {
        if (!EP.Recording)
            Everyplay.SharedInstance.StartRecording();
    }

    private void btn_EP_Pause()
    {
        Everyplay.SharedInstance.PauseRecording();
    }

    private void btn_EP_Stop()
    {
        Everyplay.SharedInstance.StopRecording();
    }

    private void btn_EP_Play()
    {
        Everyplay.SharedInstance.PlayLastRecording();
    }

    /// <summary>
    /// Outside the editor, permission is requested first; once it is granted,
    /// HandleFaceCamRecordingPermission starts the session. With permission, or in the editor, the
    /// texture is prepared and the session starts. A running session is stopped.
    /// </summary>
    private void btn_EP_ToggleCam()
    {
        if (!EP.FaceCamState)
        {
            if (!EP.FaceCamGranted && !Application.isEditor)
                Everyplay.SharedInstance.FaceCamRequestRecordingPermission();
            else
            {
                EP_SetUpTexture();
                Everyplay.SharedInstance.FaceCamStartSession();
            }

        }
        else
            Everyplay.SharedInstance.FaceCamStopSession();
    }
	
	/// <summary>
	/// Creates the 256×256 RGBA32 face-cam texture once, outside the editor. It hands Everyplay the
	/// texture's native id and size and shows it through the preview material; later calls reuse
	/// it.
	/// </summary>
	private void EP_SetUpTexture(){
		
		if (EP.PreviewTexture == null && !Application.isEditor)
            {
                EP.PreviewTexture = new Texture2D(256, 256, TextureFormat.RGBA32, false);
                EP.PreviewTexture.wrapMode = TextureWrapMode.Repeat;
                Everyplay.SharedInstance.FaceCamSetTargetTextureId(EP.PreviewTexture.GetNativeTextureID());
                Everyplay.SharedInstance.FaceCamSetTargetTextureWidth(EP.PreviewTexture.width);
                Everyplay.SharedInstance.FaceCamSetTargetTextureHeight(EP.PreviewTexture.height);

                Singleton.EP_PreviewTexture.mainTexture = EP.PreviewTexture;
            }
	}
	
    /// <summary>
    /// Static, so the Everyplay handlers are added once, no matter how many HUD instances start.
    /// </summary>
    static bool handlersSetUp = false;
    /// <summary>
    /// The handlers are static and reach the current HUD through Singleton.
    /// </summary>
    private static void HandleFaceCamSessionStopped()
    {
        EP.FaceCamState = false;
        Singleton.EP_Preview.SetActive(false);
    }

    private static void HandleFaceCamSessionStarted()
    {
        EP.FaceCamState = true;
        Singleton.EP_Preview.SetActive(true);
        Everyplay.SharedInstance.FaceCamSetPreviewVisible(false);
    }

    private static void HandleRecordingStopped()
    {
        EP.Recording = false;
    }

    private static void HandleRecordingStarted()
    {
        EP.Recording = true;
        Singleton.StartCoroutine(Singleton.EP_Recording());
    }

    /// <summary>
    /// Alternates the REC sprite between red and white every 0.5 s of scaled time while recording,
    /// then leaves it white.
    /// </summary>
    private System.Collections.IEnumerator EP_Recording()
    {
        int i = 0;
        while (EP.Recording)
        {
            var sprite = Singleton.EP_RecSprite;
            sprite.color = (i++) % 2 == 0 ? Color.red : Color.white;
            yield return new WaitForSeconds(0.5f);
        }

        Singleton.EP_RecSprite.color = Color.white;
    }


    /// <summary>
    /// Static recording state that outlives scene loads; Start replays Recording and FaceCamState
    /// into a new HUD.
    /// </summary>
    private static class EP
    {
        public static bool Shown;
        public static bool Recording;
        public static bool FaceCamState;
        public static bool FaceCamGranted;
        public static Texture2D PreviewTexture;
    }

    /// <summary>
    /// Stores the answer. When granted, it prepares the texture and starts the session that the
    /// toggle requested.
    /// </summary>
    private static void HandleFaceCamRecordingPermission(bool granted)
    {
        Debug.Log("Face Cam Session Granted: " + granted);
        EP.FaceCamGranted = granted;

        if (granted)
        {
            Singleton.EP_SetUpTexture();
            Everyplay.SharedInstance.FaceCamStartSession();
        }
    }

    /// <summary>
    /// Flips the flag through the AlwaysShowControls setter, which reports the change and applies
    /// it to the controls.
    /// </summary>
    private void Pause_ToggleVisuals()
    {
        AlwaysShowControls = !alwayShowControls;
        UILabel label = transform.FindChild("Camera/Anchor/Panel_Pause/Container/04_Visuals/Label").GetComponent<UILabel>();
    }

    /// <summary>
    /// Stores the new handedness, then re-mirrors the HUD at once.
    /// </summary>
    private void Pause_ToggleMirroring()
    {
        LeftHandedControls = !LeftHandedControls;
        UpdateMirrorNode();
    }

    /// <summary>
    /// Restores time, increments LevelChangeCaveTrigger.NoDeathCounter, and loads the next level.
    /// </summary>
    private void Pause_Skip()
    {
        Time.timeScale = 1;

        LevelChangeCaveTrigger.NoDeathCounter++;
        Debug.Log("NODEATH"+LevelChangeCaveTrigger.NoDeathCounter);
        LevelManager.GetInstance().NextLevel(false);
    }

	/// <summary>
	/// Cross-fades from the pause menu to level select over 1 s. The wait polls
	/// realtimeSinceStartup because it runs from the pause menu, where Time.timeScale may be 0 and
	/// WaitForSeconds would not advance. The pause menu is switched off only after the fade.
	/// </summary>
	private System.Collections.IEnumerator Pause_LvlSelect(){
        Analytics.ReportState(Analytics.Counters.LevelSelectorUsed);
        Singleton.LvlSelectMenu.SetActive(true);
		FadeTo(Sprites.LvlSelectMenu, 1, 1);
		FadeTo(Sprites.PauseMenu, 0, 1);
        float endTime = Time.realtimeSinceStartup + 1f;
        while((endTime - Time.realtimeSinceStartup) > 0)
            yield return 0;

		Singleton.PauseMenu.SetActive(false);
	}
	
	/// <summary>
	/// Reverse of Pause_LvlSelect: the pause menu is reactivated before fading in, and level select
	/// is switched off after its 1 s fade-out.
	/// </summary>
	private System.Collections.IEnumerator LvlSelect_Back(){
		Singleton.PauseMenu.SetActive(true);
		FadeTo(Sprites.LvlSelectMenu, 0, 1);
		FadeTo(Sprites.PauseMenu, 1, 1);
		float endTime = Time.realtimeSinceStartup + 1f;
        while((endTime - Time.realtimeSinceStartup) > 0)
            yield return 0;
			
		Singleton.LvlSelectMenu.SetActive(false);
	}
}
