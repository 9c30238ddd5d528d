/*
 * Drives an enemy that cycles through three modes. In Battle it fires missile bursts from two aim
 * points; in Ball it rolls after its target behind a barrier; in Charge it rushes a position
 * locked at the start of the charge. Update raycasts forward for lockon, then calls DecisionPoint
 * every frame, and CountModeDuration switches modes once Time.time - startTime passes
 * currDuration, in the order Battle, Ball, Charge, Battle. While isTransforming or isProcessing is
 * set, DecisionPoint only moves the enemy. FallBack hits the player, backs off in Hold mode, then
 * returns to Battle.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DestroyerController : EnemyCharController {
	public Transform aimL;
	public Transform aimR;
	public GameObject[] weapons;
	
	public float chargeDuration;
	public float ballDuration;
	public float battleDuration;
	public float currDuration;
	
	public Transform destroyerModel;
	public DestroyerMode destroyerMode = DestroyerMode.Battle;
	
	public float damageMultiplier;
	
	public bool isTransforming;
	public GameObject barrierImpact;
	
	public bool hasFallBack;
	
	public float startTime;
	public float currTime;
	
	private float circ; // circumference of the shape
	private Vector3 previousPosition;
	
	private float boost = 1;
	
	public bool startChase = true;
	private Vector3 targetPos;
	
	public Animator animator;
	
	/// <summary>
	/// While the shield is above zero the hit goes to the shield, otherwise to health. Laser,
	/// cannon and missile hits count as 0 in Ball or Charge mode. Against the shield a laser
	/// doubles and a missile halves. Against health a laser loses a fifth, so 10 becomes 8. Machine
	/// gun and cannon hits may crit, which multiplies them by the selected weapon's
	/// damageMultiplyer; other weapon types pass through unchanged.
	/// </summary>
	public override void DamageTarget(float damage, WeaponType weaponType){
		if(!enabled) return;
		float damageTaken = damage;
		bool isCrit = false;
	
		if(shield > 0){
			switch(weaponType)
			{
				case WeaponType.Laser:
					if(destroyerMode == DestroyerMode.Ball || destroyerMode == DestroyerMode.Charge) damageTaken = 0;
					else damageTaken *= 2;
					break;
				case WeaponType.MachineGun:
					isCrit = WeaponController.Critical(Item.Manager.item[Item.Manager.selectedWeapon].criticalPercent);
					if(isCrit) damageTaken *= Item.Manager.item[Item.Manager.selectedWeapon].damageMultiplyer;
					break;
				case WeaponType.Cannon:
					if(destroyerMode == DestroyerMode.Ball || destroyerMode == DestroyerMode.Charge) damageTaken = 0;
					else{
						isCrit = WeaponController.Critical(Item.Manager.item[Item.Manager.selectedWeapon].criticalPercent);
						if(isCrit) damageTaken *= Item.Manager.item[Item.Manager.selectedWeapon].damageMultiplyer;
					}
					break;
				case WeaponType.Missile:
					if(destroyerMode == DestroyerMode.Ball || destroyerMode == DestroyerMode.Charge) damageTaken = 0;
					else damageTaken /= 2;
					break;
			}
			// Rounds up before applying, so 7.5 costs 8 shield, while a blocked 0 stays 0.
			damageTaken = Mathf.CeilToInt(damageTaken);
			
			UpdateShield(damageTaken);
		}
		else{
			switch(weaponType)
			{
				case WeaponType.Laser:
					if(destroyerMode == DestroyerMode.Ball || destroyerMode == DestroyerMode.Charge) damageTaken = 0;
					else damageTaken -= damageTaken * 0.2f;
					break;
				case WeaponType.MachineGun:
					isCrit = WeaponController.Critical(Item.Manager.item[Item.Manager.selectedWeapon].criticalPercent);
					if(isCrit) damageTaken *= Item.Manager.item[Item.Manager.selectedWeapon].damageMultiplyer;
					break;
				case WeaponType.Cannon:
					if(destroyerMode == DestroyerMode.Ball || destroyerMode == DestroyerMode.Charge) damageTaken = 0;
					else{
						isCrit = WeaponController.Critical(Item.Manager.item[Item.Manager.selectedWeapon].criticalPercent);
						if(isCrit) damageTaken *= Item.Manager.item[Item.Manager.selectedWeapon].damageMultiplyer;
					}
					break;
				case WeaponType.Missile:
					if(destroyerMode == DestroyerMode.Ball || destroyerMode == DestroyerMode.Charge) damageTaken = 0;
					break;
			}
			damageTaken = Mathf.CeilToInt(damageTaken);
			
			UpdateHealth(damageTaken);
		}
		
		damageTaken = Mathf.CeilToInt(damageTaken);
		// The hit popup shows the value that was applied, including 0 for blocked hits, plus the
		// crit flag.
		InGame.Manager.HitPoints(damageTaken, transform.position, isCrit);
	}
	
	/// <summary>
	/// isTransforming stays true while the fold clip plays, so DecisionPoint and ExecuteAttack hold
	/// off until the mode is fully Ball. Only after the clip ends does the timer restart, with
	/// ballDuration.
	/// </summary>
	public override IEnumerator BallMode(){
		hasFallBack = false;
		boost = 1;
		isTransforming = true;
		
		// Only FallBack reads damageMultiplier, so contact damage in Ball mode is half the base
		// damage.
		damageMultiplier = 0.5f;
		
		barrierImpact.SetActiveRecursively(true);
			
		weapons[0].SetActiveRecursively(false);
		weapons[1].SetActiveRecursively(false);
		
		// At 0.8 speed the clip runs slower than normal; BattleMode plays the same clip back at
		// -0.8 so the unfold matches.
		Animator["BallMode"].speed = 0.8f;
		Animator.Play();
		while(Animator.isPlaying) yield return null;
		
		destroyerMode = DestroyerMode.Ball;
		
		startTime = Time.time;
		currDuration = ballDuration;
		
		speed = chaseSpeed;
		dir = 1;

		MyMode = Mode.Chase;
		isTransforming = false;
		
		startChase = true;
	}
	
	public override void ChargeMode(){
		// In ChaseTarget boost multiplies the move vector, so a charge moves at twice chaseSpeed.
		boost = 2;
		damageMultiplier = 3;
		
		// With startChase false ChaseTarget applies no movement until StartChase sets it again.
		startChase = false;
		isTransforming = true;
		destroyerModel.localPosition = new Vector3(0,0.3f,0);
		Quaternion modelRot = destroyerModel.localRotation;
		modelRot.eulerAngles = Vector3.zero;
		destroyerModel.localRotation = modelRot;
		
		float charY = MyTrans.position.y;
		// targetPos still holds the position taken by the previous ReadyChase; ReadyChase below
		// replaces it and faces the new one.
		MyTrans.LookAt(targetPos);
		float newY = charY;
		Vector3 newPos = MyTrans.position;
		newPos.y = newY;
		MyTrans.position = newPos;
		
		destroyerMode = DestroyerMode.Charge;
		
		startTime = Time.time;
		currDuration = chargeDuration;
		
		speed = chaseSpeed;
		dir = 1;
		
		isTransforming = false;
		
		// MyMode is left as CountModeDuration set it, Idle, so the charge starts moving only when
		// StartChase switches it to Chase while the animator plays.
		ReadyChase();
	}
	
	public override IEnumerator BattleMode(){
		isTransforming = true;
		destroyerModel.localPosition = new Vector3(0,0.3f,0);
		Quaternion modelRot = destroyerModel.localRotation;
		modelRot.eulerAngles = Vector3.zero;
		destroyerModel.localRotation = modelRot;
		barrierImpact.SetActiveRecursively(false);
		
		// With a negative speed the clip has to start at its end; from time 0 it would have
		// nothing left to play backwards.
		Animator["BallMode"].time = Animator["BallMode"].length;
		Animator["BallMode"].speed = -0.8f;
		Animator.Play();
		while(Animator.isPlaying) yield return null;
		
		weapons[0].SetActiveRecursively(true);
		weapons[1].SetActiveRecursively(true);
		
		destroyerMode = DestroyerMode.Battle;
		
		startTime = Time.time;
		currDuration = battleDuration;
		
		// Battle moves at idleSpeed, and setting Attack makes DecisionPoint start ExecuteAttack
		// bursts.
		speed = idleSpeed;
		
		MyMode = Mode.Attack;
		isTransforming = false;
	}
	
	public override IEnumerator FallBack(){
		MyMode = Mode.Idle;
		
		// Cancels a running animator sequence and levels the model so the backing off starts from
		// an upright pose.
		if(animator.isPlaying){
			animator.CancelSequence();
			Quaternion modelRot = destroyerModel.localRotation;
			modelRot.eulerAngles = Vector3.zero;
			destroyerModel.localRotation = modelRot;
		}
		
		// Hold stops CountModeDuration and stops ChaseTarget turning, so with dir -1 the enemy
		// backs straight away.
		destroyerMode = DestroyerMode.Hold;
		hasFallBack = true;
		
		// Sends the scaled damage negated to the player's DamageTarget; damage 40 gives 120 after
		// a charge and 20 after Ball mode.
		playerScript.DamageTarget(-damage * damageMultiplier);
		
		dir = -1;
		
		MyMode = Mode.Chase;
		
		// The backing off lasts one second, then the enemy returns to Battle.
		yield return new WaitForSeconds(1);
		
		MyMode = Mode.Idle;
		StartCoroutine(BattleMode());
	}
	
	// ResetData is called when called for obj to spawn. This overrides EnemyCharController.ResetData
	public override void ResetData(){
		isDead = isProcessing = lockon = isTransforming = false;
		startChase = true;
		
		MyMode = Mode.Chase;
		target = this.playerTarget;
		dir = 1;
		
		startTime = Time.time;
		speed = idleSpeed;
		
		MyTrans.position = spawnedPoint.position;
		Vector3 spawnPos = MyTrans.position;
		// Height is forced to 1 whatever the spawn point's y is.
		spawnPos.y = 1;
		MyTrans.position = spawnPos;

		// Stats come in the order health, shield, damage, exp, credits.
		float[] stats = Enemies.Manager.ComputeEnemyStats(enemyID);
		health = maxHealth = stats[0];
		shield = maxShield = stats[1];
		damage = stats[2];
		exp = stats[3];
		credits = stats[4];
		
		destroyerMode = DestroyerMode.Battle;
		
		if(MyShield){
			MyShield.SetActiveRecursively(true);
			MyShield.SendMessage("SetValues", SendMessageOptions.DontRequireReceiver);
		}
		
		// circ uses the collider's x half-extent as the radius; ChaseTarget turns distance moved
		// into a roll angle with it. An extent of 0.5 gives a circ of about 3.14.
		circ = 2 * Mathf.PI * this.collider.bounds.extents.x;
		
		previousPosition = destroyerModel.position;
	}
	
	public override void Update(){
		// dont run AI Controller when game is pause or when player is dieing.
		if(InGame.Manager)
			if(MyMode == Mode.Death || InGame.Manager.isPaused || InGame.Manager.GameComp.DeathFlag != 0) return;
		
		if(!target) target = FindTarget();
			
		if(stageType == StageType.Survival)
			if(Mission.Manager.surviveTime <= 0) DamageTarget(-(maxHealth + maxShield));
		
		RaycastHit hit = new RaycastHit();
		RaycastHit aoeHit = new RaycastHit();
		hit = aoeHit;
		// Casts 100 units forward, skipping the ignore layers. When nothing is hit, lockon keeps
		// its last value.
		if(InGame.Manager) Physics.Raycast(MyTrans.position, MyTrans.forward, out hit, 100, ~InGame.Manager.GameComp.ignoreLayer.value);
		if(hit.transform){
			if(hit.transform.CompareTag("Player")){
				lockon = true;
			}
			else{
				lockon = false;
			}
		}
	
		if(target){
			// distance is reset to infinity on each frame, so any finite curDistance passes the
			// test and DecisionPoint runs every frame while there is a target.
			distance = Mathf.Infinity;
			// In Charge the distance is measured to the locked targetPos, not to the moving
			// target.
			curDistance = ((destroyerMode == DestroyerMode.Charge) ? targetPos - MyTrans.position : target.position - MyTrans.position).sqrMagnitude;
			
			if(curDistance < distance){ 
				distance = curDistance;
				DecisionPoint();
			}
		}
	}
	
	public override void CountModeDuration(){
		if(destroyerMode == DestroyerMode.Hold) return;
		
		// With startTime 10 and currDuration 5, a frame at time 15.1 gives currTime 5.1 and
		// switches mode.
		currTime = Time.time - startTime;
		
		if(currTime > currDuration){
	// change style
			MyMode = Mode.Idle;
			if(destroyerMode == DestroyerMode.Ball && !hasFallBack)
				ChargeMode();
			else if(destroyerMode == DestroyerMode.Charge)
				StartCoroutine(BattleMode());
			else if(destroyerMode == DestroyerMode.Battle)
				StartCoroutine(BallMode());
		}
	}
	
	public override void DecisionPoint(){
		// Movement runs before the busy check, so the enemy keeps moving during attacks and
		// transforms.
		ChaseTarget();
		
		if(isProcessing || isTransforming) return;
		
		switch(MyMode) {
		case Mode.Idle:
			target = FindTarget();
			break;
		case Mode.Attack:
			CountModeDuration();
			// Started on each Attack frame, but the coroutine ends at once while a burst has
			// isProcessing set.
			StartCoroutine(ExecuteAttack());
			break;
		case Mode.Chase:
			CountModeDuration();
			break;
		case Mode.Death:
			break;
		}
	}
	
	// ExecuteAttack is called when in attack mode
	public override IEnumerator ExecuteAttack() {	
		if(isProcessing || isTransforming) yield break;
		
		// Set before the delay so the coroutines DecisionPoint starts on later frames drop out
		// straight away.
		isProcessing = true;

		// set delay
		yield return new WaitForSeconds(attackDelay);
		
		if(MyMode == Mode.Death || isTransforming) yield break;
		
		int ctr=0;
		// Three rounds of left then right make six missiles over 1.2 seconds after attackDelay.
		while(ctr < 3){
			if(isTransforming) yield break;
			StartCoroutine(FireProjectile(aimL));
			yield return new WaitForSeconds(0.2f);
			StartCoroutine(FireProjectile(aimR));
			yield return new WaitForSeconds(0.2f);
			ctr++;
		}
		isProcessing = false;
	}
	
	// FireProjectile is called when ExecuteAttack get called
	public override IEnumerator FireProjectile(Transform aim) {
		if(isTransforming) yield break;
		
		if(target)
			aim.LookAt(target.position);
		
		MissileController clone=null;
		
		// Takes a pooled missile when a resource manager exists; otherwise it loads and
		// instantiates the prefab.
		if(Resource.Manager)
			clone = Resource.Manager.projectileList.RequestItem("EnemyMissile").GetComponent<MissileController>();
		else
			clone = ((GameObject) Instantiate(Resources.Load("Projectiles/EnemyMissile", typeof(GameObject)))).GetComponent<MissileController>();
		
		clone.tr.position = aim.position;
		clone.tr.rotation = aim.rotation;
		clone.SetAimFwd(aim);
		
		// The missile becomes a child of this enemy, so it moves with it.
		clone.tr.parent = transform;
		
		yield return new WaitForSeconds(clone.TakeOffDelay());
	}

	// ChaseTarget is called every frame when in chase mode
	public override void ChaseTarget() {
		// Direction and speed are rebuilt only when grounded. In the air the last vector is kept,
		// and gravity lowers its y on each frame.
		if(controller.isGrounded) {
			moveDirection = new Vector3(target.position.x, MyTrans.position.y, target.position.z) - MyTrans.position;
			if (moveDirection != Vector3.zero && destroyerMode != DestroyerMode.Hold)
			{
				Quaternion rot = MyTrans.rotation;
				rot.SetLookRotation(moveDirection);
				// Turns toward the target gradually, by a Slerp fraction of twice deltaTime per
				// frame.
				MyTrans.rotation = Quaternion.Slerp(MyTrans.rotation, rot, Time.deltaTime * 2);
			}
			
			// prevent fast diagonal movement
			moveDirection = Vector3.ClampMagnitude(moveDirection.normalized, 1);
			
			// With speed 4, boost 2 and dir 1 the move is 8 units per second; dir -1 reverses it
			// during FallBack.
			moveDirection *= dir * speed * boost;
		}
	
		moveDirection.y -= gravity *Time.deltaTime;	
		
		if(MyMode == Mode.Chase && startChase){
			// Move the controlled character
			controller.Move(moveDirection * Time.deltaTime);
			
			Vector3 movement = MyTrans.position - previousPosition;
			
			// Swapping the horizontal parts as (z, 0, -x) turns travel into a world-space rotation
			// about the horizontal axes, so the model rolls along its path.
			movement = new Vector3(movement.z, 0, -movement.x);
			
			// The angle is distance over circ times 360, times 3; moving 0.5 with circ 3.14 rolls
			// about 172 degrees.
			destroyerModel.Rotate(movement / circ * 360 * 3, Space.World);
			
			previousPosition = destroyerModel.position;
		}
	}
	
	public override void ReadyChase(){
		// The target position is captured once here, so a charge heads to where the target was.
		targetPos = target.position;
		// Uses the enemy's own height so it faces level, snapping at once instead of slerping.
		moveDirection = new Vector3(targetPos.x, MyTrans.position.y, targetPos.z) - MyTrans.position;
		Quaternion rot = MyTrans.rotation;
		rot.SetLookRotation(moveDirection);
		MyTrans.rotation = rot;
		animator.OnEnable();
		animator.StartCoroutine(animator.PlaySequences(0, 2));
	}
	
	public override void StartChase(){
		if(destroyerMode == DestroyerMode.Hold) return;
		// Ignored in Hold and while the animator is stopped, so a cancelled charge cannot restart
		// movement.
		if(!animator.isPlaying) return;
		startChase = true;
		MyMode = Mode.Chase;
	}
	
	// PlayDeath is called when die
	public override IEnumerator PlayDeath() {
		this.MyMode = Mode.Death;
		isProcessing = isDead = true;
		
		Animator.Stop();
		// Ball, Charge and Hold play the ball death clip; Battle plays the battle one.
		if(destroyerMode == DestroyerMode.Ball || destroyerMode == DestroyerMode.Charge || destroyerMode == DestroyerMode.Hold){
			Animator["BallDeath"].speed = 1;
			Animator.CrossFade("BallDeath");
		}
		else if(destroyerMode == DestroyerMode.Battle){
			Animator["BattleDeath"].speed = 1;
			Animator.CrossFade("BattleDeath");
		}
		while(Animator.isPlaying) yield return null;
		
		InGame.Manager.DropChance(enemyID, MyTrans.localPosition, credits);
		
		Game.Manager.GainExp((int)exp);
		InGame.Manager.IntactComp.UpdateExpBar();
		
		Mission.Manager.UpdateStatus(0,(int)this.enemyID);
		
		// Drops loot, grants exp and updates the mission only after the death clip ends, then
		// frees the spawn slot and deactivates the object.
		this.spawnPoint.ClearSpawned(this.spawnID);

		gameObject.SetActiveRecursively(false);
		isProcessing = false;
	}
}
