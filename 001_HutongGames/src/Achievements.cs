/*
 * Unlocks and resets achievements through SteamManager's shared instance, using each Achievement
 * value's name as its id. Report sets and stores an achievement only when its id is not yet
 * unlocked; a repeat report just logs that it was already unlocked.
 */
using UnityEngine;

// ReSharper disable InconsistentNaming
public class Achievements : MonoBehaviour {

    public enum Achievement {
        EnemyDefeat,
        Teleports,
        FreezeSave,
        FiveScenes,
        Trinity,
        Raven,
        Bear,
        Narwhal,
        EnemySpree,
        TenScenes,
        FinishNoDeath,
        FinishQuickly,
        TheRightWay,
        AboveTheYetis,
        HighAndCold,
        TheTonrar,
        AfraidOfTheDark,
        CollectARune,
        CollectHalfOfTheRunes,
        CollectAllRunes
    };

    public static void ClearAllAchievements(){
        // Clears every name that EvlalixUtils.EnumNames gives for Achievement, storing stats after
        // each single clear rather than once at the end.
        foreach (var ac in EvlalixUtils.EnumNames<Achievement>()) {
            SteamManager.sharedManager().ClearAchievement(ac);
            SteamManager.sharedManager().StoreStats();
        }
    }

    public static void Report(Achievement ac, float progreess = 100f) {
        if (!SteamManager.sharedManager().GetAchievementStatus(ac.ToString())) {
            Debug.Log("UNLOCKED ACHIEVMENT " + ac.ToString());
            SteamManager.sharedManager().SetAchievement(ac.ToString());
            SteamManager.sharedManager().StoreStats();
            return;
        }
        Debug.Log("ACHIEVMENT ALREADY UNLOCKED " + ac.ToString());
    }

    private static void ProgressUpdate(bool success) {
    }
}
