// Tests of the joystick, scrollbar, mouse and touch look, PlayerFps, DragExample, MSPme, image effect, track groups.
using System.Collections.Generic;
using CinemaDirector;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;
using static Scene;

public class InputTests : EngineTest
{
    /// <summary>
    /// Only id, phase and delta are set; position stays at zero.
    /// </summary>
    static Touch Finger(int id, TouchPhase phase, float dx = 0, float dy = 0) =>
        new Touch { fingerId = id, phase = phase, deltaPosition = new Vector2(dx, dy) };

    /// <summary>
    /// Each axis of the drag offset from (500, 300) is held within 100: a drag to (650, 250) is 150
    /// right, held at 100, and 50 down, giving (600, 250), deltas 100 and -50, and axes 1 and -0.5,
    /// offset over 100. A 20-pixel drag thus reads 0.2, while disabling the stick zeroes the axis.
    /// </summary>
    [Fact]
    public void JoystickDragMovesTheKnobWithinRangeAndPublishesAxesAndDeltas()
    {
        var player = Gangstar();
        var go = Obj("Knob", null, 0, 0, false);
        go.transform.position = new Vector3(500, 300, 0);
        var stick = go.AddComponent<Joystick>();
        stick.player = player.transform;
        go.SetActive(true);
        Engine.Frame();
        stick.OnDrag(new PointerEventData { position = new Vector2(650, 250) });
        // Comparing ToString output compares formatted components, so tiny float errors don't fail
        // the check.
        Assert.Equal(new Vector3(600, 250, 0).ToString(), go.transform.position.ToString());
        Assert.Equal(100, player.deltaX);
        Assert.Equal(-50, player.deltaY);
        Assert.Equal(1, CrossPlatformInputManager.GetAxis("Horizontal"));
        Assert.Equal(-0.5f, CrossPlatformInputManager.GetAxis("Vertical"));
        player.onceUp = true;
        stick.OnPointerUp(new PointerEventData());
        Assert.Equal(stick.m_StartPos.ToString(), go.transform.position.ToString());
        Assert.Equal(0, player.deltaX + player.deltaY);
        Assert.False(player.onceUp);
        Assert.Equal(0, CrossPlatformInputManager.GetAxis("Horizontal"));
        stick.OnDrag(new PointerEventData { position = new Vector2(520, 300) });
        stick.enabled = false;
        Assert.Equal(0, CrossPlatformInputManager.GetAxis("Horizontal"));
        stick.enabled = true;
        stick.OnDrag(new PointerEventData { position = new Vector2(520, 300) });
        Assert.Equal(0.2f, CrossPlatformInputManager.GetAxis("Horizontal"), 4);
    }

    [Fact]
    public void ScrollbarMapsZeroToOneOntoItsAxis()
    {
        // Values 0, 0.5 and 1 give -1, 0 and 1, that is value * 2 - 1; for 0.5, 0.5 * 2 - 1 = 0.
        var bar = With<InputAxisScrollbar>("Bar");
        bar.axis = "Throttle";
        float[] seen = new float[3];
        for (int i = 0; i < 3; i++) { bar.HandleInput(i / 2f); seen[i] = CrossPlatformInputManager.GetAxis("Throttle"); }
        Assert.Equal(new[] { -1f, 0f, 1f }, seen);
    }

    /// <summary>
    /// One frame with Mouse X = 1 yields 15 degrees of yaw, so two frames from identity give 30.
    /// Mouse Y = 10 drives pitch to its limit, -60, reported as 300; -20 reaches the opposite
    /// limit, 60.
    /// </summary>
    [Fact]
    public void MouseLookTurnsByItsAxesAndClampsThePitch()
    {
        var look = With<MouseLook>("Head");
        Input.SetAxis("Mouse X", 1);
        Input.SetAxis("Mouse Y", 10);
        Engine.Frame();
        Assert.Equal(300, look.transform.localEulerAngles.x, 2);
        Assert.Equal(15, look.transform.localEulerAngles.y, 2);
        look.axes = MouseLook.RotationAxes.MouseX;
        look.transform.rotation = Quaternion.identity;
        Engine.Frame();
        Engine.Frame();
        Assert.Equal(30, look.transform.eulerAngles.y, 1);
        look.axes = MouseLook.RotationAxes.MouseY;
        Input.SetAxis("Mouse Y", -20);
        Engine.Frame();
        Assert.Equal(60, look.transform.localEulerAngles.x, 1);
        Assert.Equal(30, look.transform.localEulerAngles.y, 1);
    }

    /// <summary>
    /// Disabled so only the explicit TouchFpsPad calls run. Only moves of the finger that began, 3,
    /// are counted: two calls with fingers 3 and 4 moving give "3 , 2", and the next move gives "3
    /// , 3". When that finger ends, FingerId returns to 100.
    /// </summary>
    [Fact]
    public void TouchPadCountsOnlyTheTrackedFingersMoves()
    {
        var look = With<MouseLook>("Head");
        look.text = With<Text>("Label");
        look.enabled = false;
        Input.SetTouches(Finger(3, TouchPhase.Began));
        look.TouchFpsPad();
        Input.SetTouches(Finger(3, TouchPhase.Moved), Finger(4, TouchPhase.Moved));
        look.TouchFpsPad();
        look.TouchFpsPad();
        Assert.Equal("3 , 2", look.text.text);
        Input.SetTouches(Finger(4, TouchPhase.Ended), Finger(3, TouchPhase.Moved));
        look.TouchFpsPad();
        Assert.Equal("3 , 3", look.text.text);
        Input.SetTouches(Finger(3, TouchPhase.Ended));
        look.TouchFpsPad();
        Assert.Equal(100, look.FingerId);
    }

    /// <summary>
    /// Screen.dpi 300 gives DPI 3, a hundredth of it. A finger counts only once it has begun:
    /// finger 0 moving alone leaves rotationX at 0, finger 1's Began already turns it, and finger 2
    /// is ignored. SetFpsY copies the player's yaw of 30, which the reactivated transform settles
    /// on.
    /// </summary>
    [Fact]
    public void TouchCameraTurnsWithTheCapturedFingerOnlyWhileActive()
    {
        Screen.dpi = 300;
        var player = Gangstar();
        player.gameObject.SetActive(false);
        var fps = player.gameObject.AddComponent<BRILALINFpsme>();
        var control = fps.touchCameraControl;
        control.FPS = Obj("Fps").transform;
        player.gameObject.SetActive(true);
        Engine.Frame();
        Assert.Equal(3, control.DPI);
        fps.ActiveFPS();
        Input.SetTouches(Finger(0, TouchPhase.Moved, 400, 0));
        Engine.Frame();
        Assert.Equal(0, control.rotationX);
        Input.SetTouches(Finger(1, TouchPhase.Began, 20, 0));
        Engine.Frame();
        Assert.False(control.MovementAreaTouch);
        float afterBegan = control.rotationX;
        Assert.True(afterBegan > 0);
        Input.SetTouches(Finger(2, TouchPhase.Moved, 400, 0));
        Engine.Frame();
        Assert.Equal(afterBegan, control.rotationX);
        Input.SetTouches(Finger(1, TouchPhase.Moved, 400, 400));
        Engine.Frame();
        Assert.True(control.rotationX > afterBegan && control.rotationY > 0);
        Assert.NotEqual(0, control.FPS.rotation.y);
        fps.DeactiveFPS();
        float x = control.rotationX;
        Engine.Frame();
        Assert.Equal(x, control.rotationX);
        float pitch = control.rotationY;
        fps.IncreamentY(5);
        Assert.Equal(pitch + 5, control.rotationY, 3);
        fps.BackToZero();
        Assert.Equal(0, control.rotationY);
        player.transform.eulerAngles = new Vector3(0, 30, 0);
        fps.SetFpsY();
        Assert.Equal(30, control.rotationX, 2);
        fps.ActiveFPS();
        Input.SetTouches(Finger(1, TouchPhase.Moved));
        Engine.Play(2);
        Assert.Equal(30, control.FPS.eulerAngles.y, 1);
    }

    /// <summary>
    /// Screen.dpi is left unset here, so DPI takes the 1.6 fallback instead of dpi / 100.
    /// </summary>
    [Fact]
    public void WithoutAScreenDpiTheTouchCameraUsesOnePointSix()
    {
        var player = Gangstar();
        var fps = player.gameObject.AddComponent<BRILALINFpsme>();
        Engine.Frame();
        Assert.Equal(1.6f, fps.touchCameraControl.DPI);
    }

    /// <summary>
    /// While DEACTIVE a touch move of 20 leaves rotationY at 0; once ACTIVE it gives 20, and five
    /// more calls stop at maximumY 60. AimY keeps speedY at 1 for -1.5, two calls at -3 leave 1.5,
    /// one speedAddY of 0.5 above 1, and +3 returns it to 1.
    /// </summary>
    [Fact]
    public void ThirdPersonTouchTurnsWithinClampsAndAimHasADeadZone()
    {
        Engine.Frame(0.1f);
        var tpc = new TouchCameraControlForTPC { Gangstar = Obj("Body").transform, sensitivityY = 10, maximumY = 60,
            speedY = 1, speedAddY = 0.5f, minYDown = 0, mexYDown = 1.5f, minYUp = 0, mexYUp = 3,
            controllerActiveForTPC = TouchCameraControlForTPC.ControllerActiveForTPC.DEACTIVE };
        Input.SetTouches(Finger(7, TouchPhase.Moved, 20, 0));
        tpc.Controller();
        Assert.Equal(0, tpc.rotationY);
        tpc.controllerActiveForTPC = TouchCameraControlForTPC.ControllerActiveForTPC.ACTIVE;
        tpc.Controller();
        Assert.Equal(20, tpc.rotationY, 3);
        for (int i = 0; i < 5; i++) tpc.Controller();
        Assert.Equal(60, tpc.rotationY);
        tpc.CompleteRotation();
        Assert.Equal(30, tpc.Gangstar.eulerAngles.y, 2);
        tpc.AimValueY = -1.5f;
        tpc.AimY();
        Assert.Equal(1, tpc.speedY);
        tpc.AimValueY = -3;
        tpc.AimY();
        tpc.AimY();
        Assert.Equal(1.5f, tpc.speedY);
        tpc.AimValueY = 3;
        tpc.AimY();
        Assert.Equal(1, tpc.speedY);
    }

    /// <summary>
    /// Deltas of 5 and 20 pick UP, and the next frame pitches one step to 355, that is -5, matching
    /// directionSpeed 50 times the 0.1 s frame. With both deltas at 20 the state is UP_RIGHT, while
    /// a push of 10 leaves IDLE with the pitch frozen. Each SwitchToFirstPerson call flips Fps and
    /// Mode.
    /// </summary>
    [Fact]
    public void PlayerFpsPicksItsStateFromExactPushesAndTurnsOneStepAtATime()
    {
        var go = Obj("Fps", null, 0, 0, false);
        go.AddComponent<Animator>();
        go.AddComponent<HashID>().HashStrings = new[] { "A", "B", "Mode", "Fps" };
        var fps = go.AddComponent<PlayerFps>();
        fps.directionSpeed = 50;
        go.SetActive(true);
        fps.deltaX = 5; fps.deltaY = 20;
        Engine.Frame(0.1f);
        Assert.Equal(PlayerFps.PlayerState.UP, fps.playerState);
        Engine.Frame(0.1f);
        Assert.Equal(355, go.transform.eulerAngles.x, 2);
        fps.deltaX = 20;
        Engine.Frame(0.1f);
        Assert.Equal(PlayerFps.PlayerState.UP_RIGHT, fps.playerState);
        fps.deltaX = -20; fps.deltaY = 0;
        Engine.Frame(0.1f);
        Engine.Frame(0.1f);
        Assert.Equal(355, go.transform.eulerAngles.y, 0);
        fps.deltaX = 0; fps.deltaY = -20;
        Engine.Frame(0.1f);
        fps.deltaY = 10;
        Engine.Play(0.5f, 0.1f);
        Assert.Equal(PlayerFps.PlayerState.IDLE, fps.playerState);
        float pitch = go.transform.eulerAngles.x;
        Engine.Play(0.5f, 0.1f);
        Assert.Equal(pitch, go.transform.eulerAngles.x);
        var anim = go.GetComponent<Animator>();
        fps.SwitchToFirstPerson();
        Assert.False(anim.GetBool("Fps"));
        Assert.Equal(0, anim.GetInteger("Mode"));
        fps.SwitchToFirstPerson();
        Assert.True(anim.GetBool("Fps"));
        Assert.Equal(1, anim.GetInteger("Mode"));
    }

    /// <summary>
    /// x stays within -1..1 and y within -2..2: a drag of 1 moves each by 1, further drags stop at
    /// 1 and 2, and the opposite gestures bring them back to 0 and 1.
    /// </summary>
    [Fact]
    public void DragsMoveWithinTheLimitsWhileEnabled()
    {
        var drag = With<DragExample>("Drag");
        drag.speedY = 10; drag.minX = -1; drag.maxX = 1; drag.minY = -2; drag.maxY = 2;
        Engine.Frame(0.1f);
        EasyGesture.Drag(EasyGesture.Gesture.DragLeftRight, 1);
        EasyGesture.Drag(EasyGesture.Gesture.DragUpDown, 1);
        Assert.Equal(1, drag.x, 3);
        Assert.Equal(1, drag.y, 3);
        EasyGesture.Drag(EasyGesture.Gesture.DragLeftRight, 1);
        EasyGesture.Drag(EasyGesture.Gesture.DragUpDown, 1);
        EasyGesture.Drag(EasyGesture.Gesture.DragUpDown, 1);
        Assert.Equal(1, drag.x, 3);
        Assert.Equal(2, drag.y, 3);
        EasyGesture.Drag(EasyGesture.Gesture.DragRightLeft, 1);
        EasyGesture.Drag(EasyGesture.Gesture.DragDownUp, 1);
        Assert.Equal(0, drag.x, 3);
        Assert.Equal(1, drag.y, 3);
        drag.enabled = false;
        EasyGesture.Drag(EasyGesture.Gesture.DragRightLeft, 1);
        Assert.Equal(0, drag.x, 3);
    }

    /// <summary>
    /// The label changes only when some touch, here the second, is in Began.
    /// </summary>
    [Fact]
    public void ATouchThatBeginsSetsTheLabel()
    {
        var ms = new MSPme { textText = With<Text>("Label") };
        Input.SetTouches(Finger(1, TouchPhase.Moved));
        ms.InGameTouchCtrl();
        Assert.Equal("", ms.textText.text);
        Input.SetTouches(Finger(1, TouchPhase.Moved), Finger(2, TouchPhase.Began));
        ms.InGameTouchCtrl();
        Assert.Equal("touch Began", ms.textText.text);
    }

    /// <summary>
    /// Exposes the protected material so the test can compare the instances it creates.
    /// </summary>
    class Effect : ImageEffectBase { public Material Made => material; }

    /// <summary>
    /// The effect turns itself off on its first frame when image effects or its shader are
    /// unsupported. The material is made once, reused and marked HideAndDontSave; disabling
    /// destroys it, and the next read makes a fresh one.
    /// </summary>
    [Fact]
    public void ImageEffectTurnsOffWithoutSupportAndRemakesItsMaterialAfterDisable()
    {
        SystemInfo.supportsImageEffects = false;
        var off = With<Effect>("NoEffects");
        Engine.Frame();
        Assert.False(off.enabled);
        SystemInfo.supportsImageEffects = true;
        var noShader = With<Effect>("NoShader");
        noShader.shader = new Shader { isSupported = false };
        Engine.Frame();
        Assert.False(noShader.enabled);
        var on = With<Effect>("Effect");
        on.gameObject.AddComponent<Camera>();
        on.shader = new Shader();
        Engine.Frame();
        Assert.True(on.enabled);
        Material made = on.Made;
        Assert.Same(made, on.Made);
        Assert.Equal(HideFlags.HideAndDontSave, made.hideFlags);
        on.enabled = false;
        Assert.False(made);
        Assert.True(on.Made);
        Assert.NotSame(made, on.Made);
    }

    /// <summary>
    /// Actors starts empty, and a later Add to the assigned list shows up in the group, so the
    /// group holds that same list.
    /// </summary>
    [Fact]
    public void TrackGroupsOfTheCutscene()
    {
        var go = Obj("Cutscene");
        var group = go.AddComponent<MultiActorTrackGroup>();
        var director = go.AddComponent<DirectorGroup>();
        Assert.Empty(group.Actors);
        var actors = new List<Transform> { Obj("Actor").transform };
        group.Actors = actors;
        actors.Add(Obj("Second").transform);
        Assert.Equal(2, group.Actors.Count);
        Assert.IsAssignableFrom<TrackGroup>(director);
        Assert.IsAssignableFrom<TrackGroup>(group);
    }
}
