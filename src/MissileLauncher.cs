/// <summary>
/// Missile launcher whose Update starts a Fire coroutine once per 1/rate seconds while onfire and
/// missiles remain. Each salvo rolls one damage value, splits it across missileCount missiles and
/// launches them from source, launchDelay seconds apart. A missile homes on an enemy that the ray
/// hits only when the enemy is more than 4 units away. One Missile ammo unit is spent after the
/// whole salvo.
/// </summary>
[System.Serializable]
public class MissileLauncher : WeaponController {
    /// <summary>
    /// Largest random pitch and yaw, in degrees, given to homing missiles.
    /// </summary>
    public float coneAngle = 1.5f;
    public int missileCount = 1;
    /// <summary>
    /// Seconds between missiles in a salvo, including after the last one: 3 missiles at 0.2 s make
    /// a 0.6 s salvo, with ammo spent at its end.
    /// </summary>
    public float launchDelay;

    private System.Collections.IEnumerator Fire() {
        if (muzzle) muzzle.SetActiveRecursively(true);
        float minDamage = passedDmg;
        float maxDamage = Item.Manager.item[Item.Manager.selectedWeapon].maxDamage;
        // The damage is rolled once per salvo, so every missile in it shares the same value.
        int compDamage = UnityEngine.Mathf.CeilToInt(UnityEngine.Random.Range(minDamage, maxDamage));

        //divide damage to shots
        compDamage /= missileCount;
        // After the integer division above, 13 split over 3 missiles gives 4 each.
        compDamage = UnityEngine.Mathf.CeilToInt(compDamage);
        int i = 0;
        while (i < missileCount) {
            var hitInfo = default(UnityEngine.RaycastHit);

            // collision detection
            UnityEngine.Physics.Raycast(source.position, source.forward, out hitInfo, 100, ~InGame.Manager.GameComp.ignoreLayer.value);
            MissileController clone;
            // The ray is cast again for each missile, so missiles in one salvo can go to different
            // targets.
            if (hitInfo.transform) {
                if (hitInfo.collider.tag == "Enemy") {
                    //apply deviation
                    UnityEngine.Vector3 targetdir = hitInfo.collider.transform.position - transform.position;
                    float targetDist = targetdir.magnitude;

                    //if enemy is near, misguide missiles
                    if (targetDist > 4) {
                        // A random rotation of up to ±coneAngle on X and Y is applied after
                        // source.rotation; with coneAngle 1.5, each homing missile tilts by up to
                        // 1.5 degrees per axis.
                        UnityEngine.Quaternion coneRandomRotation = UnityEngine.Quaternion.Euler(UnityEngine.Random.Range(-coneAngle, coneAngle), UnityEngine.Random.Range(-coneAngle, coneAngle), 0);
                        clone = Resource.Manager.projectileList.RequestItem(BulletName).GetComponent<MissileController>();
                        clone.damageAmount = compDamage;
                        clone.tr.position = source.position;
                        clone.tr.rotation = source.rotation * coneRandomRotation;
                        clone.Target(hitInfo.transform.gameObject);
                        clone.SetAimFwd(source);
                    } else {
                        //misguide missiles(non track)
                        clone = Resource.Manager.projectileList.RequestItem(BulletName).GetComponent<MissileController>();
                        clone.damageAmount = compDamage;
                        clone.tr.position = source.position;
                        clone.tr.rotation = source.rotation;
                        clone.SetAimFwd(source);
                    }
                } else {
                    //guide missiles to direction
                    clone = Resource.Manager.projectileList.RequestItem(BulletName).GetComponent<MissileController>();
                    clone.damageAmount = compDamage;
                    clone.tr.position = source.position;
                    clone.tr.rotation = source.rotation;
                    clone.SetAimFwd(source);
                }
            } else {
                //guide missiles to direction
                clone = Resource.Manager.projectileList.RequestItem(BulletName).GetComponent<MissileController>();
                clone.damageAmount = compDamage;
                clone.tr.position = source.position;
                clone.tr.rotation = source.rotation;
                clone.SetAimFwd(source);
            }

            //play sfx
            if (Audio.Manager.soundVolume > 0 && weaponSound) {
                if (Audio.Manager) weaponSound.volume = Audio.Manager.soundVolume;
                weaponSound.Play();
            }

            //apply delay for every missile instantiate
            yield return new UnityEngine.WaitForSeconds(launchDelay);
            i++;
        }

        // Ammo is charged once per salvo, after the last delay, however many missiles the salvo
        // held.
        Game.Manager.UpdateAmmo((int)WeaponType.Missile, -1);
    }

    public override void StartFire() => onfire = true;
    public override void StartFire(float damage) {
        // Missile ammo has no unlimited flag here, so it is always checked.
        if (Game.Manager.AmmoLeft((int)WeaponType.Missile) <= 0) return;

        passedDmg = damage;
        onfire = true;
    }

    public override void StopFire() => onfire = false;
    public override void Aim(UnityEngine.Transform trans) {
        aim = trans;
        const int y = 22;
        transform.localEulerAngles = new UnityEngine.Vector3(y, transform.localEulerAngles.y, transform.localEulerAngles.z);
    }

    public override void Update() {
        // Firing stops once the missiles run out, as StartFire refuses at 0.
        if (Game.Manager.AmmoLeft((int)WeaponType.Missile) <= 0) onfire = false;
        // Each launch starts its own coroutine; when missileCount times launchDelay is longer than
        // 1/rate, salvos overlap.
        if (onfire && UnityEngine.Time.time > lastFireTime + 1 / rate) {
            StartCoroutine_Auto(Fire());
            lastFireTime = UnityEngine.Time.time;
        }
    }
}
