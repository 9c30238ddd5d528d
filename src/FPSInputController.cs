using UnityEngine;
using System.Collections;

[System.Serializable]
public class FPSInputController : MonoBehaviour {
	private CharacterMotor motor;
	public Animation animator;
	
	
	public int addDamage;
	
	[HideInInspector]
	public WeaponController weapon1;
	[HideInInspector]
	public WeaponController weapon2;
	
	/// <summary>
	/// Never changed here, so shots deal addDamage.
	/// </summary>
	private float damage = 0;
	
	private bool isFiring = false;
	private bool isDead = false;
	
	private Vector2 iDelta;
	
	private bool isShoot = false;
	private float defInterval;
	
	public virtual void  Awake (){
		motor = (CharacterMotor)GetComponent(typeof(CharacterMotor));
	}
	
	public virtual void  PassMoveDeltaPosition ( Vector2  delta  )  {
		// The vector persists until the next call, so the caller must pass zero to stop moving.
		iDelta = delta;
	}
	
	public virtual void  Update (){
		// Get the input vector from keyboard or analog stick
		Vector3 directionVector = new Vector3(iDelta.x,0, iDelta.y);
		// A zero vector is skipped to avoid dividing by a zero length.
		if (directionVector != Vector3.zero) {
			// Get the length of the directon vector and then normalize it
			// Dividing by the length is cheaper than normalizing when we already have the length anyway
			float directionLength = directionVector.magnitude;
			directionVector = directionVector / directionLength;
			
			// Make sure the length is no bigger than 1
			directionLength = Mathf.Min(1, directionLength);
			
			// Make the input vector more sensitive towards the extremes and less sensitive in the middle
			// This makes it easier to control slow speeds when using analog sticks
			directionLength = directionLength * directionLength;
			
			// Multiply the normalized direction vector by the modified length
			directionVector = directionVector * directionLength;
		}
		// Apply the direction to the CharacterMotor
		motor.inputMoveDirection = transform.rotation * directionVector;
		
		motor.inputJump = Input.GetButton("Jump");
		
		if (isFiring&&!isDead) {
			// Runs every frame while firing; isShoot makes the repeats return early.
			Fires();
		}
	}
	
	public virtual void  Fires (){
		// Fixed to MachineGun, so only the 0.1 second case runs.
		WeaponType fireType = WeaponType.MachineGun;
		switch (fireType) {
			case WeaponType.Cannon:
				StartCoroutine(FireWeapon("Bullet-Normal", 0.1f));
				break;
			case WeaponType.MachineGun:
				StartCoroutine(FireWeapon("Bullet-Normal", 0.1f));
				break;
			case WeaponType.Laser:
				StartCoroutine(FireWeapon("Bullet-Normal", 0));
				break;
			case WeaponType.Missile:
				StartCoroutine(FireWeapon("Missile", 0.1f));
				break;
		}
	}
	
	public virtual IEnumerator  FireWeapon ( string  bulletName , float  interval  )  {
		if (!animator.isPlaying) {
			animator["Fire"].speed = 1;
			animator.CrossFade("Fire");
		}
		if (isShoot)
			yield break;
		isShoot = true;
		// Kept so StopFire stops the weapons with the same stagger they started with.
		defInterval = interval;
		// weapon2 fires first and weapon1 one interval later.
		weapon2.StartFire(damage+addDamage);
		yield return new WaitForSeconds(interval);
		weapon1.StartFire(damage+addDamage);
	}
	
	public virtual void  Weapons ( WeaponController  w1 , WeaponController  w2  )  {
		weapon1 = w1;
		weapon2 = w2;
	}
	
	public virtual void  Fire (){
		if (!isDead)
			isFiring = true;
	}
	
	/// <summary>
	/// Must be started with StartCoroutine; a plain call runs none of the body.
	/// </summary>
	public virtual IEnumerator  StopFire (){
		isFiring = false;
		// Clearing isShoot lets the next Fire start the pair again.
		isShoot = false;
		animator.Stop();
		if (weapon2)
			weapon2.StopFire();
		yield return new WaitForSeconds(defInterval);
		if (weapon1)
			weapon1.StopFire();
	}
	
	public virtual void  Main (){}
}
