/*
 * Drives a boss enemy that chases the player, fires single- or twin-barrel machine-gun volleys,
 * and uses a special attack once for each threshold its combined health and shield has fallen
 * below (90%, 70%, then 40% of the maximum). ExecuteAttack holds a wind-up pose for attackDelay
 * and then picks AttackTarget or SpecialAttack. Both record the target position and start a
 * sequence on the animator component. The Fire and Off method pairs start and stop the firing
 * coroutines through the shared firingMachineGun flag. OffFire1MachineGun or SpecialEnd clear
 * isProcessing and return to Chase, which ChaseTarget needs before it will move again.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MechBossController : EnemyCharController
{
	/// <summary>
	/// Muzzle used by the latest shot; FireBarrage, FireBall and SpecialEnd overwrite it before
	/// aiming.
	/// </summary>
	public Transform aim;
	/// <summary>
	/// Muzzles by index: 0 and 1 feed the machine-gun loops, and 2 is where FireBall and SpecialEnd
	/// shots leave.
	/// </summary>
	public Transform[] aimParts;
	/// <summary>
	/// Fractions of max health plus max shield; ResetData turns them into absolute thresholds in
	/// limiterComputed.
	/// </summary>
	private float[] limiterVal = new float[]{0.4f,0.7f,0.9f};
	public float[] limiterComputed;
	public int limiter;
	/// <summary>
	/// Index of the next threshold to test, counting down from the last entry; -1 means every
	/// special attack has been used.
	/// </summary>
	public int limitChances;
	/// <summary>
	/// Captured when an attack starts, so every shot of that attack aims at the same spot even if
	/// the target moves.
	/// </summary>
	private Vector3 targetPos;
	public Animator animator;
	/// <summary>
	/// Loop condition for both machine-gun coroutines, so clearing it ends either loop on its next
	/// pass.
	/// </summary>
	private bool firingMachineGun;
	
	/// <summary>
	/// Hits reduce the shield while any remains, otherwise health. Lasers and machine guns do
	/// nothing to this boss either way, and missiles are halved only against the shield. Example: a
	/// 7-point missile on the shield becomes 3.5, rounded up to 4.
	/// </summary>
	public override void DamageTarget(float damage, WeaponType weaponType)
	{
		if(!enabled) return;
		float value = damage;
		bool isCritical=false;
		if(shield>0)
		{
			switch(weaponType)
			{
				case WeaponType.Laser:
				case WeaponType.MachineGun:
					value=0;
					break;
				case WeaponType.Cannon:
					// The crit roll and multiplier come from the player's currently selected
					// weapon, not from the weapon type that hit.
					isCritical=WeaponController.Critical(Item.Manager.item[Item.Manager.selectedWeapon].criticalPercent);
						if(isCritical)
							value*=Item.Manager.item[Item.Manager.selectedWeapon].damageMultiplyer;					
					break;
				
				case WeaponType.Missile:
					value/=2;
					break;
			}
			value=Mathf.CeilToInt(value);
			UpdateShield(value);
		}
		else
		{
			switch(weaponType)
			{
				case WeaponType.Laser:
				case WeaponType.MachineGun:
					value=0;
					break;
				case WeaponType.Cannon:
					isCritical=WeaponController.Critical(Item.Manager.item[Item.Manager.selectedWeapon].criticalPercent);
						if(isCritical)
							value*=Item.Manager.item[Item.Manager.selectedWeapon].damageMultiplyer;					
					break;
			}
			value=Mathf.CeilToInt(value);
			UpdateHealth(value);
		}
		value=Mathf.CeilToInt(value);
		// The number shown matches what was applied, including 0 for the immune weapon types.
		InGame.Manager.HitPoints(value, transform.position, isCritical);	
	}

	public override void ResetData()
	{
		isDead = lockon = isProcessing = false;
		MyMode = Mode.Chase;
		target = playerTarget;
		speed = idleSpeed;
		MyTrans.position = spawnedPoint.position;
		Vector3 spawnPos = MyTrans.position;
		spawnPos.y = 1;
		MyTrans.position = spawnPos;
		// stats holds health, shield, damage and experience in that order.
		float[] stats = Enemies.Manager.ComputeEnemyStats(enemyID);
		health = maxHealth = stats[0];
		shield = maxShield = stats[1];
		damage = stats[2];
		exp = stats[3];
		
		// Start at the last entry (0.9), the highest threshold, which a falling total crosses
		// first.
		limitChances = limiterVal.Length-1;
		limiterComputed = new float[limiterVal.Length];
		for(var i=0; i<limiterVal.Length; i++)
			limiterComputed[i]=Mathf.FloorToInt((maxHealth+maxShield)*limiterVal[i]);
		
		if(MyShield)
		{
			MyShield.SetActiveRecursively(true);
			MyShield.SendMessage("SetValues", SendMessageOptions.DontRequireReceiver);
		}
	}

	public override IEnumerator ExecuteAttack()
	{
		// Only one attack runs at a time; OffFire1MachineGun or SpecialEnd clear the flag when the
		// attack is over.
		if (isProcessing) yield break;
		isProcessing=true;
		if (MyMode == Mode.Death) yield break;

		if (!Animator["Attack1"].enabled)
		{
			// Speed 0.01 leaves Attack1 nearly frozen as a wind-up pose until attackDelay has
			// passed.
			Animator["Attack1"].speed = 0.01f;
			Animator.Play("Attack1");
		}
		
		yield return new WaitForSeconds(attackDelay);
		
		// The boss may have died during the wait, so this is checked again before attacking.
		if (MyMode == Mode.Death) yield break;

		Animator["Attack1"].speed = 1;
		
		if(limitChances>-1)
		{
			// With thresholds 400/700/900 and 850 left, this picks SpecialAttack and limitChances
			// drops to 1, so the next attack compares against 700.
			if(Mathf.FloorToInt(shield+health)<limiterComputed[limitChances])
				SpecialAttack();
			else
				AttackTarget();
		}
		else
			AttackTarget();
	}
	
	public override void AttackTarget()
	{
		// Without a target, targetPos keeps the value from the previous attack.
		if(target)
			targetPos = target.position;
		
		animator.OnEnable();
		animator.StartCoroutine(animator.Attack(0));
	}

	public override void Fire1MachineGun()
	{
		firingMachineGun = true;
		// Started by name so that StopCoroutine with the same string in OffFire1MachineGun can
		// stop it.
		StartCoroutine("FireMachineGun");
	}

	public override IEnumerator FireMachineGun()
	{
		while(firingMachineGun==true)
		{
			FireBarrage(aimParts[0]);
			// About ten bullets per second from the first barrel until firingMachineGun is
			// cleared.
			yield return new WaitForSeconds(0.1f);
		}
	}

	public override void OffFire1MachineGun()
	{
		StopCoroutine("FireMachineGun");
		firingMachineGun = false;
		// Ends the normal attack so ExecuteAttack and ChaseTarget can run again; Death mode is
		// left as it is.
		isProcessing = false;
		if (MyMode != Mode.Death) MyMode = Mode.Chase;
	}	

	public override void SpecialAttack()
	{
		// The threshold is used up before the attack starts, so the same threshold cannot trigger
		// a second special.
		limitChances--;
		if(target)
			targetPos = target.position;
		
		animator.OnEnable();
		animator.StartCoroutine(animator.Attack(1));
	}
	
	public override void Fire2MachineGun()
	{
		firingMachineGun = true;
		StartCoroutine("FireMachineGuns");
	}

	/// <summary>
	/// Same rate as FireMachineGun but fires from both barrels each pass.
	/// </summary>
	public override IEnumerator FireMachineGuns()
	{
		while(firingMachineGun==true)
		{
			FireBarrage(aimParts[0]);
			FireBarrage(aimParts[1]);
			yield return new WaitForSeconds(0.1f);
		}
	}
	
	public override void OffFire2MachineGun()
	{
		StopCoroutine("FireMachineGuns");
		// isProcessing stays set here; the special attack only finishes in SpecialEnd.
		firingMachineGun = false;
	}

	public override void FireBarrage(Transform aimP)
	{
		aim = aimP;
		if(target)
		{
			Quaternion tmpRot = aim.rotation;
			// The target's height is replaced with the boss's own, so shots stay level.
			tmpRot.SetLookRotation(new Vector3(targetPos.x, MyTrans.position.y, targetPos.z)-aim.position);
			aim.rotation = tmpRot;
		}
    	Projectile bullet= null;
    	// A pooled bullet is used when the resource manager exists; otherwise the prefab is loaded
    	// and instantiated.
    	if(Resource.Manager)
			bullet = Resource.Manager.projectileList.RequestItem("EnemyBullet").GetComponent<Projectile>();
		else
			bullet = ((GameObject)Instantiate(Resources.Load("Projectiles/EnemyBullet", typeof(GameObject)))).GetComponent<Projectile>();
    	bullet.MyTrans.position = aim.position;
    	bullet.MyTrans.rotation = aim.rotation;
		bullet.SetAimFwd(aim);
    	bullet.StartCoroutine(bullet.Starter());

		RaycastHit hit = new RaycastHit();
		if(InGame.Manager)
		{
			// The hit is decided by this raycast, up to 100 units along the muzzle, with the
			// ignore layers removed from the mask by the bitwise NOT; damage is passed as a
			// negative amount.
			Physics.Raycast(aim.position, aim.forward, out hit,
				100.0f, ~InGame.Manager.GameComp.ignoreLayer.value);
			if(hit.transform && hit.transform.CompareTag("Player"))
				playerScript.DamageTarget(-damage);
		}
	}
	
	/// <summary>
	/// Special shot from the third muzzle that hits for twice the normal damage.
	/// </summary>
	public override void FireBall()
	{
		aim = aimParts[2];
		if(target)
		{
			Quaternion tmpRot = aim.rotation;
			tmpRot.SetLookRotation(new Vector3(targetPos.x, MyTrans.position.y, targetPos.z)-aim.position);
			aim.rotation = tmpRot;
		}
    	Projectile bullet= null;
    	if(Resource.Manager)
			bullet = Resource.Manager.projectileList.RequestItem("Bullet-BossSpecial").GetComponent<Projectile>();
		else
			bullet = ((GameObject)Instantiate(Resources.Load("Projectiles/Bullet-BossSpecial", typeof(GameObject)))).GetComponent<Projectile>();
		bullet.MyTrans.position = aim.position;
    	bullet.MyTrans.rotation = aim.rotation;
		bullet.SetAimFwd(aim);
    	bullet.StartCoroutine(bullet.Starter());
		
		if(Audio.Manager && Audio.Manager.soundVolume>0)
			Audio.Manager.SpiderBossSpecial();

		RaycastHit hit = new RaycastHit();
		if(InGame.Manager)
		{
			Physics.Raycast(aim.position, aim.forward, out hit, 
				100.0f, ~InGame.Manager.GameComp.ignoreLayer.value);
			if(hit.transform && hit.transform.CompareTag("Player"))
				playerScript.DamageTarget(-damage*2);
		}
	}
	
	/// <summary>
	/// Same shot as FireBall that also ends the special attack, clearing isProcessing and returning
	/// to Chase.
	/// </summary>
	public override void SpecialEnd()
	{
		aim = aimParts[2];
		if(target)
		{
			Quaternion tmpRot = aim.rotation;
			tmpRot.SetLookRotation(new Vector3(targetPos.x, MyTrans.position.y, targetPos.z)-aim.position);
			aim.rotation = tmpRot;
		}
    	Projectile bullet= null;
    	if(Resource.Manager)
			bullet = Resource.Manager.projectileList.RequestItem("Bullet-BossSpecial").GetComponent<Projectile>();
		else
			bullet = ((GameObject)Instantiate(Resources.Load("Projectiles/Bullet-BossSpecial", typeof(GameObject)))).GetComponent<Projectile>();
		bullet.MyTrans.position = aim.position;
    	bullet.MyTrans.rotation = aim.rotation;
		bullet.SetAimFwd(aim);
    	bullet.StartCoroutine(bullet.Starter());
		
		if(Audio.Manager && Audio.Manager.soundVolume>0)
			Audio.Manager.SpiderBossSpecial();

		RaycastHit hit = new RaycastHit();
		if(InGame.Manager)
		{
			Physics.Raycast(aim.position, aim.forward, out hit, 
				100.0f, ~InGame.Manager.GameComp.ignoreLayer.value);
			if(hit.transform && hit.transform.CompareTag("Player"))
				playerScript.DamageTarget(-damage*2);
		}
		
		isProcessing = false;
		if (MyMode != Mode.Death) MyMode = Mode.Chase;
	}	

	public override void FireSpecial()
	{
		animator.OnEnable();
		animator.StartCoroutine(animator.Attack(1));
	}

	public override void ChaseTarget()
	{
    	// The boss stands still while attacking or firing.
    	if(MyMode != Mode.Chase) return;
		if(firingMachineGun==true || isProcessing==true) return;
		
   		if(controller.isGrounded)
   		{
   			// Heading to the target at the boss's own height, so turning and moving stay
   			// horizontal.
   			moveDirection = new Vector3(target.position.x, MyTrans.position.y, target.position.z)-MyTrans.position;
			if(moveDirection!=Vector3.zero)
			{
				Quaternion direction = MyTrans.rotation;
				direction.SetLookRotation(moveDirection);
				// Turns part of the way each frame instead of snapping to face the target.
				MyTrans.rotation = Quaternion.Slerp(MyTrans.rotation, direction, Time.deltaTime*2);
			}
			moveDirection = Vector3.ClampMagnitude(moveDirection.normalized, 1);
			// While airborne this block is skipped, so the previous horizontal movement carries
			// on.
			moveDirection *= dir*speed;
        }
        // On the ground the vector was just rebuilt, so y drops by one frame of gravity; in the
        // air it keeps adding up.
        moveDirection.y -= gravity*Time.deltaTime;
        controller.Move(moveDirection * Time.deltaTime);	
					    
     	if(!Animator["Walk"].enabled)
		{
			Animator["Walk"].speed = speedMultiplier;
			Animator.Play("Walk");
		}		
	}

	/// <summary>
	/// Plays the death animation and explosion, waits for the animation to stop, then grants
	/// rewards, clears the spawn slot and deactivates the object.
	/// </summary>
	public override	IEnumerator PlayDeath()
	{
		MyMode = Mode.Death;
		isProcessing = true;
		isDead = true;
		Animator.Stop();
		Animator["Death"].speed = 1;
		Animator.CrossFade("Death");

		GameObject obj = Resource.Manager.explosionList.RequestItem("SpiderMineBossExplosion2");
		obj.transform.position = MyTrans.position;
		Vector3 objPos = obj.transform.position;
		objPos.y = objPos.y + 1.201339f;
		obj.transform.position = objPos;
		// The explosion's floor child is pinned to a fixed height wherever the boss stands.
		Transform floor = obj.transform.FindChild("floorCollition");
		if(floor)
		{
			Vector3 floorPos = floor.position;
			floorPos.y = 0.5528482f;
			floor.position = floorPos;
		}
		obj.GetComponent<ParticleDestroyer>().StartCoroutine(obj.GetComponent<ParticleDestroyer>().ActivateSpark());
		if(Audio.Manager.soundVolume>0)
			Audio.Manager.StartCoroutine(Audio.Manager.PlayBossExplosion());

		while(Animator.isPlaying) yield return null;
		
		// Reached only after Animator stops playing, so rewards follow the end of the death
		// animation.
		InGame.Manager.DropChance(enemyID, MyTrans.localPosition, credits);
		Game.Manager.GainExp((int)exp);
		InGame.Manager.IntactComp.UpdateExpBar();
		Mission.Manager.UpdateStatus(0, (int)enemyID);
		
		spawnPoint.ClearSpawned(spawnID);
		gameObject.SetActiveRecursively(false);
		
		isProcessing = false;
		yield break;
	}
}
