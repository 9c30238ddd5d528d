/*
 * Holds base stats and damage handling for characters. Health and shield are capped at their
 * maximums and take signed amounts, shield first while any remains. UpdateShield passes what
 * breaks through the shield on to UpdateHealth, and UpdateHealth starts PlayDeath once health
 * reaches zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;

[System.Serializable]
public class GameCharacter : MonoBehaviour
{

	public string MyName;
	public float health;
	public float maxHealth;
	public float shield;
	public float maxShield;
	public float damage;
	public float bulletSpeed;
	public bool isFiring;
	public bool isDead;
	protected Transform MyTrans;
	protected Rigidbody myRigidbody;
	public GameObject MyShield;
	public Animation Animator;
	public int mID;
	public int sID;
	public StageType stageType;

	public GameCharacter()
	{
		maxHealth = 100f;
		maxShield = 100f;
		bulletSpeed = 500f;
	}

	/// <summary>
	/// Amounts are signed: negative hurts and positive heals.
	/// </summary>
	public virtual void DamageTarget(float damage)
	{
		if (shield > 0)
		{
			UpdateShield(damage);
		}
		else
		{
			UpdateHealth(damage);
		}
	}

	public virtual void DamageTarget(float damage, WeaponType weaponType)
	{
		if (shield > 0)
		{
			UpdateShield(damage);
		}
		else
		{
			UpdateHealth(damage);
		}
	}

	public virtual void UpdateHealth(float val)
	{
		float newHealth = health + val;
		if (newHealth > maxHealth)
		{
			newHealth = maxHealth;
		}
		// Health changes only while above zero, so a character at 0 cannot be healed back. Health
		// 10 hit by -15 is clamped to 0, and isDead keeps PlayDeath from starting twice.
		if (newHealth <= maxHealth && health > 0f)
		{
			health = newHealth;
		}
		if (health <= 0f)
		{
			health = 0f;
		}
		if (health <= 0f && !isDead)
		{
			StartCoroutine(PlayDeath());
		}
	}

	public virtual void UpdateShield(float val)
	{
		float newShield = shield + val;
		if (newShield > maxShield)
		{
			newShield = maxShield;
		}
		if (newShield <= maxShield)
		{
			shield = newShield;
		}
		if (shield <= 0f)
		{
			shield = 0f;
			// Passes the overflow to health: shield 5 hit by -8 gives newShield -3, which is taken
			// from health.
			UpdateHealth(newShield);
		}
	}

	/// <summary>
	/// isDead is set when this is called, and the empty enumerator ends the coroutine at once.
	/// </summary>
	public virtual IEnumerator PlayDeath()
	{
		isDead = true;
		return UnityRuntimeServices.EmptyEnumerator;
	}

	// Slots that the subclasses override; the engine reaches them by name.
	public virtual void Awake() { }
	public virtual void Start() { }
	public virtual void Update() { }
	public virtual void Weapons(WeaponController w1, WeaponController w2) { }
	public virtual IEnumerator ResetData() { yield break; }
	public virtual void SetGunAnim() { }
	public virtual void Fire() { }
	public virtual IEnumerator StopFire() { yield break; }
	public virtual IEnumerator CompleteDeath() { yield break; }
	public virtual void Fires() { }
	public virtual IEnumerator FireWeapon(string weapon, float delay) { yield break; }
	public virtual void Heal(float health, float shield) { }
	public virtual void SetValues() { }
	public virtual void OnBecameVisible() { }
	public virtual void OnBecameInvisible() { }
	public virtual void SetDestination(Vector3 position) { }
}
