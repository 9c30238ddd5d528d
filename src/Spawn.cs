/*
 * Runs enemy spawning per zone. Spawn groups register through AddSpawnGroup, which gives each
 * group its list index as zoneID. ActivateZone then starts, by name, one of three coroutines
 * chosen by the group's spawn type, and ClearAllSpawns stops them by those same names and clears
 * every group. currCount is checked against the activeEnemies cap, and isDone marks a spawner that
 * has finished or been cleared.
 */
using System.Collections;
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class NormalSettings
{
	public float spawnInterval;
}

[Serializable]
public class WaveSettings
{
	public int waveCount;
	public float waveInterval;
}

[Serializable]
public class ReplaceSettings
{
	public int replaceLimit;
}

[Serializable]
public class Spawn : MonoBehaviour
{
	public List<SpawnGroup> spawnGroup;
	private int idCount;
	public int activeEnemies;
	public int currCount;
	public bool isDone;
	public NormalSettings normalSettings;
	public WaveSettings waveSettings;
	public ReplaceSettings replaceSettings;
	[NonSerialized]
	public static Spawn Manager;
	public Spawn()
	{
		spawnGroup = new List<SpawnGroup>();
		// Default cap: a spawner places nothing while currCount is 7 or more.
		activeEnemies = 7;
	}

	public virtual void AddSpawnGroup(SpawnGroup i)
	{
		spawnGroup.Add(i);
		// Indexing by idCount works only if groups are added solely here, so that idCount stays
		// equal to the list's earlier length.
		spawnGroup[idCount].zoneID = idCount;
		idCount++;
	}

	public virtual IEnumerator ActivateZone(int i)
	{
		// Waits until the end of the frame before starting; an index of -1 starts nothing.
		yield return new WaitForEndOfFrame();
		isDone = false;
		if (i > -1)
		{
			SpawnType zoneType = spawnGroup[i].spawnType;
			switch (zoneType)
			{
				case SpawnType.Normal:
				{
					// Started by string name so that StopCoroutine in ClearAllSpawns can find it.
					StartCoroutine("NormalSpawner", i);
					break;
				}
				case SpawnType.Wave:
				{
					StartCoroutine("WaveSpawner", i);
					break;
				}
				case SpawnType.Replacement:
				{
					StartCoroutine("ReplaceSpawner", i);
					break;
				}
			}
		}
	}

	public virtual void ClearAllSpawns()
	{
		int groupCount = spawnGroup.Count;
		StopCoroutine("NormalSpawner");
		StopCoroutine("WaveSpawner");
		StopCoroutine("ReplaceSpawner");
		isDone = true;
		int i = 0;
		for (i = 0; i < groupCount; i++)
		{
			spawnGroup[i].ClearSpawnGroup();
		}
		currCount = 0;
	}

	public virtual void ReduceActive()
	{
		// Clamps at zero, so extra calls never make the count negative.
		if (currCount > 0)
		{
			currCount--;
		}
		else
		{
			currCount = 0;
		}
	}

	public virtual IEnumerator NormalSpawner(int currentZone)
	{
		// Each running NormalSpawner counts once toward currCount until it exits.
		currCount = currCount + 1;
		float time = 0;
		float delay = normalSettings.spawnInterval;
		int length = spawnGroup[currentZone].spawnPoints.Length;
		int noneCount = 0;
		int currIndex = 0;
		// noneCount is the number of points empty at start, and each spawn fills one. For example,
		// 5 points with 2 already holding enemies gives 3 spawns, one per spawnInterval.
		for (currIndex = 0; currIndex < length; currIndex++)
		{
			if (!spawnGroup[currentZone].spawnPoints[currIndex].enemy)
			{
				noneCount++;
			}
		}
		int rnd = UnityEngine.Random.Range(0, length);
		// Exits at once if no point was empty.
		while (currentZone > -1 && noneCount > 0)
		{
			Debug.Log("SpawnTimer: " + time);
			isDone = false;
			if (time > delay && currCount < activeEnemies)
			{
				// Rerolls until it finds a free point, one roll a frame, so a zone whose points are all
				// occupied waits instead of stalling the frame.
				while (spawnGroup[currentZone].spawnPoints[rnd].enemy || spawnGroup[currentZone].spawnPoints[rnd].isOccupied)
				{
					rnd = UnityEngine.Random.Range(0, length);
					yield return null;
				}
				spawnGroup[currentZone].spawnPoints[rnd].SpawnNormal(Enemies.Manager.RequestEnemy(spawnGroup[currentZone].spawnPoints[rnd].transform, spawnGroup[currentZone].checkPointTrigger));
				noneCount--;
				time = 0;
				isDone = true;
			}
			else
			{
				time += Time.deltaTime;
			}
			yield return null;
		}
		currCount = currCount - 1;
	}

	public virtual IEnumerator WaveSpawner(int currentZone)
	{
		int remainingWaves = waveSettings.waveCount;
		float delay = waveSettings.waveInterval;
		// time starts equal to delay, so the strict test below fails on the first frame and the
		// first wave fires on the second frame rather than after a full interval.
		float time = delay;
		int length = spawnGroup[currentZone].spawnPoints.Length;
		while (currentZone > -1 && remainingWaves > 0)
		{
			Debug.Log("SpawnTimer: " + time);
			if (time > delay)
			{
				int i = 0;
				for (i = 0; i < length; i++)
				{
					// Each wave tries every unoccupied point while currCount is below the cap.
					if (!spawnGroup[currentZone].spawnPoints[i].isOccupied && currCount < activeEnemies)
					{
						spawnGroup[currentZone].spawnPoints[i].SpawnWave(Enemies.Manager.RequestEnemy(spawnGroup[currentZone].spawnPoints[i].transform, spawnGroup[currentZone].checkPointTrigger));
					}
				}
				remainingWaves--;
				time = 0;
			}
			else
			{
				time += Time.deltaTime;
			}
			yield return null;
		}
		isDone = true;
	}

	public virtual IEnumerator ReplaceSpawner(int currentZone)
	{
		// Read once, so the loop bound ignores later changes. A replaceLimit at or above this
		// count means nothing is replaced; a limit of 4 with 10 enemies allows up to 4 spawns.
		int curEnemies = Mission.Manager.Enemies;
		int length = spawnGroup[currentZone].spawnPoints.Length;
		int replaceAmount = replaceSettings.replaceLimit;
		while (currentZone > -1 && replaceAmount > 0 && replaceAmount < curEnemies)
		{
			int i = 0;
			for (i = 0; i < length; i++)
			{
				if (!spawnGroup[currentZone].spawnPoints[i].isOccupied && currCount < activeEnemies)
				{
					// A reference to an enemy whose object is inactive is dropped, which frees the
					// point for a replacement.
					if (spawnGroup[currentZone].spawnPoints[i].enemy && !spawnGroup[currentZone].spawnPoints[i].enemy.gameObject.active)
					{
						spawnGroup[currentZone].spawnPoints[i].enemy = null;
					}
					if (!spawnGroup[currentZone].spawnPoints[i].enemy)
					{
						spawnGroup[currentZone].spawnPoints[i].SpawnNormal(Enemies.Manager.RequestEnemy(spawnGroup[currentZone].spawnPoints[i].transform, spawnGroup[currentZone].checkPointTrigger));
						replaceAmount--;
					}
				}
			}
			yield return null;
		}
		isDone = true;
	}

	public virtual void Main()
	{
		Manager = (Spawn)FindObjectOfType(typeof(Spawn));
	}
}
