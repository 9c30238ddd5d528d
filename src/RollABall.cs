/*
 * Rolls a rigidbody ball from keyboard axes or device tilt, turning camera-relative input into
 * force, and spins the ball by the distance it travels. Start waits for InGame.Manager to be ready
 * before playing the ball sound; while paused or not ready, Update puts the rigidbody to sleep,
 * and LateUpdate mutes the sound and skips the spin when paused.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[RequireComponent (typeof (Rigidbody))]
public class RollABall : MonoBehaviour
{
	public Vector3 tilt = Vector3.zero;
	public float speed;
	
	private float circ;
	private Vector3 previousPosition;
	
	private Transform MyTrans;
	private Rigidbody myRigidbody;
	
	public AudioClip BallSound;
	public bool isKeyboard; 

	public MinimapController mapController; 
	public Transform tar;


	public virtual void  Awake (){
		
		MyTrans =transform;
		myRigidbody = rigidbody;
		
	}
		
	   public virtual IEnumerator  Start (){
		// Circumference, taking the collider's half-width as the radius; 0.5 gives about 3.14.
		circ = 2 * Mathf.PI * collider.bounds.extents.x;
		previousPosition = MyTrans.position;
		
		while(!InGame.Manager.isReady)	yield return null;		
		
		Audio.Manager.PlayBallSound(BallSound);
	}
	
	public virtual void Update (){

		if(InGame.Manager.isPaused||!InGame.Manager.isReady)
		{
			myRigidbody.Sleep();
			return;
		}
		
		if(isKeyboard)
		{	
			tilt.x = Input.GetAxis ("Horizontal");
			tilt.z = Input.GetAxis ("Vertical");
		}
		else
		{	
			tilt.x = -Input.acceleration.y;
			tilt.z = Input.acceleration.x;
		}
		
		// Remaps input: z 0.5 becomes 4, z -0.1 becomes 2, z -0.8 stays; x 0.5 becomes 2, negative
		// x stays.
		if(tilt.z > 0)	tilt.z = (tilt.z + 0.5f) * 4;
		if(tilt.z > -0.6f && tilt.z < 0)	tilt.z = (tilt.z + 0.6f) *4;
		if(tilt.z <= -0.6f)	tilt.z = tilt.z*1;
		if(tilt.x > 0)	tilt.x = (tilt.x + 0.5f) * 2;
		
		Vector3 dir = Vector3.zero;
		
		if(InGame.Manager.BallComp.CameraControl){
			
			Quaternion rotation = InGame.Manager.BallComp.CameraControl.transform.rotation;
			// Rotates tilt by the camera so input is camera-relative; with no camera, dir stays
			// zero and no force is added.
			dir = rotation * tilt;
			
		}
		
		myRigidbody.AddForce (dir * speed  *Time.deltaTime);
				
	}
	
	public virtual void LateUpdate (){
		
		if(InGame.Manager.isReady)	if(Audio.Manager.soundVolume>0)
		{
			if(InGame.Manager.isPaused)
			{
				Audio.Manager.BallSoundVol(myRigidbody.velocity.magnitude, 0.0f);
			}
			else
			{
				Audio.Manager.BallSoundVol(myRigidbody.velocity.magnitude, 1.0f);
			}
		}
		
		if(InGame.Manager.isPaused)	return;
		
		Vector3 dist = MyTrans.position - previousPosition;
				
		// Axis perpendicular to horizontal travel; with circ 3.14, moving 0.314 along x gives
		// (0,0,-0.314) and a 36 degree turn.
		Vector3 axis = new Vector3(dist.z, 0, -dist.x);
		
		MyTrans.Rotate ( axis / circ * 360, Space.World);
		
		previousPosition = MyTrans.position;
		
	}
	
	public virtual void Main (){}
}
