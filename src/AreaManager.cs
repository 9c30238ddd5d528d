/*
 * Runs one area's enemies, doors and checkpoint. Start waits for loading, reads the mission and
 * stage, and builds a hidden, shuffled enemy pool from the counts collected by EnemyList.
 * RequestEnemy activates pooled non-boss enemies while the enemLim budget allows, and HideEnemies
 * and ActivateCheckpoint refill that budget from enemyLimit. BlockPaths and UnBlockPaths play the
 * door clip forward or backward with matching music, and ActivateCheckpoint sets the respawn point
 * and starts survival or the boss.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AreaManager : MonoBehaviour{
	
	public GameObject[] patrolPoints;
	public Animation[] blockPoints;
	public GameObject bossSpawnPoint;
	/// <summary>
	/// Requested count for each EnemyID, indexed by its integer value; PrepareEnemies maps values 0
	/// to 11.
	/// </summary>
	private int[] mobListRequest = new int[12];
	public GameObject[] checkPoints;
	
	//Differient type of arean in every map for spawn pattern
	public ArenaType arenaType;
	
	public int itemCount=0;
	public EnemyCharController[] enemies;
	public int mID;
	public int sID;
	
	public int enemyLimit;
	/// <summary>
	/// Index of the boss in enemies, or -1 when the pool has none; ActivateCheckpoint only spawns a
	/// boss when it is above -1.
	/// </summary>
	private int bossIndex=-1;
	
	//Where will player spawn on checkpoint
	public Transform respawnPoint;
	
	public bool arenaIsActive = false;
	/// <summary>
	/// Enemies RequestEnemy may still hand out.
	/// </summary>
	public int enemLim;

public IEnumerator Start(){
	while(Game.Manager.isLoading)	yield return null;
	
	mID = Mission.mission();
	sID = Mission.stage();
	PrepareEnemies();
}

public void UnBlockPaths(){
	Audio.Manager.PlayMazeBGM();
	for(int i=0; i < blockPoints.Length; i++){
		// Negative speed plays the door clip backwards from its end, opening what BlockPaths closed.
		blockPoints[i]["DoorOpen"].time = blockPoints[i]["DoorOpen"].length;
		blockPoints[i]["DoorOpen"].speed = -1;
		blockPoints[i].Play();
	}
}

public void BlockPaths(){
	Audio.Manager.PlayArenaBGM();
	for(int i=0; i < blockPoints.Length; i++)	{blockPoints[i]["DoorOpen"].speed = 1;blockPoints[i].Play();}
}

public void EnemyList(EnemyID index, int count){
	// Counts add up across calls, so two requests of 3 for one id give 6 enemies of that type.
	mobListRequest[(int)index] += count;
}

public IEnumerator ActivateTreasure(){
	for(int x = 0;x< itemCount;x++){
		var item = Resource.Manager.resourceList.RequestItem("ItemDrop");
		var rand = Random.Range(0, patrolPoints.Length);
		// Item x is paired with enemies[x]; the point is picked again, one frame per retry, until
		// it differs from where that enemy spawned.
		while(enemies[x].spawnedPoint == patrolPoints[rand].transform){
			rand = Random.Range(0, patrolPoints.Length);
			yield return null;
		}
		item.transform.position = patrolPoints[rand].transform.position;
		item.GetComponent<ItemDrop>().GenerateRegen( 6,0 );
	}
}

public void PrepareEnemies(){
	string spawnTags = null;
	EnemyID spawnID = default(EnemyID);
	bossIndex = -1;
	
	if( Application.loadedLevel == 1 ){
		// Integer division: 10 mission enemies over 3 areas gives 3 per area.
		enemyLimit = Mission.Manager.Enemies / Game.Manager.totalAreas;
		enemLim = enemyLimit;
		// Turns counts into one entry per enemy, so counts {2,0,1} become {0,0,2}, which is then
		// shuffled.
		int[] tmp = ArrayRandomizer.IntArrayExpander(mobListRequest);
		ArrayRandomizer.RandomizeArray(tmp);
		enemies = new EnemyCharController[tmp.Length];
		for(int i=0; i < tmp.Length; i++){
			var spawnType = tmp[i];
			if( spawnType == 0)		{spawnTags = "SpiderMineTiny";	spawnID = EnemyID.SpiderMineTiny;}
			else if( spawnType == 1)	{spawnTags = "SpiderMineSmall";	spawnID = EnemyID.SpiderMineSmall;}
			else if( spawnType == 2)	{spawnTags = "SpiderMineMedium";	spawnID = EnemyID.SpiderMineMedium;}
			else if( spawnType == 3)	{spawnTags = "SpiderMineLarge";	spawnID = EnemyID.SpiderMineLarge;}
			else if( spawnType == 4)	{spawnTags = "Drone";			spawnID = EnemyID.Drone;}
			else if( spawnType == 5)	{spawnTags = "Minion";			spawnID = EnemyID.Minion;}
			else if( spawnType == 6)	{spawnTags = "Assassin";		spawnID = EnemyID.Assassin;}
			else if( spawnType == 7)	{spawnTags = "Brute";			spawnID = EnemyID.Brute;}
			else if( spawnType == 8)	{spawnTags = "SpiderBoss";		spawnID = EnemyID.SpiderBoss;}
			else if( spawnType == 9)	{spawnTags = "MechBoss";		spawnID = EnemyID.MechBoss;}
			else if( spawnType == 10)	{spawnTags = "TurretBoss";		spawnID = EnemyID.TurretBoss;}
			else if( spawnType == 11)	{spawnTags = "Destroyer";		spawnID = EnemyID.Destroyer;}
			
			enemies[i] = Resource.Manager.resourceList.RequestItem(spawnTags).GetComponent<EnemyCharController>();
			enemies[i].enemyID = spawnID;
			if(spawnID == EnemyID.SpiderBoss || spawnID == EnemyID.MechBoss || spawnID == EnemyID.TurretBoss || spawnID == EnemyID.Destroyer ){
				// If several boss types are in the pool, the last one in shuffled order becomes
				// the boss.
				bossIndex = i;
			}
			// Pooled enemies stay disabled and hidden until RequestEnemy or ActivateBoss turns
			// them on.
			enemies[i].enabled = false;
		}
		
		for(int i=0; i < tmp.Length; i++){
			enemies[i].gameObject.SetActiveRecursively(false);
		}
	}else
		Tutorial.Manager.UpdateState((int)TutorialState.TiltSuccess);
}

public void UpdateAreaCount(){	enemyLimit--;}

public GameObject RequestEnemy(Transform source){
	GameObject pick = null;
	if(enemLim >0){
		for(int i=0; i < enemies.Length ; i++){
			// pick == null means only the first match is activated per call; the loop still visits
			// the rest.
			if(!enemies[i].gameObject.active && enemies[i].enemyID != EnemyID.SpiderBoss && enemies[i].enemyID != EnemyID.MechBoss && enemies[i].enemyID != EnemyID.TurretBoss && enemies[i].enemyID != EnemyID.Destroyer && pick == null){
				enemLim--;
				pick = enemies[i].gameObject;
				enemies[i].enabled = true;
				enemies[i].gameObject.SetActiveRecursively(true);
				enemies[i].spawnedPoint = source;
				enemies[i].wayPoints = patrolPoints;
				enemies[i].ResetData();
			}
		}
	}
	// Null when the budget is used up or no hidden non-boss enemy is left.
	return pick;
}

public void ActivateBoss(){
	// The boss patrols the normal points plus its own spawn point, which is placed last.
	GameObject[] bossPoints = new GameObject[patrolPoints.Length+1];
	for(int i=0; i < patrolPoints.Length; i++)	bossPoints[i] = patrolPoints[i];
	bossPoints[bossPoints.Length-1] = bossSpawnPoint;
	
	enemies[bossIndex].enabled = true;
	enemies[bossIndex].gameObject.SetActiveRecursively(true);
	enemies[bossIndex].spawnedPoint = bossSpawnPoint.transform;
	enemies[bossIndex].wayPoints = bossPoints;
	enemies[bossIndex].ResetData();
}

public IEnumerator HideEnemies(){
	var isAllDead = false;
	// Deactivate is started again each frame on every enemy that is still active, until a frame
	// finds none active.
	enemLim = enemyLimit;
	
	while(!isAllDead){
		isAllDead = true;
		for(int i=0; i < enemies.Length;i++){
			if(enemies[i].gameObject.active){
				isAllDead = false;
				enemies[i].StartCoroutine(enemies[i].Deactivate());
			}
		}yield return null;
	}
}

public void ActivateRestart(){	InGame.Manager.RestartRun();}

public void ActivateCheckpoint(){
	//Spawn point
	enemLim = enemyLimit;
	InGame.Manager.GameComp.playerSpawnPoint = respawnPoint;
	if(Audio.Manager.soundVolume > 0)
		Audio.Manager.PlayIntruderAlert();
	
	// Survival stages start survival mode; BeatBoss stages spawn the boss only in a boss arena
	// that has one.
	StageType sType = Mission.Manager.missions[mID].stages[sID].type;
	if(sType == StageType.Survival)	Mission.Manager.StartSurvival();
	else if(sType == StageType.BeatBoss){
		if(arenaType == ArenaType.Boss){
			if(bossIndex > -1){
				Audio.Manager.PlayBossBGM();
				ActivateBoss();
			}
		}
	}
}
}
