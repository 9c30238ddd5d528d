/*
 * Runs one enemy's behaviour: it chooses idle, chase or one of two attacks from its distance to
 * the target, and it scales incoming damage by weapon type and shield state. DecisionPoint sets
 * MyMode and dir on each call, and in Attack mode it starts ExecuteAttack, which holds a wind-up
 * pose, waits attackDelay, then runs NormalAttack or hands off to the effects sequence through
 * SpecialAttack. FireSpecial launches an orb and applies raycast damage. The isProcessing flag is
 * shared: ExecuteAttack and PlayDeath set it, and NormalAttack, FireSpecial and the end of
 * PlayDeath clear it, so DecisionPoint does nothing while an attack or death is running.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[Serializable]
public class BruteController : EnemyCharController
{
	public float attackRangeAlt = 2f;
	public float specialChance = 60f;
	public bool normalAttack;
	public int damageMultiplier = 1;
	public AudioSource readySound;
	public Transform aim;
	private Vector3 targetPos;
	public Animator effects;
	
	/// <summary>
	/// Damage goes to the shield while shield is above zero, else to health, after weapon scaling
	/// and rounding up. With a shield, Laser 7 becomes 14 and Missile 7 becomes 3.5, rounded to 4;
	/// without one, Laser 7 becomes 5.6, rounded to 6. MachineGun always deals 0 here.
	/// </summary>
	public override void  DamageTarget(float damage, WeaponType weaponType)
	{
		// A disabled component ignores the hit entirely, with no damage popup.
		if(!enabled)
			return;
		
		float uncapturedDamage = damage;
		bool crit = false;
		if(shield > 0)
		{
			switch(weaponType)
			{
			case WeaponType.Laser:
				uncapturedDamage *= 2;
				break;
			case WeaponType.MachineGun:
				uncapturedDamage = 0;
				break;
			case WeaponType.Cannon:
				// The crit roll and multiplier come from the currently selected weapon's item
				// entry, not from the damage argument.
				crit = WeaponController.Critical(Item.Manager.item[Item.Manager.selectedWeapon].criticalPercent);
				if(crit)
					uncapturedDamage *= Item.Manager.item[Item.Manager.selectedWeapon].damageMultiplyer;
				break;
			case WeaponType.Missile:
				uncapturedDamage /= 2;
				break;
			}
			uncapturedDamage = Mathf.CeilToInt(uncapturedDamage);
			UpdateShield(uncapturedDamage);
		}
		else
		{
			switch(weaponType)
			{
			case WeaponType.Laser:
				uncapturedDamage -= (uncapturedDamage * 0.2f);
				break;
			case WeaponType.MachineGun:
				uncapturedDamage = 0;
				break;
			case WeaponType.Cannon:
				crit = WeaponController.Critical(Item.Manager.item[Item.Manager.selectedWeapon].criticalPercent);
				if(crit)
					uncapturedDamage *= Item.Manager.item[Item.Manager.selectedWeapon].damageMultiplyer;
				break;
			}
			uncapturedDamage = Mathf.CeilToInt(uncapturedDamage);
			UpdateHealth(uncapturedDamage);
		}
		uncapturedDamage = Mathf.CeilToInt(uncapturedDamage) ;
		InGame.Manager.HitPoints(uncapturedDamage, transform.position, crit);
	}
	
	public override void DecisionPoint()
	{
		if (isProcessing) return;
		
		// PERFORM CONSTANT DISTANCE CHECK.
		if (distance < attackRange)
		{
			if (target.CompareTag("Player"))
			{
				// An unset or oversized reposition becomes 30% of attackRange; for example,
				// attackRange 10 gives 3.
				if (reposition == 0 || reposition > attackRange)
					reposition = attackRange - (attackRange * 0.7f);
				// A target nearer than reposition sets Chase with dir reversed; otherwise it
				// attacks only when locked on, and MyMode stays as it was without a lock.
				if (reposition > distance)
				{
					MyMode = Mode.Chase;
					dir = -1;
				}
				else if (lockon)
				{
					dir = 1;
					normalAttack = true;
					MyMode = Mode.Attack;
				}
			}
			else
			{
				// A non-player target puts it into Idle within 1 unit, and the Idle case then
				// looks for a new target.
				if (distance < 1f)
				{
					dir = 1;
					MyMode = Mode.Idle;
				}
			}
		}else if (distance < attackRangeAlt)
		{
			if (target.CompareTag("Player"))
			{
				dir = 1;
				// Range(0, 100) returns an int from 0 to 99, so specialChance 60 passes on rolls
				// 0–59, a 60% chance.
				if (specialChance > UnityEngine.Random.Range(0, 100) && lockon)
				{
					normalAttack = false;
					MyMode = Mode.Attack;
				}
				else
					MyMode = Mode.Chase;
			}
			else
			{
				if (distance < 1f)
				{
					dir = 1;
					MyMode = Mode.Idle;
				}
			}
		}else if (distance > attackRange || distance > attackRangeAlt)
		{
			dir = 1;
			MyMode = Mode.Chase;
		}

		// PERFORM MODE FUNCTIONS.
		switch(MyMode)
		{
		case Mode.Idle:
			speed = idleSpeed;
			target = FindTarget();
			break;
		case Mode.Attack:
			// The attack starts only when grounded and locked on; isProcessing stops ExecuteAttack
			// from running twice.
			if (controller.isGrounded && lockon)
				StartCoroutine(ExecuteAttack());
			break;
		case Mode.Chase:
			break;
		case Mode.Death:
			break;
		}
	}
	
	public override IEnumerator ExecuteAttack()
	{
		if(isProcessing)
			yield break;
		
		isProcessing = true;
		
		if(MyMode == Mode.Death)
			yield break;
		
		// Turn on ANIMATION.
		if(!Animator["Attack"].enabled)
		{
			// The near-zero speed holds the attack pose during the attackDelay wind-up.
			Animator["Attack"].speed = 0.01f;
			Animator.Play("Attack");
		}
		
		yield return new WaitForSeconds(attackDelay);
		
		if(MyMode == Mode.Death)
			yield break;
		
		Animator["Attack"].speed = 1f;
		
		// NormalAttack clears isProcessing itself; the special path leaves it set until
		// FireSpecial runs.
		if(normalAttack)
			StartCoroutine(NormalAttack());
		else
			SpecialAttack();
	}
	
	public override IEnumerator NormalAttack()
	{	
		Animator.Stop();
		Animator["Attack"].speed = 2;
		Animator.CrossFade("Attack");
		
		GameObject fx = Resource.Manager.explosionList.RequestItem("BruteAttackEffects");
		fx.transform.position = MyTrans.position;
		fx.transform.rotation = Quaternion.Euler(270, 0, 0);
		fx.GetComponent<ParticleDestroyer>().StartCoroutine(fx.GetComponent<ParticleDestroyer>().ActivateSpark());
		while(Animator.isPlaying)
			yield return null;
		
		// Damage lands only after the animation ends, once per Player-tagged collider within 4
		// units.
		Collider[] cols = Physics.OverlapSphere(MyTrans.position, 4f);
		foreach(Collider hit in cols)
		{
			if(hit && hit.CompareTag("Player"))
				playerScript.DamageTarget(-damage);
		}
		
		isProcessing = false;
		
		if(MyMode != Mode.Death)
			MyMode = Mode.Chase;	// Put him back to CHASE mode if he's still alive.
		
	}
	
	public override IEnumerator PlayDeath()
	{
		MyMode = Mode.Death;
		isProcessing = true;
		isDead = true;
		
		Animator.Stop();
		Animator["Death"].speed = 1;
		Animator.CrossFade("Death");
		
		GameObject fx = Resource.Manager.explosionList.RequestItem("BruteExplosion");
		fx.transform.position = MyTrans.position;
		// Lifts the explosion 0.76 units above the body.
		fx.transform.position = new Vector3(fx.transform.position.x, fx.transform.position.y+0.76f, fx.transform.position.z);
		
		Transform floor = fx.transform.FindChild("floorCollition");
		
		if(floor)
			floor.position = new Vector3(floor.position.x, 0.5528482f, floor.position.z);
		
		fx.GetComponent<ParticleDestroyer>().StartCoroutine(fx.GetComponent<ParticleDestroyer>().ActivateSpark());
		while(Animator.isPlaying)
			yield return null;
		
		// Rewards, mission progress and freeing the spawn slot wait for the death animation, and
		// deactivation comes last.
		InGame.Manager.DropChance(enemyID,MyTrans.localPosition,credits);
		Game.Manager.GainExp((int)exp);
		InGame.Manager.IntactComp.UpdateExpBar();
		Mission.Manager.UpdateStatus(0, (int)enemyID);
		spawnPoint.ClearSpawned(spawnID);
		this.gameObject.SetActiveRecursively(false);
		isProcessing = false;
	}
	
	public override void SpecialAttack()
	{
		// The target position is captured now, so FireSpecial aims at this snapshot rather than
		// where the target has moved.
		if(target)
			targetPos = target.position;
		
		effects.OnEnable();
		effects.StartCoroutine(effects.PlaySequences(0,2));
	}
	
	public override void FireSpecial ()
	{
		// Aim direction.
		if(target)
		{
			Quaternion look = aim.rotation;
			// Using its own height keeps the aim horizontal.
			look.SetLookRotation(new Vector3(targetPos.x, MyTrans.position.y, targetPos.z) - aim.position);
			aim.rotation = look;
		}
		
		// Fire Projectile.
		Projectile clone = null;
		// With no Resource.Manager, the orb is instantiated from Resources instead of taken from
		// the pool.
		if(Resource.Manager)
			clone = Resource.Manager.projectileList.RequestItem("BruteOrb").GetComponent<Projectile>();
		else
			clone = ((GameObject)Instantiate(Resources.Load("Projectiles/BruteOrb", typeof(GameObject)))).GetComponent<Projectile>();

		clone.MyTrans.position = aim.position;
		clone.MyTrans.rotation = aim.rotation;
		clone.SetAimFwd(aim);	// Pass aim forwrad.
		clone.StartCoroutine(clone.Starter());
		
		// Process Raycast HIT REACTION & DAMAGE.
		RaycastHit hit = new RaycastHit();
		
		if(InGame.Manager)
		{
			// The raycast reaches 100 units, skips ignoreLayer through the bitwise not, and deals
			// double damage apart from the orb itself.
			Physics.Raycast(aim.position, aim.forward, out hit, 100f, ~InGame.Manager.GameComp.ignoreLayer.value);
			if(hit.transform && hit.transform.CompareTag("Player"))
				playerScript.DamageTarget(-damage * 2);
		}
		
		isProcessing = false;
		// Resets aim to its resting local angle for the next shot.
		aim.localEulerAngles = new Vector3(16.72f, 0, 0);	// Set to origin position.
		
		if(MyMode == Mode.Death)
		{}
		else
			MyMode = Mode.Chase;	// Put him back to CHASE mode if he's still alive.
	}
}
