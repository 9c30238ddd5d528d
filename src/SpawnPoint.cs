/*
 * Tracks the enemies placed at one point: a single enemy through SpawnNormal, or a numbered list
 * through SpawnWave, each adding to Spawn.Manager.currCount. ClearSpawned releases one wave slot
 * by id and resets the list once as many slots are cleared as were spawned. ClearSpawnPoint
 * deactivates live enemies and resets everything.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SpawnPoint : MonoBehaviour
{
	public EnemyCharController enemy;
	public List<EnemyCharController> waveList;
	public bool isOccupied;
	/// <summary>
	/// ctr is both the next wave id and the count of wave enemies since the last reset, while
	/// clrCtr counts cleared wave slots.
	/// </summary>
	public int ctr;
	public int clrCtr;
	
	public SpawnPoint()
	{
		waveList = new List<EnemyCharController>();
	}
	
	void OnTriggerEnter(Collider col)
	{
			isOccupied = true;
	}
	
	void OnTriggerExit(Collider col)
	{
			isOccupied = false;
	}
	
	public void SpawnNormal(EnemyCharController e)
	{
		if(e)
		{
			enemy = e;
			e.spawnPoint = this;
			e.spawnID = 0;
			e.enabled = true;
			e.ResetData();
			Spawn.Manager.currCount += 1;
		}
	}
	
	public void SpawnWave(EnemyCharController e)
	{
		if(e)
		{
			waveList.Add(e);
			e.spawnPoint = this;
			e.spawnID = ctr;
			e.enabled = true;
			e.ResetData();
			ctr++;
			Spawn.Manager.currCount += 1;
		}
	}
	
	public void ClearSpawned(int id)
	{
		if(enemy)
		{
			enemy = null;
			Spawn.Manager.ReduceActive();
		}
		
		if(ctr > 0)
		{
			if(waveList[id])
			{
				// Slots are set to null rather than removed, so the spawnID of each later wave
				// enemy stays a valid index.
				waveList[id] = null;
				clrCtr++;
				Spawn.Manager.ReduceActive();
			}
		}
		
		if(clrCtr == ctr)
		{
			waveList = new List<EnemyCharController>();
			clrCtr = ctr = 0;
		}
	}
	
	public void ClearSpawnPoint()
	{
		if(enemy)
		{
			if(enemy.gameObject.active)
			{
				enemy.StartCoroutine(enemy.Deactivate());
				Enemies.Manager.ReturnCount(enemy.enemyID);
			}
			enemy = null;
			Spawn.Manager.ReduceActive();
		}
		
		int len = waveList.Count;
		for(int i=0;i<len;i++)
		{
			if(waveList[i])
			{
				if(waveList[i].gameObject.active)
				{
					waveList[i].StartCoroutine(waveList[i].Deactivate());
					Enemies.Manager.ReturnCount(waveList[i].enemyID);
				}
				waveList[i] = null;
				Spawn.Manager.ReduceActive();
			}
		}
		
		waveList = new List<EnemyCharController>();
		clrCtr = ctr = 0;
	}
		
}
