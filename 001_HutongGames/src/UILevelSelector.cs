using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level-select grid: one LevelSelectorItem for each unlocked level, cloned from itemPrefab
/// under grid each time the menu is shown. A click on an item loads its level in the current save
/// slot.
/// </summary>
public class UILevelSelector : MonoBehaviour
{
    [System.Serializable]
    public class GameSlot
    {
        public string LevelTitle;
        public string levelDescription;
        public string levelSpriteName;
        /// <summary>
        /// The scene name.
        /// </summary>
        public string Level;
    }

    /// <summary>
    /// Every level in play order; only the unlocked ones get an item.
    /// </summary>
    public GameSlot[] gameSlots = new GameSlot[0];
    public LevelSelectorItem itemPrefab;
    public Transform grid;
    /// <summary>
    /// Local offset from one item to the next.
    /// </summary>
    public Vector3 itemSpacing = new Vector3(0, -100, 0);

    private List<LevelSelectorItem> items = new List<LevelSelectorItem>();

    void OnEnable()
    {
        Refresh();
    }

    /// <summary>
    /// Rebuilds the items from the levels unlocked now.
    /// </summary>
    private void Refresh()
    {
        foreach (LevelSelectorItem item in items)
        {
            if (item)
            {
                Destroy(item.gameObject);
            }
        }
        items.Clear();

        // Build index (as a string) to scene name.
        Dictionary<string, object> unlocked = LevelManager.GetUnlockedLevels();
        int saveSlot = SaveSlotManager.sharedManager().CurrentSlotIndex;
        foreach (GameSlot slot in gameSlots)
        {
            foreach (KeyValuePair<string, object> level in unlocked)
            {
                if ((string)level.Value == slot.Level)
                {
                    LevelSelectorItem item = (LevelSelectorItem)Instantiate(itemPrefab);
                    item.gameObject.SetActive(true);
                    item.transform.parent = grid;
                    item.transform.localPosition = itemSpacing * items.Count;
                    item.SetGameSlot(slot);
                    item.setLevelIndex(int.Parse(level.Key));
                    item.setSaveSlotIndex(saveSlot);
                    items.Add(item);
                    break;
                }
            }
        }
    }
}
