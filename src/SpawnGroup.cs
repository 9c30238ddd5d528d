/*
 * Registers the group with Spawn.Manager at start. A Player-tagged collider entering runs the
 * manager's ActivateZone coroutine with this group's zoneID, and leaving runs it with -1.
 * isActivated blocks a second activation until ten seconds after the player leaves.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SpawnGroup : MonoBehaviour
{
	public SpawnPoint[] spawnPoints;
	public SpawnType spawnType;
	public CheckPointTrigger checkPointTrigger;
	public int zoneID;
	public bool isActivated;
	
	public void Start()
	{
		Spawn.Manager.AddSpawnGroup(this);
	}
	
	public void OnTriggerEnter(Collider col)
	{
		if(col.CompareTag("Player"))
		{
			if(!isActivated)
			{
				Spawn.Manager.StartCoroutine(Spawn.Manager.ActivateZone (zoneID));
				isActivated = true;
			}
		}
	}
	
	public void OnTriggerExit(Collider col)
	{
		if(col.CompareTag("Player"))
		{
			if(isActivated)
			{
				Spawn.Manager.StartCoroutine(Spawn.Manager.ActivateZone (-1));
				StartCoroutine(ReactivateSpawn());
			}
		}
	}
	
	public void ClearSpawnGroup()
	{
		int len = spawnPoints.Length;
		for(int i=0;i<len;i++)
		{
			// Null entries in spawnPoints are skipped, and each remaining point clears its own
			// enemies.
			if(spawnPoints[i])
			{
				spawnPoints[i].ClearSpawnPoint();
			}
		}
	}
	
	public IEnumerator ReactivateSpawn()
	{
		yield return new WaitForSeconds(10);
		isActivated = false;
	}
	
}
