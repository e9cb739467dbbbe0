/*
 * Tests that drive the demo's father and son through Host: each builds a level, holds keys with
 * Host.SetKey, advances frames with Host.Step or StepUntil, and then checks positions, grounded
 * state, animation states and which character is controlled. A key stays down across steps until
 * it is set false again, so the order of setting, stepping and releasing decides what the
 * character sees. Several tests reshape the level first, replacing the ground or adding a beam,
 * wall, trigger or carried model, and all of that happens before the first step.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

/// <summary>
/// The father and the son in a flat level of the demo's (GameTest.StartLevel).
/// </summary>
public class CharacterTests : GameTest
{
    [Fact]
    public void ControlledFatherWalksRightWhileDIsHeldStopsAfterAndWalksBackOnA()
    {
        StartLevel();
        PlatformerController father = PlatformerController.GetFather();
        // Only x is compared; the walk must carry him more than half a unit past this start.
        float start = father.transform.position.x;

        Host.SetKey(KeyCode.D, true);
        Host.Step(90);
        float walked = father.transform.position.x;
        Host.SetKey(KeyCode.D, false);
        // After release he is given 180 steps to come to rest; the 30 steps that follow must leave
        // x unchanged to three decimals.
        Host.Step(180);
        float stopped = father.transform.position.x;
        Host.Step(30);

        Assert.True(walked > start + 0.5f, "walked from " + start + " to " + walked);
        // He may slide on after the key is released but must not move back.
        Assert.True(stopped >= walked);
        Assert.Equal(stopped, father.transform.position.x, 3);

        Host.SetKey(KeyCode.A, true);
        Host.Step(90);
        Assert.True(father.transform.position.x < stopped - 0.5f, "walked back to " + father.transform.position.x);
    }

    [Fact]
    public void FatherJumpsOnActionAndStandsWhereHeLands()
    {
        StartLevel(canJump: true);
        PlatformerController father = PlatformerController.GetFather();
        // A jump may follow the previous one only after jumpRepeatTime, counted from -1 s.
        Host.Step(300);
        float ground = father.transform.position.y;

        // Space is held for a single step and then released, so it counts as one press.
        Host.SetKey(KeyCode.Space, true);
        Host.Step(1);
        Host.SetKey(KeyCode.Space, false);
        float highest = ground;
        // At least 10 steps run, so the first frames of the jump, when he may still be grounded,
        // cannot end the loop; 600 steps is the upper bound, and highest keeps the peak height.
        for (int i = 0; i < 600 && (i < 10 || !father.IsGrounded()); i++)
        {
            Host.Step(1);
            highest = Mathf.Max(highest, father.transform.position.y);
        }

        Assert.True(highest > ground + 0.3f, "highest " + highest + " from " + ground);
        Assert.True(father.IsGrounded());
        Assert.Equal(ground, father.transform.position.y, 1);

        // On the desktop, with no key held, he does not walk on.
        float landed = father.transform.position.x;
        Host.Step(120);
        Assert.Equal(landed, father.transform.position.x, 2);
    }

    [Fact]
    public void AJumpTakesItsHorizontalSpeedFromTheSpeedIncreaseTimesItsIntensity()
    {
        StartLevel(canJump: true);
        PlatformerController father = PlatformerController.GetFather();
        // With no speed increase a standing jump goes straight up.
        father.moveSkill.jump.maximumSpeedIncrease = 0f;
        Host.Step(300);
        float start = father.transform.position.x;

        Host.SetKey(KeyCode.Space, true);
        Host.Step(1);
        Host.SetKey(KeyCode.Space, false);
        // 20 steps is short enough that he is still in the air, which the IsGrounded check below
        // confirms before x is compared.
        Host.Step(20);

        Assert.False(father.IsGrounded());
        Assert.Equal(start, father.transform.position.x, 2);
    }

    [Fact]
    public void ARunOntoABoostSurfaceGoesFasterThanOnTheFloorBesideIt()
    {
        StartLevel();
        PlatformerController father = PlatformerController.GetFather();
        // The ground from 3 on is a boost surface.
        Object.Destroy(GameObject.Find("Ground"));
        // The ground, centred at -98.5 and 203 wide, spans -200 to 3; the boost, centred at 101.5
        // and 197 wide, spans 3 to 200, so the two meet at x = 3.
        DemoLevel.Solid("Ground", new Vector3(-98.5f, -0.5f, 0f), new Vector3(203f, 1f, 10f));
        GameObject boost = DemoLevel.Solid("Boost", new Vector3(101.5f, -0.5f, 0f), new Vector3(197f, 1f, 10f));
        boost.tag = "Boost";
        boost.AddComponent<BoostSurface>();

        Host.SetKey(KeyCode.D, true);
        // The first 60 steps bring him up to speed; the next 60 measure his distance on the floor.
        Host.Step(60);
        float x = father.transform.position.x;
        Host.Step(60);
        float floor = father.transform.position.x - x;
        // x > 4 puts him a unit past the boundary at 3, so the 60 measured steps after this are
        // all on the boost.
        StepUntil(() => father.transform.position.x > 4f, 300);
        x = father.transform.position.x;
        Host.Step(60);
        float boosted = father.transform.position.x - x;

        Assert.True(boosted > floor * 1.2f, "boosted " + boosted + ", floor " + floor);
    }

    [Fact]
    public void OnABalancingSurfaceTheFatherStopsToBalanceUntilHeWalksOff()
    {
        StartLevel();
        PlatformerController father = PlatformerController.GetFather();
        // A beam from 3 to 6, level with the ground, balanced on in the zone above it.
        GameObject beam = DemoLevel.Solid("Beam", new Vector3(4.5f, -0.5f, 0f), new Vector3(3f, 1f, 10f));
        BoxCollider zone = beam.AddComponent<BoxCollider>();
        zone.isTrigger = true;
        zone.center = new Vector3(0f, 1.5f, 0f);
        zone.size = new Vector3(3f, 2f, 4f);
        beam.AddComponent<BalancingSurface>();

        Host.SetKey(KeyCode.D, true);
        StepUntil(() => father.Balancing, 600);
        // 90 steps let him settle into balancing; over the next 30 his x must not change.
        Host.Step(90);
        float x = father.transform.position.x;
        Host.Step(30);
        Assert.Equal(BaseState.StateName.Balance, father.animationManager.CurrentStateName);
        Assert.Equal(x, father.transform.position.x, 3);

        // Pressing D again walks him off the beam.
        Host.SetKey(KeyCode.D, false);
        Host.Step(1);
        Host.SetKey(KeyCode.D, true);
        Host.Step(240);
        // Past 7 means more than a unit beyond the beam's end at 6.
        Assert.True(father.transform.position.x > 7f, "at " + father.transform.position.x);
        Assert.False(father.Balancing);
        Assert.Equal(BaseState.StateName.Run, father.animationManager.CurrentStateName);
    }

    [Fact]
    public void AFatherWalkingAwayFromTheSonTurnsToBeckonAndWalksOnOnceTheBeckonEnds()
    {
        StartLevel();
        PlatformerController father = PlatformerController.GetFather();
        // A trigger at 3 whose FSM has the father walking in beckon to the son.
        PlayMakerFSM fsm = DemoLevel.FatherTrigger("Beckon", 3f, "Beckon");
        fsm.AddState("Beckon").AddAction(new CharacterShout { Beckon = true });
        // The trigger object is activated last, once its Beckon state holds the shout action.
        fsm.gameObject.SetActive(true);

        Host.SetKey(KeyCode.D, true);
        StepUntil(() => father.GetState() == PlatformerController.State.Shout, 300);
        Assert.False(father.canControl);
        // D is still held, so once the beckon ends and control returns he walks on past 4, within
        // 300 steps.
        StepUntil(() => father.transform.position.x > 4f, 60 * 5);

        Assert.Equal(PlatformerController.State.Basic, father.GetState());
        Assert.True(father.transform.position.x > 4f, "father at " + father.transform.position.x);
    }

    [Fact]
    public void SwitchingHandsControlToTheSonAndRaisesOnCharacterSwitch()
    {
        StartLevel();
        PlatformerController father = PlatformerController.GetFather();
        PlatformerController son = PlatformerController.GetSon();
        bool? fatherControlled = null;
        // fatherControlled stays null unless the event fires, so the final Equal(false, …) fails
        // both when no switch is reported and when the father is reported.
        Action<bool> listener = isFather => fatherControlled = isFather;
        SwitchSensitiveManager.OnCharacterSwitch += listener;
        try
        {
            Host.SetKey(KeyCode.Tab, true);
            Host.Step(1);
            Host.SetKey(KeyCode.Tab, false);
            Host.Step(2);
        }
        finally
        {
            // The listener is removed even if stepping throws, so later tests never run with it
            // still attached to the static event.
            SwitchSensitiveManager.OnCharacterSwitch -= listener;
        }

        Assert.Same(son, PlatformerController.GetControlled());
        Assert.True(son.IsControlled());
        Assert.False(father.IsControlled());
        Assert.Equal(false, fatherControlled);
    }

    [Fact]
    public void UncontrolledSonFollowsTheFatherAndStopsWithinTheFollowDistance()
    {
        StartLevel(-10f);
        PlatformerController father = PlatformerController.GetFather();
        PlatformerController son = PlatformerController.GetSon();
        son.SetFollow(true, father.myTransform);

        // 1200 steps give the son time to catch up; the 30 after them check that he has stopped.
        Host.Step(1200);
        float x = son.transform.position.x;
        Host.Step(30);

        FollowSkill follow = son.followSkill;
        float gap = father.transform.position.x - son.transform.position.x;
        Assert.True(x > -7f, "son at " + x);
        // gap is father minus son, so the son must be level with or behind the father and no
        // further back than minDistance + rangeMinDistance.
        Assert.True(gap >= 0f && gap <= follow.minDistance + follow.rangeMinDistance, "gap " + gap);
        Assert.Equal(x, son.transform.position.x, 3);
    }

    [Fact]
    public void ClimbingAClimbableWallWithPicksMovesTheFatherUpInStepsAndOntoItsTop()
    {
        StartLevel();
        PlatformerController father = PlatformerController.GetFather();
        // The wall, centred at (3, 2.5) and 1 by 5 in size, spans x 2.5 to 3.5 and y 0 to 5.
        GameObject wall = DemoLevel.Solid("Ice wall", new Vector3(3f, 2.5f, 0f), new Vector3(1f, 5f, 10f));
        wall.tag = "Climbable";
        father.climbSkill.GivePicks();
        float ground = father.transform.position.y;

        // Walk into the wall, then hold up to take hold of it and climb.
        Host.SetKey(KeyCode.D, true);
        Host.Step(300);
        Host.SetKey(KeyCode.D, false);
        Host.SetKey(KeyCode.W, true);
        Host.Step(150);

        float step = father.climbSkill.ClimbStepSize;
        // Height climbed in step units; for example, a step size of 0.5 and a climb of 1.5 give 3,
        // and the next assert requires a whole number to two decimals.
        float steps = (father.transform.position.y - ground) / step;
        Assert.True(father.climbSkill.IsActive());
        Assert.True(Mathf.Round(steps) >= 1f, "climbed " + steps + " steps");
        Assert.Equal(Mathf.Round(steps), steps, 2);

        // At the top the hoist pulls him up onto the wall.
        Host.Step(420);
        Host.SetKey(KeyCode.W, false);
        Host.Step(120);
        Assert.False(father.climbSkill.IsActive());
        // 5 is the top of the wall, where the hoist leaves him.
        Assert.Equal(5f, father.transform.position.y, 1);
    }

    [Fact]
    public void SoundSamplesGetNextOnAnEmptySetGivesNothing()
    {
        SoundSamples samples = new SoundSamples();
        AudioSource source = new GameObject("Source").AddComponent<AudioSource>();

        Assert.Null(samples.GetNext());
        // A null Samples must behave like an empty set, both in GetNext and in AudioSource.Play.
        samples.Samples = null;
        Assert.Null(samples.GetNext());
        source.Play(samples);
        Assert.False(source.isPlaying);
    }

    [Fact]
    public void ActivatedCarrySkillPutsOneCopyOfTheSonOnTheFathersBackThatWalksWithHim()
    {
        // The father carries the son's model, as a level with him on his back holds it.
        SpawnPoint[] points = DemoLevel.Flat(-40f, 40f, 0f, -3f);
        PlatformerController father = points[0].character;
        GameObject model = new GameObject("SonCarried");
        model.AddComponent<Animation>();
        father.gameObject.AddComponent<CharacterCarrySkill>().OtherCharacter = model;
        // Waits up to 60 steps for the main flow to initialise; the 30 steps after that let the
        // carry skill settle before the children are counted.
        StepUntil(() => MainFlow.Initialized, 60);
        Host.Step(30);
        int children = father.transform.childCount;

        // The scene's state machine sends Activate to the father, then again.
        father.gameObject.SendMessage("Activate");
        Transform copy = father.transform.Find("SonCarried(Clone)");
        father.gameObject.SendMessage("Activate");
        // Two Activate messages must leave exactly one more child, so a repeated Activate does not
        // add a second copy.
        Assert.Equal(children + 1, father.transform.childCount);
        // The copy sits exactly at the father's origin.
        Assert.Equal(Vector3.zero, copy.localPosition);

        // He walks off with the son on his back: both play the carrying walk.
        Host.SetKey(KeyCode.D, true);
        Host.Step(60);
        Assert.Equal(BaseState.StateName.Run, father.animationManager.CurrentStateName);
        Assert.True(father.animation.IsPlaying("walk_hikoback"));
        // The copy must play the same carrying walk as the father.
        Assert.True(copy.animation.IsPlaying("walk_hikoback"));
    }
}
