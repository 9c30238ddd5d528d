/*
 * Walks a tutorial character through a CharacterController toward a destination and picks a new
 * random one within one unit of arrival. Becoming visible or invisible enables or disables the
 * component, which starts or stops Update. Death only plays in the ControlTilt tutorial state, and
 * after the animation the tutorial advances to endControl.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TutorialAI : GameCharacter
{
	public CharacterController agent;
	public float speed ;
	protected float gravity ;
	protected Vector3 moveDirection ;
	public int dir;
	private Vector3 destination;
	private float remainingDistance;
	
	public TutorialAI()
	{
		speed = 0.1f;
		gravity  = 20;
		moveDirection = Vector3.zero;
		dir = 1;
	}
	
	public override IEnumerator PlayDeath()
	{
		if(Tutorial.Manager.State != TutorialState.ControlTilt)
		{
			yield break;
		}
		
    	isDead = true;
		this.Animator.Stop();
		this.Animator["Death"].speed = 1f;
		this.Animator.CrossFade("Death");
		while(this.Animator.isPlaying)
		{
			yield return null;
		}
		
		Tutorial.Manager.UpdateState((int)TutorialState.endControl);
	}

	public override void OnBecameVisible()
	{
		this.enabled = true;
	}
	
	public override void OnBecameInvisible() 
	{
		this.enabled = false;
	}
	
	public override void Start() 
	{
		SetDestination(new Vector3(19,0.1f,3));
	}
	
	public override void SetDestination(Vector3 position)
	{
		destination = position;
	}
	public override void Update() 
	{
		if(isDead)
		{
			return;
		}
		
		remainingDistance = Vector3.Distance(transform.position, destination);
		
		if(remainingDistance > 1)
		{
			if (agent.isGrounded) 
			{
				moveDirection = destination - transform.position;
				
				//walk
				if(moveDirection != Vector3.zero)
				{
					Quaternion angles= transform.rotation;
					angles.SetLookRotation(moveDirection);
					angles.eulerAngles= new Vector3(0,angles.eulerAngles.y,angles.eulerAngles.z);
					// Time.time * speed grows with play time, so after ten seconds at speed 0.1
					// the factor reaches 1 and the turn snaps straight to the target.
					transform.rotation =  Quaternion.Slerp (transform.rotation, angles, Time.time * speed );
				}
				//direction
				moveDirection *= dir;
				
				// Speed
				moveDirection *= speed;

			}
			
			// Fall speed builds up only while airborne, because a grounded frame rebuilds
			// moveDirection from the destination and drops the earlier fall.
			moveDirection.y -= gravity * Time.deltaTime;
			agent.Move(moveDirection*Time.deltaTime);

		}
		else
		{
			// Random.Range with integer arguments excludes the upper bound, so x falls in 19–29
			// and z in -3–2.
			SetDestination(new Vector3(Random.Range(19,30),0.1f,Random.Range(-3,3)));
		}
			
		
	}
	
}
