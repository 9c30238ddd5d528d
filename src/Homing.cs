/*
 * Flies a missile that seeks an enemy target. After takeoffDelay it turns its direction toward the
 * target a little each frame. Without a target it flies straight along its transform while an aim
 * source is set. Update starts TakeOff each frame for movement, then tests a small overlap sphere.
 * A hit calls Explode, which damages enemy trigger colliders within AOERadius and puts a spark on
 * each; the missile then returns to the aim source and deactivates. It also explodes when its
 * target becomes inactive.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Homing : MissileController
{
	/// <summary>
	/// Turn-rate factor for the Slerp in TakeOff: each frame dir moves deltaTime*seekPrecision of
	/// the way toward the target direction, e.g. 0.016 * 1.3 ≈ 0.021.
	/// </summary>
	public float seekPrecision = 1.3f;
	/// <summary>
	/// Size of a sideways wobble added to the aim point; at 0 the aim point is the target position
	/// plus one unit up.
	/// </summary>
	public float noise = 0.0f;
	
	public float takeoffDelay = 0.10f;
	
	/// <summary>
	/// Set on enable from sin(Time.time*5), so it lies in -1..1. Missiles enabled at different
	/// moments get different values and bend to different sides on approach.
	/// </summary>
	private float sideBias;

    private bool takeOff;

	// Use this for initialization
	public  override void OnEnable()
    {
        base.OnEnable();		
		sideBias = Mathf.Sin(Time.time*5);
    }

    public override float TakeOffDelay()
    {
        return takeoffDelay;
    }

    public virtual void Explode(Vector3 pos)
    {
        GameObject go = Resource.Manager.explosionList.RequestItem(Explosion);
        go.transform.position = pos;

        go.GetComponent<ParticleDestroyer>().StartCoroutine_Auto(go.GetComponent<ParticleDestroyer>().ActivateSpark());        

        Collider[] cols = Physics.OverlapSphere(go.transform.position, AOERadius, ~ignoreLayers.value);

        foreach (Collider col in cols)
        {
            // Only colliders that are both triggers and tagged Enemy get past this check. Each
            // such collider takes damageAmount and gets its own spark, so a target with two such
            // colliders is damaged twice.
            bool hit = false;
            if (col.isTrigger && col.gameObject.tag == "Enemy")
            {
                hit = true;
            }
            else
            {
                continue;
            }

            if (col.gameObject.tag == "Enemy")
                hit = true;

            if (hit)
            {
                col.gameObject.GetComponent<GameCharacter>().DamageTarget(-damageAmount, WeaponType.Missile);
                CreateSparks(col.transform.position);
            }
        }
    }

    public virtual void CreateSparks(Vector3 pos)
    {
        // Spark effects use this fixed name, not the Explosion field.
        GameObject go = Resource.Manager.explosionList.RequestItem("MachinegunHit2");
        go.transform.position = pos;
        go.GetComponent<ParticleDestroyer>().StartCoroutine_Auto(go.GetComponent<ParticleDestroyer>().ActivateSpark());       
    }

    public IEnumerator TakeOff()
    {
        particle.gameObject.SetActiveRecursively(false);
        // Calls before takeoffDelay has passed since launch do no more; once takeOff is true, later
        // calls unparent the missile and steer at once.
        if( !takeOff )
        {
            if (Time.time < spawnTime + takeoffDelay) yield break;
        }
        else
            transform.parent = null;

        takeOff = true;

        particle.gameObject.SetActiveRecursively(true);

        if (Time.time > spawnTime + lifeTime)
        {
            if (fwd)
            {
                tr.position = fwd.position;
                tr.rotation = fwd.rotation;
            }
            fwd = null;
            targetObject = null;
            gameObject.SetActiveRecursively(false);
            takeOff = false;     
        }

		
		if( targetObject )
        {
			Vector3 targetPos = targetObject.transform.position;
			// PingPong runs 0..1 and back, so subtracting 0.5 gives -0.5..0.5. With noise 2, the
			// aim point swings up to one unit left or right of a point one unit above the target.
			targetPos += Vector3.up + (transform.right * (Mathf.PingPong(Time.time, 1.0f) - 0.5f)*noise);
			
			Vector3 targetDir = targetPos - tr.position;
            float targetDist = targetDir.magnitude;
            targetDir /= targetDist;

            // After 20% of lifeTime (0.3 s with the default 1.5) and while farther than 3 units,
            // the direction gets an extra sideways push of half of sideBias along the missile's
            // right.
            if (Time.time - spawnTime >= lifeTime*0.2f && targetDist > 3)
                targetDir += transform.right * 0.5f * sideBias;

            dir = Vector3.Slerp(dir, targetDir, Time.deltaTime * seekPrecision);
            tr.rotation = Quaternion.LookRotation(dir);
            tr.position = tr.position + (dir * speed * Time.deltaTime);

            // This check runs after the move, so a deactivated target makes the missile explode
            // where it now is.
            if (!targetObject.active)
            {
                takeOff = false;
                Explode(tr.position);
                if (fwd)
                {
                    tr.position = fwd.position;
                    tr.rotation = fwd.rotation;
                }
                fwd = null;
                targetObject = null;
                gameObject.SetActiveRecursively(false);
            }

        }
        else if( fwd )
        {
            tr.Translate(Vector3.forward * speed * Time.deltaTime);
        }
		
    }

    public virtual void Update()
    {
        StartCoroutine_Auto(TakeOff());

        // perform spherecast
        Collider[] cols = Physics.OverlapSphere(tr.position, radius, ~ignoreLayers.value);
        bool hit = false;

        foreach (Collider col in cols)
        {
            if( col.isTrigger && col.gameObject.tag == "Enemy")
            {
                hit = true;
                continue;
            }

            // With a target set, only enemy colliders count. Otherwise stage and wall colliders
            // count only beyond MinimumDistanceForCollision from the aim source.
            if (targetObject)
            {
                if (col.gameObject.tag == "Enemy")
                {
                    hit = true;
                }
            }
            else if (fwd)
            {
                if ((tr.position - fwd.position).magnitude > MinimumDistanceForCollision)
                {
                    if (col.gameObject.tag == "Enemy" || col.gameObject.tag == "Stage" || col.gameObject.tag == "Wall")
                        hit = true;
                }
                else
                {
                    if (col.gameObject.tag == "Enemy")
                        hit = true;
                }
            }
        }

        if (hit)
        {
            Debug.Log("Collided");
            takeOff = false;
            Explode(tr.position);
            if ( fwd )
            {
                tr.position = fwd.position;
                tr.rotation = fwd.rotation;
            }
			fwd = null;
            targetObject = null;
            gameObject.SetActiveRecursively(false);
        }
    }
}
