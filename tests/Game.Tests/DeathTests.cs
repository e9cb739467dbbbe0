/*
 * Each test builds the demo level, drives the characters by setting keys and stepping frames
 * through Host, and waits on StepUntil with a frame cap for each condition it needs. Console
 * output is captured for the whole test, because the reason for a death is printed there as JSON.
 * A death is followed the same way in every test: wait until the character is dead, wait until it
 * is alive again, then step 30 more frames before reading positions, so that the respawn has
 * settled. Rock and WalkFather are shared helpers, and WalkFather leaves the father standing still
 * for 60 frames after he has covered the distance.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Deaths through the game's own code: what kills a character, the report of why, and the death
/// sequence that brings the character back at its spawn point or last checkpoint.
/// </summary>
public class DeathTests : GameTest
{
    /// <summary>
    /// Collects everything written to Console during the test; the constructor swaps it in, and
    /// previousOut keeps the writer it replaced.
    /// </summary>
    private StringWriter console;
    private TextWriter previousOut;

    public DeathTests()
    {
        previousOut = Console.Out;
        console = new StringWriter();
        Console.SetOut(console);
    }

    /// <summary>
    /// Console.Out is put back before the base cleanup runs, so no later test writes into this
    /// test's buffer.
    /// </summary>
    public override void Dispose()
    {
        Console.SetOut(previousOut);
        base.Dispose();
    }

    [Fact]
    public void ARockWithKillOnContactKillsTheFatherWhoRespawnsAtHisSpawnPoint()
    {
        StartLevel();
        PlatformerController father = PlatformerController.GetFather();
        Vector3 spawn = father.transform.position;
        WalkFather(KeyCode.D, 3f);

        // The rock starts 4 units above the father once he has walked 3 units from his spawn; its
        // Rigidbody makes it fall onto him.
        GameObject rock = DemoLevel.Solid("Rock", father.transform.position + new Vector3(0f, 4f, 0f), Vector3.one);
        rock.AddComponent<Rigidbody>();
        rock.AddComponent<KillOnContact>();
        StepUntil(() => father.IsDead(), 300);

        Assert.True(father.IsDead());
        // The death report is JSON on the console, and its Reason names what killed him.
        Assert.Contains("\"Reason\":\"DeathTriggers\"", console.ToString());
        // The falling rock counts as exactly one death.
        Assert.Equal(1, DieSkill.TotalDeaths);

        StepUntil(() => !father.IsDead(), 1200);
        Host.Step(30);

        Assert.False(father.IsDead());
        // The last argument makes Assert.Equal round both values to one decimal place, which
        // allows for small drift after the respawn.
        Assert.Equal(spawn.x, father.transform.position.x, 1);
        Assert.Equal(spawn.y, father.transform.position.y, 1);
        // Once the character is back, the dying process has ended and no DeathMode object is left
        // in the scene.
        Assert.False(DeathManager.GetInstance().DyingProcessStarted);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(DeathMode)));
    }

    [Fact]
    public void AFallThatTakesAllLivesKillsTheFatherWhoRespawnsAtHisLastCheckpoint()
    {
        StartLevel();
        PlatformerController father = PlatformerController.GetFather();
        // The checkpoint sits at the father's spawn point, so his respawn x is compared against
        // the checkpoint's position below.
        GameObject checkpoint = DemoLevel.Checkpoint(father.spawnPoint, 2f);
        WalkFather(KeyCode.D, 3f);

        // Lifted above the killer height (30), he falls back to the ground, at the configured
        // fall speed of one unit a second. Meanwhile the son is left too far behind for his
        // distance death, which is switched off here.
        PlatformerController.GetSon().mvDieOnDistance.SetStatus(false);
        father.transform.position += new Vector3(0f, 31f, 0f);
        StepUntil(() => father.IsDead(), 2400);

        Assert.True(father.IsDead());
        // A death from falling is reported with the reason Falling, not DeathTriggers.
        Assert.Contains("\"Reason\":\"Falling\"", console.ToString());

        StepUntil(() => !father.IsDead(), 1200);
        Host.Step(30);

        Assert.Equal(checkpoint.transform.position.x, father.transform.position.x, 1);
        // Coming back at the checkpoint refills his lives to the maximum.
        Assert.Equal(father.health.maxLifes, father.health.GetLifes());
    }

    [Fact]
    public void WhenBothDieTogetherOneDeathBringsBothBack()
    {
        StartLevel();
        PlatformerController father = PlatformerController.GetFather();
        PlatformerController son = PlatformerController.GetSon();
        Vector3 fatherSpawn = father.transform.position;
        Vector3 sonSpawn = son.transform.position;
        WalkFather(KeyCode.D, 3f);

        // The son dies first and the father 10 frames later, so two deaths are started while the
        // first one is still recent.
        son.OnDeath(DeathReason.Enemy);
        Host.Step(10);
        father.OnDeath(DeathReason.Enemy);
        StepUntil(() => !father.IsDead() && !son.IsDead(), 1200);
        Host.Step(30);

        Assert.False(father.IsDead());
        Assert.False(son.IsDead());
        // Each character comes back at his own spawn point, not at the other's.
        Assert.Equal(fatherSpawn.x, father.transform.position.x, 1);
        Assert.Equal(sonSpawn.x, son.transform.position.x, 1);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(DeathMode)));
    }

    [Fact]
    public void ADisableKillTriggerDisarmsTheRockAheadOfTheFather()
    {
        StartLevel();
        PlatformerController father = PlatformerController.GetFather();
        // The rock lies at x 6, ahead of the trigger placed at x 3.
        GameObject rock = Rock(6f);
        GameObject go = new GameObject("Disable kill");
        // The object stays inactive while its components are added and wired, so they only wake
        // once objectToDisable already points at the rock.
        go.SetActive(false);
        go.transform.position = new Vector3(3f, 1f, 0f);
        go.AddComponent<BoxCollider>().isTrigger = true;
        go.AddComponent<DisableKillTrigger>().objectToDisable = new[] { rock.transform };
        go.SetActive(true);

        WalkFather(KeyCode.D, 5f);

        Assert.False(father.IsDead());
        // The message reports where he stopped if he did not get far enough.
        Assert.True(father.transform.position.x > 4.5f, "father at " + father.transform.position.x);
    }

    [Fact]
    public void ARockThatKillsTheFatherOnlyLetsTheSonPass()
    {
        StartLevel();
        PlatformerController son = PlatformerController.GetSon();
        // With killsSon turned off, this rock at x -6 kills only the father.
        Rock(-6f).GetComponent<KillOnContact>().killsSon = false;

        // Tab pressed for a single frame switches control to the son, which is checked after he
        // has walked.
        Host.SetKey(KeyCode.Tab, true);
        Host.Step(1);
        Host.SetKey(KeyCode.Tab, false);
        Host.Step(30);
        // A is held for 120 frames to walk the son left toward the rock.
        Host.SetKey(KeyCode.A, true);
        Host.Step(120);
        Host.SetKey(KeyCode.A, false);
        Host.Step(60);

        Assert.Same(son, PlatformerController.GetControlled());
        Assert.False(son.IsDead());
        Assert.True(son.transform.position.x < -4.5f, "son at " + son.transform.position.x);
    }

    /// <summary>
    /// A rock lying on the ground at x that kills on contact.
    /// </summary>
    private static GameObject Rock(float x)
    {
        // With a size of 1, a centre at y 0.5 puts the bottom of the rock at y 0.
        GameObject rock = DemoLevel.Solid("Rock", new Vector3(x, 0.5f, 0f), Vector3.one);
        rock.AddComponent<Rigidbody>();
        rock.AddComponent<KillOnContact>();
        return rock;
    }

    /// <summary>
    /// Holds the key until the father has walked the distance.
    /// </summary>
    private static void WalkFather(KeyCode key, float distance)
    {
        PlatformerController father = PlatformerController.GetFather();
        float start = father.transform.position.x;
        Host.SetKey(key, true);
        // Mathf.Abs lets the same helper walk left or right; the walk is capped at 600 frames.
        StepUntil(() => Mathf.Abs(father.transform.position.x - start) >= distance, 600);
        Host.SetKey(key, false);
        Host.Step(60);
    }

    [Fact]
    public void AFatherKilledWhileClimbingOntoACrateWalksAgainOnceBack()
    {
        StartLevel();
        PlatformerController father = PlatformerController.GetFather();
        // Distance death for the son is turned off so that leaving him behind cannot start a
        // second death.
        PlatformerController.GetSon().mvDieOnDistance.SetStatus(false);
        // A crate one unit high and 10 deep, tagged Hoistable, so that walking into it starts the
        // father's low hoist.
        DemoLevel.Solid("Crate", new Vector3(3f, 0.5f, 0f), new Vector3(1f, 1f, 10f)).tag = "Hoistable";
        Host.SetKey(KeyCode.D, true);
        StepUntil(() => father.hoistSkill.IsLowHoistActive(), 300);
        Host.SetKey(KeyCode.D, false);
        // The father is killed while the low hoist is still active.
        father.OnDeath(DeathReason.Enemy);
        StepUntil(() => father.IsDead(), 60);
        StepUntil(() => !father.IsDead(), 1200);
        Host.Step(30);

        // After the respawn, the hoist must not be active, and holding A for 60 frames must carry
        // him more than one unit left, showing the hoist did not keep him stuck.
        Assert.False(father.hoistSkill.IsActive());
        float x = father.transform.position.x;
        Host.SetKey(KeyCode.A, true);
        Host.Step(60);
        Host.SetKey(KeyCode.A, false);
        Assert.True(father.transform.position.x < x - 1f, "from " + x + " to " + father.transform.position.x);
    }
}
