using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The HUD's pause menu, the level selector and the save-slot button.
/// </summary>
public class HudTests : GameTest
{
    /// <summary>
    /// The demo's HUD with the parts the pause menu uses besides: the pause and help windows (each
    /// with a widget) and the tap hints it stops.
    /// </summary>
    private static HUDManager MakeHud()
    {
        HUDManager hud = DemoLevel.Hud();
        GameObject root = hud.gameObject;
        DemoLevel.Path(root, "Camera/Anchor/Panel_Pause/Container/01_Resume").AddComponent<UIWidget>();
        DemoLevel.Path(root, "Camera/Anchor/Panel_Help/Container/Hint").AddComponent<UIWidget>();
        hud.pauseMenuWindow = DemoLevel.Path(root, "Camera/Anchor/Panel_Pause/Container").AddComponent<UIWindow>();
        hud.controlHelpWindow = DemoLevel.Path(root, "Camera/Anchor/Panel_Help/Container").AddComponent<UIWindow>();
        hud.JumpTapHint = TapHint(root, "JumpTapHint");
        hud.JumpTapHintLeft = TapHint(root, "JumpTapHintLeft");
        hud.SwitchTapHint = TapHint(root, "SwitchTapHint");
        hud.SwitchTapHintLeft = TapHint(root, "SwitchTapHintLeft");
        hud.MoveTapHint = TapHint(root, "MoveTapHint");
        hud.MoveTapHintLeft = TapHint(root, "MoveTapHintLeft");
        root.SetActive(true);
        return hud;
    }

    private static GameObject TapHint(GameObject root, string name)
    {
        GameObject hint = DemoLevel.Path(root, "Camera/Anchor/Hints/" + name);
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
        item.levelSprite = DemoLevel.Child(template, "Sprite").AddComponent<UISprite>();
        item.lbTitle = DemoLevel.Child(template, "Title").AddComponent<UILabel>();
        item.lbTitle.gameObject.AddComponent<LocalizedObject>();
        item.lbDescription = DemoLevel.Child(template, "Description").AddComponent<UILabel>();

        GameObject menu = new GameObject("LevelSelector");
        menu.SetActive(false);
        UILevelSelector selector = menu.AddComponent<UILevelSelector>();
        selector.itemPrefab = item;
        selector.grid = DemoLevel.Child(menu, "Grid").transform;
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
