/*
 * Manages a stage's enemy roster. Start waits for loading to end, copies the current mission and
 * stage's requested count of each of twelve enemy kinds into mobListRequest, preloads one resource
 * per requested enemy, and tallies three category counters. RequestEnemy routes a checkpoint
 * trigger to MazeEnemy, ArenaEnemy or BossEnemy; each draws a random kind with count left,
 * decrements both tallies and takes an instance from the enemy pool. ReturnCount adds one back.
 * ActivateDoors opens doors for a fight, and UpdateEnemyCount closes them once the given number of
 * kills has been counted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Enemies : MonoBehaviour
{
    public List<EnemyData> enemyData;
    /// <summary>
    /// Must hold at least twelve entries, because Start writes every slot and ReturnCount indexes
    /// it by (int)EnemyID.
    /// </summary>
    public int[] mobListRequest;
    public int EnemyCount;
    public Animation[] doors;
    [System.NonSerialized]
    public static Enemies Manager;
    /// <summary>
    /// Sum of slots 0–4 of mobListRequest; arenaCtr covers 5–7 and bossCtr 8–11. The redraw loops
    /// in the pick methods rely on each counter matching its slots' sum.
    /// </summary>
    public int mazeCtr=0;
    public int arenaCtr=0;
    public int bossCtr=0;
    public int mID=0;
    public int sID=0;
    public List<EnemyCharController> enemyArray=new List<EnemyCharController>();
    
	public Enemies() {
		this.enemyData=new List<EnemyData>();
		this.enemyArray=new List<EnemyCharController>();
	}
	
	public virtual IEnumerator  Start (){
		while(Game.Manager.isLoading)
			yield return 0;
		
		mID=Mission.mission();
		sID=Mission.stage();
	    	// Position j names the same enemy kind here, in spawnCount and in mobListRequest;
	    	// because ReturnCount casts EnemyID to int, EnemyID's numeric values must follow this
	    	// order too.
	    	string[] temp={	"SpiderMineTiny","SpiderMineSmall","SpiderMineMedium","SpiderMineLarge","Drone",
							 "Minion","Assassin","Brute",
							 "SpiderBoss","MechBoss","TurretBoss","Destroyer"
						  };
    	int[] spawnCount={	Mission.Manager.missions[mID].stages[sID].spiderTiny,
							Mission.Manager.missions[mID].stages[sID].spiderSmall,
							Mission.Manager.missions[mID].stages[sID].spiderMedium,
							Mission.Manager.missions[mID].stages[sID].spiderLarge,
							Mission.Manager.missions[mID].stages[sID].drone,
							Mission.Manager.missions[mID].stages[sID].minion,
							Mission.Manager.missions[mID].stages[sID].assassin,
							Mission.Manager.missions[mID].stages[sID].brute,
							Mission.Manager.missions[mID].stages[sID].spiderBoss,
							Mission.Manager.missions[mID].stages[sID].boss2,
							Mission.Manager.missions[mID].stages[sID].boss3,
							Mission.Manager.missions[mID].stages[sID].boss4
							};
	    	for(int j=0;j<spawnCount.Length;j++){
			mobListRequest[j]=spawnCount[j];
			for(int k=0;k<spawnCount[j];k++){
				// Called once per requested enemy, so a stage asking for 3 drones loads
				// "Enemies/Drone" three times and adds 3 to mazeCtr.
				Resource.Manager.enemyList.ResourceLoader("Enemies/"+temp[j]);
				switch(j){
					case 0:case 1:case 2:case 3:case 4:	
							mazeCtr++;
					break;
					case 5:case 6:case 7:	
							arenaCtr++;
					break;
					case 8:case 9:case 10:case 11:
							bossCtr++;
					break;
				   }
				}
			}
		yield return 0;
	}
	
	public virtual float[] ComputeEnemyStats ( EnemyID enemyID  ){
		float[] stats=null;
		for(int i=0;i<enemyData.Count;i++){
			if(enemyData[i].enemyID==enemyID){
				// Each stat scales by (mID+1)*1.5 and statMultiplier; e.g. mID 0, baseHealth 100,
				// multiplier 2 gives 300 health, while damage adds the factor instead: baseDamage
				// 10 gives (1.5+10)*2 = 23. Returns null if no entry matches; the last match wins
				// if several do.
				stats=new float[5]{
									(mID+1)*1.5f*enemyData[i].baseHealth*enemyData[i].statMultiplier,
									(mID+1)*1.5f*enemyData[i].baseShield*enemyData[i].statMultiplier,
									((mID+1)*1.5f+enemyData[i].baseDamage)*enemyData[i].statMultiplier,
									(mID+1)*1.5f*enemyData[i].baseExp*enemyData[i].statMultiplier,
									(mID+1)*1.5f*enemyData[i].baseCredits*enemyData[i].statMultiplier
									   };
			}
		}
		return stats;
	}
	
	public virtual EnemyCharController MazeEnemy (  ){
		if(mazeCtr<=0)
			return null;
		// Integer Random.Range excludes its upper bound, so this draws 0–4, and the loop redraws
		// until a kind with remaining count turns up.
		int index=Random.Range(0,5);
		while(mobListRequest[index]<=0)
			index=Random.Range(0,5);
		string poolName="";
		EnemyID id=EnemyID.SpiderMineTiny;
		switch(index){
			case 0:	
					poolName="SpiderMineTiny";
					id=EnemyID.SpiderMineTiny;
				break;
			case 1:	
					poolName="SpiderMineSmall";
					id=EnemyID.SpiderMineSmall;
				break;
			case 2:	
					poolName="SpiderMineMedium";
					id=EnemyID.SpiderMineMedium;
				break;
			case 3:	
					poolName="SpiderMineLarge";
					id=EnemyID.SpiderMineLarge;
				break;
			case 4:	
					poolName="Drone";
					id=EnemyID.Drone;
				break;
		}
		EnemyCharController enemy = null;
		mazeCtr--;
		mobListRequest[index]--;
		// The pooled item is tagged with the drawn EnemyID so ReturnCount can later credit the
		// right slot and category.
		enemy=Resource.Manager.enemyList.RequestItem(poolName).GetComponent<EnemyCharController>();
		enemy.enemyID=id;
		return enemy;
	}
	
	public virtual EnemyCharController ArenaEnemy (  ){
		if(arenaCtr<=0)
			return null;
		int index=Random.Range(5,8);
		while(mobListRequest[index]<=0)
			index=Random.Range(5,8);
		string poolName="";
		EnemyID id=EnemyID.SpiderMineTiny;
		switch(index){
			case 5:	
					poolName="Minion";
					id=EnemyID.Minion;
				break;
			case 6:	
					poolName="Assassin";
					id=EnemyID.Assassin;
				break;
			case 7:	
					poolName="Brute";
					id=EnemyID.Brute;
				break;
		}
		EnemyCharController enemy = null;
		arenaCtr--;
		mobListRequest[index]--;
		enemy=Resource.Manager.enemyList.RequestItem(poolName).GetComponent<EnemyCharController>();
		enemy.enemyID=id;
		return enemy;
	}
	
	public virtual EnemyCharController BossEnemy (  ){
		if(bossCtr<=0)
			return null;
		int index=Random.Range(8,12);
		while(mobListRequest[index]<=0)
			index=Random.Range(8,12);
		string poolName="";
		EnemyID id=EnemyID.SpiderMineTiny;
		switch(index){
			case 8:	
					poolName="SpiderBoss";
					id=EnemyID.SpiderBoss;
				break;
			case 9:	
					poolName="MechBoss";
					id=EnemyID.MechBoss;
				break;
			case 10:	
					poolName="TurretBoss";
					id=EnemyID.TurretBoss;
				break;
			case 11:	
					poolName="Destroyer";
					id=EnemyID.Destroyer;
				break;
		}
		bossCtr--;
		mobListRequest[index]--;
		EnemyCharController enemy =Resource.Manager.enemyList.RequestItem(poolName).GetComponent<EnemyCharController>();
		enemy.enemyID=id;
		return enemy;
	}
	
	public virtual EnemyCharController RequestEnemy ( Transform source , CheckPointTrigger cpTrigger  ){
		EnemyCharController enemy=null;
		switch(cpTrigger){
			
			case CheckPointTrigger.MazeSpawn:
				enemy=MazeEnemy();
				break;
			case CheckPointTrigger.ArenaSpawn:
				enemy=ArenaEnemy();
				break;
			case CheckPointTrigger.BossSpawn:
				enemy=BossEnemy();
				break;
		}
		// Null means the category is used up or the trigger is not a spawn kind. A found enemy is
		// placed at the source, keeps it as spawnedPoint and is handed back with its controller
		// disabled.
		if(enemy){
			enemy.spawnedPoint=source;
			enemy.transform.position=source.position;
			enemy.enabled=false;
		    return enemy;
		}
		else
			return null;
	}
	
	public virtual void ReturnCount ( EnemyID index  ){
		mobListRequest[(int)index]++;
		switch(index){
			case EnemyID.SpiderMineTiny:case EnemyID.SpiderMineSmall:case EnemyID.SpiderMineMedium:
			case EnemyID.SpiderMineLarge:case EnemyID.Drone:
				mazeCtr++;
			break;
			case EnemyID.Minion:case EnemyID.Assassin:case EnemyID.Brute:
				arenaCtr++;
			break;
			case EnemyID.SpiderBoss:case EnemyID.MechBoss:case EnemyID.TurretBoss:case EnemyID.Destroyer:
				bossCtr++;
			break;
		}
	}
	
	public virtual void ActivateDoors ( Animation[] doorList , int enemyCount  ){
		// A count of zero or less leaves the doors and EnemyCount untouched.
		if(enemyCount<=0)
			return;
		EnemyCount=enemyCount;
		doors=doorList;
		for(int i=0;i<doors.Length;i++){//play door anim
			doors[i]["DoorOpen"].speed=1;
			doors[i].Play();
		}
		
	}
	
	public virtual void UpdateEnemyCount (  ){
		// Each call counts one defeated enemy; e.g. after ActivateDoors(doors, 3) the third call
		// plays the doors closed and, unless the game is won, restarts maze music. Calls made
		// while EnemyCount is zero do nothing.
		if(EnemyCount>0){//only start animation at 1
			EnemyCount--;
			if(EnemyCount<=0){
				if(!Audio.Manager.hasWon)
					Audio.Manager.PlayMazeBGM();
				for(int i=0;i<doors.Length;i++){//play door anim
					// Speed -1 plays DoorOpen backwards from its end, undoing ActivateDoors.
					doors[i]["DoorOpen"].time=doors[i]["DoorOpen"].length;
					doors[i]["DoorOpen"].speed=-1;
					doors[i].Play();
				}
			}
		}
	}
	
	public virtual void Main (){
		Manager=(Enemies)Object.FindObjectOfType(typeof(Enemies));
	}
}
