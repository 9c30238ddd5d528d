/*
 * Same as ShieldInteraction, except that when the parent's shield is gone only the particle stops
 * and the object stays active, so it keeps forwarding later hits to the parent.
 */
using System;
using UnityEngine;

[Serializable]
public class ShieldInteractionDrone : ShieldInteraction
{
	public override void DamageTarget(float values)
	{
		if (!enabled)
		{
			return;
		}
		if (MyParentGC.shield > 0f)
		{
			ShieldParticle.Play();
		}
		else
		{
			ShieldParticle.Stop();
		}
		MyParentGC.DamageTarget(values);
		SetValues();
	}

	public override void DamageTarget(float values, WeaponType weaponType)
	{
		if (!enabled)
		{
			return;
		}
		if (MyParentGC.shield > 0f)
		{
			ShieldParticle.Play();
		}
		else
		{
			ShieldParticle.Stop();
		}
		MyParentGC.DamageTarget(values, weaponType);
		SetValues();
	}
}
