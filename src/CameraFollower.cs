/*
 * Moves the camera smoothly after a target and keeps it looking at the target from a fixed height.
 * Rotation is reset when the camera is enabled and disabled, and disabling also stops any
 * animation.
 */
using UnityEngine;
public class CameraFollower : MonoBehaviour {
    public float vertOffset;
    public float horOffset;
    public float lookatHeight;
    public Transform target;
    public Vector3 camTarget;
    public Animation animator;
    public float smoothTime;
    /// <summary>
    /// Carried between frames by SmoothDamp, which needs it to ease the motion.
    /// </summary>
    Vector3 velocity;
    Transform MyTrans;
    public CameraFollower() {
        vertOffset = 0.7f;
        horOffset = 0.5f;
        lookatHeight = 2.7f;
        smoothTime = 0.3f;
        velocity = Vector3.zero;
    }
    public void Awake() {
        MyTrans = transform;
    }
    public void OnEnable() {
        MyTrans.localEulerAngles = new Vector3(0, 0, 0);
    }
    public void OnDisable() {
        if (animator) {
            animator.Stop();
        }
        MyTrans.localEulerAngles = new Vector3(0, 0, 0);
    }
    public void Update() {
        // The offset is in the target's local space, so the camera turns with the target.
        Vector3 wantedPos = target.TransformPoint(0, vertOffset, horOffset);
        // smoothTime 0.3 makes the camera reach the wanted point in about 0.3 seconds.
        MyTrans.position = Vector3.SmoothDamp(MyTrans.position, wantedPos, ref velocity, smoothTime);
        camTarget = target.position;
        // The look point uses the target's x and z at a fixed world height, not the target's own
        // height.
        camTarget.y = lookatHeight;
        MyTrans.LookAt(camTarget);
    }
    public void ShakeCamera() {
    }
}
