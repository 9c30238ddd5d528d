/*
 * On Start, instantiates the MunerisController prefab from Resources unless a clone of it is
 * already in the scene.
 */
using UnityEngine;
using System;

[Serializable]
public class MunerisInitializer : MonoBehaviour
{
	public virtual void Start()
	{
		if (GameObject.Find("MunerisController(Clone)") == null)
		{
			Instantiate((GameObject)Resources.Load("Muneris/MunerisController", typeof(GameObject)));
		}
	}

	public virtual void Main()
	{
	}
}
