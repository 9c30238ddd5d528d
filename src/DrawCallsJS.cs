/*
 * Each frame, counts the objects gathered at start whose renderer is visible, logs the count and
 * resets it. Objects created after Start are never counted.
 */
using System;
using UnityEngine;

[Serializable]
public class DrawCallsJS : MonoBehaviour
{
	public int drawcalls=0;
	
	public GameObject[] allObjects;
	
	public void Start()
	{
		allObjects = (GameObject[])FindObjectsOfType(typeof(GameObject));
	}
	
	public void Update(){
		foreach(GameObject go in allObjects)
		{
			Renderer rend = (Renderer)go.GetComponent(typeof(Renderer));
			if(rend && rend.isVisible)
				drawcalls++;
		}
		Debug.Log(drawcalls);
		
		drawcalls=0;
	}
}
