// Stand-in for the orbit-camera script that BallComponents.CameraControl holds: it places itself
// around target at yaw xDeg, between minDistance and maxDistance, targetHeight above it, with
// the pitch held within the y limits, in LateUpdate.
using UnityEngine;

public class OrbitCamera : MonoBehaviour
{
    public Transform target;
    public float targetHeight = 1f;
    public float distance = 5f;
    public float minDistance = 2f;
    public float maxDistance = 20f;
    public float xDeg;
    public float yDeg = 20f;
    public float yMinLimit = -80f;
    public float yMaxLimit = 80f;
    public bool lockToRearOfTarget;

    void LateUpdate()
    {
        if (target == null) return;
        if (lockToRearOfTarget) xDeg = target.eulerAngles.y;
        yDeg = Mathf.Clamp(yDeg, yMinLimit, yMaxLimit);
        distance = Mathf.Clamp(distance, minDistance, maxDistance);
        Quaternion rotation = Quaternion.Euler(yDeg, xDeg, 0);
        Vector3 focus = target.position + new Vector3(0, targetHeight, 0);
        transform.rotation = rotation;
        transform.position = focus - rotation * Vector3.forward * distance;
    }
}
