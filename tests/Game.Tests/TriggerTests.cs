/*
 * Each test builds a level trigger on a one-unit trigger box, sets its fields while the box is
 * inactive, then activates it and moves a father object into it frame by frame, asserting what the
 * trigger did to its targets. MakeFather registers that object with
 * PlatformerController.SetFather, and Walk moves it with CharacterController.Move before each
 * Host.Step, so the physics step reports the trigger entry and exit. The pushable test instead
 * uses StartLevel and the D key to drive the level's own father. The checkpoint test snapshots
 * with LevelManager.Commit and restores with RollBack.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Level triggers (Trigger_OLD, AdvancedTrigger and their subclasses), fired by the father walking
/// into them.
/// </summary>
public class TriggerTests : GameTest
{
    /// <summary>
    /// The father as the triggers see him: tagged Player, moved by his CharacterController, known
    /// to PlatformerController. His controller script stays disabled; the walk is done here.
    /// </summary>
    private static CharacterController MakeFather(Vector3 position)
    {
        GameObject go = new GameObject("father");
        // Kept inactive until the tag and position are set, so the added components wake on a
        // tagged Player already in place.
        go.SetActive(false);
        go.tag = "Player";
        go.transform.position = position;
        CharacterController controller = go.AddComponent<CharacterController>();
        PlatformerController pc = go.AddComponent<PlatformerController>();
        // Disabled so its own update cannot move him; only Walk does.
        pc.enabled = false;
        go.SetActive(true);
        // Registered after activation, once the component has woken.
        PlatformerController.SetFather(pc);
        return controller;
    }

    /// <summary>
    /// A trigger box of one unit with T on it, set up before it wakes as a scene object would be.
    /// </summary>
    private static T MakeTrigger<T>(Vector3 position, System.Action<T> setup) where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        // Inactive so that the trigger's wake-up runs only at SetActive(true), after setup has
        // filled its fields.
        go.SetActive(false);
        go.transform.position = position;
        // A new BoxCollider is one unit on a side, so the box spans half a unit each way from
        // position.
        go.AddComponent<BoxCollider>().isTrigger = true;
        T trigger = go.AddComponent<T>();
        setup(trigger);
        go.SetActive(true);
        return trigger;
    }

    private static Rigidbody MakeBlock(Vector3 position)
    {
        GameObject go = new GameObject("block");
        go.transform.position = position;
        go.AddComponent<BoxCollider>();
        Rigidbody body = go.AddComponent<Rigidbody>();
        // Kinematic and without gravity, the block hangs still, and the tests read a trigger's
        // effect from these two flags.
        body.useGravity = false;
        body.isKinematic = true;
        return body;
    }

    /// <summary>
    /// Walks the character right by step each frame.
    /// </summary>
    private static void Walk(CharacterController controller, float step, int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            // Moving before the step lets that step's physics see the new position and fire enter
            // and exit. For example, 45 moves of 0.05 take the father from -3 to -0.75, where his
            // capsule (default radius 0.5) reaches past the box edge at -0.5.
            controller.Move(new Vector3(step, 0, 0));
            Host.Step();
        }
    }

    [Fact]
    public void APushedBlockStopsAtAStopPushableTrigger()
    {
        StartLevel();
        // The demo's ice block at 3, and a stop line at 7.
        GameObject block = new GameObject("Pushable block");
        // Set up inactive so Pushable wakes with its collider and body already present.
        block.SetActive(false);
        block.transform.position = new Vector3(3f, 1.25f, 0f);
        block.AddComponent<BoxCollider>().size = new Vector3(1.5f, 2.5f, 2f);
        // Frozen rotation and depth keep the push a slide along the level's plane.
        block.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
        block.AddComponent<Pushable>();
        block.SetActive(true);
        MakeTrigger<StopPushableTrigger>(new Vector3(7f, 1f, 0f), t => { });

        Host.SetKey(KeyCode.D, true);
        Host.Step(60 * 12);
        Host.SetKey(KeyCode.D, false);

        // The D key is held for 60 * 12 steps, and the block has to be found between 5.5 and 7.
        Assert.InRange(block.transform.position.x, 5.5f, 7f);
    }

    [Fact]
    public void WalkingIntoAMoveTriggerMovesItsObjectToTheEndPoint()
    {
        GameObject origin = new GameObject("origin");
        GameObject end = new GameObject("end");
        end.transform.position = new Vector3(2, 0, 0);
        MoveTrigger mover = MakeTrigger<MoveTrigger>(Vector3.zero, m =>
        {
            m.gameObject.AddComponent<Rigidbody>().useGravity = false;
            m.gameObject.AddComponent<AudioSource>();
            m.origin = origin;
            m.target = end;
        });
        CharacterController father = MakeFather(new Vector3(-3, 0, 0));

        Host.Step(10);
        // Ten frames with nobody inside leave the mover where it started.
        Assert.Equal(0f, mover.transform.position.x, 3);

        Walk(father, 0.05f, 45);
        // Extra frames for the move to reach the end point after the entry.
        Host.Step(120);

        Assert.Equal(2f, mover.transform.position.x, 2);
        Assert.Equal(Vector3.zero, mover.rigidbody.velocity);
        // On arrival the body's velocity is cleared and the trigger disables itself.
        Assert.False(mover.enabled);
    }

    [Fact]
    public void ActivateTriggerRelaysEnterAndExitToItsTargets()
    {
        GameObject smoke = new GameObject("smoke");
        ParticleEmitter emitter = smoke.AddComponent<ParticleEmitter>();
        emitter.emit = false;
        ActivateParticles particles = MakeTrigger<ActivateParticles>(new Vector3(0, 10, 0), p =>
        {
            p.mode = ActivateParticles.WorkMode.LEFT2RIGHT;
            p.particlesObjects = new[] { smoke.transform };
        });
        MakeTrigger<ActivateTrigger>(Vector3.zero, a =>
        {
            a.triggers = new[] { particles.transform };
            a.maxExecutions = -1;
        });
        CharacterController father = MakeFather(new Vector3(-2, 0, 0));

        // Left to right across the relay: the target sees the entry on its left and the exit on
        // its right, so it turns its emitter on.
        Walk(father, 0.05f, 80);

        // The relay passed both the entry and the exit on to ActivateParticles in the order that
        // LEFT2RIGHT expects.
        Assert.True(emitter.emit);
    }

    [Fact]
    public void ActivateTriggerWithASpecificScriptRunsThatScriptOnItsTargets()
    {
        Rigidbody block = MakeBlock(new Vector3(0, 10, 0));
        // Deactivated so the changer wakes only after its gravity and kinematic fields are set.
        block.gameObject.SetActive(false);
        PhysicsPropertiesChanger changer = block.gameObject.AddComponent<PhysicsPropertiesChanger>();
        changer.gravity = true;
        changer.kinematic = false;
        block.gameObject.SetActive(true);
        MakeTrigger<ActivateTrigger>(Vector3.zero, a =>
        {
            a.triggers = new[] { block.transform };
            a.specificScript = true;
            a.script = ActivateTrigger.SelectableScripts.PhysicsPropertiesChanger;
        });
        CharacterController father = MakeFather(new Vector3(-2, 0, 0));

        // 30 moves of 0.05 bring the father from -2 to -0.5, where his capsule overlaps the box.
        Walk(father, 0.05f, 30);

        Assert.True(block.useGravity);
        Assert.False(block.isKinematic);
    }

    [Fact]
    public void TagSwitchTriggerRetagsForTheFatherButNotWhenFilteredToTheSon()
    {
        Rigidbody opened = MakeBlock(new Vector3(0, 10, 0));
        Rigidbody filtered = MakeBlock(new Vector3(0, 20, 0));
        MakeTrigger<TagSwitchTrigger>(Vector3.zero, t =>
        {
            t.targetObject = opened.transform;
            t.targetTag = "Pushable";
        });
        MakeTrigger<TagSwitchTrigger>(new Vector3(3, 0, 0), t =>
        {
            t.targetObject = filtered.transform;
            t.targetTag = "Pushable";
            // Filtered away from the father, this trigger should ignore him.
            t.fatherCanTrigger = false;
        });
        CharacterController father = MakeFather(new Vector3(-2, 0, 0));

        // 140 moves of 0.05 take him from -2 to 5, through both boxes at 0 and 3.
        Walk(father, 0.05f, 140);

        Assert.Equal("Pushable", opened.tag);
        // Untagged is the tag every new GameObject starts with.
        Assert.Equal("Untagged", filtered.tag);
    }

    [Fact]
    public void CheckpointRollbackPutsAFiredTriggerBackAsItWas()
    {
        // The object is named MainFlow.
        LevelManager level = new GameObject("MainFlow").AddComponent<LevelManager>();
        Rigidbody block = MakeBlock(new Vector3(0, 10, 0));
        MakeTrigger<PhysicsTrigger>(Vector3.zero, p =>
        {
            p.objectsToChange = new[] { block.transform };
            p.gravity = true;
        });
        CharacterController father = MakeFather(new Vector3(-2, 0, 0));
        // One step so the trigger has woken before Commit records its state.
        Host.Step();
        level.Commit();

        Walk(father, 0.05f, 30);
        Assert.True(block.useGravity);

        level.RollBack();
        // RollBack restores the state taken at Commit, when the block had no gravity and was
        // kinematic.
        Assert.False(block.useGravity);
        Assert.True(block.isKinematic);

        // Rolled back, the trigger fires again when the father comes back into it.
        Walk(father, -0.05f, 40);
        // The walk back from -0.5 to -2.5 left the box, so this walk enters it again.
        Walk(father, 0.05f, 40);
        Assert.True(block.useGravity);
    }

    [Fact]
    public void AFallenObjectLeavesItsDestroyParticlesWhereItFell()
    {
        DemoLevel.Solid("Ground", new Vector3(0, -0.5f, 0), new Vector3(20, 1, 10));
        Rigidbody rock = MakeBlock(new Vector3(0, 5, 0));
        rock.useGravity = true;
        GameObject dust = new GameObject("Dust");
        MakeTrigger<FallingObjectsTriggerController>(Vector3.zero, f =>
        {
            // Matched by name: "father" is what MakeFather calls his object.
            f.TriggerObjectNames.Add("father");
            FallingObject falling = new FallingObject();
            falling.fallingObject = rock.gameObject;
            falling.timeToDestroy = 3f;
            falling.impactParticle = new Particles();
            falling.destructionSound = new Sound();
            // No clips, so the destruction sound has nothing to play.
            falling.destructionSound.audioClips = new AudioClip[0];
            falling.destroyParticle = new Particles();
            falling.destroyParticle.transform = dust.transform;
            f.fallingObjects.Add(falling);
        });
        CharacterController father = MakeFather(new Vector3(-2, 0, 0));

        Walk(father, 0.05f, 30);
        // Step counts elsewhere in these tests use 60 per second, so this is four seconds, longer
        // than the rock's timeToDestroy of 3.
        Host.Step(240);

        // The rock is hidden far above the level; its dust is left below where it hung.
        Assert.True(rock.transform.position.y > 1000f);
        // Unity appends "(Clone)" to instantiated copies, so this finds the particles spawned from
        // the dust object, not the dust object itself.
        Assert.InRange(GameObject.Find("Dust(Clone)").transform.position.y, 0f, 5f);
    }
}
