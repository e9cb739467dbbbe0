/*
 * Drives whole levels registered with Host by name: RegisterLevels builds Level1 from the demo's
 * flat level with a checkpoint on the father's spawn point, and StartLevel(string) loads it
 * through LoadAndStart. LoadAndStart waits for a MainFlow other than the one before the load and
 * for Initialized, so reloads, restarts and first loads are handled alike. The StartLevel calls
 * with no name or only sonX use the base class's larger flat level instead. The static start and
 * checkpoint positions serve both to build Level1 and as the expected positions in the asserts.
 * The save-slot tests need no level and work on the prefs, progression and slot manager directly.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The level flow: MainFlow's start with the spawn points, checkpoints and reloads, the checkpoint
/// register, the change to the next level, the save slots, and the camera on the controlled
/// character.
/// </summary>
public class LevelFlowTests : GameTest
{
    /// <summary>
    /// The x values here are passed to DemoLevel.Flat in RegisterLevels, so the asserts compare
    /// against the same numbers the level was built from.
    /// </summary>
    static readonly Vector3 FatherStart = new Vector3(-4f, 0f, 0f);
    static readonly Vector3 SonStart = new Vector3(-6f, 0f, 0f);
    /// <summary>
    /// Only its x is used when building Level1, as the checkpoint's place on the father's spawn
    /// point; tests move the father here to reach it.
    /// </summary>
    static readonly Vector3 FatherCheckpoint = new Vector3(12f, 0f, 0f);

    [Fact]
    public void MainFlowSpawnsFatherAndSonAtTheirPointsAndEndsInitialized()
    {
        StartLevel("Level1");
        Host.Step(30);

        PlatformerController father = PlatformerController.GetFather();
        PlatformerController son = PlatformerController.GetSon();
        Assert.True(MainFlow.Initialized);
        // The father starts with control, and the asserts below check the characters' names and x
        // positions against FatherSpawn and SonStart.
        Assert.Same(father, PlatformerController.GetControlled());
        Assert.Equal("Father", father.name);
        Assert.Equal("Son", son.name);
        Assert.Equal(FatherStart.x, father.transform.position.x, 3);
        Assert.Equal(SonStart.x, son.transform.position.x, 3);
        // Same checks reference identity: the father carries the very theme object of the spawn
        // point he came from.
        Assert.Same(GameObject.Find("FatherSpawn").GetComponent<SpawnPoint>().ThemePackage, father.CurrentTheme);
    }

    [Fact]
    public void AReloadStartsAtTheCheckpointReachedAndARestartAtTheStart()
    {
        StartLevel("Level1");

        // The father reaches his checkpoint.
        PlatformerController.GetFather().transform.position = FatherCheckpoint;
        // Two frames pass with the father on the checkpoint before the reload, so that the
        // checkpoint is reached while the level still runs.
        Host.Step(2);
        LoadAndStart(() => LevelManager.GetInstance().ReloadLevel());

        Assert.Equal(FatherCheckpoint.x, PlatformerController.GetFather().transform.position.x, 3);
        // Only the father's spawn point has a checkpoint, so the son comes back to his start.
        Assert.Equal(SonStart.x, PlatformerController.GetSon().transform.position.x, 3);

        // The pause menu's restart button, the game paused.
        HUDManager.Pause();
        Host.Step();
        // The restart is sent while paused; the asserts show it returns to the start rather than
        // the checkpoint, and with time scale back at 1.
        LoadAndStart(() => HUDManager.Singleton.gameObject.SendMessage("Pause_Restart"));

        Assert.Equal(FatherStart.x, PlatformerController.GetFather().transform.position.x, 3);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ACheckpointReachedCommitsTheEntitiesThatARollBackRestores()
    {
        StartLevel("Level1");
        GameObject block = new GameObject("Block");
        block.AddComponent<Entity>();
        // The block starts before it is moved; its x of 5 when the checkpoint is reached is what
        // the roll back must return, not the later 9.
        Host.Step(2);

        block.transform.position = new Vector3(5f, 2f, 0f);
        PlatformerController.GetFather().transform.position = FatherCheckpoint;
        Host.Step(2);
        block.transform.position = new Vector3(9f, 2f, 0f);
        LevelManager.GetInstance().RollBack();

        Assert.Equal(new Vector3(5f, 2f, 0f), block.transform.position);
    }

    [Fact]
    public void GoingToTheBackgroundSchedulesTheRemindersForTheStoryReachedOnce()
    {
        StartLevel();

        Host.Pause(true);
        // The second pause must not schedule more: the count stays 12, all with the same message.
        Host.Pause(true);

        Assert.Equal(12, RenronexExtentions.Scheduled.Count);
        Assert.All(RenronexExtentions.Scheduled, n => Assert.Equal("Push1_a", n.Message));
    }

    [Fact]
    public void NextLevelLoadsTheNextRegisteredLevel()
    {
        RegisterLevels();
        Host.RegisterLevel("Level", () => new GameObject("Level").AddComponent<LevelManager>());
        Host.RegisterLevel("NextOne", () => new GameObject("NextOne"));
        Application.LoadLevel("Level");
        Host.Step(1);

        LevelManager.GetInstance().NextLevel();
        // The one-argument StepUntil fails the test if NextOne has not appeared within 600 frames.
        StepUntil(() => GameObject.Find("NextOne") != null);

        Assert.Equal("NextOne", Application.loadedLevelName);
    }

    [Fact]
    public void ASavedSlotRestoresPrefsAndProgression()
    {
        OneGamePrefab.Set("TestScore", 5, false);
        GameProgression.TrinityReached.Set(true);
        GameProgression.RegisterLevel("Level1");
        SaveSlotManager.sharedManager().SaveDataToCloud();

        OneGamePrefab.Set("TestScore", 9, false);
        GameProgression.TrinityReached.Set(false);
        GameProgression.LevelsCompleted.Set(new List<object>());
        // Nothing set the slot index, so the save went to slot 0; loading slot 0 from the file
        // brings back 5 over 9, the Trinity flag and Level1.
        RestartSaveSlotManager();
        SaveSlotManager.sharedManager().SetCurrentSlotIndex(0);

        Assert.Equal(5, OneGamePrefab.Get("TestScore", 0));
        Assert.True(GameProgression.TrinityReached);
        Assert.True(GameProgression.PlayedLevel("Level1"));
    }

    [Fact]
    public void ACollectedRuneCountsAndSurvivesASaveAndLoad()
    {
        CollectibleItemManager items = new GameObject("Items").AddComponent<CollectibleItemManager>();

        items.CollectItem(CollectibleItems.Rune3);
        Assert.True(items.isItemCollected(CollectibleItems.Rune3));
        Assert.False(items.isItemCollected(CollectibleItems.Rune4));

        // The prefs are lost, as by "delete stats"; the save slot still holds the rune.
        OneGamePrefab.Clear();
        // The collected state is read from the prefs, so clearing them hides the rune until the
        // slot is loaded again.
        Assert.False(items.isItemCollected(CollectibleItems.Rune3));
        RestartSaveSlotManager();
        SaveSlotManager.sharedManager().SetCurrentSlotIndex(0);

        Assert.True(items.isItemCollected(CollectibleItems.Rune3));
    }

    [Fact]
    public void AnUnusedSlotStartsEmptyAndTheFirstKeepsItsRune()
    {
        CollectibleItemManager items = new GameObject("Items").AddComponent<CollectibleItemManager>();
        items.CollectItem(CollectibleItems.Rune3);
        GameProgression.TrinityReached.Set(true);
        SaveSlotManager slots = SaveSlotManager.sharedManager();
        slots.SaveDataToCloud();

        slots.SetCurrentSlotIndex(1);
        // Slot 1 was never saved, so switching to it leaves no rune and no Trinity flag; switching
        // back to 0 restores the rune.
        Assert.False(items.isItemCollected(CollectibleItems.Rune3));
        Assert.False(GameProgression.TrinityReached);

        slots.SetCurrentSlotIndex(0);
        Assert.True(items.isItemCollected(CollectibleItems.Rune3));
    }

    /// <summary>
    /// Drops the save manager, so the next one reads the slots from the file.
    /// </summary>
    static void RestartSaveSlotManager()
    {
        // DestroyImmediate removes it at once, so the next sharedManager call creates a new
        // manager within the same test.
        Object.DestroyImmediate(SaveSlotManager.sharedManager().gameObject);
    }

    static void StartLevel(string name)
    {
        RegisterLevels();
        LoadAndStart(() => Application.LoadLevel(name));
    }

    /// <summary>
    /// Runs the load, then steps until the new level's MainFlow has finished its start.
    /// </summary>
    static void LoadAndStart(System.Action load)
    {
        // Cast to object so the comparison is by reference and not by UnityEngine.Object's
        // overloaded equality; a null previous is matched by any new instance.
        object previous = MainFlow.GetInstance();
        load();
        StepUntil(() => (object)MainFlow.GetInstance() != previous && MainFlow.Initialized);
    }

    static void StepUntil(System.Func<bool> done)
    {
        StepUntil(done, 600);
        Assert.True(done());
    }

    /// <summary>
    /// Level1 is a flat level of the demo's, the father's spawn point with a checkpoint.
    /// </summary>
    static void RegisterLevels()
    {
        Host.RegisterLevel("TransitionScene", () => new GameObject("Transition").AddComponent<TransitionScene>());
        // Element 0 of Flat's result is the father's spawn point, which gets the checkpoint at
        // FatherCheckpoint.x.
        Host.RegisterLevel("Level1", () => DemoLevel.Checkpoint(DemoLevel.Flat(-50f, 50f, FatherStart.x, SonStart.x)[0], FatherCheckpoint.x));
    }

    [Fact]
    public void TheCameraFollowsTheFatherAndAfterASwitchMovesOverToTheSonAndFollowsHim()
    {
        // Base StartLevel: father at 0 with control, son at -10; the camera starts on the father
        // within 0.1.
        StartLevel(sonX: -10f);
        Transform camera = Camera.main.transform;
        Transform father = PlatformerController.GetFather().transform;
        Transform son = PlatformerController.GetSon().transform;
        Assert.Equal(father.position.x, camera.position.x, 0.1);

        Hold(KeyCode.D);
        Assert.True(father.position.x > 2f, "father at " + father.position.x);
        Assert.Equal(father.position.x, camera.position.x, 0.5);

        // One frame of Tab switches control; the 180 frames after it give the camera time to move
        // over to the son.
        Hold(KeyCode.Tab, 1);
        Host.Step(180);
        Assert.Equal(CameraController.TargetMode.Son, CameraController.GetInstance().GetCurrentTargetMode());
        Assert.Equal(son.position.x, camera.position.x, 0.5);

        Hold(KeyCode.A);
        // From -10, holding A for 300 frames must take the son past -12 while the camera keeps
        // within 0.5 of him.
        Assert.True(son.position.x < -12f, "son at " + son.position.x);
        Assert.Equal(son.position.x, camera.position.x, 0.5);
    }

    /// <summary>
    /// Holds the key for that many frames, then lets the camera settle for a second.
    /// </summary>
    static void Hold(KeyCode key, int frames = 300)
    {
        Host.SetKey(key, true);
        // Both keys and camera settle are in frames at the host's step, so the default 300 hold is
        // what the distance asserts expect.
        Host.Step(frames);
        Host.SetKey(key, false);
        Host.Step(60);
    }

    [Fact]
    public void AJointedWallRolledBackIntactKeepsOneJointPerPiece()
    {
        StartLevel();
        DestroyableJoints piece = Piece("Piece", 6f);
        piece.gameObject.SetActive(true);
        DestroyableJoints root = Piece("Root", 5f);
        root.gameObject.AddComponent<FixedJoint>().connectedBody = piece.rigidbody;
        // The root gets a FixedJoint to the piece's rigidbody, so before the roll back it holds
        // exactly one joint.
        root.gameObject.SetActive(true);
        Host.Step(2);

        LevelManager.GetInstance().RollBack();
        Host.Step(1);

        // The roll back of the intact wall must not add a second joint to the root.
        Assert.Single(root.GetComponents<FixedJoint>());
    }

    static DestroyableJoints Piece(string name, float x)
    {
        GameObject go = new GameObject(name);
        // Inactive while its components are added, so none of them starts before the whole piece
        // is built; the test activates it.
        go.SetActive(false);
        go.transform.position = new Vector3(x, 1f, 0f);
        go.AddComponent<MeshRenderer>();
        go.AddComponent<BoxCollider>();
        go.AddComponent<Rigidbody>();
        return go.AddComponent<DestroyableJoints>();
    }
}
