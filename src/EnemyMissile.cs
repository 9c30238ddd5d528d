/*
 * Flies a missile at the player. It waits takeoffDelay after being enabled, then moves forward
 * along its transform until a hit or until lifeTime ends. Each frame, Update starts TakeOff as a
 * coroutine for the movement step and then tests an overlap sphere. A hit spawns an explosion,
 * damages the player found in the sphere, moves the missile back to the aim source and deactivates
 * it. Any overlapping player with a rigidbody gets a horizontal impulse every frame, whether or
 * not that frame counts as a hit.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EnemyMissile : MissileController
{
    /// <summary>
    /// Seconds after OnEnable's spawnTime before the missile starts moving; TakeOffDelay returns
    /// this value.
    /// </summary>
    public float takeoffDelay;
    /// <summary>
    /// Becomes true on the first TakeOff call after the delay. That call does not unparent;
    /// unparenting happens on each call after it. It is cleared on lifetime expiry and on a hit.
    /// </summary>
    private bool takeOff;

    // Use this for initialization
    public EnemyMissile()
    {
    }

    public override void OnEnable()
    {
        base.OnEnable();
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
    }

    public IEnumerator TakeOff()
    {
        // Runs every frame from Update; until takeoffDelay has passed since launch it does no more,
        // still parented to the launcher.
        particle.gameObject.SetActiveRecursively(false);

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
            if( fwd )
            {
                tr.position = fwd.position;
                tr.rotation = fwd.rotation;
            }
            fwd = null;
			targetObject = null;
            gameObject.SetActiveRecursively(false);
            takeOff = false;
        }

        if( fwd )
            tr.Translate( Vector3.forward * speed * Time.deltaTime );
    }
	
    public virtual void Update()
    {
		StartCoroutine_Auto(TakeOff());
		
		// perform spherecast
		Collider[] cols = Physics.OverlapSphere( tr.position, radius, ~ignoreLayers.value );
		bool hit = false;
		Collider col2 = null;
		
		foreach( Collider col in cols )
		{
            // Holds the player's collider, so the damage goes to the player that was hit.
            if (col.gameObject.tag == "Player") col2 = col;
			if( col.isTrigger && col.gameObject.tag == "Player")
            {
                hit = true;
                continue;
            }

            // With a target set, only player colliders count. Without one, stage and wall
            // colliders count only once the missile is farther than MinimumDistanceForCollision
            // from the aim source, e.g. 7 units away with the default of 6.
            if (targetObject)
            {
                if (col.gameObject.tag == "Player")
                {
                    hit = true;
                }
            }
            else if ( fwd )
            {
                if( (tr.position - fwd.position).magnitude > MinimumDistanceForCollision )
                {
                    if (col.gameObject.tag == "Player" || col.gameObject.tag == "Stage" || col.gameObject.tag == "Wall")
                        hit = true;
                }
                else
                {
                    if (col.gameObject.tag == "Player")
                        hit = true;
                }
            }
				
            if (col.rigidbody && col.gameObject.tag == "Player")
            {
                Vector3 forceVec = tr.forward * forceAmount;
                // The push is flattened to the ground plane. Example: forward (0, 0.6, 0.8) times
                // forceAmount 5 gives (0, 3, 4), and dropping y leaves (0, 0, 4).
                forceVec.y = 0;
                col.rigidbody.AddForce( forceVec , ForceMode.Impulse);
            }
		}
		
		if( hit )
		{
			
			Debug.Log("Collided");
            takeOff = false;
            Explode(tr.position);
            if( fwd )
            {
                tr.position = fwd.position;
                tr.rotation = fwd.rotation;
            }

            // If several player colliders overlapped, col2 is the last one in the array.
            GameCharacter gm = col2 ? col2.gameObject.GetComponent<GameCharacter>() : null;

            // Only runs when the player was hit; a missile ending on a wall deals no damage.
            if (gm)
                gm.DamageTarget(-damageAmount);

			fwd = null;
            targetObject = null;
			gameObject.SetActiveRecursively(false);
			
		}
	}
}
