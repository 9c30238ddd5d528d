/*
 * Caches the parent enemy, its own GameObject and its particle system, but every damage, health,
 * shield and death override is empty. Hits on this object are therefore ignored and the parent's
 * stats do not change.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class ShieldInteractionTurret : GameCharacter
{
	protected EnemyCharController MyParentGC;

	protected GameObject MyGO;

	protected ParticleSystem ShieldParticle;

	public override void Awake()
	{
		MyParentGC = transform.parent.GetComponent<EnemyCharController>();
		MyGO = gameObject;
		ShieldParticle = GetComponent<ParticleSystem>();
	}

	public override void DamageTarget(float values)
	{
	}

	public override void DamageTarget(float values, WeaponType weaponType)
	{
	}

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
