using UnityEngine;
using System.Collections;

/// <summary>
/// Volley missile that climbs to heightLimit, then turns toward the target and splits into
/// homingMissiles pooled "SmallMissile" clones sharing its damage.
/// </summary>
[System.Serializable]
public class MissileRain : MissileController {
	public int homingMissiles = 2;	
	private float coneAngle = 1.5f;		// determines spread angle
	
	private bool projectedUp;
	
	private bool emitChild;
	private bool takeOff;
	
	public float heightLimit = 3;
	public float upAcceleration = 0.1f;
	
	public override void OnEnable()
	{
		base.OnEnable();
		projectedUp = true;
		// A split cut short by the lifetime leaves these set; each shot starts whole.
		emitChild = false;
		transform.FindChild("missile").GetComponent<Renderer>().enabled = true;
	}
	
	public virtual IEnumerator Explode(Vector3 pos)
	{				
		// Set before the first yield so TakeOff, restarted every frame, does not launch a second
		// Explode while clones are still being spawned.
		emitChild = true;
		
		// create explosion
		var explosion = Resource.Manager.explosionList.RequestItem(Explosion);
		explosion.transform.position = pos;
		explosion.GetComponent<ParticleDestroyer>().StartCoroutine(explosion.GetComponent<ParticleDestroyer>().ActivateSpark());
		
		if (targetObject) {
			
			if (particle)
				particle.gameObject.SetActiveRecursively(false);
			
			for (int i=0; i<homingMissiles; i++) {
				// this will generate a random angle in a conical fashion
				var coneRandomRotation = Quaternion.Euler(Random.Range(-coneAngle, coneAngle), Random.Range(-coneAngle, coneAngle), 0);
				
				Homing clone = Resource.Manager.projectileList.RequestItem("SmallMissile").GetComponent<Homing>();
				
				// set the clone's actual target
				if (clone.particle)
					clone.particle.gameObject.SetActiveRecursively(false);
				// Integer division when damageAmount is an int: 10 split over 3 clones gives 3
				// each, so the remainder is dropped; homingMissiles of 0 skips the loop before
				// this runs.
				clone.damageAmount = damageAmount / homingMissiles;
				// The int overload of Random.Range excludes the max, so the offset is only -1 or
				// 0, never +1.
				clone.tr.position = transform.position + new Vector3(Random.Range(-1, 1), 0, 0);
				if (targetObject)
					clone.tr.LookAt(targetObject.transform);
				clone.tr.rotation = clone.tr.rotation * coneRandomRotation;
				// Int overloads: seekPrecision is 3 or 4, noise is -5 to 4.
				clone.seekPrecision = Random.Range(3, 5);
				clone.noise = Random.Range(-5, 5);
				clone.SetAimFwd(transform);
				if (targetObject)
					clone.Target(targetObject);
				
				// Spawns one clone per 0.1 s, so the whole split takes homingMissiles * 0.1 s; the
				// clone trail stays hidden until this wait ends.
				yield return new WaitForSeconds(0.1f);
				if (clone.particle)
					clone.particle.gameObject.SetActiveRecursively(true);
			}
		}
		
		// Re-show the main body hidden in TakeOff so the pooled object looks right on its next
		// use.
		var missile = transform.FindChild("missile");
		missile.GetComponent<Renderer>().enabled = true;
		
		emitChild = false;
		gameObject.SetActiveRecursively(false);	// destroy itself
	}
	
	/// <summary>
	/// Fallback blast without splitting: area damage to Enemy-tagged colliders within AOERadius.
	/// </summary>
	public virtual void ExplodeFail(Vector3 pos)
	{
		
		// create explosion 
		var explosion = Resource.Manager.explosionList.RequestItem(Explosion);
		explosion.transform.position = pos;
		explosion.GetComponent<ParticleDestroyer>().StartCoroutine(explosion.GetComponent<ParticleDestroyer>().ActivateSpark());
		
		// get all objects within AOE radius and cause damage
		Collider[] colls = Physics.OverlapSphere(explosion.transform.position, AOERadius, ~ignoreLayers.value);
	    for (int i=0; i<colls.Length; i++) {
	    	bool found = false;
	    	// Triggers count only when tagged Enemy; any other trigger is skipped.
	    	if (colls[i].isTrigger) {
				if (colls[i].gameObject.tag == "Enemy")
					found = true;
				else
					continue;
			}
			if (colls[i].gameObject.tag == "Enemy") 
	        	found = true;
	        if (found)
	        	colls[i].gameObject.GetComponent<GameCharacter>().DamageTarget(-damageAmount);
	    }
		
		gameObject.SetActiveRecursively(false);	// destroy itself
		
		if (targetObject)
			targetObject = null;
		
	}
	
	/// <summary>
	/// Run as a new coroutine every frame from Update, so one call covers at most one frame of
	/// motion.
	/// </summary>
	public virtual IEnumerator TakeOff() {
		
		// Past lifeTime the missile snaps back to its launch point and deactivates; execution
		// still continues below in this call.
		if (Time.time > spawnTime + lifeTime) {
			if (fwd)	{
				tr.position = fwd.position;
				tr.rotation = fwd.rotation;
			}
			
			fwd = null;
			targetObject = null;
			gameObject.SetActiveRecursively(false);
			takeOff=false;
		}
		
		if (targetObject) {
			particle.gameObject.SetActiveRecursively(false);
			// Calls in the first 0.1 s after launch do not move it; later calls detach from the
			// launcher instead.
			if (!takeOff)	{ if (Time.time < spawnTime + 0.1f) yield break; }
			else			transform.parent = null;
			takeOff = true;
			particle.gameObject.SetActiveRecursively(true);
			
			var targetPos = targetObject.transform.position;
			var targetDir = targetPos - tr.position;
			var targetDist = targetDir.magnitude;
			
			if (projectedUp) {
				// Climbs only while below heightLimit; once above it, projectedUp stays false
				// until OnEnable resets it.
				if (tr.position.y < heightLimit)
					tr.position += tr.forward * speed * Time.deltaTime + Vector3.up * upAcceleration;	// go forward no matter what
				else
					projectedUp = false;
			} else {
				tr.LookAt(targetObject.transform);
				// emitChild stops Explode from being started again while its clone loop is still
				// yielding.
				if (!emitChild) {
					if (particle)
						particle.gameObject.SetActiveRecursively(false);
					var missile = transform.FindChild("missile");	// hides 'main' missile
					missile.GetComponent<Renderer>().enabled = false;
					StartCoroutine(Explode(tr.position));
				}
			}
		} else {
			// With no target it drifts forward and slightly upward until lifeTime runs out.
			if (fwd) // this will make it hover towards the enemy
				tr.Translate((Vector3.forward + Vector3.up * 0.1f) * speed * Time.deltaTime);
		}
	}
	
	public virtual void Update() {
		StartCoroutine(TakeOff());	
	}
}
