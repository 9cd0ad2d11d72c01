/*
 * Tests for the level camera control. Each test starts a level scene, feeds it simulated mouse,
 * wheel, key or touch input and advances time with Host.Run or Host.Step. It then asserts on the
 * main camera position, read through Cam, or on whether the camera control is enabled. The scene
 * field s is set on each start and must be set before Cam is read.
 */
using UnityEngine;
using Xunit;

public class CameraTests : GameTest
{
    LevelScene s;
    /// <summary>
    /// Reads s.mainCamera, so this throws until Play or LevelScene.Start has assigned s.
    /// </summary>
    Vector3 Cam { get { return s.mainCamera.transform.position; } }

    void Play(bool mobile = false)
    {
        // The platform is switched before LevelScene.Start, so the scene starts already running as
        // Android.
        if (mobile) Host.Platform = RuntimePlatform.Android;
        s = LevelScene.Start();
        s.Ok();
    }

    [Fact]
    public void ADragPansAndTheWheelZoomsWithinTheLimits()
    {
        Play();
        // A 200-pixel drag is expected to move x to between 1 and 3 while z stays at its start
        // value of -5.
        LevelScene.Drag(-200);
        Assert.InRange(Cam.x, 1, 3);
        Assert.Equal(-5, Cam.z, 2);
        // Six 600-pixel drags go far past the edge; x must stop at exactly 10, the pan limit.
        for (int i = 0; i < 6; i++) LevelScene.Drag(-600);
        Assert.Equal(10, Cam.x, 2);
        // One wheel notch up lowers the height from 10 to 5, and one notch down restores 10.
        LevelScene.Wheel(1);
        Assert.Equal(5, Cam.y, 2);
        LevelScene.Wheel(-1);
        Assert.Equal(10, Cam.y, 2);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Holds the key for the given time, then runs one more second with the key up before the
    /// caller asserts.
    /// </summary>
    static void Key(KeyCode k, float seconds) { Input.SetKey(k, true); Host.Run(seconds); Input.SetKey(k, false); Host.Run(1); }

    [Fact]
    public void ArrowKeysPanFromTheCameraAtItsHeightAndInitKeepsTheBaseLimits()
    {
        // The setup callback raises iAddXZoom to 5 before the level starts. After Init, the drag
        // limit is expected to be back at 10.
        s = LevelScene.Start(setup: l => l.cameraControl.iAddXZoom = 5);
        s.Ok();
        Key(KeyCode.RightArrow, 0.2f);
        Assert.InRange(Cam.x, 4, 8);
        LevelScene.Wheel(1);
        float x = Cam.x;
        // With the camera zoomed in to a height of 5, holding up must keep that height and leave x
        // where it was.
        Input.SetKey(KeyCode.UpArrow, true);
        Host.Run(0.2f);
        Assert.Equal(5, Cam.y, 1);
        Assert.Equal(x, Cam.x, 1);
        Input.SetKey(KeyCode.UpArrow, false);
        s.cameraControl.Init();
        Host.Run(2);
        for (int i = 0; i < 6; i++) LevelScene.Drag(-600);
        Assert.Equal(10, Cam.x, 2);
    }

    [Fact]
    public void TheCameraStaysWhileDisabled()
    {
        Play();
        // The start pose (0, 10, -5) must survive both a drag and a wheel notch while the control
        // is disabled.
        CameraControl.Disable();
        LevelScene.Drag(-200);
        LevelScene.Wheel(1);
        Assert.Equal(new Vector3(0, 10, -5), Cam);
        CameraControl.Enable();
        LevelScene.Drag(-200);
        Assert.True(Cam.x > 1);
    }

    /// <summary>
    /// Builds one touch with the given position, phase and a horizontal-only delta dx.
    /// </summary>
    static Touch Finger(Vector2 p, TouchPhase phase, float dx = 0) { return new Touch { position = p, deltaPosition = new Vector2(dx, 0), phase = phase }; }

    [Fact]
    public void OnAPhoneAFingerPansAPinchZoomsAndTheFingerLeftAfterAPinchDoesNotPan()
    {
        Play(mobile: true);
        var c = new Vector2(640, 360);
        // One finger starts at the centre, moves 20 pixels left on each of ten frames (200 in
        // all), lifts, and the touch list is cleared.
        Input.SetTouches(Finger(c, TouchPhase.Began));
        Host.Step(Host.FrameTime);
        for (int i = 1; i <= 10; i++) { Input.SetTouches(Finger(c - new Vector2(20 * i, 0), TouchPhase.Moved)); Host.Step(Host.FrameTime); }
        Input.SetTouches(Finger(c - new Vector2(200, 0), TouchPhase.Ended));
        Host.Step(Host.FrameTime);
        Input.SetTouches();
        Host.Run(1);
        float x = Cam.x;
        Assert.True(x > 1);
        // Two fingers spread apart symmetrically at 10 pixels a frame each. Then the remaining
        // finger moves right; the height must reach 5 while x stays put.
        for (int i = 1; i <= 10; i++) { Input.SetTouches(Finger(c - new Vector2(10 * i, 0), TouchPhase.Moved, -10), Finger(c + new Vector2(10 * i, 0), TouchPhase.Moved, 10)); Host.Step(Host.FrameTime); }
        for (int i = 1; i <= 10; i++) { Input.SetTouches(Finger(c + new Vector2(40 * i, 0), TouchPhase.Moved)); Host.Step(Host.FrameTime); }
        Host.Run(2);
        Assert.Equal(5, Cam.y, 2);
        Assert.Equal(x, Cam.x, 2);
        // An empty frame ends the gesture. A fresh Began then pans again: 400 pixels to the right
        // moves x more than 0.5 below its earlier value.
        Input.SetTouches();
        Host.Step(Host.FrameTime);
        Input.SetTouches(Finger(c, TouchPhase.Began));
        Host.Step(Host.FrameTime);
        for (int i = 1; i <= 10; i++) { Input.SetTouches(Finger(c + new Vector2(40 * i, 0), TouchPhase.Moved)); Host.Step(Host.FrameTime); }
        Host.Run(1);
        Assert.True(Cam.x < x - 0.5f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ADragIsNotAClickOnTheGround()
    {
        Play();
        Host.Step(Host.FrameTime);
        // A drag that starts over the ground point (0, 0.1, 4) must not open the tower buttons,
        // but a press and release at that same point does.
        LevelScene.Drag(-200, s.mainCamera.WorldToScreenPoint(new Vector3(0, 0.1f, 4)));
        Assert.False(s.towerButtons.isOn);
        Vector3 p = s.mainCamera.WorldToScreenPoint(new Vector3(0, 0.1f, 4));
        Input.PressMouse(0, p);
        Host.Step(Host.FrameTime);
        Input.ReleaseMouse(0, p);
        Host.Step(Host.FrameTime);
        Assert.True(s.towerButtons.isOn);
    }

    [Fact]
    public void MenusAndTheFastBuildFingerLockTheCamera()
    {
        Play();
        s.ui.OnPauseButton();
        Assert.False(s.cameraControl.enabled);
        s.ui.OnPauseButton();
        Assert.True(s.cameraControl.enabled);
        // Two touches are down when the fast-build button is pressed. The camera control stays off
        // until the button is released.
        Input.SetTouches(Finger(new Vector2(640, 360), TouchPhase.Began), Finger(new Vector2(100, 100), TouchPhase.Began));
        s.fastBuild.OnBtnPress();
        Assert.False(s.cameraControl.enabled);
        s.fastBuild.OnBtnRelease();
        Assert.True(s.cameraControl.enabled);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AWaveIntroShowsTheSpawnAndThenGoesBack()
    {
        Play();
        LevelScene.Drag(-200);
        Vector3 inGame = Cam;
        // The spawn button moves the camera to trsfCameraSpawnPosition and shrinks the viewport
        // height to 0.8. The camera is still there after 1 s, and after 3 s it is back at the
        // exact earlier pose with full height.
        UICamera.Click(s.hud.goBtnSpawn);
        Assert.Equal(s.cameraControl.trsfCameraSpawnPosition.position, Cam);
        Assert.Equal(0.8f, s.mainCamera.rect.height);
        Host.Run(1);
        Assert.Equal(s.cameraControl.trsfCameraSpawnPosition.position, Cam);
        Host.Run(2);
        Assert.Equal(inGame, Cam);
        Assert.Equal(1, s.mainCamera.rect.height);
        Assert.Empty(Host.Errors);
    }
}
