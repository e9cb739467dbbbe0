/*
 * Records collected items as stored integers, 1 meaning collected, and reports rune achievements
 * as the collected share grows. In play mode one instance is kept across scene loads.
 */
using UnityEngine;

public class CollectibleItemManager : MonoBehaviour
{
    static CollectibleItemManager sharedInstance = null;

    public static CollectibleItemManager sharedManager()
    {
        return sharedInstance;
    }

    /// <summary>
    /// A later duplicate destroys its own object, so sharedManager keeps returning the first
    /// instance.
    /// </summary>
    void Awake()
    {
        // Singleton pattern
        if (sharedInstance == null)
        {
            sharedInstance = this;
            if(Application.isPlaying) DontDestroyOnLoad(gameObject);
        }
        else if (sharedInstance != this)
        {
            Destroy(gameObject);
        }
	}

    public bool isItemCollected(CollectibleItems item)
    {
        return isItemCollected(item.ToString());
    }

    public bool isItemCollected(string item)
    {
        // An item never stored reads as 0, which means not collected.
        int collected = OneGamePrefab.Get(item.ToString(), 0);

        if (collected == 1)
        {
            Debug.Log("COLLECTIBLE ITEM " + item + " COLLECTED TRUE");
            return true;
        }
        else
        {
            Debug.Log("COLLECTIBLE ITEM " + item + " COLLECTED FALSE");
            return false;
        }
    }

    public void CollectItem(CollectibleItems item)
    {
        OneGamePrefab.Set(item.ToString(), 1, true);

        // Measured after storing, so the item just collected is counted.
        float ratio = CollectedRatio();

        Achievements.Report(Achievements.Achievement.CollectARune, 100f);
        if (ratio >= 0.5f)
        {
            Achievements.Report(Achievements.Achievement.CollectHalfOfTheRunes, 100f);        
        }
        if (ratio >= 1f)
        {
            Achievements.Report(Achievements.Achievement.CollectAllRunes, 100f);
        }
    }

    private float CollectedRatio()
    {
        var items = EvlalixUtils.EnumNames<CollectibleItems>();

        int count = 0;
        // The last enum name is left out of both count and total: with 11 names, 10 are checked,
        // and 5 collected gives 0.5, which meets the half threshold.
        for (int i = 0; i < items.Length-1; i++)
        {
            if (isItemCollected(items[i])) count++;
        }
        return (float)count / (items.Length - 1);
    }
}
