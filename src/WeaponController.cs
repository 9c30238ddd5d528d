/// <summary>
/// Base class for weapons. It holds the shared settings, firing state and audio sources, and offers
/// virtual slots such as StartFire, StopFire, Aim and Update for subclasses like Cannon to
/// override. Awake fills in whatever the inspector left empty, and Critical is a static roll shared
/// by all weapons.
/// </summary>
[System.Serializable]
public class WeaponController : UnityEngine.MonoBehaviour {

	public UnityEngine.GameObject muzzle;
	public float rate;
	public string BulletName;
	public string HitEffect;
	protected PerFrameRaycast raycast;
	public bool onfire;
	public UnityEngine.Transform source;
	protected float lastFireTime;
	[UnityEngine.HideInInspector]
	public bool animating;
	public float passedDmg;
	public UnityEngine.Animation anim;

	public UnityEngine.AudioSource weaponSound;
	public UnityEngine.AudioSource hitSound;
	public UnityEngine.AudioClip weaponClip;
	public UnityEngine.AudioClip hitClip;

	protected UnityEngine.Transform aim;
	protected UnityEngine.Transform cam;

	public WeaponController()
	{
		rate = 10;
		// rate 10 means 0.1 s between shots in subclasses that space fire by 1 / rate.
		// lastFireTime -1 lets the first shot go at once.
		lastFireTime = -1;
	}

	public virtual void Awake()
	{
		if (muzzle) muzzle.SetActiveRecursively(false);
		// Unset fields fall back to this object's transform and Animation, and new AudioSources
		// are added when none are given.
		if (source == null) source = transform;
		if (anim == null) anim = GetComponent<UnityEngine.Animation>();
		if (!weaponSound) weaponSound = gameObject.AddComponent<UnityEngine.AudioSource>();
		if (!hitSound) hitSound = gameObject.AddComponent<UnityEngine.AudioSource>();
		if (weaponClip) weaponSound.clip = weaponClip;
		if (hitClip) hitSound.clip = hitClip;
		// With no cam assigned, a camera tagged MainCamera must exist, or Camera.main is null and
		// this line throws.
		if (!cam) cam = UnityEngine.Camera.main.transform;

		weaponSound.loop = false;
		weaponSound.playOnAwake = false;
		hitSound.loop = false;
		hitSound.playOnAwake = false;
	}

	public virtual void Start() { }

	public virtual void OnEnable() { if (muzzle) muzzle.SetActiveRecursively(false);}
	
	public virtual void Aim(UnityEngine.Transform trans) { aim = trans;}

	public virtual void StartFire() { }

	public virtual void StopFire() { }

	public virtual void StartFire(float damage) { }

	public static bool Critical(float chance)
	{
		// Range(0f, 1f) is inclusive, so chance 0 never crits, chance 0.25 crits about a quarter
		// of the time, and any chance above 1 always does.
		if (UnityEngine.Random.Range(0f, 1f) < chance)
		{
			return true;
		}
		return false;
	}

	public virtual void Main() { }

	// Slots that the weapons override.
	public virtual void Update() { }
	public virtual void CreateSparks(UnityEngine.Vector3 position) { }
	public virtual System.Collections.IEnumerator ChoseNewAnimationTargetCoroutine() { yield break; }
	public virtual void OffFlare() { }
}
