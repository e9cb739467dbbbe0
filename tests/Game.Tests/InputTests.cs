/*
 * Tests drive input through Host (keys, mouse button and position, touches, device type), step
 * frames one at a time, then read what InputManager, the shared press or a flick reports, or what
 * the father and son do. Most tests start a level and then switch MainFlow to touch input; the
 * handheld tests set the device type before the level starts. Finger and Tap each feed touches a
 * frame at a time, and Tap ends with an empty touch list.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Keyboard and pointer input as MainFlow feeds it to the gesture managers, in a level with the
/// father controlled.
/// </summary>
public class InputTests : GameTest
{
    [Fact]
    public void AnActionPressIsTheJumpButtonForOneFrame()
    {
        StartLevel();
        MainFlow.GetInstance().SwitchInput(UniversalInputManager.InputType.Touch);
        InputManager input = InputManager.GetInstance();

        Host.SetKey(KeyCode.Space, true);
        Host.Step(1);
        // Space is still held, so the next frame's false shows JUMP is down only on the frame the
        // key goes down.
        Assert.True(input.GetButtonDown(InputManager.Button.JUMP));
        Host.Step(1);
        Assert.False(input.GetButtonDown(InputManager.Button.JUMP));
    }

    [Fact]
    public void APressAndReleaseReachesTheGestureManagerThroughTheSharedPress()
    {
        StartLevel();
        MainFlow.GetInstance().SwitchInput(UniversalInputManager.InputType.Touch);
        InputManager input = InputManager.GetInstance();
        // The press is fetched once, and the same object is read across frames as it goes from
        // began, through the drag, to ended.
        Press press = UniversalInputManager.GetPress(0);

        Host.SetMouse(new Vector3(100f, 100f, 0f));
        Host.SetMouseButton(0, true);
        Host.Step(1);
        Assert.Equal(TouchPhase.Began, press.Phase);
        Assert.Equal(new Vector2(100f, 100f), press.Position);

        // A drag to the right on the joystick walks right.
        Host.SetMouse(new Vector3(160f, 100f, 0f));
        // The pointer has moved from x 100 to 160, 60 pixels right of where it went down, and the
        // axis is expected to be past 0.5.
        Host.Step(2);
        Assert.True(input.GetAxis("Horizontal") > 0.5f, "axis " + input.GetAxis("Horizontal"));

        Host.SetMouseButton(0, false);
        Host.Step(1);
        Assert.Equal(TouchPhase.Ended, press.Phase);
        // Ended lasts one frame; the frame after, the press reports no phase at all.
        Host.Step(1);
        Assert.Null(press.Phase);
    }

    /// <summary>
    /// One finger at height 150, with the given phase, held for a single frame.
    /// </summary>
    private static void Finger(float x, TouchPhase phase)
    {
        Touch touch = new Touch();
        touch.position = new Vector2(x, 150f);
        touch.phase = phase;
        Host.SetTouches(touch);
        Host.Step(1);
    }

    [Fact]
    public void ADragOnTheThumbstickWalksTheFatherOnAHandheldDevice()
    {
        Host.SetDeviceType(DeviceType.Handheld);
        StartLevel();
        Transform father = PlatformerController.GetFather().transform;
        // The shared press last followed the mouse, in the tests before: a finger put down and
        // gone frees it, as on a phone.
        Finger(0f, TouchPhase.Began);
        Host.SetTouches();
        Host.Step(1);

        Finger(200f, TouchPhase.Began);
        // Sixty moves of 5 pixels take the finger from x 200 to 500, one a frame, before it lifts
        // at 500.
        for (int i = 1; i <= 60; i++)
            Finger(200f + 5f * i, TouchPhase.Moved);
        Finger(500f, TouchPhase.Ended);

        // The father starts at x 0, so this means he walked right.
        Assert.True(father.position.x > 0.5f, "x " + father.position.x);
    }

    [Fact]
    public void ATapOnACrackedWallInReachPunchesItOnAHandheldDevice()
    {
        Host.SetDeviceType(DeviceType.Handheld);
        StartLevel();
        Destroyable destroyable = DemoLevel.Wall(1.1f);
        // Past the punch's cooldown from the start.
        Host.Step(60);

        Vector3 onWall = Camera.main.WorldToScreenPoint(destroyable.collider.bounds.center);
        Tap(new Vector2(onWall.x, onWall.y));
        // The tap lands on the wall's collider centre as seen on screen, and the punch leaves it
        // at life 2.
        Assert.Equal(2, destroyable.life);
        // A tap beside the wall is no punch.
        Host.Step(60);
        // The tap goes 200 pixels higher on screen, and the wall's life is expected to stay at 2.
        Tap(new Vector2(onWall.x, onWall.y + 200f));
        Assert.Equal(2, destroyable.life);
    }

    /// <summary>
    /// Began and ended each take their own frame, then an empty list clears the touch before the
    /// next input.
    /// </summary>
    private static void Tap(Vector2 position)
    {
        Touch touch = new Touch();
        touch.position = position;
        touch.phase = TouchPhase.Began;
        Host.SetTouches(touch);
        Host.Step(1);
        touch.phase = TouchPhase.Ended;
        Host.SetTouches(touch);
        Host.Step(1);
        Host.SetTouches();
        Host.Step(1);
    }

    [Fact]
    public void AFlickStopsReportingItsDirectionOnceTheMouseIsReleased()
    {
        // The flick is made here rather than taken from UniversalInputManager, so the test calls
        // its Update after each step.
        Flick flick = new Flick(0);
        Host.SetMouse(new Vector3(100f, 100f, 0f));
        Host.SetMouseButton(0, true);
        Host.Step();
        flick.Update();
        Host.SetMouse(new Vector3(300f, 100f, 0f));
        Host.Step();
        flick.Update();
        Assert.True(flick.Right);

        Host.SetMouseButton(0, false);
        Host.Step();
        flick.Update();
        Host.Step();
        flick.Update();
        Assert.False(flick.Right);
    }

    [Fact]
    public void AFingerSwipedAcrossThePhonesScreenIsAFlickInItsDirection()
    {
        Host.SetDeviceType(DeviceType.Handheld);
        StartLevel();
        // This flick is the input manager's own, so stepping the frames is enough to update it.
        Flick flick = UniversalInputManager.GetFlick(0);
        Touch touch = new Touch();
        touch.position = new Vector2(600f, 500f);
        touch.phase = TouchPhase.Began;
        Host.SetTouches(touch);
        Host.Step(1);
        touch.phase = TouchPhase.Moved;
        for (int i = 0; i < 4; i++)
        {
            // Four moves of 50 pixels take the finger from x 600 to 800.
            touch.position += new Vector2(50f, 0f);
            Host.SetTouches(touch);
            Host.Step(1);
        }
        touch.phase = TouchPhase.Ended;
        Host.SetTouches(touch);
        Host.Step(1);

        Assert.True(flick.Right);
    }

    [Fact]
    public void AFingerCancelledOnTheSwitchButtonLeavesItFreeForTheNextTap()
    {
        Host.SetDeviceType(DeviceType.Handheld);
        StartLevel();
        Vector2 onSwitch = new Vector2(717f, 96f);
        Host.Step(60);
        Touch touch = new Touch();
        touch.position = onSwitch;
        touch.phase = TouchPhase.Began;
        Host.SetTouches(touch);
        Host.Step(1);
        touch.phase = TouchPhase.Canceled;
        Host.SetTouches(touch);
        Host.Step(1);
        Host.SetTouches();
        Host.Step(120);
        // The cancelled touch still switched control to the son; the tap below must be able to
        // switch it back.
        Assert.True(PlatformerController.GetSon().IsControlled());

        Tap(onSwitch);
        Host.Step(120);
        Assert.True(PlatformerController.GetFather().IsControlled());
    }
}
