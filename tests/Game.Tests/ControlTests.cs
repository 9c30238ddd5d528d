/*
 * Exercises movement and view control by feeding input through Host (touches, tilt, axes, triggers
 * and collisions) and stepping time, then reading positions, rotations and flags on the in-game
 * managers. It covers ball rolling and camera follow, swipe orbit and zoom, checkpoint respawn,
 * the touch rig's finger tracking, the switch between ball and robot form, and the look schemes
 * chosen on the title. The Touch helper builds a single touch at height 100, at x 800 unless
 * given. The Enemy helper places a tagged target for the robot to face.
 */
using UnityEngine;
using Xunit;

public class ControlTests
{
    static InGame G => InGame.Manager;
    static Transform Ball => G.BallComp.BallTransform;

    static void Touch(int finger, TouchPhase phase, float dx, float dy, float x = 800) =>
        Host.SetTouches(new Touch { fingerId = finger, phase = phase, deltaPosition = new Vector2(dx, dy), position = new Vector2(x, 100) });

    [Fact]
    public void TiltAndKeysRollTheBallAndTheCameraFollows()
    {
        Play.Stage();
        Vector3 start = Ball.position;
        Host.SetAcceleration(new Vector3(0.4f, 0, 0));
        Host.Run(1f);
        // Sideways tilt alone must roll the ball more than half a unit in one second.
        Assert.True((Ball.position - start).magnitude > 0.5f);
        OrbitCamera cam = G.BallComp.CameraControl;

        Host.SetAcceleration(Vector3.zero);
        // Tilt and speed are zeroed so that the keyboard axis is the only drive left.
        G.BallComp.Ball.velocity = Vector3.zero;
        Ball.GetComponent<RollABall>().isKeyboard = true;
        Host.SetAxis("Vertical", 1);
        start = Ball.position;
        Host.Run(0.5f);
        Vector3 moved = Ball.position - start;
        // Forward input moves the ball along the camera's forward direction, checked by a positive
        // dot product.
        Assert.True(Vector3.Dot(moved, cam.transform.forward) > 0);
        Assert.Equal(1f, Audio.BallSource.pitch, 3);
    }

    [Fact]
    public void SwipeOrbitsAndZoomSetsTheDistance()
    {
        Play.Stage();
        OrbitCamera cam = G.BallComp.CameraControl;
        float x = cam.xDeg;
        Touch(0, TouchPhase.Moved, 12, 0);
        Host.Step(2);
        // A 12-unit horizontal swipe, held over two steps, turns the orbit angle by 24.
        Assert.Equal(x + 24, cam.xDeg, 3);

        G.OnZoom(0.5f);
        // Zoom sets maxDistance to minDistance plus the zoom times distMult; e.g. minDistance 2,
        // distMult 10 and zoom 0.5 give 7.
        Assert.Equal(cam.minDistance + 0.5f * G.IntactComp.distMult, cam.maxDistance, 3);
    }

    [Fact]
    public void FallenBallReturnsToTheCheckpoint()
    {
        Play.Stage();
        // The arena's checkpoint moves the respawn point there.
        AreaManager arena = Play.Areas[1];
        Host.SendTrigger("OnTriggerEnter", arena.GetComponentInChildren<SetPlayerSpawn>().gameObject, Play.Body);
        Assert.Same(arena.respawnPoint, G.GameComp.playerSpawnPoint);

        // The ball is dropped far below and falling, then the border collision must put it on the
        // arena's respawn point at rest.
        Ball.position = new Vector3(3, -50, 3);
        G.BallComp.Ball.velocity = new Vector3(0, -20, 0);
        var border = (BorderCollider)Object.FindObjectOfType(typeof(BorderCollider));
        Host.SendCollision("OnCollisionEnter", border.gameObject, Ball.GetComponent<Collider>());
        Assert.Equal(arena.respawnPoint.position, Ball.position);
        Assert.Equal(Vector3.zero, G.BallComp.Ball.velocity);
    }

    [Fact]
    public void TouchRollerDrivesTheRollingBallAndTheWalkerWalks()
    {
        Play.Rig();
        BallMove move = Play.Find<BallMove>();
        Vector3 start = move.transform.position;
        Host.SetAcceleration(new Vector3(0, -0.5f, 0));
        Touch(0, TouchPhase.Moved, 0.5f, 0);
        Host.Run(0.5f);
        // The one touch delta is copied to both the move and the rotation deltas.
        Assert.Equal(new Vector2(0.5f, 0), move.deltaPos);
        Assert.Equal(new Vector2(0.5f, 0), move.deltaRot);
        Assert.NotEqual(0f, move.transform.eulerAngles.y);
        // Only the horizontal displacement counts, so gravity and bounce do not affect the check.
        Assert.True(new Vector3(move.transform.position.x - start.x, 0, move.transform.position.z - start.z).magnitude > 0.5f);

        Transform walker = Play.Find<Move>().transform;
        Host.SetAxis("Vertical", 1);
        Host.Run(0.5f);
        Assert.True(walker.position.z > 1f);
    }

    [Fact]
    public void FingerSlotsFollowTheirFingers()
    {
        Play.Rig();
        BallMove move = Play.Find<BallMove>();
        AimLook aim = Play.Find<AimLook>();
        Host.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Moved, deltaPosition = new Vector2(5, 0), position = new Vector2(800, 0) },
                        new Touch { fingerId = 1, phase = TouchPhase.Moved, deltaPosition = new Vector2(5, 0), position = new Vector2(800, 0) });
        Host.Step(2);
        // Finger 0 lifts; finger 1 goes on moving.
        Touch(0, TouchPhase.Ended, 0, 0);
        Host.Step(1);
        Touch(1, TouchPhase.Moved, 7, 0);
        Host.Step(1);
        // Finger 1's next delta lands in deltaRot after finger 0 has ended, so lifting one finger
        // does not disturb the other's slot.
        Assert.Equal(new Vector2(7, 0), move.deltaRot);
        float yaw = aim.transform.localEulerAngles.y;
        Host.Step(1);
        Assert.NotEqual(yaw, aim.transform.localEulerAngles.y);
    }

    [Fact]
    public void BallTurnsIntoTheRobotFacingTheNearestEnemyAndBack()
    {
        Play.Stage();
        Item.Manager.selectedWeapon = -1;
        Vector3 p = Ball.position;
        // Far lies 7.9 along x and Near 7.5 along z, so facing the nearest means a yaw of 0, as
        // checked after the switch.
        Enemy("Far", p + new Vector3(7.9f, 0, 0));
        Enemy("Near", p + new Vector3(0, 0, 7.5f));

        G.Xform();
        // On the switch to robot form the robot button lights fully and the ball button dims to
        // 115 of 255; Ballform below reverses this.
        Assert.Equal(115f / 255, G.IntactComp.ballSprite.alpha, 3);
        Assert.Equal(1f, G.IntactComp.transSprite.alpha);
        Host.Run(2f);
        Assert.Empty(Host.Errors);
        Assert.True(G.GameComp.BattleMode);
        Assert.Equal(0f, G.BallComp.Ball.transform.eulerAngles.y, 1);
        Assert.False(G.BallComp.CameraControl.enabled);
        Assert.True(G.BallComp.ShooterControl.enabled);
        Assert.False(Ball.GetComponent<RollABall>().enabled);
        Assert.True(Ball.GetComponentInChildren<FPSview>().enabled);
        // In robot form the roller and orbit camera are off, the shooter and first-person view are
        // on, and the main camera hangs from the spine.
        Assert.Same(G.BallComp.BallSpine, G.BallComp.MainCam.parent);

        G.Ballform();
        Assert.Equal(1f, G.IntactComp.ballSprite.alpha);
        Assert.Equal(115f / 255, G.IntactComp.transSprite.alpha, 3);
        Host.Run(2f);
        Assert.False(G.GameComp.BattleMode);
        Assert.True(G.BallComp.CameraControl.enabled);
        Assert.True(Ball.GetComponent<RollABall>().enabled);
        Assert.Same(G.BallComp.PlayerScript.ballTarget, G.BallComp.CameraControl.target);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void NoFormSwitchWhilePaused()
    {
        Play.Stage();
        G.PauseGame();
        G.Xform();
        Host.Run(2f);
        // Xform while paused leaves battle mode off even after two seconds.
        Assert.False(G.GameComp.BattleMode);
    }

    [Fact]
    public void LookDeltasGoToTheViewByControlScheme()
    {
        Play.Stage();
        G.Xform();
        Host.Run(2f);
        FPSview view = Ball.GetComponentInChildren<FPSview>();

        Touch(0, TouchPhase.Moved, 4, 2);
        Host.Step(1);
        // In the default scheme a touch's delta passes straight to the view; ending the touch
        // stops its motion.
        Assert.Equal(new Vector2(4, 2), view.passedPos);
        Touch(0, TouchPhase.Ended, 0, 0);
        Host.Step(1);
        Assert.False(view.isMoving);
    }

    [Fact]
    public void TiltLookHoldsTheSpineWithinItsLimits()
    {
        // The tilt scheme, chosen on the title, holds for the next stage.
        Play.Title();
        Play.UI.CurrentControl(2);
        Play.Load();
        G.Xform();
        Host.Run(2f);
        FPSview view = Ball.GetComponentInChildren<FPSview>();
        Host.SetAcceleration(new Vector3(0, -3, 0));
        Host.Step(30);
        // A downward y tilt of 3 shows up as an x look delta of 3 once scheme 2 is active.
        Assert.Equal(new Vector2(3, 0), view.passedPos);
        // Tilted up for a second: the spine stops at its upper limit (give or take the frame's turn).
        Host.SetAcceleration(new Vector3(-0.5f, 0, 0));
        Host.Step(60);
        // localRotation.x is the quaternion component, compared with the view's upper limit; the
        // range allows a little past it.
        Assert.InRange(G.BallComp.BallSpine.localRotation.x, view.upVerLimit - 0.05f, view.upVerLimit + 0.01f);
    }

    static void Enemy(string name, Vector3 at)
    {
        // e is assigned inside the batch callback; the position line after it relies on that
        // callback having run.
        GameObject e = null;
        Host.Batch(() =>
        {
            e = new GameObject(name, typeof(SphereCollider)) { tag = "Enemy" };
            e.AddComponent<EnemyCharController>().enabled = false;
        });
        e.transform.position = at;
    }
}

public class JoystickTests
{
    [Fact]
    public void TheJoystickSchemeShowsTheStickInRobotForm()
    {
        Play.Title();
        Play.UI.CurrentControl(1);
        Play.Load();
        InGame.Manager.Xform();
        Host.Run(2f);
        Assert.True(InGame.Manager.IntactComp.Joystick.activeSelf);
        // Scheme 1 shows the joystick in robot form and turns the touch controller off.
        Assert.False(InGame.Manager.BallComp.PlayerGO.GetComponentInChildren<TouchController>().enabled);
    }
}
