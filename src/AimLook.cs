using UnityEngine;

[System.Serializable]
public class AimLook : MonoBehaviour {

	[System.Serializable]
	public enum RotationAxes
	{ XAndY = 0, X = 1, Y = 2}
	public RotationAxes axes = RotationAxes.XAndY; //choose between the 3 axes
	public float sensitivityX = 15f; //horizontal sensitivity
	public float sensitivityY = 15f; //vertical sensitivity
	
	public float minimumX = -360f; //horizontal limit
	public float maximumX = 360f; 
	public float minimumY = -60f; //vertical limit
	public float maximumY = 60f; 
	
	/// <summary>
	/// Pitch is tracked here from zero, not read back from the transform, so the first vertical
	/// drag replaces any pitch set beforehand.
	/// </summary>
	private float rotationY = 0f;
	
	private Vector2 pos;
	private Vector2 idelta;
	private Vector2 totalDelta;
	private bool dragStarted = false;
	private Vector2 lastTouchPosition = Vector2.zero; // touch control
	
	private int maxTouches = 2; // control the two fingers at most
	private Vector2[] touchPos;
	private Vector2[] touchDeltaPos;
	private TouchPhase[] touchPhase;
	private int[] tapCount;
	private int[] fingerId; // id mapping for the touch code which checks if a touch was already processed
	public bool[] touchEventCatcher;
	
	private Vector2 iDelta;
	
	[HideInInspector]
	public bool ignoreTouch = false; // ignore the touch to avoid two controls are using the same touch
	[HideInInspector]
	public bool isCaught = false; // only set if a finger is ignored
	
	public virtual void  PassDeltaPosition ( Vector2  delta  )  {
		iDelta = delta;
		if(axes == RotationAxes.XAndY)
		{
			// Example: delta.y 10 at sensitivity 15 and deltaTime 0.02 turns 3 degrees.
			float rotationX = transform.localEulerAngles.y + iDelta.x * sensitivityX * Time.deltaTime;
			
			rotationY += iDelta.y * sensitivityY * Time.deltaTime;
			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
			
			// Pitch is negated so dragging up looks up. Only pitch is clamped; yaw is free.
			transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
		}
		else if (axes == RotationAxes.X)
			transform.Rotate(0,iDelta.x * sensitivityX * Time.deltaTime, 0);
		else
		{
			rotationY += iDelta.y * sensitivityY * Time.deltaTime;
			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
			transform.localEulerAngles = new Vector3(-rotationY,transform.localEulerAngles.y,0);
		}
	}
	
	public virtual void  Update (){
		ProcessTouches ();
	}
	
	public virtual void  Start (){
		//initialize
		touchPos = new Vector2[maxTouches];
		touchDeltaPos = new Vector2[maxTouches];
		touchPhase = new TouchPhase[maxTouches];
		tapCount = new int[maxTouches];
		fingerId = new int[maxTouches];
		touchEventCatcher = new bool[maxTouches];
		
		// Without this, physics could turn the body against the look rotation.
		if (GetComponent<Rigidbody>())
			GetComponent<Rigidbody>().freezeRotation = true; // if there is a rigidbody, freeze the rotation
	}
	
	public virtual void  ExternalTouchOff (){
		ignoreTouch = false;
	}
	
	public virtual void  ExternalTouchOn (){
		ignoreTouch = true;
	}
	
	public virtual void  TouchEventCatch ( int  i  )  {
		// While ignoreTouch is on, only one finger is claimed at a time. It is released when
		// ignoreTouch is off and that finger is processed again.
		if(ignoreTouch && !isCaught && !touchEventCatcher[i])
		{
			touchEventCatcher[i] = true;
			isCaught = true;
		}
		else if(!ignoreTouch && isCaught && touchEventCatcher[i])
		{
			touchEventCatcher[i] = false;
			isCaught = false;
		}
	}
	
	public virtual void  ProcessTouches (){
		int touchCount = Input.touchCount;
		// With three or more fingers down nothing is processed, so looking freezes.
		if(touchCount > maxTouches)
			return;
		for(int i=0;i<touchCount;i++) // assigning currentTouches
			if(Input.GetTouch(i).fingerId < maxTouches)
		{
			fingerId[Input.GetTouch(i).fingerId] = Input.GetTouch(i).fingerId;
			touchPos[fingerId[Input.GetTouch(i).fingerId]] = Input.GetTouch(i).position;
			touchDeltaPos[fingerId[Input.GetTouch(i).fingerId]] = Input.GetTouch(i).deltaPosition;
			touchPhase[fingerId[Input.GetTouch(i).fingerId]] = Input.GetTouch(i).phase;
			tapCount[fingerId[Input.GetTouch(i).fingerId]] = Input.GetTouch(i).tapCount;
		}
		
		// The slots are kept by finger id, so each touch reads its own finger's slot.
		for(int t=0;t<touchCount;t++)
		{
			int i = Input.GetTouch(t).fingerId;
			if (i >= maxTouches) continue;
			switch (touchPhase[i])
			{
			case TouchPhase.Began :
				TouchEventCatch(i);
				break;
			case TouchPhase.Moved :
				TouchEventCatch(i);
				if(!touchEventCatcher[i])
					Rotate(i);
				break;
			case TouchPhase.Stationary :
				TouchEventCatch(i);
				if(!touchEventCatcher[i])
					Rotate(i);
				break;
			case TouchPhase.Canceled :
				touchEventCatcher[i] = false;
				break;
			case TouchPhase.Ended :
				touchEventCatcher[i] = false;
				break;
			}
		}
	}
	
	public virtual void  Rotate ( int  i  )  {
		// Only the right half turns the view, judged by the finger's current position.
		if(touchPos[i].x > Screen.width/2)
		{
			PassDeltaPosition(touchDeltaPos[i]);
		}
	}
}
