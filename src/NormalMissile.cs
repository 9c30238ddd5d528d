/*
 * Flies a pooled missile straight ahead after a launch delay, then blows it up on contact or
 * retires it once its lifetime runs out. Update starts TakeOff every frame to move the missile,
 * then probes a sphere around it. A hit calls Explode for area damage, puts the object back at the
 * fwd pose and deactivates it. The takeOff flag is shared by both paths and reset whenever the
 * missile is retired, so the next shot waits out its delay again.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class NormalMissile : MissileController {
	
	public float takeoffDelay;
	
	private bool takeOff;
	
	public override void OnEnable()
	{
		base.OnEnable();
	}
	
	public override float TakeOffDelay() {
		return takeoffDelay;
	}
	
	public virtual void Explode(Vector3 pos)
	{
		// create explosion 
		var explosion = Resource.Manager.explosionList.RequestItem(Explosion);
		explosion.transform.position = pos;
		explosion.GetComponent<ParticleDestroyer>().StartCoroutine(explosion.GetComponent<ParticleDestroyer>().ActivateSpark());
		
		// get all objects within AOE radius and cause damage
		Collider[] colls = Physics.OverlapSphere(explosion.transform.position, AOERadius, ~ignoreLayers.value);
	    for (int i=0; i<colls.Length; i++) {
	    	bool found = false;
	    	if (colls[i].isTrigger) {
				if (colls[i].gameObject.tag == "Enemy")
					found = true;
				else
					continue;
			}
			if (colls[i].gameObject.tag == "Enemy") 
	        	found = true;
	        if (found) {
	        	colls[i].gameObject.GetComponent<GameCharacter>().DamageTarget(-damageAmount, WeaponType.Missile);
	        	CreateSparks(colls[i].transform.position);
	        }
	    }
	}
	
	public virtual void CreateSparks(Vector3 pos) {
		var sparks = Resource.Manager.explosionList.RequestItem("MachinegunHit2");
		sparks.transform.position = pos;
		sparks.GetComponent<ParticleDestroyer>().StartCoroutine(sparks.GetComponent<ParticleDestroyer>().ActivateSpark());
	}
	
	public virtual IEnumerator TakeOff() {
		
		particle.gameObject.SetActiveRecursively(false);
		// Update starts this every frame; calls before takeoffDelay has passed since launch do no
		// more, so the missile moves once a frame from then on.
		if (!takeOff)	{ if (Time.time < spawnTime + takeoffDelay) yield break; }
		else			transform.parent = null;
		takeOff = true;
		particle.gameObject.SetActiveRecursively(true);
		
		// Past lifeTime the missile is retired to fwd's pose, but the method goes on; fwd is null
		// by then, so no move follows.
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
		
		if (fwd) {
			tr.Translate(Vector3.forward * speed * Time.deltaTime);	// go forward no matter what
		}
	}
	
	public virtual void Update() {
		
		StartCoroutine(TakeOff());
		
		Collider[] colls = Physics.OverlapSphere(tr.position, radius, ~ignoreLayers.value);
	    bool hit = false;
	    for (int i=0; i<colls.Length; i++) {
	    	
	    	// A trigger collider counts only when tagged Enemy, and that counts whatever the
	    	// target state; other triggers are skipped.
	    	if (colls[i].isTrigger) {
				if (colls[i].gameObject.tag == "Enemy")	hit = true;
				else 	continue;
			}
			if (targetObject) {
				if (colls[i].gameObject.tag == "Enemy") 
		        	hit = true;
			} else if (fwd) {
				// With no target, Stage and Wall hits count only beyond
				// MinimumDistanceForCollision from fwd, so nearby geometry is ignored just after
				// launch.
				if ((tr.position - fwd.position).magnitude > MinimumDistanceForCollision) {
					if (colls[i].gameObject.tag == "Enemy" || colls[i].gameObject.tag == "Stage" || colls[i].gameObject.tag == "Wall")
						hit = true;
				}
				else {
					if (colls[i].gameObject.tag == "Enemy")
						hit = true;
				}
			}
	    }
	    
	    if (hit) {
			Debug.Log("Collided");
			takeOff = false;
        	Explode(tr.position);
        	if (fwd)	{
				tr.position = fwd.position;
				tr.rotation = fwd.rotation;
			}
			
			fwd = null;
			targetObject = null;
			gameObject.SetActiveRecursively(false);
        }
	}
}
