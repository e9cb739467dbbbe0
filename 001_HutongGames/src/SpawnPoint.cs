using UnityEngine;

/// <summary>
/// Where one character enters the level, with the level's theme. Its Checkpoint children are the
/// places the character comes back to: a Checkpoint reached stores its name under the key
/// "level_character" (e.g. "38_Shrine_Narwal_son"), and a reloaded level starts the character there.
/// </summary>
public class SpawnPoint : MonoBehaviour
{
    /// <summary>
    /// Raised once per character, after it is set up and its spawn sequence has started.
    /// </summary>
    public static event System.Action<PlatformerController> OnCharacterSpawned;

    public PlatformerController character;

    /// <summary>
    /// Whether the character is the father or the son; set before it initializes.
    /// </summary>
    public bool isFather = true;

    /// <summary>
    /// The character the player controls when the level starts. One spawn point of the level sets it.
    /// </summary>
    public bool startsControlled = false;

    public ThemePackage themePackage = new ThemePackage();

    /// <summary>
    /// Checkpoint set during play with SetSpawnPoint; null until then.
    /// </summary>
    private Transform checkpoint;

    public ThemePackage ThemePackage
    {
        get
        {
            return themePackage;
        }
    }

    /// <summary>
    /// Key of the saved checkpoint. Checkpoint writes it, HUDManager's restart and the level change
    /// delete it.
    /// </summary>
    private string CheckpointKey
    {
        get
        {
            return Application.loadedLevelName + "_" + character.name.ToLower();
        }
    }

    /// <summary>
    /// Sets up the character: father or son first (Initialize depends on it), then its spawn point,
    /// Initialize (which places it at GetPosition), control, and the spawn sequence. MainFlow calls
    /// it once per spawn point.
    /// </summary>
    public void Startup()
    {
        // A level loaded afresh starts with no checkpoint reached.
        if (!LevelManager.ReloadingLevel)
            PlayerPrefs.DeleteKey(CheckpointKey);

        if (isFather)
            PlatformerController.SetFather(character);
        else
            PlatformerController.SetSon(character);

        character.SetSpawnPoint(this);
        character.SpawnPoint = this;

        character.Initialize();

        if (startsControlled)
            PlatformerController.SetControl(character);
        else
            character.SetControllable(false);

        character.DoSpawnSecuence();

        if (OnCharacterSpawned != null)
            OnCharacterSpawned(character);
    }

    /// <summary>
    /// Where the character starts: the saved checkpoint when the level is reloaded, else this point.
    /// </summary>
    public Vector3 GetPosition()
    {
        Transform saved = LevelManager.ReloadingLevel ? GetSavedCheckpoint() : null;

        if (saved)
            return saved.position;

        return transform.position;
    }

    /// <summary>
    /// Where the character respawns after a death: the last checkpoint reached, else the start.
    /// </summary>
    public Vector3 GetSpawnPointPosition()
    {
        if (checkpoint)
            return checkpoint.position;

        Transform saved = GetSavedCheckpoint();

        if (saved)
            return saved.position;

        return GetPosition();
    }

    public void SetSpawnPoint(Transform checkpoint)
    {
        this.checkpoint = checkpoint;
    }

    /// <summary>
    /// The child named by the saved key, or null when none is saved.
    /// </summary>
    private Transform GetSavedCheckpoint()
    {
        string name = OneGamePrefab.Get<string>(CheckpointKey, string.Empty);

        if (name == string.Empty)
            return null;

        return transform.Find(name);
    }
}
