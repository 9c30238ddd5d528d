/*
 * Fires pooled shell projectiles at a steady rate while onfire is set. Each shot spends one cannon
 * round unless Game.Manager.unlimitedCannon is on. StartFire and StopFire only toggle the muzzle
 * flash and the flag, and Update does the timed firing through Fire. Shells spawn at source, take
 * the camera's rotation and carry the damage last passed to StartFire(float).
 */
using System.Collections;

[System.Serializable]
public class Cannon : WeaponController {

	public UnityEngine.LayerMask ignoreLayer;
	private float coneAngle;
	private ShellController clone;
	private float ChargedDamage;
	private bool allowFire;
	public UnityEngine.GameObject ChargedParticle;
	public Cannon() => coneAngle = 1.5f;

	public override void OnEnable()
	{
		base.OnEnable();
		if (ChargedParticle) ChargedParticle.SetActiveRecursively(false);
	}

	public override void StartFire()
	{
		if (muzzle) muzzle.SetActiveRecursively(true);
		onfire = true;
	}

	public override void StartFire(float damage)
	{
		// With no rounds left the call returns before setting onfire, so the muzzle stays off and
		// passedDmg keeps its previous value.
		if (!Game.Manager.unlimitedCannon && Game.Manager.AmmoLeft((int)WeaponType.Cannon) <= 0) return;
		if (muzzle) muzzle.SetActiveRecursively(true);
		passedDmg = damage;
		onfire = true;
	}

	public override void StopFire()
	{
		if (muzzle) muzzle.SetActiveRecursively(false);
		onfire = false;
	}

	private void Fire()
	{
		clone = Resource.Manager.projectileList.RequestItem(BulletName).GetComponent<ShellController>();
		// Damage is whatever passedDmg holds when the shot fires, so StartFire() without an
		// argument reuses the last value.
		clone.damageAmount = passedDmg;
		clone.tr.position = source.position;
		clone.tr.rotation = cam.rotation;
		clone.SetAimFwd(source);
		if (Audio.Manager.soundVolume > 0 && weaponSound)
		{
			weaponSound.volume = Audio.Manager.soundVolume;
			// The sound restarts only after it has finished, so quick shots don't cut it off.
			if (!weaponSound.isPlaying) weaponSound.Play();
		}
		// One round is spent per shot, and Update checks the count before each one.
		Game.Manager.UpdateAmmo((int)WeaponType.Cannon, -1);
		if (anim)
			anim.Play();
		if (ChargedParticle)
			ChargedParticle.SetActiveRecursively(true);
	}

	public virtual System.Collections.IEnumerator Charge()
	{
		// Clearing onfire stops Update's timed fire while charging.
		onfire = false;
		allowFire = true;
		while (ChargedDamage < passedDmg)
		{
			if (muzzle) muzzle.SetActiveRecursively(true);
			// Adds rate each step and waits rate seconds, so with passedDmg 30 and rate 10 it
			// takes three 10-second steps.
			ChargedDamage += rate;
			yield return new UnityEngine.WaitForSeconds(rate);
		}
	}

	public override void Aim(UnityEngine.Transform trans)
	{
		aim = trans;
		UnityEngine.Vector3 localEulerAngles = transform.localEulerAngles;
		localEulerAngles.x = 15.44f;
		// Pins the local x tilt to 15.44 degrees whenever a target is set.
		transform.localEulerAngles = localEulerAngles;
	}

	public virtual void Update()
	{
		if (onfire)
		{ 
			if (!Game.Manager.unlimitedCannon && Game.Manager.AmmoLeft((int)WeaponType.Cannon) <= 0) onfire = false;
			else { 
				// With the default rate of 10, a shot is allowed once more than 0.1 s has passed,
				// so at most ten shots per second.
				if (UnityEngine.Time.time > lastFireTime + 1 / rate) {
					Fire();
					lastFireTime = UnityEngine.Time.time;
				}
			}
		}
	}
}
