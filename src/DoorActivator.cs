/*
 * Opens or closes a set of door animations around an arena fight when the player enters a trigger.
 * Entering with the Player tag closes the doors. If enemies are still counted, it also plays an
 * alert and either boss or arena music. A coroutine then waits until the spawner reports no
 * enemies and done, and reopens the doors.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class DoorActivator : MonoBehaviour
{
	public Animation[] doors;
	
	public int mID;
	
	public int sID;
	
	public bool hasBoss;
	
	public void Start()
	{
		// The mission and stage indices are read once here and used later to look up whether this
		// stage is a boss stage.
		mID = Mission.mission();
		sID = Mission.stage();
	
		for(int i=0; i<doors.Length; i++)
		{
			doors[i]["DoorOpen"].speed=-1;
			doors[i].Play();
		}
	}
	
	public IEnumerator OnTriggerEnter(Collider col)
	{
		// The tag check and door activation run one frame-end after the contact, not inside the
		// physics callback.
		yield return new WaitForEndOfFrame();
		
		if(col.CompareTag("Player"))
			ActivateDoors();
	}
	
	public void ActivateDoors()
	{
			// Alert and music only play when enemies remain, but the doors close and monitoring
			// starts in either case.
			if(Spawn.Manager.currCount>0)
			{
				if(Audio.Manager.soundVolume>0)
					Audio.Manager.PlayIntruderAlert();
				
				if(hasBoss  &&  Mission.Manager.missions[mID].stages[sID].type==StageType.BeatBoss)
				{
					Mission.Manager.OnBoss();
					Audio.Manager.PlayBossBGM();
				}
				else
				{
					Audio.Manager.PlayArenaBGM();
				}
			}
			
			for(int i=0; i<doors.Length; i++)
			{
				doors[i]["DoorOpen"].speed=1;
				doors[i].Play();
			}
				
			// The coroutine is started by name, which lets name-based StopCoroutine calls reach
			// it.
			StartCoroutine("MonitorDoors");
	}
	
	public IEnumerator MonitorDoors () {
		
		yield return new WaitForEndOfFrame();
		
		// Both conditions must hold before the doors reopen: no live enemies and the spawner
		// flagged as done.
		while(Spawn.Manager.currCount>0  ||  Spawn.Manager.isDone==false)
		{
			yield return null;
		}
		
		if(Audio.Manager.hasWon==false)
			Audio.Manager.PlayMazeBGM();
		
		
		for(int i=0; i<doors.Length; i++)
		{
			doors[i].Play();
			// The doors reopen by reversing the clip at half speed from its end, the closed pose.
			doors[i]["DoorOpen"].time=doors[i]["DoorOpen"].length;
			doors[i]["DoorOpen"].speed=-0.5f;
		}
	}
}
