/*
 * Turns horizontal finger drags into camera yaw during play. Each frame when the game is ready and
 * not paused, with one or two fingers down, every moving or stationary touch adds its horizontal
 * pixel delta to CameraControl.xDeg.
 */
using UnityEngine;
public class CameraSwipe : MonoBehaviour {
    int maxTouches;
    public CameraSwipe() {
        maxTouches = 2;
    }
    public void Start() {
        Input.multiTouchEnabled = true;
    }
    public void Update() {
        if (!InGame.Manager.isReady || InGame.Manager.isPaused) {
            return;
        }
        int touchCount = Input.touchCount;
        // Three or more fingers are ignored for the whole frame.
        if (touchCount > maxTouches) {
            return;
        }
        {
            int i = 0;
            int length = touchCount;
            for (; i < length; ++i) {
                switch (Input.GetTouch(i).phase) {
                    case TouchPhase.Began: {
                        break;
                    }
                    case TouchPhase.Moved:
                    case TouchPhase.Stationary: {
                        // Pixels add to degrees one to one: a 5-pixel drag adds 5, and two fingers
                        // moving together add both of their deltas.
                        InGame.Manager.BallComp.CameraControl.xDeg = InGame.Manager.BallComp.CameraControl.xDeg + Input.GetTouch(i).deltaPosition.x;
                        break;
                    }
                    case TouchPhase.Ended:
                    case TouchPhase.Canceled: {
                        break;
                    }
                }
            }
        }
    }
}
