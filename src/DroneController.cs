/*
 * Runs a drone enemy that takes weapon-dependent damage, fires a bullet after its attack animation
 * and explodes when it dies. DecisionPoint in EnemyCharController starts ExecuteAttack. That step
 * records the target's position, waits for the animation to stop and calls FireProjectile.
 * FireProjectile then clears isProcessing and puts the drone back in Chase. PlayDeath adds an
 * explosion and a sound before the shared rewards and deactivation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class DroneController : EnemyCharController
{

	private float interval2;
	private float timer2;
	public Transform aim;
	public Animator animator;
	private Vector3 targetPos;

	public DroneController()
	{
		interval2 = 0.05f;
	}

	/// <summary>
	/// Amounts arrive negative. On a shield a laser doubles them and a missile halves them; on
	/// health a laser loses a fifth; a cannon deals nothing either way. Example: laser -5 gives -10
	/// on a shield and -4 on health.
	/// </summary>
	public override void DamageTarget(float damage, WeaponType weaponType)
	{
		if (!enabled)
		{
			return;
		}
		float tempDamage = damage;
		bool isCritical = false;
		if (shield > 0)
		{
			switch (weaponType)
			{
				case WeaponType.Laser:
					tempDamage *= 2f;
					break;
				case WeaponType.Cannon:
					tempDamage = 0f;
					break;
				case WeaponType.MachineGun:
					isCritical = WeaponController.Critical(Item.Manager.item[Item.Manager.selectedWeapon].criticalPercent);
					if (isCritical)
					{
						tempDamage *= Item.Manager.item[Item.Manager.selectedWeapon].damageMultiplyer;
					}
					break;
				case WeaponType.Missile:
					tempDamage /= 2f;
					break;
			}
			// CeilToInt rounds negative damage toward zero, so a missile's -2.5 on a shield
			// becomes -2.
			tempDamage = Mathf.CeilToInt(tempDamage);
			UpdateShield(tempDamage);
		}
		else
		{
			switch (weaponType)
			{
				case WeaponType.Laser:
					tempDamage -= tempDamage * 0.2f;
					break;
				case WeaponType.Cannon:
					tempDamage = 0f;
					break;
				case WeaponType.MachineGun:
					isCritical = WeaponController.Critical(Item.Manager.item[Item.Manager.selectedWeapon].criticalPercent);
					if (isCritical)
					{
						tempDamage *= Item.Manager.item[Item.Manager.selectedWeapon].damageMultiplyer;
					}
					break;
			}
			tempDamage = Mathf.CeilToInt(tempDamage);
			UpdateHealth(tempDamage);
		}
		tempDamage = Mathf.CeilToInt(tempDamage);
		InGame.Manager.HitPoints(tempDamage, transform.position, isCritical);
	}

	public override IEnumerator ExecuteAttack()
	{
		if (isProcessing)
		{
			yield break;
		}
		isProcessing = true;
		yield return new WaitForSeconds(attackDelay);
		if (MyMode == Mode.Death)
		{
			yield break;
		}
		if (target)
		{
			// The position is taken before the animation plays, so the shot goes where the target
			// stood when the attack began.
			targetPos = target.position;
		}
		Animator["Attack"].speed = 1f;
		Animator.CrossFade("Attack");
		// Animation.isPlaying is true while any clip plays, so firing waits for every clip to
		// stop, not only Attack.
		while (Animator.isPlaying)
		{
			yield return null;
		}
		FireProjectile();
	}

	public virtual void FireProjectile()
	{
		if (target)
		{
			Quaternion rotation = aim.rotation;
			// The look point uses the drone's height in place of the target's, so the aim turns
			// toward the target while staying level with the drone.
			rotation.SetLookRotation(new Vector3(targetPos.x, MyTrans.position.y, targetPos.z) - aim.position);
			aim.rotation = rotation;
		}
		Projectile projectile = null;
		// Without the resource pool, a fresh bullet is loaded from Resources and instantiated.
		if (Resource.Manager)
		{
			projectile = Resource.Manager.projectileList.RequestItem("Bullet-Normal(Enemy)").GetComponent(typeof(Projectile)) as Projectile;
		}
		else
		{
			projectile = ((GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Projectiles/Bullet-Normal(Enemy)", typeof(GameObject)))).GetComponent(typeof(Projectile)) as Projectile;
		}
		projectile.MyTrans.position = aim.position;
		projectile.MyTrans.rotation = aim.rotation;
		projectile.SetAimFwd(aim);
		projectile.StartCoroutine(projectile.Starter());
		RaycastHit raycastHit = default(RaycastHit);
		if (InGame.Manager)
		{
			// The player is damaged by this ray, which is cast up to 100 units along the aim past
			// the ignored layers. It counts only when the first thing it hits is tagged Player.
			Physics.Raycast(aim.position, aim.forward, out raycastHit, 100f, ~InGame.Manager.GameComp.ignoreLayer.value);
			if (raycastHit.transform && raycastHit.transform.CompareTag("Player"))
			{
				playerScript.DamageTarget(-damage);
			}
		}
		isProcessing = false;
		if (MyMode != Mode.Death)
		{
			MyMode = Mode.Chase;
		}
	}

	public override IEnumerator PlayDeath()
	{
		MyMode = Mode.Death;
		isProcessing = true;
		isDead = true;
		Animator.Stop();
		Animator["Death"].speed = 1f;
		Animator.CrossFade("Death");
		// The pooled explosion is raised 0.39 above the drone, and its floor collider is pinned to
		// a fixed height.
		GameObject explosion = Resource.Manager.explosionList.RequestItem("MinionExplosion");
		explosion.transform.position = MyTrans.position;
		Vector3 explosionPos = explosion.transform.position;
		explosionPos.y += 0.39f;
		explosion.transform.position = explosionPos;
		Transform floor = explosion.transform.FindChild("floorCollition");
		if (floor)
		{
			Vector3 floorPos = floor.position;
			floorPos.y = 0.5528482f;
			floor.position = floorPos;
		}
		ParticleDestroyer particleDestroyer = explosion.GetComponent(typeof(ParticleDestroyer)) as ParticleDestroyer;
		particleDestroyer.StartCoroutine(particleDestroyer.ActivateSpark());
		if (Audio.Manager.soundVolume > 0)
		{
			Audio.Manager.StartCoroutine(Audio.Manager.PlayBossExplosion());
		}
		while (Animator.isPlaying)
		{
			yield return null;
		}
		InGame.Manager.DropChance(enemyID, MyTrans.localPosition, credits);
		Game.Manager.GainExp((int)exp);
		InGame.Manager.IntactComp.UpdateExpBar();
		Mission.Manager.UpdateStatus(0, (int)enemyID);
		spawnPoint.ClearSpawned(spawnID);
		gameObject.SetActiveRecursively(false);
		isProcessing = false;
	}
}
