/*
 * Sends look input to TransLook as a Vector2 through PassDeltaPosition each frame, taken either
 * from the accelerometer or from touch deltas depending on the control mode read from SecurePrefs
 * at Start. Nothing is sent while the game is paused.
 */
using UnityEngine;

[System.Serializable]
public class TouchController : MonoBehaviour 
{
	private int maxTouches = 2;
	private int currControl;
	
	public bool isCaught = false;
	
	public virtual void Start()
	{
		Input.multiTouchEnabled = true;
		
		InGame.Manager.IntactComp.TransLook.SendMessage("PassDeltaPosition", new Vector2(0, 0), SendMessageOptions.DontRequireReceiver);	// ask to reset to zero
		
		currControl = SecurePrefs.GetInt("currControl");
	}
	
	public virtual void Update() {
		if (InGame.Manager.isPaused)
			return;
		
		DetectTouch();	
	}
	
	public virtual void DetectTouch()
	{
		var count = Input.touchCount;
		var accel = Input.acceleration;
		
		// With more than two touches nothing is sent that frame.
		if (count > maxTouches)
			return;
			
		// Tilt swaps the axes and negates both, so device y becomes the first component.
		if (currControl == (int)ControlType.TILT)	// accelerometer
			InGame.Manager.IntactComp.TransLook.SendMessage("PassDeltaPosition", new Vector2(-accel.y, -accel.x), SendMessageOptions.DontRequireReceiver);
		
		else if (currControl == (int)ControlType.TOUCH) { // touch
			// Each touch sends its own message, so two fingers give two messages a frame; an ended
			// or canceled touch sends zero.
			for(int i = 0; i<count; ++i) {
				var phase = Input.GetTouch(i).phase;

				if ((phase == TouchPhase.Began) || (phase == TouchPhase.Moved) || (phase == TouchPhase.Stationary))
					InGame.Manager.IntactComp.TransLook.SendMessage("PassDeltaPosition", Input.GetTouch(i).deltaPosition, SendMessageOptions.DontRequireReceiver);
				else if ((phase == TouchPhase.Canceled) || (phase == TouchPhase.Ended))
					InGame.Manager.IntactComp.TransLook.SendMessage("PassDeltaPosition", new Vector2(0, 0), SendMessageOptions.DontRequireReceiver);		// ask to reset to zero
			}
		}
	}
}
