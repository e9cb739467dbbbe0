using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs one level: the fade-in at the start, the change to the next level or a reload, and the
/// checkpoint register. Entities and callback pairs register once; Commit snapshots all of them and
/// RollBack restores the last snapshot. MainFlow adds it after the death manager.
/// </summary>
public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so entities polling GetInstance find it as soon as MainFlow adds the component.
    /// After a scene load it reads as null until the next level adds its own.
    /// </summary>
    private static LevelManager instance = null;

    public static LevelManager GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// True while the current level is loaded again by ReloadLevel. Spawn points and the cave start
    /// trigger then use the checkpoint saved under "level_character".
    /// </summary>
    public static bool ReloadingLevel { get; set; }

    /// <summary>
    /// The preloaded next level, held back until NextLevel activates it (async loading only).
    /// </summary>
    public static AsyncOperation loading;

    /// <summary>
    /// OneGamePrefab key of the unlocked levels: a JSON object from build index to scene name. It is
    /// the one key OneGamePrefab.Clear keeps.
    /// </summary>
    public const string UNLOCKED_LEVELS_KEY = "UnlockedLevelNames";

    private float fadeInDuration = 3f;
    private bool fadeFromWhite = false;

    private List<Entity> entities = new List<Entity>();
    private List<System.Action> commitCallbacks = new List<System.Action>();
    private List<System.Action> rollbackCallbacks = new List<System.Action>();

    /// <summary>
    /// The checkpoint each character was last seen at, by its "level_character" key.
    /// </summary>
    private Dictionary<string, string> reachedCheckpoints = new Dictionary<string, string>();

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Takes a checkpoint snapshot when a character reaches a checkpoint, which stores its name
    /// under the character's "level_character" key.
    /// </summary>
    void Update()
    {
        bool reached = false;

        foreach (SpawnPoint point in FindObjectsOfType(typeof(SpawnPoint)) as SpawnPoint[])
        {
            if (!point.character)
                continue;

            string key = Application.loadedLevelName + "_" + point.character.name.ToLower();
            string checkpoint = OneGamePrefab.Get<string>(key, "");
            string last;

            if (reachedCheckpoints.TryGetValue(key, out last) && last != checkpoint)
                reached = true;

            reachedCheckpoints[key] = checkpoint;
        }

        if (reached)
            Commit();
    }

    /// <summary>
    /// Stores how the level fades in. The screen stays covered until StartLevel.
    /// </summary>
    public void Initialize(float fadeInDuration, bool fadeFromWhite)
    {
        instance = this;
        this.fadeInDuration = fadeInDuration;
        this.fadeFromWhite = fadeFromWhite;
    }

    /// <summary>
    /// Fades the screen in from the level's colour and the sound in from silence, then takes the
    /// first checkpoint snapshot.
    /// </summary>
    public void StartLevel()
    {
        if (fadeFromWhite)
            CameraFade.FadeFromWhite(fadeInDuration);
        else
            CameraFade.FadeFromBlack(fadeInDuration);

        AudioManager.FadeAudio(fadeInDuration, 0f, 1f);

        Commit();
    }

    /// <summary>
    /// Loads the next build index, wrapping to 0 after the last one, the same way NextLevel.LoadLevel
    /// does. With async loading a preloaded level is activated instead.
    /// </summary>
    public void NextLevel(bool useWhite = false)
    {
        ReloadingLevel = false;

        int next = (Application.loadedLevel + 1) % Application.levelCount;

        if (MainFlow.UseAsyncLoading && loading != null)
        {
            loading.allowSceneActivation = true;
        }
        else if (MainFlow.UseTransitionScene)
        {
            TransitionScene.LoadLevel(next, useWhite);
        }
        else
        {
            Application.LoadLevel(next);
        }
    }

    /// <summary>
    /// Loads the current level again. The characters start at their saved checkpoints, unless the
    /// caller deleted the "level_character" keys first (a restart).
    /// </summary>
    public void ReloadLevel()
    {
        ReloadingLevel = true;

        if (MainFlow.UseTransitionScene)
            TransitionScene.LoadLevel(Application.loadedLevel);
        else
            Application.LoadLevel(Application.loadedLevel);
    }

    /// <summary>
    /// Loads a scene by name (a menu, the credits or a level), from its start.
    /// </summary>
    public static void LoadLevel(string sceneName)
    {
        ReloadingLevel = false;

        if (MainFlow.UseTransitionScene)
            TransitionScene.LoadLevel(sceneName);
        else
            Application.LoadLevel(sceneName);
    }

    /// <summary>
    /// Records the scene that is starting as unlocked, so the level selector offers it. Static: it
    /// also runs in scenes without a level manager.
    /// </summary>
    public static void UnlockLevels()
    {
        Dictionary<string, object> unlocked = GetUnlockedLevels();
        string index = Application.loadedLevel.ToString();

        if (unlocked.ContainsKey(index) && (string)unlocked[index] == Application.loadedLevelName)
            return;

        unlocked[index] = Application.loadedLevelName;
        OneGamePrefab.Set<string>(UNLOCKED_LEVELS_KEY, MiniJSON.Json.Serialize(unlocked), false);
    }

    /// <summary>
    /// The unlocked levels, build index (as a string) to scene name.
    /// </summary>
    public static Dictionary<string, object> GetUnlockedLevels()
    {
        Dictionary<string, object> unlocked = MiniJSON.Json.Deserialize(OneGamePrefab.Get<string>(UNLOCKED_LEVELS_KEY, "{}")) as Dictionary<string, object>;

        if (unlocked == null)
            unlocked = new Dictionary<string, object>();

        return unlocked;
    }

    #region Checkpoints

    public void RegisterEntity(Entity e)
    {
        if (!entities.Contains(e))
            entities.Add(e);
    }

    /// <summary>
    /// For state that is not an Entity: commit runs on every Commit, rollback on every RollBack.
    /// </summary>
    public void RegisterCallBack(System.Action commit, System.Action rollback)
    {
        commitCallbacks.Add(commit);
        rollbackCallbacks.Add(rollback);
    }

    /// <summary>
    /// Snapshots every registered entity and callback, e.g. when a checkpoint is reached.
    /// Destroyed entities are dropped.
    /// </summary>
    public void Commit()
    {
        entities.RemoveAll(e => e == null);

        foreach (Entity e in entities.ToArray())
            e.CPCommit();

        foreach (System.Action commit in commitCallbacks.ToArray())
            commit();
    }

    /// <summary>
    /// Restores the last snapshot of every registered entity and callback, e.g. after a death.
    /// </summary>
    public void RollBack()
    {
        entities.RemoveAll(e => e == null);

        foreach (Entity e in entities.ToArray())
            e.CPRollBack();

        foreach (System.Action rollback in rollbackCallbacks.ToArray())
            rollback();
    }

    #endregion
}
