/// <summary>
/// Twin-barrel machine gun: StartFire(float) arms it and stores the minimum damage, and Update then
/// keeps the muzzle, animation and looping sound going. On each tick of the fire rate, Update
/// spawns one projectile per entry in sources and casts one ray per barrel. Enemy hits are damaged
/// through the cached target, and every hit, enemy or not, moves the one spark effect made in Awake
/// to the hit point. StopFire turns the muzzle off and lets the sound stop at the end of its
/// current loop.
/// </summary>
[System.Serializable]
public class DoubleBarrelMGun : WeaponController {
    public UnityEngine.LayerMask ignoreLayer;
    private float coneAngle;

    private ParticleDestroyer hitEffect;

    private UnityEngine.ParticleSystem hitparticle;

    private UnityEngine.Transform floor;

    public UnityEngine.Transform[] sources;

    public GameCharacter target;

    public DoubleBarrelMGun() => coneAngle = 1.5f;

    public override void Awake() {
        base.Awake();
        // One hit effect, loaded by the HitEffect name under Explosions, is made per weapon and
        // reused for every hit; it is hidden at once, so it only appears when CreateSparks shows
        // it.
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
            // The floor child is pinned to this fixed world height and keeps its X and Z, so it
            // stays at one level wherever the spark is placed.
            const float floorheight = 0.5528482f;
            var currpos = floor.position;
            floor.position = new UnityEngine.Vector3(currpos.x, floorheight, currpos.z);
        }

        hitEffect.StartCoroutine_Auto(hitEffect.ActivateSpark());
    }

    public override void Aim(UnityEngine.Transform trans) {
        aim = trans;
        // Aiming stores the aim transform but only pitches the gun to a fixed 22 degrees on local
        // X; Y and Z are kept.
        const int y = 22;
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

            // A volley fires once more than 1/rate seconds have passed; rate 8 gives one volley
            // every 0.125 s. Ammo is spent once per volley, not per barrel, so two sources still
            // cost 1 unit.
            if (UnityEngine.Time.time > lastFireTime + 1 / rate) {
                if (Game.Manager) Game.Manager.UpdateAmmo((int)WeaponType.MachineGun, -1);
                Projectile clone = null;
                for (int i = 0; i < sources.Length; i++) {
                    // A projectile is taken from the pool when Resource.Manager exists; otherwise
                    // a new one is loaded from Projectiles. It is then placed at its barrel and
                    // its Starter coroutine is started.
                    if (Resource.Manager) clone = Resource.Manager.projectileList.RequestItem(BulletName).GetComponent<Projectile>();else clone = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Projectiles/" + BulletName, typeof(UnityEngine.GameObject)))).GetComponent<Projectile>();
                    clone.MyTrans.position = sources[i].position;
                    clone.MyTrans.rotation = sources[i].rotation;
                    clone.SetAimFwd(sources[i]);
                    clone.SetRate(1 / rate);
                    clone.StartCoroutine_Auto(clone.Starter());
                    lastFireTime = UnityEngine.Time.time;

                    var hitInfo = default(UnityEngine.RaycastHit);

                    // collision detection
                    UnityEngine.Physics.Raycast(sources[i].position, sources[i].forward, out hitInfo, 100, ~ignoreLayer.value);
                    // The 100-unit ray skips the layers in ignoreLayer through the bitwise
                    // complement, and its return value is ignored. A default RaycastHit has a null
                    // transform, so this test is what tells a hit from a miss.
                    if (hitInfo.transform) {

                        //apply damage(enemy only)
                        if (hitInfo.transform.CompareTag("Enemy")) {
                            // target is cached between hits and is only looked up again with
                            // GetComponent when the ray meets a different object.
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
                                // The damage is a float drawn between passedDmg and the selected
                                // item's maxDamage, rounded up and sent as a negative amount; a
                                // range of 10 to 15 that draws 12.3 sends -13.
                                int compDamage = UnityEngine.Mathf.CeilToInt(UnityEngine.Random.Range(minDamage, maxDamage));
                                target.DamageTarget(-compDamage, WeaponType.MachineGun);
                            }
                        }

                        // When both barrels hit, the same effect is moved twice in one tick, so
                        // sparks show only at the last barrel's hit point.
                        CreateSparks(hitInfo.point);
                    }
                }
            }
        }
    }
}
