/*
 * Turns touch drags into rotation of a display model. Vertical finger movement tilts vertBody
 * directly, and the last horizontal delta spins this object around its z axis, at full momentum
 * while a finger is down and fading after release. Update reads touches before applying the spin,
 * so the spin uses this frame's flag and delta.
 */
using UnityEngine;

[System.Serializable]
public class TitleTouch : MonoBehaviour
{
		private int maxTouches;
		public bool allowRotation;
		public Transform vertBody;
		public Vector2 passedDelta;
		public float setMomentum;
		public float momentum;
		public float startTime;
		public float currTime;
		
		public TitleTouch()
		{
			maxTouches = 5;
			setMomentum = 1f;
			momentum = 1f;
		}

		public void Start()
		{
			Input.multiTouchEnabled = true;
			startTime = Time.time;
		}

		public void Update()
		{
			DetectTouch();
			Showcase();
		}

		public void DetectTouch()
		{
			int numOfFingers = Input.touchCount;
			// With five or more fingers the frame's input is ignored, and allowRotation and
			// passedDelta keep their previous values.
			if(numOfFingers >= maxTouches) 
			{
				return;
			}
	
			for(int i=0;i<numOfFingers;i++)
			{
				TouchPhase touchPhase = Input.GetTouch(i).phase;
				if(touchPhase == TouchPhase.Began || touchPhase == TouchPhase.Moved)
				{
					allowRotation = true;
					MoveIphone(i);
				}
				else
				if(touchPhase == TouchPhase.Ended || touchPhase == TouchPhase.Canceled)
				{
					allowRotation = false;
				}
			}
		}
	
		public void MoveIphone(int i)
		{
			if(transform.localRotation.z < -1 && -Input.GetTouch(i).deltaPosition.x < -1 || 
				transform.localRotation.z > 1 && -Input.GetTouch(i).deltaPosition.x > 1  ||
				vertBody.localRotation.x < -0.1f && -Input.GetTouch(i).deltaPosition.y < -0.1f ||
				vertBody.localRotation.x > 0.1f && -Input.GetTouch(i).deltaPosition.y > 0.1f)
			{
				return;	
			}
			
			passedDelta = Input.GetTouch(i).deltaPosition;
			vertBody.Rotate(new Vector3(-Input.GetTouch(i).deltaPosition.y,0,0)*1.0f, Space.Self);
		}

		public void Showcase()
		{
			if(allowRotation)
			{
				// A held finger keeps resetting startTime, so the decay timer counts from the
				// moment of release.
				startTime = Time.time;
				momentum = setMomentum;
			}
			else
			{
				currTime = Time.time - startTime;
				if(momentum > 0)
				{
					// The time since release grows every frame and is subtracted each time, so the
					// spin fades out faster and faster. At 60 fps, momentum 1 reaches zero in
					// about 0.18 s, and stops there.
					momentum = Mathf.Max(0, momentum - currTime);
				}
				else
				{
					momentum = 0;
				}
			}
			// passedDelta keeps the last drag after release, so the spin goes on in that
			// direction. For example, a delta x of 10 at momentum 1 turns -10 degrees per second.
			transform.Rotate(new Vector3(0,0,-passedDelta.x)*momentum*Time.deltaTime, Space.Self);
		}
	
}
