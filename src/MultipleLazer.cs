/*
 * A continuous beam weapon drawn with several LineRenderers. StartFire(damage) checks laser ammo
 * unless unlimitedBeam is set, tints each beam with its laserColor, and starts a coroutine that
 * drifts the scroll factor and minimum width. Update hides beams once ammo runs out and animates
 * active beams' texture scroll and width. While onfire it also loops the sound and, once per
 * 1/rate seconds, spends one laser ammo and damages an Enemy hit by the raycast. Every frame, a
 * second raycast sets beam length, texture tiling and the position of the single reused hit
 * effect. StopFire halts animation, sound and particles; OffFlare hides the effect after the
 * particle duration.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class MultipleLazer : WeaponController
{
	public LineRenderer[] lRenderer;

	float	aniTime;
	
	/// <summary>
	/// Scroll speed factor. The coroutine smooths it toward random values in 0.5–1.5, for example
	/// 1×0.9 + 1.5×0.1 = 1.05.
	/// </summary>
	float aniDir = 1f;
	
	/// <summary>
	/// Per beam, x and y are the range of a random factor that is multiplied by beam length to give
	/// the texture's x tiling. It needs at least as many entries as lRenderer, as does laserColor.
	/// </summary>
	public Vector2[] textureScale;

	public float	scrollSpeed = 0.5f;
	public float	pulseSpeed = 1.5f;
	public float	noiseSize = 1f;
	
	public float	maxWidth = 0.04f;
	/// <summary>
	/// Lower bound, as a fraction, on the pulsing width before it is scaled by maxWidth. The
	/// coroutine moves it as minWidth×0.8 + Random(0.1,1)×0.2.
	/// </summary>
	public float	minWidth = 0.04f;

	public float	StartPos = -0.1f;
	public float	EndPos = -1.87f;
	
	public Color[] laserColor;
	
	/// <summary>
	/// One hit effect is instantiated in Awake and moved to each hit point, never cloned per hit.
	/// </summary>
	private ParticleDestroyer hitEffect;
	private ParticleSystem hitparticle;
	
	private Transform floor;
	private bool 		isanimating=false;
	/// <summary>
	/// Controls whether the hit effect's other object is shown. Each damage tick sets it true when
	/// the target's shield is 0 or below.
	/// </summary>
	private bool 		hasForceField=false;

	/// <summary>
	/// Cached target; GetComponent runs again only when the ray hits a different object.
	/// </summary>
	public GameCharacter target;
	
	
	/// <summary>
	/// Beam length used when the visual raycast misses; both raycasts themselves reach only 100
	/// units.
	/// </summary>
	public float maxDist = 200f;
	
	public override void Awake()
	{
		base.Awake();
		
		//-------------------------Spawn hit effect before disable----------------------------------
		GameObject clone = (GameObject)Instantiate(Resources.Load("Explosions/"+HitEffect));
		hitEffect = clone.GetComponent<ParticleDestroyer>();
		hitparticle = clone.GetComponent<ParticleSystem>();
		
		floor = hitEffect.gameObject.transform.FindChild("floorCollition");
		
		hitEffect.gameObject.SetActiveRecursively(false);
	}
	
	public override void Start()
	{
		base.Start();
	}
	
	public override void OnEnable()
	{
		base.OnEnable();
	
		// Beams start hidden and appear only when Update sees onfire.
		for(int i=0; i<lRenderer.Length; i++)
			lRenderer[i].gameObject.SetActiveRecursively(false);
	}

	public override void StartFire()
	{
		onfire = true;
	}
	
	public override void StartFire(float damage)
	{
		if(!Game.Manager.unlimitedBeam && Game.Manager.AmmoLeft((int)WeaponType.Laser)<=0)
			return;
					
		for(int i=0; i<lRenderer.Length; i++)
			lRenderer[i].sharedMaterial.SetColor("_TintColor", laserColor[i]);
			
		onfire = true;
		passedDmg=damage;
		
		// isanimating keeps repeated StartFire calls from running a second copy of the coroutine.
		if(!isanimating)
			StartCoroutine("ChoseNewAnimationTargetCoroutine");
	}

	public override void StopFire()
	{
		onfire = false;
       
       if(anim)
       	anim.Stop();
       	
		weaponSound.Stop();
       
       StopCoroutine("ChoseNewAnimationTargetCoroutine");
       isanimating=false;

		hitEffect.particleSystem.Stop(true);
		// Particles stop emitting first. OffFlare clears and hides the effect once one
		// particle-system duration has passed.
		Invoke("OffFlare", hitEffect.particleSystem.duration);
	}
	
	public override void Aim(Transform trans)
	{
		aim=trans;
		
		float degree=22;
		Vector3 angles = transform.localEulerAngles;
		angles.x=degree;
		transform.localEulerAngles = angles;
	}
	
	public override IEnumerator ChoseNewAnimationTargetCoroutine()
	{
			
			isanimating=true;
			while (true) {
				
					// Each cycle nudges aniDir, waits one frame, nudges minWidth, then waits 1 +
					// Random.value×2 − 1 seconds, that is 0 to 2.
					aniDir = aniDir*0.9f + Random.Range(0.5f, 1.5f) * 0.1f;
				
					yield return null;
					
					minWidth = minWidth*0.8f + Random.Range(0.1f, 1f) * 0.2f;
					
					yield return new WaitForSeconds(1 + Random.value*2 - 1);
			}
	}
	
	public override void OffFlare(){
		
		hitEffect.particleSystem.Clear(true);
		hitEffect.gameObject.SetActiveRecursively(false);
	}
	
	
	public override void CreateSparks(Vector3 pos)
	{
		hitEffect.gameObject.SetActiveRecursively(true);
		// The other object's visibility comes from hasForceField as set by the latest damage tick.
		hitEffect.other.gameObject.SetActiveRecursively(hasForceField);
		hitEffect.gameObject.transform.position = pos;
		
		hitEffect.transform.LookAt(transform);
		
		
		if(floor)
		{
			Vector3 floorPos = floor.position;
			// The floor child is pinned to a fixed world height wherever the effect lands.
			floorPos.y=0.5528482f;
			floor.position = floorPos;
		}
	}

	public override void Update ()
	{
		for(int i=0; i<lRenderer.Length; i++)
		{
			// A beam that is showing when limited ammo reaches 0 is hidden and firing stops.
			if(lRenderer[i].gameObject.active  &&  Game.Manager && !Game.Manager.unlimitedBeam && Game.Manager.AmmoLeft((int)WeaponType.Laser)<=0)
			{
				lRenderer[i].gameObject.SetActiveRecursively(false);
				onfire = false;
			}
		}
		
		
		for(int j=0; j<lRenderer.Length; j++)
		{
		
			if(lRenderer[j].gameObject.active)
			{
				if(Game.Manager)
				{
					if(!Game.Manager.unlimitedBeam)
					{
						if(Game.Manager.AmmoLeft((int)WeaponType.Laser)<=0)
						{
							lRenderer[j].gameObject.SetActiveRecursively(false);
							onfire = false;
						}
						else
						{
							// Each active beam's texture scrolls by deltaTime×aniDir×scrollSpeed.
							// The width ping-pongs between 0 and 1: at time 1 with pulseSpeed 1.5
							// it gives 0.5, and Max(0.04, 0.5)×0.04 = 0.02.
							Vector2 offset = lRenderer[j].sharedMaterial.mainTextureOffset;
							offset.x = offset.x - Time.deltaTime * aniDir * scrollSpeed;
							lRenderer[j].sharedMaterial.mainTextureOffset = offset;
							
							float width = Mathf.PingPong(Time.time * pulseSpeed, 1.0f);
							width = Mathf.Max(minWidth,width) * maxWidth;
							
							
							lRenderer[j].SetWidth(width, width);
						}
					}
					else
					{
						Vector2 offset = lRenderer[j].sharedMaterial.mainTextureOffset;
						offset.x = offset.x - Time.deltaTime * aniDir * scrollSpeed;
						lRenderer[j].sharedMaterial.mainTextureOffset = offset;
						
						float width = Mathf.PingPong(Time.time * pulseSpeed, 1.0f);
						width = Mathf.Max(minWidth,width) * maxWidth;
						
						
						lRenderer[j].SetWidth(width, width);
					}
				}
				else
				{
					Vector2 offset = lRenderer[j].sharedMaterial.mainTextureOffset;
					offset.x = offset.x - Time.deltaTime * aniDir * scrollSpeed;
					lRenderer[j].sharedMaterial.mainTextureOffset = offset;
					
					float width = Mathf.PingPong(Time.time * pulseSpeed, 1.0f);
					width = Mathf.Max(minWidth,width) * maxWidth;
					
					
					lRenderer[j].SetWidth(width, width);
				}
				
			}
		}	
		
		if(onfire)
		{
			// Beams are reactivated every frame while firing.
			for(int j=0; j<lRenderer.Length; j++)
				lRenderer[j].gameObject.SetActiveRecursively(true);
				
            if(anim && !anim.isPlaying)
                anim.Play();
            
			//--------------------------------------SOUND START------------------------------------------
			if(Audio.Manager.soundVolume>0 && weaponSound)
			{
				if(Audio.Manager)
					weaponSound.volume=Audio.Manager.soundVolume;
				
				if(!weaponSound.isPlaying)
				{
					weaponSound.loop = true;
					weaponSound.Play();
				}
			}
			//--------------------------------------SOUND START------------------------------------------
			
			//--------------------------Only Fire when elapsed time is greater tahan 1 over fireRate----------
			if( Time.time > lastFireTime + 1/rate)
			{	
				//---------------------------------Update Ammo-------------------- 
				if(Game.Manager)
					Game.Manager.UpdateAmmo((int)WeaponType.Laser,-1);
				//---------------------------------------------------------------
				
				lastFireTime=Time.time;
				
				
				// Defaulting the hit means its transform stays null when InGame.Manager is missing
				// or the ray misses.
				RaycastHit hit1 = default(RaycastHit);
			
				if(InGame.Manager)
					Physics.Raycast(source.position, source.forward, out hit1, 100, ~InGame.Manager.GameComp.ignoreLayer.value);
			
				if(hit1.transform  &&  hit1.transform.CompareTag("Enemy"))
				{
					if(target  &&  target.gameObject==hit1.transform.gameObject)
					{}
					else
					{
						target = hit1.transform.gameObject.GetComponent<GameCharacter>();
					
					}
					
					if(target)
					{
						//-----------------------------var of damage----------------
						float minDamage=passedDmg;
						float maxDamage=Item.Manager.item[Item.Manager.selectedWeapon].maxDamage;
						
						// Damage is rolled between passedDmg and the selected item's maxDamage and
						// rounded up, so 12.3 becomes 13. It is passed negated to DamageTarget.
						int compDamage = Mathf.CeilToInt(Random.Range(minDamage,maxDamage));
					
						if(target.shield <= 0)
						{
							hasForceField=true;
						}
						else
						{
							hasForceField=false;
						}
						
						target.DamageTarget(-compDamage, WeaponType.Laser);
					}
					else
						hasForceField=false;
				}
				
			}//--------------------------Only Fire when elapsed time is greater tahan 1 over fireRate----------
				
			
			
			
			
			// This raycast runs every frame for visuals, separately from the rate-limited damage
			// tick.
			RaycastHit hit2 = default(RaycastHit);

			if(InGame.Manager)
				Physics.Raycast(source.position, source.forward, out hit2, 100, ~InGame.Manager.GameComp.ignoreLayer.value);
		
		
			if(hit2.transform)
			{
				for(int j=0; j<lRenderer.Length; j++)
				{
					// The beam end is placed hit.distance along forward. Tiling scales with
					// length: 20 units with textureScale (0.5, 1) gives 10 to 20 repeats.
					lRenderer[j].SetPosition(1, hit2.distance*Vector3.forward);
				
					float texScale = hit2.distance * Random.Range(textureScale[j].x, textureScale[j].y);
					Vector2 scale = lRenderer[j].sharedMaterial.mainTextureScale;
					scale.x = texScale;
					lRenderer[j].sharedMaterial.mainTextureScale = scale;
					
					// The sparks move to the visual hit point, so they track the beam end each
					// frame.
					CreateSparks(hit2.point);
				}
			}
			else
			{
				for(int j2=0; j2<lRenderer.Length; j2++)
				{
					lRenderer[j2].SetPosition(1, maxDist*Vector3.forward);
				
					float texScale2 = maxDist * Random.Range(textureScale[j2].x, textureScale[j2].y);
					Vector2 scale2 = lRenderer[j2].sharedMaterial.mainTextureScale;
					scale2.x = texScale2;
					lRenderer[j2].sharedMaterial.mainTextureScale = scale2;
				}
			}
			
		}
		else
		{
			// When not firing, every beam is hidden each frame.
			for(int j=0; j<lRenderer.Length; j++)
				lRenderer[j].gameObject.SetActiveRecursively(false);
		}

	}
}
