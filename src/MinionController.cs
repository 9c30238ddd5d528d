/*
 * Drives a minion enemy that winds up an attack and fires one shot whose hit is decided by a
 * raycast. Shield takes damage before health. ExecuteAttack resets damageMultiplier and starts an
 * animator sequence. FireProjectile scales its damage by that multiplier and ends the attack by
 * clearing isProcessing. PlayDeath plays the death effects, then grants rewards and deactivates
 * the minion.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MinionController : EnemyCharController
{
	public Transform aim;
	public Animator animator;
	public float specialChance = 30;
	/// <summary>
	/// Scales FireProjectile's damage; ExecuteAttack sets it back to 1 before each attack.
	/// </summary>
	public int damageMultiplier = 1;
	
	/// <summary>
	/// Here machine guns can hurt and crit, and only lasers do nothing. Missiles are halved against
	/// the shield but do full damage to health. Example: an 8-point missile takes 4 from the shield
	/// or 8 from health.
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
					value=0;
					break;
				case WeaponType.MachineGun:
				case WeaponType.Cannon:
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
					value=0;
					break;
				case WeaponType.MachineGun:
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
		InGame.Manager.HitPoints(value, transform.position, isCritical);	
	}
	
	public override IEnumerator ExecuteAttack()
	{
		// isProcessing stays set until FireProjectile clears it.
		if (isProcessing) yield break;
		isProcessing=true;
		if (MyMode == Mode.Death) yield break;

		if (!Animator["Attack1"].enabled)
		{
			// Speed 0.01 keeps Attack1 as a near-still wind-up until attackDelay has passed.
			Animator["Attack1"].speed = 0.01f;
			Animator.Play("Attack1");
		}
		
		yield return new WaitForSeconds(attackDelay);
		
		if (MyMode == Mode.Death) yield break;

		Animator["Attack1"].speed = 1;
		// Reset so a raised multiplier from an earlier attack does not carry over.
		damageMultiplier = 1;
		animator.StartCoroutine(animator.PlaySequences(0,1));
	}

	public override void FireProjectile()
	{
		// Stays zero without a target, but aim is then left unrotated, so the shot goes where the
		// muzzle already points.
		Vector3 targetPos = Vector3.zero;
		if(target)
			targetPos = target.position;
		
		if(target)
		{
			Quaternion tmpRot = aim.rotation;
			tmpRot.SetLookRotation(new Vector3(targetPos.x, MyTrans.position.y, targetPos.z)-aim.position);
			aim.rotation = tmpRot;
		}
    	Projectile bullet= null;
    	if(Resource.Manager)
			bullet = Resource.Manager.projectileList.RequestItem("Bullet-Normal(Enemy)").GetComponent<Projectile>();
		else
			bullet = ((GameObject)Instantiate(Resources.Load("Projectiles/Bullet-Normal(Enemy)", typeof(GameObject)))).GetComponent<Projectile>();
		bullet.MyTrans.position = aim.position;
    	bullet.MyTrans.rotation = aim.rotation;
		bullet.SetAimFwd(aim);
    	bullet.StartCoroutine(bullet.Starter());
		
		RaycastHit hit = new RaycastHit();
		if(InGame.Manager)
		{
			// The raycast decides the hit, up to 100 units, excluding the ignore layers; damage is
			// passed negative and scaled by damageMultiplier.
			Physics.Raycast(aim.position, aim.forward, out hit, 
				100.0f, ~InGame.Manager.GameComp.ignoreLayer.value);
			if(hit.transform && hit.transform.CompareTag("Player"))
				playerScript.DamageTarget(-damage*damageMultiplier);
		}
			
		// Ends the attack so ExecuteAttack can start another one.
		isProcessing = false;
		if (MyMode != Mode.Death) MyMode = Mode.Chase;
	}
	
	/// <summary>
	/// Same death flow as the boss with a smaller explosion raised 0.39 units; rewards wait until
	/// the death animation stops.
	/// </summary>
	public override	IEnumerator PlayDeath()
	{
		MyMode = Mode.Death;
		isProcessing = true;
		isDead = true;
		Animator.Stop();
		Animator["Death"].speed = 1;
		Animator.CrossFade("Death");
		
		GameObject obj = Resource.Manager.explosionList.RequestItem("MinionExplosion");
		obj.transform.position = MyTrans.position;
		Vector3 objPos = obj.transform.position;
		objPos.y = objPos.y + 0.39f;
		obj.transform.position = objPos;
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
