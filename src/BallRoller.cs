/*
 * Turns device tilt and touch drags into input for a BallMove target. Each frame when not in
 * keyboard mode, the tilt goes to PassPosition. Touch data is stored in per-finger slots, and each
 * drag goes to PassRotation. Start must allocate the slot arrays before the first Update.
 */
using UnityEngine;
public class BallRoller : MonoBehaviour {
    public float minMoveRange;
    public float maxMoveRange;
    Vector3 cursorPos;
    /// <summary>
    /// Sets the size of every slot array; only finger ids below it are stored.
    /// </summary>
    int maxTouches;
    public Vector2[] touchPos;
    public Vector2[] touchDeltaPos;
    TouchPhase[] touchPhase;
    int[] tapCount;
    int[] fingerId;
    public Transform[] beingMoved;
    public bool[] touchEventCatcher;
    public bool isKeyboard;
    int currControl;
    public bool ignoreTouch;
    public bool isCaught;
    public BallMove target;
    public BallRoller() {
        maxMoveRange = 10f;
        maxTouches = 2;
    }
    public void Start() {
        Input.multiTouchEnabled = true;
        touchPos = new Vector2[maxTouches];
        touchDeltaPos = new Vector2[maxTouches];
        touchPhase = new TouchPhase[maxTouches];
        tapCount = new int[maxTouches];
        fingerId = new int[maxTouches];
        beingMoved = new Transform[maxTouches];
        touchEventCatcher = new bool[maxTouches];
    }
    public void Update() {
        // In keyboard mode both the tilt and the touch input are skipped.
        if (!isKeyboard) {
            DetectTouch();
        }
    }
    /// <summary>
    /// Despite its name, this clears ignoreTouch, and ExternalTouchOn sets it.
    /// </summary>
    public void ExternalTouchOff() {
        ignoreTouch = false;
    }
    public void ExternalTouchOn() {
        ignoreTouch = true;
    }
    public void DetectTouch() {
        int touchCount = Input.touchCount;
        Vector3 acc = Input.acceleration;
        // With more than two fingers down the whole frame is skipped, including the tilt.
        if (touchCount > maxTouches) {
            return;
        }
        string dir = string.Empty;
        if (acc.x > 0) {
            dir = dir + " right: " + acc.x + " ";
        }
        if (acc.x < 0) {
            dir = dir + " left: " + acc.x + " ";
        }
        if (acc.y > 0) {
            dir = dir + " up: " + acc.y + " ";
        }
        if (acc.y < 0) {
            dir = dir + " down: " + acc.y + " ";
        }
        if (acc.z > 0) {
            dir = dir + " forward: " + acc.z + " ";
        }
        if (acc.z < 0) {
            dir = dir + " backward: " + acc.z + " ";
        }
        // Tilt is passed as (-y, x) of the accelerometer reading, so tilting along the device's y
        // axis drives the first component.
        target.PassPosition(new Vector2(-acc.y, acc.x));
        for (int t = 0; t < touchCount; ++t) {
            // Slots are indexed by finger id rather than by touch order, so a finger keeps its
            // slot while other fingers lift.
            if (Input.GetTouch(t).fingerId < maxTouches) {
                fingerId[Input.GetTouch(t).fingerId] = Input.GetTouch(t).fingerId;
                touchPos[Input.GetTouch(t).fingerId] = Input.GetTouch(t).position;
                touchDeltaPos[Input.GetTouch(t).fingerId] = Input.GetTouch(t).deltaPosition;
                touchPhase[Input.GetTouch(t).fingerId] = Input.GetTouch(t).phase;
                tapCount[Input.GetTouch(t).fingerId] = Input.GetTouch(t).tapCount;
            }
        }
        // The slots are kept by finger id, so each touch reads its own finger's slot.
        for (int t = 0; t < touchCount; ++t) {
            int i = Input.GetTouch(t).fingerId;
            if (i >= maxTouches) continue;
            switch (touchPhase[i]) {
                case TouchPhase.Began: {
                    break;
                }
                case TouchPhase.Moved:
                case TouchPhase.Stationary: {
                    // A stationary finger passes its delta too, which is normally zero, so the
                    // rotation stops while it holds still.
                    target.PassRotation(touchDeltaPos[i]);
                    break;
                }
                case TouchPhase.Ended:
                case TouchPhase.Canceled: {
                    // Lifting a finger sends a zero rotation.
                    target.PassRotation(new Vector2(0, 0));
                    break;
                }
            }
        }
    }
}
