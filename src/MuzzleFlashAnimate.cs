/*
 * A muzzle flash that hides itself on Awake and Start. While it is active, each frame gives it a
 * random uniform scale between minSize and maxSize and a random roll of 0 to 90 degrees.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class MuzzleFlashAnimate : MonoBehaviour
{
	public float minSize=0.1f;
	public float maxSize=0.5f;
	
	private Renderer iRenderer;
	private Color col;

	public void Awake()
	{
		gameObject.SetActiveRecursively(false);
	}

	// Use this for initialization
	public void Start () {
		gameObject.SetActiveRecursively(false);
	}
	
	// Update is called once per frame
	public void Update () {
		
		// Scale is applied uniformly, so minSize 0.1 and maxSize 0.5 mean 0.1 to 0.5 on every
		// axis.
		transform.localScale=Vector3.one * Random.Range(minSize, maxSize);
		
		
		Vector3 angles = transform.localEulerAngles;
		angles.z = Random.Range(0f, 90f);
		transform.localEulerAngles = angles;
	}
}
