/*
 * A single-missile launcher that fires while onfire, at most once per 1/rate seconds, spending one
 * missile of ammo per shot. StartFire(damage) refuses when no missiles remain, and otherwise
 * stores the damage. Update fires each time the interval has passed. Fire takes a missile from the
 * shared projectile pool and aims it using a forward raycast from source.
 */
using System;
using UnityEngine;

[Serializable]
public class MissileLauncher1 : WeaponController
{
	
	public float coneAngle = 1.5f;
	
	/// <summary>
	/// This overload skips the ammo check and leaves passedDmg at whatever the last
	/// StartFire(damage) stored.
	/// </summary>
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
		
		// Only the local pitch is forced to 22 degrees; y and z keep their current values.
		Vector3 angles = transform.localEulerAngles;
		angles.x=22;
		transform.localEulerAngles = angles;
	}
	
	void Fire()
	{

		if(muzzle)
			muzzle.SetActiveRecursively(true);
		
		RaycastHit hitInfo;
		
		// The inverted mask hits every layer except those in the game's ignore layer, up to 200
		// units away.
		if(Physics.Raycast(source.position, source.forward, out hitInfo, 200, ~InGame.Manager.GameComp.ignoreLayer.value))
		{
			
			if(hitInfo.transform)
			{
				// Enemy or Stage hits give the missile that object as its target. Other hits only
				// turn the missile toward the hit object.
				if(hitInfo.collider.tag=="Enemy"  ||  hitInfo.collider.tag=="Stage" )
				{
					MissileController missileR = Resource.Manager.projectileList.RequestItem(BulletName).GetComponent<MissileController>();
					missileR.damageAmount=passedDmg;
					missileR.tr.position=source.position;
					missileR.tr.rotation=source.rotation;
					missileR.SetAimFwd(source);
					missileR.Target(hitInfo.transform.gameObject);	
				}
				else
				{
					MissileController clone1 = Resource.Manager.projectileList.RequestItem(BulletName).GetComponent<MissileController>();
						clone1.damageAmount=passedDmg;
						clone1.tr.position=source.position;
						// LookAt uses the hit object's origin, not hitInfo.point.
						clone1.tr.LookAt(hitInfo.transform);	
						clone1.SetAimFwd(source);
				}
			}
			else
			{
				// When nothing is hit, or the hit has no transform, the missile flies along the
				// source's rotation with no target.
				MissileController missileR2 = Resource.Manager.projectileList.RequestItem(BulletName).GetComponent<MissileController>();
						missileR2.damageAmount=passedDmg;
						missileR2.tr.position=source.position;
						missileR2.tr.rotation=source.rotation;
						missileR2.SetAimFwd(source);
			}
		}
		else
		{
			MissileController clone12 = Resource.Manager.projectileList.RequestItem(BulletName).GetComponent<MissileController>();
						clone12.damageAmount=passedDmg;
						clone12.tr.position=source.position;
						clone12.tr.rotation=source.rotation;
						clone12.SetAimFwd(source);
		}	

		if(Audio.Manager.soundVolume>0 && weaponSound)
		{
			if(Audio.Manager)
				weaponSound.volume=Audio.Manager.soundVolume;
			weaponSound.Play();	
		}
		// One missile is spent per Fire whatever branch launched it.
		Game.Manager.UpdateAmmo((int)WeaponType.Missile,-1);
	}
	
	
	public override void Update()
	{
		// Firing stops once the missiles run out, as StartFire refuses at 0.
		if(Game.Manager.AmmoLeft((int)WeaponType.Missile)<=0)
			onfire = false;
		// A shot happens once more than 1/rate seconds have passed since lastFireTime, which is
		// stamped right after firing.
		if( onfire  &&  Time.time > lastFireTime + 1/rate)
		{
			Fire();
			lastFireTime=Time.time;
		}
	}
}
