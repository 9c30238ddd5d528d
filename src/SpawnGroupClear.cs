/*
 * Calls Spawn.Manager.ClearAllSpawns when a Player-tagged collider enters this trigger.
 */
using UnityEngine;

[System.Serializable]
 
public class SpawnGroupClear : MonoBehaviour
{
	public void OnTriggerEnter(Collider col)
	{
		if(col.CompareTag("Player"))
		{
			Spawn.Manager.ClearAllSpawns();
		}
	}
}
