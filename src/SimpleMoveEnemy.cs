using UnityEngine;

[System.Serializable]
public class SimpleMoveEnemy : MonoBehaviour {
	
	/// <summary>
	/// SimpleMove
	/// moves the warrior on the ground toward a target spot, applying gravity
	/// </summary>
	public float speed=6.0f;//moving speed
	public float gravity=20.0f;//simulate the gravity
	public Transform target;//setting the a target spot that the warrior moves to
	private Vector3 moveDirection=Vector3.zero;	
	
	public virtual void  FixedUpdate (){
		CharacterController controller = (CharacterController) GetComponent( typeof(CharacterController) );//declaring a controller
		// Direction and speed are recomputed only when grounded. In the air the last velocity is
		// kept while gravity accumulates.
		if (controller.isGrounded){	//when the warrior is on the ground
			
			//rotation
			moveDirection = target.position - transform.position;//by caculating the position from the warrior and the destined spot,identify the moving direction forward
			// LookRotation is skipped for a zero vector, when the warrior already stands on the
			// target.
			if (moveDirection != Vector3.zero) {//if the spot isn't zero then we move towards it, or if it's zero then we don't.
				Quaternion rotation = transform.rotation;//declare a new variabled to capture the warrior's former position, or in another word the original position,to rotate
				rotation.SetLookRotation (moveDirection);//STABLIZED the warrior to a certain round by the given position from the warrior
				transform.rotation = rotation;
			}	

			// The direction is not normalised, so speed scales with distance. A target 10 units
			// away with speed 6 gives 60 units per second.
			moveDirection*=speed;
		}				
		
		moveDirection.y-=gravity*Time.deltaTime; 		
        controller.Move (moveDirection * Time.deltaTime);//controll slide

	}
	public virtual void Main (){}
}
