/*
 * Holds the scene's resource pools by category, and when Main runs it stores the scene's Resource
 * instance in the static Manager.
 */
using UnityEngine;
using System;

[Serializable]
public class Resource : MonoBehaviour
{
	public ResourceList resourceList;
	public ResourceList explosionList;
	public ResourceList projectileList;
	public ResourceList weaponList;
	public ResourceList enemyList;
	[NonSerialized]
	public static Resource Manager;
	public virtual void Main()
	{
		Manager = (Resource)FindObjectOfType(typeof(Resource));
	}
}
