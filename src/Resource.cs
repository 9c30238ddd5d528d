using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using System;
using UnityScript.Lang;

[Serializable]
public class Resource : MonoBehaviour
{
	/// <summary>
	/// Separate pools for general items, explosions, projectiles, weapons and enemies.
	/// </summary>
	public ResourceList resourceList;
	public ResourceList explosionList;
	public ResourceList projectileList;
	public ResourceList weaponList;
	public ResourceList enemyList;
	[NonSerialized]
	public static Resource Manager;
	public virtual void Main()
	{
		Manager = ((Resource)FindObjectOfType(typeof(Resource)));
	}
	 public Resource() {}
}
