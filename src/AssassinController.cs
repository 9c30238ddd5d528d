/*
 * Runs the assassin enemy's combat, health and death. DecisionPoint picks a mode from the distance
 * to the target and the lock-on, then starts ExecuteAttack in Attack mode. The shared isProcessing
 * flag is set at the start of an attack and cleared only by AttackCallback, and until then it
 * blocks DecisionPoint and new attacks. DamageTarget reduces shield first and health once the
 * shield is gone. PlayDeath plays the death effects, waits for the animation to end, then hands
 * out rewards and deactivates the object.
 */
using UnityEngine;
using System.Collections;
public class AssassinController : EnemyCharController {
    /// <summary>
    /// Second, outer range checked only when the distance is not inside attackRange, so that the
    /// special attack can happen there.
    /// </summary>
    public float attackRangeAlt;
    /// <summary>
    /// Percent chance out of 100 used in DecisionPoint; with 60, rolls 0 to 59 choose the special
    /// attack, so it happens 60% of the time when locked on.
    /// </summary>
    public float specialChance;
    public bool normalAttack;
    public int damageMultiplier;
    public Animator animator;
    public Transform aim;
    public AssassinController() {
        attackRangeAlt = 2;
        specialChance = 60;
        damageMultiplier = 1;
    }
    public override void DamageTarget(float damage, WeaponType weaponType) {
        if (!enabled) {
            return;
        }
        // Weapons not handled by a switch below keep the full damage.
        float tempDamage = damage;
        bool isCritical = false;
        // While the shield is up, a missile does half damage: 7 becomes 3.5, rounded up to 4.
        if (shield > 0) {
            switch (weaponType) {
                case WeaponType.Laser: {
                    tempDamage = 0;
                    break;
                }
                case WeaponType.MachineGun:
                case WeaponType.Cannon: {
                    // The critical roll uses the player's currently selected weapon from
                    // Item.Manager, not the weaponType argument.
                    isCritical = WeaponController.Critical(Item.Manager.item[Item.Manager.selectedWeapon].criticalPercent);
                    if (isCritical) {
                        tempDamage = tempDamage * Item.Manager.item[Item.Manager.selectedWeapon].damageMultiplyer;
                    }
                    break;
                }
                case WeaponType.Missile: {
                    tempDamage = tempDamage / 2;
                    break;
                }
            }
            tempDamage = Mathf.CeilToInt(tempDamage);
            UpdateShield((int)tempDamage);
        }
        else {
            // With no shield, missiles fall through the switch and deal full damage.
            switch (weaponType) {
                case WeaponType.Laser: {
                    tempDamage = 0;
                    break;
                }
                case WeaponType.MachineGun:
                case WeaponType.Cannon: {
                    isCritical = WeaponController.Critical(Item.Manager.item[Item.Manager.selectedWeapon].criticalPercent);
                    if (isCritical) {
                        tempDamage = tempDamage * Item.Manager.item[Item.Manager.selectedWeapon].damageMultiplyer;
                    }
                    break;
                }
            }
            tempDamage = Mathf.CeilToInt(tempDamage);
            UpdateHealth((int)tempDamage);
        }
        tempDamage = Mathf.CeilToInt(tempDamage);
        // The floating hit number shows the shield or health damage just applied, marked when it
        // was a critical hit.
        InGame.Manager.HitPoints((int)tempDamage, transform.position, isCritical);
    }
    public override void DecisionPoint() {
        if (isProcessing) {
            return;
        }
        // Not every branch sets MyMode, so a mode from an earlier call can carry over into the
        // switch below.
        if (attackRange > distance) {
            if (target.CompareTag("Player")) {
                if (lockon) {
                    dir = 1;
                    normalAttack = true;
                    MyMode = Mode.Attack;
                }
            }
            else {
                // A target that is not the player only switches to Idle when closer than 1 unit.
                if (1 > distance) {
                    dir = 1;
                    MyMode = Mode.Idle;
                }
            }
        }
        else {
            if (attackRangeAlt > distance) {
                if (target.CompareTag("Player")) {
                    dir = 1;
                    // Random.Range with int bounds returns 0 to 99.
                    if (Random.Range(0, 100) >= specialChance || !lockon) {
                        MyMode = Mode.Chase;
                    }
                    else {
                        normalAttack = false;
                        MyMode = Mode.Attack;
                    }
                }
                else {
                    if (1 > distance) {
                        dir = 1;
                        MyMode = Mode.Idle;
                    }
                }
            }
            else {
                // Reached only when the distance is at least both ranges; if it equals both
                // exactly, the mode stays as it was.
                if (attackRange < distance || attackRangeAlt < distance) {
                    dir = 1;
                    MyMode = Mode.Chase;
                }
            }
        }
        switch (MyMode) {
            case Mode.Idle: {
                speed = idleSpeed;
                // Idle picks a new target each time, because a target that is not the player never
                // leads to an attack.
                target = FindTarget();
                break;
            }
            case Mode.Attack: {
                // The attack starts only when the controller is grounded and locked on; otherwise
                // Attack mode lasts until a later call.
                if (controller.isGrounded) {
                    if (lockon) {
                        StartCoroutine(ExecuteAttack());
                    }
                }
                break;
            }
            case Mode.Chase: {
                break;
            }
            case Mode.Death: {
                break;
            }
        }
    }
    public override IEnumerator ExecuteAttack() {
        if (isProcessing) {
            yield break;
        }
        // Set before the death check, so an attack stopped by death leaves the flag set, as
        // PlayDeath also does.
        isProcessing = true;
        if (MyMode == Mode.Death) {
            yield break;
        }
        if (!Animator["Attack"].enabled) {
            // The attack clip is nearly frozen during attackDelay as a wind-up, then played at
            // full speed.
            Animator["Attack"].speed = 0.01f;
            Animator.Play("Attack");
        }
        yield return new WaitForSeconds(attackDelay);
        if (MyMode == Mode.Death) {
            yield break;
        }
        Animator["Attack"].speed = 1;
        if (normalAttack) {
            animator.StartCoroutine(animator.Attack(0));
        }
        else {
            animator.StartCoroutine(animator.Attack(0));
        }
    }
    public override void AttackCallback() {
        // Clearing the flag here lets DecisionPoint run again, and leaving the attack goes to
        // Chase unless the enemy has died.
        isProcessing = false;
        if (MyMode != Mode.Death) {
            MyMode = Mode.Chase;
        }
    }
    /// <summary>
    /// Hides the base FireProjectile with a new virtual method, so calls made through a base-class
    /// reference do not reach this one.
    /// </summary>
    public new virtual IEnumerator FireProjectile() {
        Vector3 targetPos = default(Vector3);
        yield return new WaitForSeconds(0.7f);
        // The target position is read after the 0.7 second delay; if the target is gone by then,
        // the aim keeps its old rotation.
        if (target) {
            targetPos = target.position;
        }
        if (target) {
            Quaternion camRot = aim.rotation;
            // The target's height is replaced with the assassin's own, so the aim turns only
            // around the vertical axis.
            camRot.SetLookRotation(new Vector3(targetPos.x, MyTrans.position.y, targetPos.z) - aim.position);
            aim.rotation = camRot;
            Vector3 aimAngles = aim.eulerAngles;
            aimAngles.z = 40.51f;
            aim.eulerAngles = aimAngles;
        }
        Projectile clone = null;
        if (Resource.Manager) {
            // Takes a pooled "Slash" when the resource manager exists, otherwise loads and creates
            // a new copy from Resources.
            clone = Resource.Manager.projectileList.RequestItem("Slash").GetComponent<Projectile>();
        }
        else {
            clone = ((GameObject)Instantiate(Resources.Load("Projectiles/Slash", typeof(GameObject)))).GetComponent<Projectile>();
        }
        clone.MyTrans.position = aim.position;
        clone.MyTrans.rotation = aim.rotation;
        clone.SetAimFwd(aim);
        clone.StartCoroutine(clone.Starter());
        RaycastHit hitInfo = default(RaycastHit);
        if (InGame.Manager) {
            // The hit is decided by a 100-unit ray along the aim, skipping the game's ignoreLayer,
            // not by the projectile itself.
            Physics.Raycast(aim.position, aim.forward, out hitInfo, 100, ~InGame.Manager.GameComp.ignoreLayer.value);
            if (hitInfo.transform) {
                if (hitInfo.transform.CompareTag("Player")) {
                    // damage is negated and scaled by damageMultiplier before it is passed to the
                    // player script.
                    playerScript.DamageTarget(-damage * damageMultiplier);
                }
            }
        }
    }
    public override IEnumerator PlayDeath() {
        MyMode = Mode.Death;
        isProcessing = true;
        isDead = true;
        Animator.Stop();
        Animator["Death"].speed = 1;
        Animator.CrossFade("Death");
        // The pooled explosion is placed at the enemy, raised, and its floorCollition child, if
        // there is one, is set to a fixed height.
        GameObject explosion = Resource.Manager.explosionList.RequestItem("AssassinExplosion");
        explosion.transform.position = MyTrans.position;
        Vector3 explosionPos = explosion.transform.position;
        explosionPos.y = explosionPos.y + 0.7609832f;
        explosion.transform.position = explosionPos;
        Transform floor = explosion.transform.FindChild("floorCollition");
        if (floor) {
            Vector3 floorPos = floor.position;
            floorPos.y = 0.5528482f;
            floor.position = floorPos;
        }
        explosion.GetComponent<ParticleDestroyer>().StartCoroutine(explosion.GetComponent<ParticleDestroyer>().ActivateSpark());
        if (Audio.Manager.soundVolume > 0) {
            Audio.Manager.StartCoroutine(Audio.Manager.PlayBossExplosion());
        }
        // Rewards wait until the death animation has finished playing.
        while (Animator.isPlaying) {
            yield return null;
        }
        InGame.Manager.DropChance(enemyID, MyTrans.localPosition, credits);
        Game.Manager.GainExp((int)exp);
        InGame.Manager.IntactComp.UpdateExpBar();
        Mission.Manager.UpdateStatus(0, (int)enemyID);
        // Frees the spawn slot before the object is deactivated.
        spawnPoint.ClearSpawned(spawnID);
        gameObject.SetActiveRecursively(false);
        isProcessing = false;
    }
}
