/*
 * Switches the player between a rolling ball form and an upright shooter form, animating between
 * the two. Start waits for the shared InGame manager, puts the ball rigidbody at the spawn point,
 * caches child control components, reads the saved control scheme and plays the Ball clip before
 * turning on the minimap detector. Xform branches on GameComp.BattleMode. When it is off, Xform
 * faces the nearest enemy, plays Ball backwards, and sets up camera, physics and input for
 * shooting. When it is on, Xform restores the ball setup. Each branch flips BattleMode only as its
 * last step.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class BallController : Player {
    public string currPlaying;
    Quaternion rotate;

    RollABall rollBall;
    FPSview fpsView;
    public TouchController touchControl;
    public int currControl;
    public GameObject minimapDetector;

    public GameObject playerBlip;

    public Transform ballTarget;
    public Transform changeTarget;

    public override IEnumerator Start() {
        // Polls once per frame, because every later line reads components held by the manager.
        while (!InGame.Manager.isReady)
            yield return null;

        // Velocity is cleared before the teleport so the ball does not keep moving from the spawn
        // point.
        InGame.Manager.BallComp.Ball.velocity = new Vector3(0, 0, 0);
        InGame.Manager.BallComp.Ball.position = InGame.Manager.GameComp.playerSpawnPoint.position;
        InGame.Manager.BallComp.Ball.rotation = InGame.Manager.GameComp.playerSpawnPoint.rotation;

        rollBall = GetComponentInChildren<RollABall>();
        fpsView = GetComponentInChildren<FPSview>();
        touchControl = GetComponentInChildren<TouchController>();

        // In the shown code currControl is read only here, so a changed saved scheme takes effect
        // on the next Start.
        currControl = SecurePrefs.GetInt("currControl");

        // ResetData runs as its own coroutine, alongside the rest of Start.
        StartCoroutine(ResetData());
        Animator["Ball"].speed = 20;
        Animator.Play("Ball");

        // The minimap detector is switched on only after the Ball clip has finished.
        while (Animator.isPlaying)
            yield return null;
        minimapDetector.SetActiveRecursively(true);
    }

    public override IEnumerator Xform() {
        Transform tar = null;
        // Calls made during any animation are ignored, so repeated presses cannot start
        // overlapping transitions.
        if (Animator.isPlaying) yield break;
        // These use BattleMode before this call flips it, so they show the controls for the mode
        // being entered.
        InGame.Manager.IntactComp.radarCam.gameObject.SetActiveRecursively(InGame.Manager.GameComp.BattleMode);
        InGame.Manager.IntactComp.BattleButton.SetActiveRecursively(InGame.Manager.GameComp.BattleMode);
        InGame.Manager.IntactComp.BallButton.SetActiveRecursively(!InGame.Manager.GameComp.BattleMode);

        if (!InGame.Manager.GameComp.BattleMode) {
            // An index of zero or more re-applies the chosen weapon; otherwise the ammo display is
            // hidden.
            if (Item.Manager.selectedWeapon > -1) {
                Debug.Log("weapon selected");
                InGame.Manager.WeaponChanged(Item.Manager.selectedWeapon);
            }
            else InGame.Manager.AmmoGO.SetActiveRecursively(false);
        }

        if (!InGame.Manager.GameComp.BattleMode) {
            playerBlip.SetActiveRecursively(false);

            var rotate = Quaternion.LookRotation(InGame.Manager.BallComp.Ball.velocity);
            var vRot = new Vector3(0, rotate.eulerAngles.y, 0);
            InGame.Manager.BallComp.Ball.transform.rotation = Quaternion.Euler(vRot);

            // Only the camera's yaw is kept, so the body stands upright and faces where the camera
            // looks.
            var camTmp = new Vector3(0, InGame.Manager.BallComp.CameraControl.transform.eulerAngles.y, 0);
            InGame.Manager.BallComp.Ball.transform.rotation = Quaternion.Euler(camTmp);

            //Shooter
            float storeNearest = 10;
            var cols = Physics.OverlapSphere(MyTrans.position, 15);
            foreach (var col in cols) {
                if (!col || !col.CompareTag("Enemy")) continue;
                // A collider counts only if it is tagged Enemy and has an EnemyCharController or
                // TutorialAI.
                if (!col.GetComponent<EnemyCharController>() && !col.GetComponent<TutorialAI>()) continue;

                var temp = Vector3.Distance(col.transform.position, InGame.Manager.BallComp.Ball.position);
                if (temp >= storeNearest) continue;

                storeNearest = temp;
                tar = col.transform;
            }
            if (tar) {
                // The target's height is replaced by the ball's, so turning toward it stays level.
                var moveDirection = new Vector3(tar.position.x, InGame.Manager.BallComp.Ball.position.y, tar.position.z) -
                                 InGame.Manager.BallComp.Ball.position;
                var rotation = InGame.Manager.BallComp.Ball.rotation;
                rotation.SetLookRotation(moveDirection);
                InGame.Manager.BallComp.Ball.rotation = rotation;
            }

            // Control passes from rolling to first-person look; the ball sound is silenced only
            // when volume is above zero.
            rollBall.enabled = false;
            if (Audio.Manager.soundVolume > 0) Audio.Manager.BallSoundVol(0, 0);
            fpsView.enabled = true;
            fpsView.rotationSpeed = 3;
            // The joystick scheme uses the on-screen stick; other schemes use touch look with their
            // own rotation speed.
            if (currControl != (int)ControlType.JOYSTICK) {
                touchControl.enabled = true;
                InGame.Manager.IntactComp.Joystick.SetActiveRecursively(false);
                // Touch looks at 0.5 and tilt at 5; any other non-joystick scheme keeps the 3 set
                // above.
                if (currControl == (int)ControlType.TOUCH) fpsView.rotationSpeed = 0.5f;
                if (currControl == (int)ControlType.TILT) fpsView.rotationSpeed = 5;
            }
            else InGame.Manager.IntactComp.Joystick.SetActiveRecursively(true);
            // Mass 50 and drag 5 hold the standing body near still; the ball branch restores mass
            // 1 and drag 1.
            InGame.Manager.BallComp.Ball.drag = 5;
            InGame.Manager.BallComp.Ball.AddForce(Vector3.up * 100);
            InGame.Manager.BallComp.Ball.mass = 50;
            // Starting the clip at its end with negative speed plays it backwards, unfolding ball
            // into robot.
            Animator["Ball"].time = Animator["Ball"].length;
            Animator["Ball"].speed = -5;
            Animator.Play("Ball");
            Audio.Manager.PlayBallToRobot();
            InGame.Manager.BallComp.CameraControl.target = changeTarget;
            InGame.Manager.BallComp.CameraControl.minDistance = InGame.Manager.IntactComp.battleMinDist;
            InGame.Manager.BallComp.CameraControl.maxDistance = InGame.Manager.IntactComp.battleMaxDist;
            // Equal limits of 0 pin the camera pitch level behind the robot.
            InGame.Manager.BallComp.CameraControl.yMinLimit = 0;
            InGame.Manager.BallComp.CameraControl.yMaxLimit = 0;
            InGame.Manager.BallComp.CameraControl.targetHeight = 0.4f;
            InGame.Manager.BallComp.CameraControl.lockToRearOfTarget = true;

            Camera.main.fieldOfView = 40;
            InGame.Manager.BallComp.Ball.freezeRotation = true;
            while (Animator.isPlaying) yield return null;
            if (Item.Manager.selectedWeapon != -1) {
                InGame.Manager.ProjComp.L_Gun.SetActiveRecursively(true);
                InGame.Manager.ProjComp.R_Gun.SetActiveRecursively(true);
            }
            InGame.Manager.BallComp.ShooterControl.enabled = true;
            InGame.Manager.BallComp.ShooterControl.smoothTime = 0.3f;
            InGame.Manager.BallComp.CameraControl.enabled = false;
            InGame.Manager.BallComp.CamSwipe.enabled = false;
            Animator["Fire"].speed = 10;
            Animator.Play("Fire");
            // The Fire clip starts, then after 0.5 s the view is reset and the head hidden.
            // Shooter smoothing drops from 0.3 to 0.
            yield return new WaitForSeconds(0.5f);
            fpsView.ResetPos();
            InGame.Manager.BallComp.Head.SetActiveRecursively(false);
            InGame.Manager.BallComp.ShooterControl.smoothTime = 0;
            yield return new WaitForSeconds(0.3f);
            // The aim and main camera are reparented to the spine so they follow the robot body.
            InGame.Manager.BallComp.Aim.parent = InGame.Manager.BallComp.BallSpine;
            InGame.Manager.BallComp.MainCam.parent = InGame.Manager.BallComp.BallSpine;
            // The body is made kinematic without gravity. BattleMode is set last, so the UI lines
            // above read the new mode on the next call.
            myRigidbody.isKinematic = true;
            myRigidbody.useGravity = false;
            myRigidbody.Sleep();
            InGame.Manager.GameComp.BattleMode = true;
        }
        else {
            playerBlip.SetActiveRecursively(true);
            // Moving back under Cam and zeroing the local pose undoes the spine parenting from
            // battle mode.
            InGame.Manager.BallComp.Aim.parent = InGame.Manager.BallComp.Cam.transform;
            InGame.Manager.BallComp.MainCam.parent = InGame.Manager.BallComp.Cam.transform;
            InGame.Manager.BallComp.Aim.localPosition = Vector3.zero;
            InGame.Manager.BallComp.MainCam.localPosition = Vector3.zero;
            InGame.Manager.BallComp.Aim.localEulerAngles = Vector3.zero;
            InGame.Manager.BallComp.MainCam.localEulerAngles = Vector3.zero;
            InGame.Manager.BallComp.Head.SetActiveRecursively(true);
            InGame.Manager.BallComp.ShooterControl.enabled = false;
            InGame.Manager.BallComp.CameraControl.enabled = true;
            InGame.Manager.BallComp.CamSwipe.enabled = true;
            // Assigning constraints replaces the full rotation freeze set on entering battle,
            // leaving only Y locked so the ball can roll.
            InGame.Manager.BallComp.Ball.constraints = RigidbodyConstraints.FreezeRotationY;
            InGame.Manager.BallComp.Ball.mass = 1;
            InGame.Manager.BallComp.Ball.drag = 1;
            InGame.Manager.BallComp.Ball.AddForce(Vector3.up * 100);
            // Forward at speed 10, the clip folds the robot back into the ball.
            Animator["Ball"].speed = 10;
            Animator.Play("Ball");
            Audio.Manager.PlayRobotToBall();
            InGame.Manager.ProjComp.L_Gun.SetActiveRecursively(false);
            InGame.Manager.ProjComp.R_Gun.SetActiveRecursively(false);
            InGame.Manager.BallComp.CameraControl.target = ballTarget;
            // The orbit angle is seeded from the body's yaw, so the camera starts behind where the
            // robot faced.
            InGame.Manager.BallComp.CameraControl.xDeg = InGame.Manager.BallComp.Ball.transform.rotation.eulerAngles.y;
            InGame.Manager.BallComp.CameraControl.minDistance = InGame.Manager.IntactComp.ballMinDist;
            InGame.Manager.BallComp.CameraControl.maxDistance = InGame.Manager.IntactComp.ballMaxDist;
            // Pitch is pinned at 30 degrees above the ball.
            InGame.Manager.BallComp.CameraControl.yMinLimit = 30;
            InGame.Manager.BallComp.CameraControl.yMaxLimit = 30;
            InGame.Manager.BallComp.CameraControl.targetHeight = -0.5f;
            InGame.Manager.BallComp.CameraControl.lockToRearOfTarget = false;
            Camera.main.fieldOfView = 60;
            while (Animator.isPlaying) yield return null;
            // Replaying from the clip's end leaves it on its last frame.
            Animator["Ball"].time = Animator["Ball"].length;
            Animator.Play("Ball");
            // Rolling input returns; first-person and touch look are turned off.
            rollBall.enabled = true;
            fpsView.enabled = false;
            touchControl.enabled = false;
            myRigidbody.isKinematic = false;
            myRigidbody.useGravity = true;
            InGame.Manager.GameComp.BattleMode = false;
        }
    }
}
