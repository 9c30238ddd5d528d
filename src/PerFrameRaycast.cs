/// <summary>
/// Casts a ray along the object's forward axis every frame, with no distance or layer limit, and
/// keeps the hit for GetHitInfo.
/// </summary>
[System.Serializable]
public class PerFrameRaycast : UnityEngine.MonoBehaviour {
	private UnityEngine.RaycastHit hitInfo;
	private UnityEngine.Transform tr;


	public virtual void Awake() => tr = transform;

	public virtual void Update()
	{
		// The hit is cleared first, so a miss leaves a default hit with no collider rather than
		// last frame's hit.
		hitInfo = default(UnityEngine.RaycastHit);
		UnityEngine.Physics.Raycast(tr.position, tr.forward, out hitInfo);
	}

	public virtual UnityEngine.RaycastHit GetHitInfo() => hitInfo;

	public virtual void Main() { }
}
