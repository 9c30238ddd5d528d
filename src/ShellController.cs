/*
 * Holds shared state for shells. OnEnable caches the transform and direction and sets spawnTime,
 * so the lifetime clock restarts each time the object is enabled. Subclasses treat the aim source
 * given to SetAimFwd both as an in-flight flag and as the reset point.
 */
using UnityEngine;

[System.Serializable]
public class ShellController : MonoBehaviour
{
    public float speed = 15.0f;
    public float lifeTime = 1.5f;
    public float radius = 1.0f;
    public float damageAmount = 5;
    public float forceAmount = 5;
    public LayerMask ignoreLayers;
    public string Explosion;

    protected Vector3 dir;

    [HideInInspector]
    public float spawnTime;

    [HideInInspector]
    public Transform tr;
    protected Transform fwd;

    public virtual void SetAimFwd(Transform source)
    {
        fwd = source;
    }

    public virtual void OnEnable()
    {
        tr = transform;
        dir = transform.forward;
        spawnTime = Time.time;
    }

    public virtual void Main()
    {

    }
}
