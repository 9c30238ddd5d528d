/// <summary>
/// Single-barrel machine gun whose Update runs two timers while onfire. At rate it spawns a visual
/// projectile from source; at targetRate it spends one ammo unit, casts a damage ray and shows the
/// shared spark effect at whatever it hit. Enemies with a GameCharacter take a negative damage roll
/// between passedDmg and the selected item's maxDamage. StartFire(float) will not arm when limited
/// ammo is empty, Update disarms when ammo runs out, and StopFire turns off the muzzle and stops
/// the sound from looping.
/// </summary>
[System.Serializable]
public class MachineGun : WeaponController {
    public UnityEngine.LayerMask ignoreLayer;

    private float coneAngle = 1.5f;

    private ParticleDestroyer hitEffect;

    private UnityEngine.ParticleSystem hitparticle;

    private UnityEngine.Transform floor;

    public GameCharacter target;

    /// <summary>
    /// Starting at -1 means the first damage tick comes once Time.time passes -1 + 1/targetRate,
    /// which is 0 s with the default targetRate of 1.
    /// </summary>
    protected float lastTargetFireTime = -1;

    /// <summary>
    /// Damage ticks per second, separate from rate: with rate 10 and targetRate 1, ten bullets show
    /// each second, but only one ammo unit is spent and one damage roll is made.
    /// </summary>
    public float targetRate = 1;
    /// <summary>
    /// Holds a projectile only within one Update; it is cleared at the end of every firing frame.
    /// </summary>
    private Projectile clone;

    private UnityEngine.RaycastHit hitInfo;

    public override void Awake() {
        base.Awake();
        var clone = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Explosions/" + HitEffect));
        hitEffect = clone.GetComponent<ParticleDestroyer>();
        hitparticle = clone.GetComponent<UnityEngine.ParticleSystem>();
        floor = hitEffect.gameObject.transform.FindChild("floorCollition");
        hitEffect.gameObject.SetActiveRecursively(false);
    }

    public override void StartFire() {
        if (muzzle) muzzle.SetActiveRecursively(true);
        onfire = true;
    }

    public override void StartFire(float damage) {
        if (!Game.Manager.unlimitedMachineGun && Game.Manager.AmmoLeft((int)WeaponType.MachineGun) <= 0) return;

        if (muzzle) muzzle.SetActiveRecursively(true);
        onfire = true;
        passedDmg = damage;
    }

    public override void StopFire() {
        if (muzzle) muzzle.SetActiveRecursively(false);
        onfire = false;
        weaponSound.loop = false;
    }

    public override void CreateSparks(UnityEngine.Vector3 pos) {
        hitEffect.gameObject.SetActiveRecursively(true);
        hitEffect.gameObject.transform.position = pos;
        if (floor) {
            const float floorheight = 0.5528482f;
            var currpos = floor.position;
            floor.position = new UnityEngine.Vector3(currpos.x, floorheight, currpos.z);
        }

        hitEffect.StartCoroutine_Auto(hitEffect.ActivateSpark());
    }

    public override void Aim(UnityEngine.Transform trans) {
        aim = trans;
        // Fixed pitch of 23 degrees on local X; Y and Z are kept.
        const int y = 23;
        transform.localEulerAngles = new UnityEngine.Vector3(y, transform.localEulerAngles.y, transform.localEulerAngles.z);
    }

    public override void Update() {
        if (onfire) {
            if (!Game.Manager.unlimitedMachineGun && Game.Manager.AmmoLeft((int)WeaponType.MachineGun) <= 0) {
                onfire = false;
                return;
            }

            if (muzzle) muzzle.SetActiveRecursively(true);
            if (anim && !anim.isPlaying) anim.Play();
            if (Audio.Manager.soundVolume > 0 && weaponSound) {
                if (Audio.Manager) weaponSound.volume = Audio.Manager.soundVolume;
                if (!weaponSound.isPlaying) {
                    weaponSound.loop = true;
                    weaponSound.Play();
                }
            }

            // Projectiles are taken from the pool when Resource.Manager exists, otherwise loaded
            // from Projectiles, and then aimed along source.
            if (UnityEngine.Time.time > lastFireTime + 1 / rate) {
                //create projectile/bullet
                if (Resource.Manager) clone = Resource.Manager.projectileList.RequestItem(BulletName).GetComponent<Projectile>();else clone = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Projectiles/" + BulletName, typeof(UnityEngine.GameObject)))).GetComponent<Projectile>();
                clone.MyTrans.position = source.position;
                clone.MyTrans.rotation = source.rotation;
                clone.SetAimFwd(source);
                clone.SetRate(1 / rate);
                clone.StartCoroutine_Auto(clone.Starter());
                lastFireTime = UnityEngine.Time.time;
            }

            //apply damage to the target
            if (UnityEngine.Time.time > lastTargetFireTime + 1 / targetRate) {
                // Ammo is charged only here, on the damage timer, so spawned bullets cost nothing
                // on their own.
                if (Game.Manager) Game.Manager.UpdateAmmo((int)WeaponType.MachineGun, -1);
                lastTargetFireTime = UnityEngine.Time.time;
                hitInfo = default(UnityEngine.RaycastHit);

                // collision detection
                UnityEngine.Physics.Raycast(source.position, source.forward, out hitInfo, 100, ~ignoreLayer.value);
                // The ray's return value is ignored; a null transform on the reset hitInfo means a
                // miss. Any non-enemy hit still shows sparks.
                if (hitInfo.transform) {
                    //apply damage(enemy only)
                    if (hitInfo.transform.CompareTag("Enemy")) {
                        // The cached target is looked up again only when the ray meets a different
                        // object.
                        if (target) {
                            //check current gameObject with target
                            if (target.gameObject == hitInfo.transform.gameObject) {} else {
                                target = hitInfo.transform.gameObject.GetComponent<GameCharacter>();
                            }
                        } else {
                            target = hitInfo.transform.GetComponent<GameCharacter>();
                        }

                        if (target) {
                            float minDamage = passedDmg;
                            float maxDamage = Item.Manager.item[Item.Manager.selectedWeapon].maxDamage;
                            // A range of 10 to 15 that draws 12.3 rounds up to 13, which is sent
                            // as -13.
                            int compDamage = UnityEngine.Mathf.CeilToInt(UnityEngine.Random.Range(minDamage, maxDamage));
                            target.DamageTarget(-compDamage, WeaponType.MachineGun);
                        }
                    }

                    //instantiate hit effect
                    CreateSparks(hitInfo.point);
                }
            }

            clone = null;
        }
    }
}
