/*
 * Drives the player's ship in a mission. It loads health, shield and regeneration from global
 * settings plus equipped upgrades, and keeps the on-screen bars and text in step with them. It
 * fires the two weapons a short interval apart and takes hits on the shield first, passing any
 * overflow on to health. When health reaches zero it plays a death animation that depends on
 * whether battle mode is on, then reports the mission as failed. Update regenerates the shield
 * outside battle mode and fires while the trigger is held inside it.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Player : GameCharacter
{
	public float healthRegen;

	public float shieldRegen = 0.5f;

	public Animation L_GunAnim;

	public Animation R_GunAnim;

	public RayPointer rayPoint;

	public Transform L_arm;

	public Transform R_arm;

	private Projectile clone;

	public int addDamage;

	/// <summary>
	/// Assigned through Weapons. Either may be missing, so every use is guarded by a null check.
	/// </summary>
	private WeaponController weapon1;

	private WeaponController weapon2;

	public bool isShoot;

	/// <summary>
	/// The stagger between the two weapons. FireWeapon stores it so that StopFire can release them
	/// with the same delay.
	/// </summary>
	public float defInterval;

	private Color fromcol;

	private Color tocol;

	public override void Awake()
	{
		MyTrans = transform;
		myRigidbody = GetComponent<Rigidbody>();
		Animator = GetComponentInChildren<Animation>();
		mID = Mission.mission();
		sID = Mission.stage();
		stageType = Mission.Manager.missions[mID].stages[sID].type;
	}

	public override void Weapons(WeaponController w1, WeaponController w2)
	{
		weapon1 = w1;
		weapon2 = w2;
	}

	/// <summary>
	/// Base stats are read first and upgrades are added on top. Health and maxHealth rise together,
	/// so the player still starts at full. The end-of-frame wait comes before the guns are hidden
	/// and the selected weapon is applied.
	/// </summary>
	public override IEnumerator ResetData()
	{
		maxHealth = Game.Manager.maxHealth;
		maxShield = Game.Manager.maxShield;
		healthRegen = Game.Manager.healthRegen;
		shieldRegen = Game.Manager.shieldRegen;
		health = maxHealth;
		shield = maxShield;
		isDead = false;
		isFiring = false;
		InGame.Manager.IntactComp.HealthBar.sliderValue = health / maxHealth;
		InGame.Manager.IntactComp.ShieldBar.sliderValue = shield / maxShield;
		InGame.Manager.IntactComp.HealthVal.text = Mathf.FloorToInt(health) + "/" + maxHealth;
		InGame.Manager.IntactComp.ShieldVal.text = Mathf.FloorToInt(shield) + "/" + maxShield;
		SetGunAnim();
		yield return new WaitForEndOfFrame();
		InGame.Manager.ProjComp.L_Gun.SetActiveRecursively(false);
		InGame.Manager.ProjComp.R_Gun.SetActiveRecursively(false);
		if (Item.Manager.selectedWeapon > -1)
		{
			InGame.Manager.WeaponChanged(Item.Manager.selectedWeapon);
		}
		for (int i = 0; i < Item.Manager.Upgrades.Length; i++)
		{
			// Only slots holding an item (index above -1) that are of the Upgrade type count.
			if (Item.Manager.Upgrades[i].index > -1 && Item.Manager.Upgrades[i].slotType == SlotType.Upgrade)
			{
				health += Item.Manager.item[Item.Manager.Upgrades[i].index].maxHealth;
				maxHealth += Item.Manager.item[Item.Manager.Upgrades[i].index].maxHealth;
				shield += Item.Manager.item[Item.Manager.Upgrades[i].index].maxShield;
				maxShield += Item.Manager.item[Item.Manager.Upgrades[i].index].maxShield;
				healthRegen += Item.Manager.item[Item.Manager.Upgrades[i].index].healthRegen;
				shieldRegen += Item.Manager.item[Item.Manager.Upgrades[i].index].shieldRegen;
				// The cast truncates the float sum. For example, 3 plus an item damage of 2.7
				// gives 5.
				addDamage = (int)(addDamage + Item.Manager.item[Item.Manager.Upgrades[i].index].damage);
			}
		}
	}

	public override void SetGunAnim()
	{
		L_GunAnim = InGame.Manager.ProjComp.L_Gun.GetComponentInChildren<Animation>();
		R_GunAnim = InGame.Manager.ProjComp.R_Gun.GetComponentInChildren<Animation>();
	}

	public override void Fire()
	{
		if (!isDead)
		{
			isFiring = true;
		}
	}

	/// <summary>
	/// Mirrors FireWeapon: weapon2 stops first, then weapon1 after defInterval. Clearing isShoot
	/// lets the next FireWeapon call start the weapons again.
	/// </summary>
	public override IEnumerator StopFire()
	{
		isFiring = false;
		isShoot = false;
		Animator.Stop();
		if (weapon2)
		{
			weapon2.StopFire();
		}
		yield return new WaitForSeconds(defInterval);
		if (weapon1)
		{
			weapon1.StopFire();
		}
	}

	public override void Update ()
	{
		// Setting DeathFlag to 1 in PlayDeath stops all regeneration and firing here.
		if (!InGame.Manager.isReady || InGame.Manager.GameComp.DeathFlag == 1 || InGame.Manager.isPaused)
		{
			return;
		}
		if (!InGame.Manager.GameComp.BattleMode)
		{
			// Adds shieldRegen once per frame, whatever the frame time.
			UpdateShield(shieldRegen);
		}
		else if (isFiring && !isDead)
		{
			// Runs every frame while firing. FireWeapon's isShoot guard ensures the weapons are
			// started only once per trigger press.
			Fires();
		}
	}

	public override void UpdateHealth(float val)
	{
		float newHealth = health + val;
		if (newHealth > maxHealth)
		{
			newHealth = maxHealth;
		}
		// Health changes only while it is still above zero, so once it reaches 0 later calls,
		// heals included, leave it there.
		if (newHealth <= maxHealth && health > 0f)
		{
			health = newHealth;
		}
		if (health < 0f)
		{
			health = 0f;
		}
		// The bar and text refresh only while the slider already holds a value in the 0 to 1
		// range.
		if (InGame.Manager.IntactComp.HealthBar.sliderValue <= 1f && InGame.Manager.IntactComp.HealthBar.sliderValue >= 0f)
		{
			InGame.Manager.IntactComp.HealthBar.sliderValue = health / maxHealth;
			InGame.Manager.IntactComp.HealthVal.text = Mathf.FloorToInt(health) + "/" + maxHealth;
		}
		// The isDead check keeps PlayDeath from starting twice, because PlayDeath sets isDead at
		// once.
		if (health <= 0f && !isDead)
		{
			StartCoroutine(PlayDeath());
		}
	}

	public override void UpdateShield(float val)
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
		// Overflow passes to health. With shield 2 and val -5, newShield is -3, the shield is
		// clamped to 0 and UpdateHealth(-3) is called.
		if (shield <= 0f)
		{
			shield = 0f;
			UpdateHealth(newShield);
		}
		if (InGame.Manager.IntactComp.ShieldBar.sliderValue <= 1f && InGame.Manager.IntactComp.ShieldBar.sliderValue >= 0f)
		{
			InGame.Manager.IntactComp.ShieldBar.sliderValue = shield / maxShield;
			InGame.Manager.IntactComp.ShieldVal.text = Mathf.FloorToInt(shield) + "/" + maxShield;
		}
	}

	public override IEnumerator PlayDeath()
	{
		isDead = true;
		StartCoroutine(StopFire());
		// Shows a notification on the Mission manager before the mode-specific animation plays.
		Mission.Manager.StartCoroutine(Mission.Manager.Notify(NotificationType.Normal, "You have been DESTROYED", Color.white));
		if (InGame.Manager.GameComp.BattleMode)
		{
			InGame.Manager.GameComp.DeathFlag = 1;
			Animator["HalfDeath"].speed = 1f;
			Animator.CrossFade("HalfDeath");
			while (Animator.isPlaying)
			{
				yield return null;
			}
			Mission.Manager.MissionFailed();
		}
		else if (!InGame.Manager.GameComp.BattleMode)
		{
			// Out of battle mode, the rigidbody is halted before the ball death animation plays.
			myRigidbody.velocity = new Vector3(0f, 0f, 0f);
			InGame.Manager.GameComp.DeathFlag = 1;
			Animator["BallHalfDeath"].speed = 1f;
			Animator.CrossFade("BallHalfDeath");
			while (Animator.isPlaying)
			{
				yield return null;
			}
			Mission.Manager.MissionFailed();
		}
	}

	/// <summary>
	/// Hides the GameOver panel, plays the full death animation for the current mode, waits for it
	/// to finish, then returns to the main menu.
	/// </summary>
	public override IEnumerator CompleteDeath()
	{
		if (InGame.Manager.GameComp.BattleMode)
		{
			InGame.Manager.IntactComp.GameOver.SetActiveRecursively(false);
			Animator["FullDeath"].speed = 1f;
			Animator.CrossFade("FullDeath");
			while (Animator.isPlaying)
			{
				yield return null;
			}
			InGame.Manager.BackToMainMenu();
		}
		else if (!InGame.Manager.GameComp.BattleMode)
		{
			InGame.Manager.IntactComp.GameOver.SetActiveRecursively(false);
			Animator["BallFullDeath"].speed = 1f;
			Animator.CrossFade("BallFullDeath");
			while (Animator.isPlaying)
			{
				yield return null;
			}
			InGame.Manager.BackToMainMenu();
		}
	}

	public override void Fires()
	{
		if (Item.Manager.selectedWeapon == -1)
		{
			return;
		}
		switch (Item.Manager.item[Item.Manager.selectedWeapon].type)
		{
		case WeaponType.Cannon:
			StartCoroutine(FireWeapon("Bullet-Normal", 0.1f));
			break;
		case WeaponType.MachineGun:
			StartCoroutine(FireWeapon("Bullet-Normal", 0.1f));
			break;
		case WeaponType.Laser:
			// A zero interval makes both weapons start in the same frame.
			StartCoroutine(FireWeapon("Bullet-Normal", 0f));
			break;
		case WeaponType.Missile:
			StartCoroutine(FireWeapon("Missile", 0.1f));
			break;
		}
	}

	public override IEnumerator FireWeapon(string bulletName, float interval)
	{
		// If the weapons are already firing, this returns at once. Weapon2 starts first and
		// weapon1 follows after the interval, each using damage plus addDamage.
		if (isShoot)
		{
			yield break;
		}
		isShoot = true;
		defInterval = interval;
		if (weapon2)
		{
			weapon2.StartFire(damage + addDamage);
		}
		yield return new WaitForSeconds(interval);
		if (weapon1)
		{
			weapon1.StartFire(damage + addDamage);
		}
	}

	public override void Heal(float hpamount, float spamount)
	{
		UpdateHealth(hpamount);
		UpdateShield(spamount);
	}

	public override void DamageTarget(float damage)
	{
		if (Audio.Manager.soundVolume > 0)
		{
			Audio.Manager.PlayerHit();
		}
		// The colour of the hit overlay shows what was hit: blue while any shield remains, red
		// otherwise. The damage value goes straight into UpdateShield or UpdateHealth unchanged.
		if (shield > 0f)
		{
			fromcol = Color.blue;
			fromcol.a = 0f;
			tocol = Color.blue;
			tocol.a = 5f;
			InGame.Manager.UpdateOverlay(fromcol, 0f);
			InGame.Manager.PlayHit(fromcol, tocol);
			UpdateShield(damage);
		}
		else
		{
			fromcol = Color.red;
			fromcol.a = 0f;
			tocol = Color.red;
			tocol.a = 5f;
			InGame.Manager.UpdateOverlay(fromcol, 0f);
			InGame.Manager.PlayHit(fromcol, tocol);
			UpdateHealth(damage);
		}
		InGame.Manager.BallComp.ShooterControl.ShakeCamera();
	}

	// BallController's Start is a coroutine, while TutorialAI's (beside Player) is not.
	public new virtual IEnumerator Start() { yield break; }
	public virtual IEnumerator Xform() { yield break; }
}
