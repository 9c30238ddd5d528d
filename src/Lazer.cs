/// <summary>
/// Continuous beam weapon drawn with a LineRenderer. While onfire, Update shows the beam and, once
/// per 1/rate seconds, spends one ammo unit and deals one damage roll through a raycast. Every
/// frame it also casts a second ray to set the beam's length and texture stretch and to move the
/// shared hit flare. While the beam object is active, its material scrolls and its width pulses,
/// driven by aniDir and minWidth, which the coroutine started by StartFire(float) keeps changing.
/// StopFire stops that coroutine, the sound and the flare's emission, then hides the flare after
/// one particle duration.
/// </summary>
[System.Serializable]
public class Lazer : WeaponController {
    public UnityEngine.LineRenderer lRenderer;
    private float aniTime; // Animation timer
    /// <summary>
    /// Multiplier on the texture scroll speed; the animation coroutine nudges it toward values
    /// around 1.
    /// </summary>
    private float aniDir = 1;

    // dynamic textures
    public UnityEngine.Vector2 textureScale = new UnityEngine.Vector2(0.1f, 1);
    public float scrollSpeed = 0.5f;

    public float pulseSpeed = 1.5f;
    public float noiseSize = 1;
    public float maxWidth = 0.04f;
    /// <summary>
    /// minWidth starts equal to maxWidth, but the coroutine moves it toward values of about 0.1 to
    /// 1, which Update then uses as a fraction of maxWidth.
    /// </summary>
    public float minWidth = 0.04f;

    // meshrenderer uv
    public float StartPos = -0.1f;
    public float EndPos = -1.87f;

    public UnityEngine.Color laserColor;
    private ParticleDestroyer hitEffect;

    private UnityEngine.ParticleSystem hitparticle;

    private UnityEngine.Transform floor;

    /// <summary>
    /// Stops a second copy of the animation coroutine from starting; the coroutine sets it and
    /// StopFire clears it.
    /// </summary>
    private bool isanimating;

    /// <summary>
    /// Decides in CreateSparks whether the flare's other object is shown. It is set from the
    /// target's shield on damage ticks and cleared on a miss or in OffFlare.
    /// </summary>
    private bool hasForceField;

    public GameCharacter target;

    /// <summary>
    /// Beam length used when the per-frame ray hits nothing.
    /// </summary>
    public float maxDist = 200;

    public override void Awake() {
        base.Awake();
        if (!lRenderer) lRenderer = GetComponent<UnityEngine.LineRenderer>();
        var flare = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Explosions/" + HitEffect));
        hitEffect = flare.GetComponent<ParticleDestroyer>();
        hitparticle = flare.GetComponent<UnityEngine.ParticleSystem>();
        floor = hitEffect.gameObject.transform.FindChild("floorCollition");
        hitEffect.gameObject.SetActiveRecursively(false);
    }

    public override void Start() {
        base.Start();
        if (!lRenderer) lRenderer = GetComponent<UnityEngine.LineRenderer>();
        aniTime = 0;
    }

    public override void OnEnable() {
        base.OnEnable();
        if (!lRenderer) lRenderer = GetComponent<UnityEngine.LineRenderer>();
        // The beam starts hidden each time the weapon is enabled; Update shows it again once
        // onfire is set.
        lRenderer.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// This overload only sets onfire: it does not tint the beam, start the width and scroll
    /// animation, or change passedDmg.
    /// </summary>
    public override void StartFire() => onfire = true;

    public override void StartFire(float damage) {
        if (!Game.Manager.unlimitedBeam && Game.Manager.AmmoLeft((int)WeaponType.Laser) <= 0) return;
        // The tint is written to the shared material, so every renderer that uses that material
        // takes on laserColor.
        lRenderer.sharedMaterial.SetColor("_TintColor", laserColor);

        onfire = true;
        passedDmg = damage;
        // The coroutine is started by name so that StopFire can stop it by the same name.
        if (!isanimating) StartCoroutine("ChoseNewAnimationTargetCoroutine");
    }

    public override void StopFire() {
        onfire = false;
        if (anim) anim.Stop();
        StopCoroutine("ChoseNewAnimationTargetCoroutine");
        isanimating = false;

        weaponSound.Stop();

        // Emission stops at once, but live particles are left to finish; OffFlare clears and hides
        // the flare after one particle duration.
        hitEffect.particleSystem.Stop(true);
        Invoke("OffFlare", hitEffect.particleSystem.duration);
    }

    public override void OffFlare() {
        hitEffect.particleSystem.Clear(true);
        hitEffect.gameObject.SetActiveRecursively(false);
        hasForceField = false;
    }

    public override void Aim(UnityEngine.Transform trans) {
        aim = trans;
        const float y = 22;
        transform.localEulerAngles = new UnityEngine.Vector3(y, transform.localEulerAngles.y, transform.localEulerAngles.z);
    }

    public override System.Collections.IEnumerator ChoseNewAnimationTargetCoroutine() {
        isanimating = true;
        while (true) {
            // Each pass keeps 90% of the old value and adds 10% of a random 0.5 to 1.5; 1.0 with a
            // draw of 1.4 gives 1.04.
            aniDir = aniDir * 0.9f + UnityEngine.Random.Range(0.5f, 1.5f) * 0.1f;
            yield return null;
            minWidth = minWidth * 0.8f + UnityEngine.Random.Range(0.1f, 1) * 0.2f;

            // 1 + value*2 - 1 is a random wait of 0 to 2 seconds before the next change.
            yield return new UnityEngine.WaitForSeconds(1 + UnityEngine.Random.value * 2 - 1);
        }
    }

    public override void CreateSparks(UnityEngine.Vector3 pos) {
        hitEffect.gameObject.SetActiveRecursively(true);
        // The flare's other object shows only while hasForceField is true, and the flare is turned
        // to face the weapon.
        hitEffect.other.gameObject.SetActiveRecursively(hasForceField);
        hitEffect.gameObject.transform.position = pos;
        hitEffect.transform.LookAt(transform);

        if (floor) {
            const float floorheight = 0.5528482f;
            var currpos = floor.position;
            floor.position = new UnityEngine.Vector3(currpos.x, floorheight, currpos.z);
        }
    }

    public override void Update() {
        float tempWidth;
        // In limited mode the beam animates only while ammo remains; at zero the beam is hidden
        // and firing ends.
        if (lRenderer.gameObject.active) {
            //set inactive when ammo=0
            if (!Game.Manager.unlimitedBeam) {
                if (Game.Manager.AmmoLeft((int)WeaponType.Laser) <= 0) {
                    lRenderer.gameObject.SetActiveRecursively(false);
                    onfire = false;
                } else {
                    //animate while ammo > 0
                    var mat = lRenderer.sharedMaterial;
                    var offset = mat.mainTextureOffset;
                    offset.x = offset.x - UnityEngine.Time.deltaTime * aniDir * scrollSpeed;
                    mat.mainTextureOffset = offset;
                    // PingPong rises from 0 to 1 and back, is held at no less than minWidth and is
                    // scaled by maxWidth. At time 1 with pulseSpeed 1.5 it gives 0.5; with
                    // maxWidth 0.04 the width is 0.02.
                    tempWidth = UnityEngine.Mathf.PingPong(UnityEngine.Time.time * pulseSpeed, 1);
                    tempWidth = UnityEngine.Mathf.Max(minWidth, tempWidth) * maxWidth;
                    lRenderer.SetWidth(tempWidth, tempWidth);
                }
            } else {
                //animate continously
                var mat = lRenderer.sharedMaterial;
                var offset = mat.mainTextureOffset;
                offset.x = offset.x - UnityEngine.Time.deltaTime * aniDir * scrollSpeed;
                mat.mainTextureOffset = offset;
                tempWidth = UnityEngine.Mathf.PingPong(UnityEngine.Time.time * pulseSpeed, 1);
                tempWidth = UnityEngine.Mathf.Max(minWidth, tempWidth) * maxWidth;
                lRenderer.SetWidth(tempWidth, tempWidth);
            }
        }

        if (onfire) {
            lRenderer.gameObject.SetActiveRecursively(true);

            if (anim && !anim.isPlaying) anim.Play();
            if (Audio.Manager.soundVolume > 0 && weaponSound) {
                if (Audio.Manager) weaponSound.volume = Audio.Manager.soundVolume;
                if (!weaponSound.isPlaying) {
                    weaponSound.loop = true;
                    weaponSound.Play();
                }
            }

            // Ammo and damage run on the rate timer, one unit and one roll per tick, so rate 5
            // spends 5 units a second. The visual ray below runs every frame.
            if (UnityEngine.Time.time > lastFireTime + 1 / rate) {
                Game.Manager.UpdateAmmo((int)WeaponType.Laser, -1);
                lastFireTime = UnityEngine.Time.time;
                var hitInfo = default(UnityEngine.RaycastHit);
                UnityEngine.Physics.Raycast(source.position, source.forward, out hitInfo, 100, ~InGame.Manager.GameComp.ignoreLayer.value);
                if (hitInfo.transform) {
                    //apply damage(enemy only)
                    if (hitInfo.transform.CompareTag("Enemy")) {
                        if (target) {
                            //check current gameObject with target
                            if (target.gameObject == hitInfo.transform.gameObject) {} else {
                                target = hitInfo.transform.gameObject.GetComponent<GameCharacter>();
                            }
                        } else {
                            target = hitInfo.transform.GetComponent<GameCharacter>();
                        }

                        // hasForceField becomes true when the target's shield is 0 or below and
                        // false when it is positive. A hit on a non-enemy leaves it unchanged.
                        if (target) {
                            float minDamage = passedDmg;
                            float maxDamage = Item.Manager.item[Item.Manager.selectedWeapon].maxDamage;
                            int compDamage = UnityEngine.Mathf.CeilToInt(UnityEngine.Random.Range(minDamage, maxDamage));
                            target.DamageTarget(-compDamage, WeaponType.Laser);

                            //check if barrier enabled
                            hasForceField = target.shield > 0 ? false : true;
                        } else {
                            hasForceField = false;
                        }
                    }
                } else {
                    hasForceField = false;
                }
            }

            // This second ray runs every frame. The beam's second vertex goes hit.distance along
            // Vector3.forward, and the texture repeats a random textureScale.x to .y times per
            // unit; 10 units with (0.1, 1) gives 1 to 10. The flare moves to the hit point each
            // frame.
            var hit = default(UnityEngine.RaycastHit);
            UnityEngine.Physics.Raycast(source.position, source.forward, out hit, 100, ~InGame.Manager.GameComp.ignoreLayer.value);
            if (hit.transform) {
                float currMat = UnityEngine.Random.Range(textureScale.x, textureScale.y) * hit.distance;
                var tempVect = lRenderer.sharedMaterial.mainTextureScale;
                tempVect.x = currMat;
                lRenderer.sharedMaterial.mainTextureScale = tempVect;
                lRenderer.SetPosition(1, hit.distance * UnityEngine.Vector3.forward);
                CreateSparks(hit.point);
            } else {
                //Set relative position of Second Vert
                lRenderer.SetPosition(1, maxDist * UnityEngine.Vector3.forward);
                // A miss uses maxDist for both length and texture, so 200 units gives 20 to 200
                // repeats.
                float currMat = UnityEngine.Random.Range(textureScale.x, textureScale.y) * maxDist;
                var tempVect = lRenderer.sharedMaterial.mainTextureScale;
                tempVect.x = currMat;
                lRenderer.sharedMaterial.mainTextureScale = tempVect;
            }
        } else {
            // Hiding the beam also stops the animation block above from running on later frames.
            if (lRenderer.gameObject.active) lRenderer.gameObject.SetActiveRecursively(false);
        }
    }
}
