/*
 * Holds shared state for missiles. OnEnable caches the transform, the starting direction and the
 * spawn time, SetAimFwd sets the aim source and Target sets the target. Subclasses treat fwd as a
 * sign that the missile is in flight and as the place to reset to when it ends.
 */
using UnityEngine;

[System.Serializable]
public class MissileController : MonoBehaviour
{
    public float speed = 15.0f;
	public float lifeTime = 1.5f;							
	public float radius = 1.0f;
	public float damageAmount = 5;
	public float forceAmount = 5;
	public LayerMask ignoreLayers;
	public string Explosion;

	protected Vector3 dir;
	protected float spawnTime;
	protected GameObject targetObject;

	public float MinimumDistanceForCollision = 6;
	public float AOERadius = 10.0f;

	[HideInInspector]
	public Transform tr;

	protected Transform fwd;

	public ParticleSystem particle;
	
	public virtual GameObject Target()
	{
		return targetObject;
	}
	
	public virtual void Target(GameObject go)
	{
		targetObject = go;
	}
	
	public virtual void SetAimFwd( Transform source )
	{
		fwd = source;
	}
	
	public virtual void OnEnable()
	{
        tr = transform;
        dir = transform.forward;
		spawnTime = Time.time;
	}
	
	public virtual float TakeOffDelay()
	{
		return 0;
	}
	
	public virtual void Main()
	{
		
	}
	
}
