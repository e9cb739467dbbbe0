using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The HUD's pause menu, the level selector and the save-slot button.
/// </summary>
public class HudTests : GameTest
{
    /// <summary>
    /// A mouse click at that screen point: pressed one frame, released the next.
    /// </summary>
    private static void Click(float x, float y)
    {
        Host.SetMouse(new Vector3(x, y, 0f));
        Host.SetMouseButton(0, true);
        Host.Step();
        Host.SetMouseButton(0, false);
        Host.Step();
    }

    [Fact]
    public void ClicksOnThePauseAreaAndButtonPauseTheGameAndPlayResumesIt()
    {
        StartLevel();
        // The first click on the pause area shows the pause button; a click on it pauses.
        Click(100f, 700f);
        Assert.False(HUDManager.Paused);
        Click(50f, 718f);
        Host.Step(60);
        Assert.True(HUDManager.Paused);
        Assert.True(HUDManager.Singleton.pauseMenuWindow.gameObject.activeSelf);

        // Play, in the pause window.
        Click(512f, 484f);
        Host.Step(60);
        Assert.False(HUDManager.Paused);
        Assert.False(HUDManager.Singleton.pauseMenuWindow.gameObject.activeSelf);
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
