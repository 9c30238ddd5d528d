/*
 * Gives enemies their shared behaviour: stats from spawn data, damage by weapon type, and a
 * per-frame loop that chases the player and decides when to attack. Each Update, unless the enemy
 * is dead or the game paused, it finds a target and refreshes lockon with a forward ray. It then
 * stores the squared distance and calls DecisionPoint, which picks Chase, Attack or Idle, and
 * ChaseTarget moves the CharacterController in Chase mode. isProcessing is shared by
 * ExecuteAttack, PlayDeath and DecisionPoint, so no new decision is made while an attack or death
 * runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class EnemyCharController : GameCharacter
{
	protected CharacterController controller;
	public Mode MyMode;
	public string walkSound;
	public AudioSource attackSound;
	public AudioSource deathSound;
	public bool isAssigned;
	public Vector3 originalPos;
	public SpawnPoint spawnPoint;
	public int spawnID;
	public float exp;
	public EnemyID enemyID;
	public Transform playerTarget;
	public Player playerScript;
	public Transform spawnedPoint;
	public float credits;
	public Transform target;
	public float distance;
	public float curDistance;
	public GameObject[] wayPoints;
	public int[] wayPointDist;
	/// <summary>
	/// Seconds between forward ray checks in Update, and the time counted toward that interval.
	/// </summary>
	protected float interval;
	protected float timer;
	public bool hasWalked;
	public float chaseRange;
	public float attackRange;
	/// <summary>
	/// Minimum squared distance kept from the player; DecisionPoint sets it to 30% of attackRange
	/// when it is 0 or above attackRange.
	/// </summary>
	public float reposition;
	public bool isProcessing;
	public int attackDelay;
	public float speed;
	public float idleSpeed;
	public float chaseSpeed;
	protected float gravity;
	protected Vector3 moveDirection;
	/// <summary>
	/// 1 moves toward the target, -1 backs away while still facing it.
	/// </summary>
	public int dir;
	public float speedMultiplier;
	public int ctr;
	public bool lockon;
	/// <summary>
	/// Target remembered by FindTarget, to which ResetTarget returns.
	/// </summary>
	public Transform save;

	public EnemyCharController()
	{
		interval = 0.9f;
		chaseRange = 70f;
		attackRange = 2f;
		attackDelay = 1;
		speed = 0.1f;
		idleSpeed = 0.1f;
		chaseSpeed = 0.5f;
		gravity = 20f;
		moveDirection = Vector3.zero;
		dir = 1;
		speedMultiplier = 1f;
	}

	public virtual void Awake()
	{
		MyTrans = transform;
		if (!Animator)
		{
			Animator = GetComponentInChildren(typeof(Animation)) as Animation;
		}
		controller = GetComponent(typeof(CharacterController)) as CharacterController;
		// Registered so that pausing the stage freezes this enemy's animations.
		InGame.Manager.AddAnimation(Animator);
		if (Mission.Manager)
		{
			mID = Mission.mission();
			sID = Mission.stage();
			stageType = Mission.Manager.missions[mID].stages[sID].type;
		}
		if (GameObject.FindGameObjectWithTag("Player"))
		{
			playerTarget = GameObject.FindGameObjectWithTag("Player").transform;
		}
		if (playerTarget)
		{
			playerScript = playerTarget.GetComponent(typeof(Player)) as Player;
		}
	}

	public virtual void ResetData()
	{
		isDead = false;
		lockon = false;
		isProcessing = false;
		MyMode = Mode.Chase;
		target = playerTarget;
		dir = 1;
		speed = idleSpeed;
		MyTrans.position = spawnedPoint.position;
		Vector3 position = MyTrans.position;
		position.y = 1f;
		MyTrans.position = position;
		// ComputeEnemyStats gives health, shield, damage, exp and credits at indexes 0 to 4, and
		// health and shield both start full.
		float[] stats = Enemies.Manager.ComputeEnemyStats(enemyID);
		health = maxHealth = stats[0];
		shield = maxShield = stats[1];
		damage = stats[2];
		exp = stats[3];
		credits = stats[4];
		if (MyShield)
		{
			MyShield.SetActiveRecursively(true);
			MyShield.SendMessage("SetValues", SendMessageOptions.DontRequireReceiver);
		}
		// A spawned enemy shows on the radar, as item drops do.
		InGame.Manager.IntactComp.nguiRadar.RequestBlip(gameObject);
	}

	public override void DamageTarget(float damage, WeaponType weaponType)
	{
		if (!enabled)
		{
			return;
		}
		float tempDamage = damage;
		bool isCritical = false;
		// Amounts are negative. On a shield a laser doubles them and a missile halves them; on
		// health a laser loses a fifth. A cannon or machine gun may land a critical, multiplied by
		// the selected weapon's damageMultiplyer, and other types pass unchanged.
		if (shield > 0)
		{
			switch (weaponType)
			{
				case WeaponType.Laser:
					tempDamage *= 2f;
					break;
				case WeaponType.Cannon:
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

	/// <summary>
	/// Weapon-free damage is applied as given, with no multipliers or rounding.
	/// </summary>
	public override void DamageTarget(float damage)
	{
		if (!enabled)
		{
			return;
		}
		if (shield > 0)
		{
			UpdateShield(damage);
		}
		else
		{
			UpdateHealth(damage);
		}
		InGame.Manager.HitPoints(damage, transform.position);
	}

	public override void UpdateShield(float val)
	{
		// This clamps to 0..maxShield and carries no overflow into health: shield 5 hit by -8 ends
		// at 0 with health untouched.
		float newShield = shield + val;
		if (newShield > maxShield)
		{
			newShield = maxShield;
		}
		if (newShield <= maxShield)
		{
			shield = newShield;
		}
		if (shield <= 0)
		{
			shield = 0f;
		}
	}

	/// <summary>
	/// SetTarget and ResetTarget switch between chase speed on a new target and idle speed on the
	/// saved one.
	/// </summary>
	public virtual void SetTarget(Transform tar)
	{
		target = tar;
		speed = chaseSpeed;
	}

	public virtual void ResetTarget()
	{
		target = save;
		speed = idleSpeed;
	}

	public virtual void Update()
	{
		if (InGame.Manager && (MyMode == Mode.Death || InGame.Manager.isPaused || InGame.Manager.GameComp.DeathFlag != 0))
		{
			return;
		}
		if (!target)
		{
			target = FindTarget();
		}
		// Once survival time runs out, each frame deals full health plus full shield. With the
		// shield up, the shield is emptied first and health falls on a later frame.
		if (stageType == StageType.Survival && Mission.Manager.surviveTime <= 0)
		{
			DamageTarget(-(maxHealth + maxShield));
		}
		// Once interval has passed, the ray runs every frame until it meets the player, which
		// resets the timer. A ray that hits nothing leaves lockon as it was.
		if (timer >= interval)
		{
			RaycastHit raycastHit = default(RaycastHit);
			if (InGame.Manager)
			{
				Physics.Raycast(MyTrans.position, MyTrans.forward, out raycastHit, 100f, ~InGame.Manager.GameComp.ignoreLayer.value);
			}
			if (raycastHit.transform)
			{
				if (raycastHit.transform.CompareTag("Player"))
				{
					timer = 0f;
					lockon = true;
				}
				else
				{
					lockon = false;
				}
			}
			Debug.DrawRay(MyTrans.position, MyTrans.forward * 30f, Color.yellow);
		}
		else
		{
			timer += Time.deltaTime;
		}
		if (target)
		{
			// Starting from infinity makes the test pass for any finite distance, so DecisionPoint
			// runs every frame the enemy has a target.
			distance = float.PositiveInfinity;
			Vector3 vector = target.position - MyTrans.position;
			curDistance = vector.sqrMagnitude;
			if (curDistance < distance)
			{
				distance = curDistance;
				DecisionPoint();
			}
		}
		ChaseTarget();
	}

	public virtual void DecisionPoint()
	{
		if (isProcessing)
		{
			return;
		}
		// attackRange is compared with a squared distance, so the default 2 means within about
		// 1.41 units.
		if (attackRange > distance)
		{
			if (target.CompareTag("Player"))
			{
				// With attackRange 2, reposition becomes 0.6. Closer than that the enemy backs
				// away in Chase; otherwise it attacks once lockon is set.
				if (reposition == 0f || reposition > attackRange)
				{
					reposition = attackRange - attackRange * 0.7f;
				}
				if (reposition > distance)
				{
					dir = -1;
					MyMode = Mode.Chase;
				}
				else if (lockon)
				{
					dir = 1;
					MyMode = Mode.Attack;
				}
			}
			else if (distance < 1)
			{
				// A non-player target closer than 1 squared unit counts as reached, and Idle hands
				// back to FindTarget.
				dir = 1;
				MyMode = Mode.Idle;
			}
		}
		else if (attackRange < distance)
		{
			dir = 1;
			MyMode = Mode.Chase;
		}
		// A distance exactly equal to attackRange changes neither dir nor mode. Attack starts only
		// on the ground; ExecuteAttack sets isProcessing before its first wait, so later frames
		// return at the top.
		switch (MyMode)
		{
			case Mode.Idle:
				speed = idleSpeed;
				target = FindTarget();
				break;
			case Mode.Attack:
				if (controller.isGrounded)
				{
					StartCoroutine(ExecuteAttack());
				}
				break;
		}
	}

	public override IEnumerator PlayDeath()
	{
		// Death mode makes Update return at once. After every clip stops, loot, experience and
		// mission progress are granted, the spawn slot is freed and the object is deactivated.
		MyMode = Mode.Death;
		isProcessing = true;
		isDead = true;
		Animator.Stop();
		Animator["Death"].speed = 1f;
		Animator.CrossFade("Death");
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

	public virtual IEnumerator ExecuteAttack()
	{
		if (isProcessing)
		{
			yield break;
		}
		isProcessing = true;
		if (MyMode == Mode.Death)
		{
			yield break;
		}
		Animator.Stop();
		yield return new WaitForSeconds(attackDelay);
		// If death comes during the wait, the coroutine ends without clearing isProcessing and
		// leaves it to PlayDeath.
		if (MyMode == Mode.Death)
		{
			yield break;
		}
		isProcessing = false;
	}

	public virtual void ChaseTarget()
	{
		if (MyMode != Mode.Chase)
		{
			return;
		}
		if (!InGame.Manager)
		{
			return;
		}
		// Steering happens only on the ground. The direction is flattened to the enemy's height,
		// with y at 0, the facing turns toward it at twice the frame time, and dir can reverse the
		// motion. In the air the last horizontal motion is kept while gravity builds in y from
		// frame to frame.
		if (controller.isGrounded)
		{
			moveDirection = new Vector3(target.position.x, MyTrans.position.y, target.position.z) - MyTrans.position;
			moveDirection = moveDirection.normalized;
			if (moveDirection != Vector3.zero)
			{
				Quaternion rotation = MyTrans.rotation;
				rotation.SetLookRotation(moveDirection);
				MyTrans.rotation = Quaternion.Slerp(MyTrans.rotation, rotation, Time.deltaTime * 2f);
			}
			moveDirection = Vector3.ClampMagnitude(moveDirection.normalized, 1f);
			moveDirection *= dir * speed;
		}
		moveDirection.y -= gravity * Time.deltaTime;
		controller.Move(moveDirection * Time.deltaTime);
		// Walk is restarted at speedMultiplier only when it is not already running.
		if (!Animator["Walk"].enabled)
		{
			Animator["Walk"].speed = speedMultiplier;
			Animator.Play("Walk");
		}
	}

	/// <summary>
	/// Clears isAssigned, disables this component and deactivates the whole object after one yield.
	/// </summary>
	public virtual IEnumerator Deactivate()
	{
		yield return typeof(WaitForEndOfFrame);
		isAssigned = false;
		enabled = false;
		MyTrans.gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// Returns the player and remembers it in save for ResetTarget.
	/// </summary>
	public virtual Transform FindTarget()
	{
		save = playerTarget;
		return save;
	}


	// Slots that the enemy kinds override; animation events and Invoke reach them by name.
	public virtual void AttackCallback() { }
	public virtual void FireProjectile() { }
	public virtual IEnumerator FireProjectile(Transform aim) { yield break; }
	public virtual IEnumerator NormalAttack() { yield break; }
	public virtual void SpecialAttack() { }
	public virtual void FireSpecial() { }
	public virtual IEnumerator BallMode() { yield break; }
	public virtual void ChargeMode() { }
	public virtual IEnumerator BattleMode() { yield break; }
	public virtual IEnumerator FallBack() { yield break; }
	public virtual void CountModeDuration() { }
	public virtual void ReadyChase() { }
	public virtual void StartChase() { }
	public virtual void AttackTarget() { }
	public virtual void Fire1MachineGun() { }
	public virtual IEnumerator FireMachineGun() { yield break; }
	public virtual void OffFire1MachineGun() { }
	public virtual void Fire2MachineGun() { }
	public virtual IEnumerator FireMachineGuns() { yield break; }
	public virtual void OffFire2MachineGun() { }
	public virtual void FireBarrage(Transform aim) { }
	public virtual void FireBall() { }
	public virtual void SpecialEnd() { }
}
