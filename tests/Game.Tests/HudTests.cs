using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The HUD's pause menu, the level selector and the save-slot button.
/// </summary>
public class HudTests : GameTest
{
    /// <summary>
    /// Widget paths that HUDManager.Sprites.Init looks up in the HUD prefab.
    /// </summary>
    private static readonly string[] HudWidgets =
    {
        "Camera/Anchor/Panel_HUD/Arrows/Sprite (tapIndicator_big)",
        "Camera/Anchor/Panel_HUD/Arrows/Sprite (tapIndicator_small)",
        "Camera/Anchor/Panel_HUD/Compass",
        "Camera/Anchor_Top_Left/Panel_HUD/btn_pause/Sprite (pause)",
        "Camera/Anchor_Top_Left/Panel_HUD/btn_play/Sprite (playButton)",
        "Camera/Anchor_Bottom_Left/Panel_HUD/Input/btn_jump/Sprite_jump",
        "Camera/Anchor_Bottom_Left/Panel_HUD/Input/btn_jump/Sprite_punch_outline",
        "Camera/Anchor_Bottom_Left/Panel_HUD/Input/btn_jump/Indicator_fly",
        "Camera/Anchor_Bottom_Left/Panel_HUD/Input/btn_jump/Indicator_Jump",
        "Camera/Anchor_Bottom_Left/Panel_HUD/Input/btn_jump/Indicator_Punch",
        "Camera/Anchor_Bottom_Left/Panel_HUD/Input/btn_jump/Indicator_MaxExec",
        "Camera/Anchor_Bottom_Left/Panel_HUD/Input/btn_jump/Indicator_Teleport",
        "Camera/Anchor_Bottom_Left/Panel_HUD/Input/btn_punch/Sprite_punch",
        "Camera/Anchor_Bottom_Left/Panel_HUD/Input/btn_switch/Sprite_switch",
        "Camera/Anchor_Bottom_Left/Panel_HUD/Input/btn_switch/Head_Ataa",
        "Camera/Anchor_Bottom_Left/Panel_HUD/Input/btn_switch/Head_Fenlerix",
        "Camera/Anchor_Bottom_Left/Panel_HUD/Input/Thumbstick/Sprite_Joystick_Inner",
        "Camera/Anchor_Bottom_Left/Panel_HUD/Input/Thumbstick/Sprite_Joystick_Outer",
        "Camera/Anchor/Panel_Pause/Container/01_Resume",
        "Camera/Anchor/Panel_Help/Container/Hint",
        "Camera/Anchor/Panel_LvlSelect/Title",
    };

    /// <summary>
    /// The child at path under parent, made along the way.
    /// </summary>
    private static Transform Child(Transform parent, string path)
    {
        foreach (string name in path.Split('/'))
        {
            Transform next = parent.Find(name);
            if (next == null)
            {
                next = new GameObject(name).transform;
                next.parent = parent;
            }
            parent = next;
        }
        return parent;
    }

    /// <summary>
    /// The HUD prefab as the level holds it: widgets, labels, windows, buttons and tap hints.
    /// </summary>
    private static HUDManager MakeHud()
    {
        new GameObject("Scale Down Screen Rect");
        GameObject root = new GameObject("HUD");
        root.SetActive(false);
        Transform hudRoot = root.transform;
        foreach (string path in HudWidgets)
        {
            Child(hudRoot, path).gameObject.AddComponent<UIWidget>();
        }
        Child(hudRoot, "Camera/Anchor/Panel_Pause/Container/04_Visuals/Label").gameObject.AddComponent<UILabel>();
        Child(hudRoot, "Camera/Anchor/Panel_Pause/Container/06_HandToggle/Label").gameObject.AddComponent<UILabel>();
        Child(hudRoot, "Camera/Anchor_Bottom_Right/Panel_HUD");

        HUDManager hud = root.AddComponent<HUDManager>();
        hud.pauseMenuWindow = Child(hudRoot, "Camera/Anchor/Panel_Pause/Container").gameObject.AddComponent<UIWindow>();
        hud.controlHelpWindow = Child(hudRoot, "Camera/Anchor/Panel_Help/Container").gameObject.AddComponent<UIWindow>();
        hud.PauseButton = Child(hudRoot, "Camera/Anchor_Top_Left/Panel_HUD/btn_pause").gameObject;
        hud.PlayButton = Child(hudRoot, "Camera/Anchor_Top_Left/Panel_HUD/btn_play").gameObject;
        hud.PauseMenu = Child(hudRoot, "Camera/Anchor/Panel_Pause").gameObject;
        hud.LvlSelectMenu = Child(hudRoot, "Camera/Anchor/Panel_LvlSelect").gameObject;
        hud.HUDMirrorNode = Child(hudRoot, "Camera/Anchor_Bottom_Left");
        hud.JumpTapHint = TapHint(hudRoot, "JumpTapHint");
        hud.JumpTapHintLeft = TapHint(hudRoot, "JumpTapHintLeft");
        hud.SwitchTapHint = TapHint(hudRoot, "SwitchTapHint");
        hud.SwitchTapHintLeft = TapHint(hudRoot, "SwitchTapHintLeft");
        hud.MoveTapHint = TapHint(hudRoot, "MoveTapHint");
        hud.MoveTapHintLeft = TapHint(hudRoot, "MoveTapHintLeft");
        hud.PunchTapHint = TapHint(hudRoot, "PunchTapHint");
        hud.PunchTapHintLeft = TapHint(hudRoot, "PunchTapHintLeft");
        hud.punchControlHelp = Child(hudRoot, "Camera/Anchor/Hints/PunchHelp").gameObject.AddComponent<PlayMakerFSM>();
        root.SetActive(true);
        return hud;
    }

    private static GameObject TapHint(Transform hudRoot, string name)
    {
        GameObject hint = Child(hudRoot, "Camera/Anchor/Hints/" + name).gameObject;
        hint.AddComponent<ParticleSystem>();
        return hint;
    }

    [Fact]
    public void PauseButtonPausesTheGameAndPlayResumesIt()
    {
        HUDManager hud = MakeHud();
        UIWidget resume = hud.pauseMenuWindow.transform.Find("01_Resume").GetComponent<UIWidget>();
        Host.Step();
        hud.SetPauseButtonActive(true);

        hud.SendMessage("btnPauseArea");
        Host.Step(60);

        Assert.Equal(0f, Time.timeScale);
        Assert.True(hud.pauseMenuWindow.gameObject.activeSelf);
        Assert.False(hud.pauseMenuWindow.isInTransition);
        Assert.Equal(1f, resume.alpha);

        hud.SendMessage("btnPauseArea");
        Host.Step(60);

        Assert.Equal(1f, Time.timeScale);
        Assert.False(hud.pauseMenuWindow.gameObject.activeSelf);
    }

    [Fact]
    public void RestartReloadsTheLevelFromItsStart()
    {
        Host.RegisterLevel("01_Cave", () =>
        {
            MakeHud();
            new GameObject("MainFlow").AddComponent<LevelManager>();
            new GameObject("crate");
        });
        Host.RegisterLevel("TransitionScene", () => new GameObject("Transition").AddComponent<TransitionScene>());
        Application.LoadLevel("01_Cave");
        Host.Step(2);
        // The father has reached a checkpoint and the crate has been moved; then the game is
        // paused.
        PlayerPrefs.SetString("01_Cave_father", "Checkpoint2");
        GameObject.Find("crate").transform.position = new Vector3(5, 0, 0);
        HUDManager.Pause();
        Host.Step();

        HUDManager.Singleton.SendMessage("Pause_Restart");
        Host.Step(120);

        Assert.Equal("01_Cave", Application.loadedLevelName);
        Assert.Equal(Vector3.zero, GameObject.Find("crate").transform.position);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(PlayerPrefs.HasKey("01_Cave_father"));
    }

    private static UILevelSelector.GameSlot Slot(string title, string level)
    {
        UILevelSelector.GameSlot slot = new UILevelSelector.GameSlot();
        slot.LevelTitle = title;
        slot.Level = level;
        return slot;
    }

    /// <summary>
    /// The start menu's level selector, with an inactive item template as its prefab.
    /// </summary>
    private static void BuildStartMenu()
    {
        new GameObject("CameraFade").AddComponent<CameraFade>();

        GameObject template = new GameObject("LevelItem");
        template.SetActive(false);
        LevelSelectorItem item = template.AddComponent<LevelSelectorItem>();
        item.levelSprite = Child(template.transform, "Sprite").gameObject.AddComponent<UISprite>();
        item.lbTitle = Child(template.transform, "Title").gameObject.AddComponent<UILabel>();
        item.lbTitle.gameObject.AddComponent<LocalizedObject>();
        item.lbDescription = Child(template.transform, "Description").gameObject.AddComponent<UILabel>();

        GameObject menu = new GameObject("LevelSelector");
        menu.SetActive(false);
        UILevelSelector selector = menu.AddComponent<UILevelSelector>();
        selector.itemPrefab = item;
        selector.grid = Child(menu.transform, "Grid");
        selector.gameSlots = new[] { Slot("Cave", "01_Cave"), Slot("Forest", "02_Forest"), Slot("Shrine", "03_Shrine") };
        menu.SetActive(true);
    }

    [Fact]
    public void LevelSelectorListsTheUnlockedLevelsAndAClickLoadsOneInTheChosenSlot()
    {
        Host.RegisterLevel("StartMenu", BuildStartMenu);
        Host.RegisterLevel("01_Cave", () => { });
        Host.RegisterLevel("02_Forest", () => { });
        Host.RegisterLevel("03_Shrine", () => { });
        Host.RegisterLevel("TransitionScene", () => new GameObject("Transition").AddComponent<TransitionScene>());
        // In save slot 1 the player has reached the first two levels; each level start unlocks
        // itself, as MainFlow does.
        SaveSlotManager.sharedManager().SetCurrentSlotIndex(1);
        foreach (string level in new[] { "01_Cave", "02_Forest" })
        {
            Application.LoadLevel(level);
            Host.Step();
            LevelManager.UnlockLevels();
        }
        Application.LoadLevel("StartMenu");
        Host.Step();

        LevelSelectorItem[] items = Object.FindObjectOfType<UILevelSelector>().grid.GetComponentsInChildren<LevelSelectorItem>();
        Assert.Equal(new[] { "Cave", "Forest" }, items.Select(i => i.lbTitle.text).ToArray());

        items[1].SendMessage("OnClick");
        Host.Step(300);

        Assert.Equal("02_Forest", Application.loadedLevelName);
        Assert.Equal(1, SaveSlotManager.sharedManager().CurrentSlotIndex);
    }

    [Fact]
    public void SaveSlotButtonIsHiddenWhenNoSlotIsUsed()
    {
        UISaveSelector saves = new GameObject("SaveSelector").AddComponent<UISaveSelector>();
        GameObject button = new GameObject("btn_saveSlots");
        button.SetActive(false);
        button.AddComponent<SaveSlotSelectorButtonVisibility>().saveSlotSelector = saves;

        button.SetActive(true);
        Assert.False(button.activeSelf);

        // Once a game is saved in a slot, the button stays when shown.
        SaveSlotManager.sharedManager().SaveDataToCloud();
        button.SetActive(true);
        Assert.True(button.activeSelf);
    }
}
