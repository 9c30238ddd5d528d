/*
 * Acts as a shield collider on a child of an enemy. It forwards every hit to the parent
 * EnemyCharController and copies the parent's stats back with SetValues. While the parent's shield
 * is up the particle effect plays; otherwise the effect stops and the object deactivates itself.
 * The shield is checked before the damage is forwarded, so the decision uses the shield value from
 * before the hit.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class ShieldInteraction : GameCharacter
{
	protected EnemyCharController MyParentGC;

	protected GameObject MyGO;

	protected ParticleSystem ShieldParticle;

	public string enemName;

	public override void Awake()
	{
		// Needs a parent transform that carries an EnemyCharController.
		MyParentGC = transform.parent.GetComponent<EnemyCharController>();
		MyGO = gameObject;
		ShieldParticle = GetComponent<ParticleSystem>();
	}

	public override void SetValues()
	{
		MyName = MyParentGC.MyName;
		health = MyParentGC.health;
		maxHealth = MyParentGC.maxHealth;
		shield = MyParentGC.shield;
		maxShield = MyParentGC.maxShield;
	}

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
			MyGO.SetActiveRecursively(false);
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
			MyGO.SetActiveRecursively(false);
		}
		MyParentGC.DamageTarget(values, weaponType);
		SetValues();
	}

	/// <summary>
	/// These three overrides do nothing, because all health, shield and death handling stays with
	/// the parent.
	/// </summary>
	public override void UpdateHealth(float val)
	{
	}

	public override void UpdateShield(float val)
	{
	}

	public override IEnumerator PlayDeath()
	{
		yield break;
	}
}
