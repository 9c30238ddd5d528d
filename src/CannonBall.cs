/*
 * Flies a cannon shell straight ahead each frame while an aim source is set. It tests an overlap
 * sphere for enemies, stage or walls, and ends on a hit or when its lifetime runs out. On ending
 * it moves back to the aim source, if one is set, and deactivates itself. Damage to an enemy is
 * rolled between the shell's damageAmount and the selected weapon's maxDamage. Each hit spawns an
 * explosion effect at the impact point.
 */
using UnityEngine;

[System.Serializable]
public class CannonBall : ShellController
{
	// Use this for initialization
	public CannonBall()
	{
	}

	public override void OnEnable ()
	{
		base.OnEnable ();
	}

	public virtual void CreateSparks( Vector3 pos )
	{
	    // The effect is requested by the name held in Explosion. If it has a child named
	    // floorCollition, only that child's world y is set to a fixed value; its x and z stay as
	    // they were.
	    GameObject go = Resource.Manager.explosionList.RequestItem(Explosion);
	    go.transform.position = pos;
        Transform floorTransform;
        floorTransform = go.transform.FindChild("floorCollition");
        if (floorTransform)
        {
            float boom = -0.1828821f;
            Vector3 boom1 = floorTransform.position;
            boom1.y = boom;
            Vector3 boom2 = boom1;
            floorTransform.position = boom2;
        }

		go.GetComponent<ParticleDestroyer>().StartCoroutine_Auto(go.GetComponent<ParticleDestroyer>().ActivateSpark());
	}
	
	/// <summary>
	/// The lifetime check runs first; a shell that has expired does nothing more that frame.
	/// </summary>
	public virtual void Update ()
	{
        if (Time.time > spawnTime + lifeTime)
		{
			if( fwd )
			{
				tr.position = fwd.position;
				tr.rotation = fwd.rotation;
			}
			fwd = null;
			gameObject.SetActiveRecursively(false);
			return;
		}
		
		if( fwd )
		{
			tr.Translate( Vector3.forward * speed * Time.deltaTime ); 
		}
		
		// perform spherecast
		Collider[] cols = Physics.OverlapSphere( tr.position, radius, ~ignoreLayers.value );
		bool hit = false;
		
		foreach( Collider col in cols )
		{
			// Enemy trigger colliders count as a hit even when fwd is null. Solid enemy, stage and
			// wall colliders count only while fwd is set.
			if( col.isTrigger && col.gameObject.tag == "Enemy")
            {
                hit = true;
                continue;
            }

		    if( fwd )
                if (col.gameObject.tag == "Enemy" || col.gameObject.tag == "Stage" || col.gameObject.tag == "Wall")
                {
                    if (col.gameObject.tag == "Enemy")
                    {
                        float min = damageAmount;
                        float max = Item.Manager.item[Item.Manager.selectedWeapon].maxDamage;
                        // Example: damageAmount 5 and maxDamage 12 give a roll from 5 to 12, so
                        // 7.3 rounds up to 8 and is applied as -8. damageAmount is then set to 0,
                        // so any later enemy in the same sphere rolls from 0 up to maxDamage.
                        int AttackDamage = Mathf.CeilToInt(Random.Range(min, max));
                        col.gameObject.GetComponent<GameCharacter>()
                            .DamageTarget(-AttackDamage, WeaponType.Cannon);
                        damageAmount = 0;
                    }
                    hit = true;
                }
		}
		
		if( hit )
		{
			CreateSparks( tr.position );
			if( fwd )
			{
				tr.position = fwd.position;
				tr.rotation = fwd.rotation;
			}
			fwd = null;
			gameObject.SetActiveRecursively(false);
		}
	}
}
