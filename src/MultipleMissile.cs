/*
 * Fires salvos of missileCount missiles, one from each entry in sources, while onfire, at most
 * once per 1/rate seconds. StartFire(damage) refuses with no missile ammo and stores the damage.
 * Update starts each salvo as a coroutine. The salvo rolls damage once, splits it, and raycasts
 * from each source. An enemy more than 4 units away gets a locked missile inside a small random
 * cone; anything else gets a straight missile along the source. Missiles are pooled, parented to
 * the launcher and spaced by each missile's take-off delay. The salvo spends one missile of ammo
 * when it finishes.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class MultipleMissile : WeaponController
{
	public float coneAngle = 1.5f;
	
	/// <summary>
	/// sources must hold at least missileCount entries, since each launched missile indexes
	/// sources[x].
	/// </summary>
	public int missileCount = 1;
	
	public float launchDelay=0f;
	
	public Transform[] sources;
	
	public override void StartFire()
	{	
		onfire = true;
	}
	
	public override void StartFire(float damage)
	{
		if(Game.Manager.AmmoLeft((int)WeaponType.Missile)<=0)
			return;
		
		passedDmg=damage;
		onfire = true;
	}
	
	public override void StopFire()
	{	
		onfire = false;
	}
	
	public override void Aim(Transform trans)
	{
		aim=trans;
		
		Vector3 angles = transform.localEulerAngles;
		angles.x=22;
		transform.localEulerAngles = angles;
	}
	
	private IEnumerator Fire()
	{
		// animating stays true for the whole salvo, including the delays between missiles.
		animating=true;
		
		RaycastHit hitInfo;
		
		float minDamage=passedDmg;
		float maxDamage=Item.Manager.item[Item.Manager.selectedWeapon].maxDamage;
		
		// The rolled total is split across the salvo and each share rounded up: a roll of 10 over
		// 3 missiles gives 4 each.
		float compDamage = Mathf.CeilToInt(Random.Range(minDamage,maxDamage));
		compDamage /= missileCount;
		compDamage=Mathf.CeilToInt(compDamage);
				
		for(int x=0; x<missileCount; x++)
		{
			MissileController clone;
			
			//Get destination of missile
			if(Physics.Raycast(sources[x].position, sources[x].forward, out hitInfo, 100, ~InGame.Manager.GameComp.ignoreLayer.value))
			{
				
				if(hitInfo.transform)
				{
					if(hitInfo.collider.tag=="Enemy")
					{
						// Distance is measured from the launcher to the enemy's transform, not the
						// hit distance. An enemy 3 units away gets an unlocked, straight missile.
						Vector3 targetDir=hitInfo.collider.transform.position-transform.position;
						float targetDist=targetDir.magnitude;	
						if(targetDist>4)
						{
							
							// Each missile leaves within a small random cone.
							Quaternion coneRandomRotation=Quaternion.Euler(Random.Range(-coneAngle,coneAngle), Random.Range(-coneAngle,coneAngle), 0);
							
							clone = Resource.Manager.projectileList.RequestItem(BulletName).GetComponent<MissileController>();
							clone.damageAmount=compDamage;
							
							clone.tr.position=sources[x].position;
							// The cone adds up to ±coneAngle degrees of pitch and yaw in the
							// source's local frame, so ±1.5 by default.
							clone.tr.rotation=sources[x].rotation * coneRandomRotation;
							clone.Target(hitInfo.transform.gameObject);	
							clone.SetAimFwd(sources[x]);
						
						}
						else
						{
							clone = Resource.Manager.projectileList.RequestItem(BulletName).GetComponent<MissileController>();
							clone.damageAmount=compDamage;
							clone.tr.position=sources[x].position;
							clone.tr.rotation=sources[x].rotation;
							clone.SetAimFwd(sources[x]);
						
						}
					}
					else
					{
						clone = Resource.Manager.projectileList.RequestItem(BulletName).GetComponent<MissileController>();
							clone.damageAmount=compDamage;
							clone.tr.position=sources[x].position;
							clone.tr.rotation=sources[x].rotation;
							clone.SetAimFwd(sources[x]);
					}
				}
				else
				{
					clone = Resource.Manager.projectileList.RequestItem(BulletName).GetComponent<MissileController>();
							clone.damageAmount=compDamage;
							clone.tr.position=sources[x].position;
							clone.tr.rotation=sources[x].rotation;
							clone.SetAimFwd(sources[x]);
				}
			}
			else
			{
					clone = Resource.Manager.projectileList.RequestItem(BulletName).GetComponent<MissileController>();
						clone.damageAmount=compDamage;
						clone.tr.position=sources[x].position;
						clone.tr.rotation=sources[x].rotation;
						clone.SetAimFwd(sources[x]);
			}	
				
			
			// Parenting to the launcher makes the missile move with it.
			clone.tr.parent = transform;
			// Sound and muzzle flash for each missile come after its take-off delay, and the next
			// missile waits for them.
			yield return new WaitForSeconds(clone.TakeOffDelay());
			
			
			if(Audio.Manager.soundVolume>0 && weaponSound)
			{
				if(Audio.Manager)
					weaponSound.volume=Audio.Manager.soundVolume;
				weaponSound.Play();	
			}
			
			
			if(muzzle)
				muzzle.SetActiveRecursively(true);
		}
		
		animating=false;
		// A salvo costs one missile of ammo, spent only after every missile has launched. StopFire
		// does not end a salvo already running.
		Game.Manager.UpdateAmmo((int)WeaponType.Missile,-1);
	}
	
	public override void Update()
	{
		// Firing stops once the missiles run out, as StartFire refuses at 0.
		if(Game.Manager.AmmoLeft((int)WeaponType.Missile)<=0)
			onfire = false;
		if( onfire  &&  Time.time > lastFireTime + 1/rate)
		{
			// Fire yields, so it must run through StartCoroutine to launch anything.
			StartCoroutine(Fire());
			lastFireTime=Time.time;
		}
	}
}
