/*
 * Stage holds one stage's goal, enemy counts, reward and progress, and MissionSheet groups stages
 * under a mission with its boss text and state. Mission reads and saves these sheets, and
 * InitializeStage seeds Mission.Manager's per-run counters from a stage.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Stage{
    public string description;
	public StageType type;
	
    public int areas;
   
    public StageStatus Status;
    public int stars = 0;

    [HideInInspector] public int kills;
   
    public int enemyCount;
    
    public float spawnRate;
    public float survivalTime = 0;

    [HideInInspector] public int itemId = 0;
    public int numberofItem = 0;
    [HideInInspector] public string ItemName;

    public int spiderTiny=0;
    public int spiderSmall=0;
    public int spiderMedium=0;
    public int spiderLarge=0;
    public int spiderBoss=0;
    public int boss2 = 0;
    public int boss3 = 0;
    public int boss4 = 0;
    public int drone = 0;
    public int assassin=0;
    public int minion=0;   
    public int brute = 0;

    public int baseReward;

    public virtual void AddStar(int i) {
        // Clamped to 0..5: with 4 stars, AddStar(3) leaves 5.
        stars = Mathf.Clamp(stars + i, 0, 5);
    }

    public virtual void InitializeStage() {

        if (enemyCount == 0) {
            // An enemyCount of 0 is derived once from the listed counts and stored, so 3 tiny
            // spiders and 2 drones give 5. A nonzero inspector value is kept as it is.
            enemyCount = spiderTiny + spiderSmall + spiderMedium + spiderLarge + spiderBoss + assassin + minion + brute+drone;

        }	
        // Requires Mission.Manager. Enemies starts at enemyCount, so UpdateStatus completes the
        // stage on the enemyCount-th kill.
        Mission.Manager.Enemies = enemyCount;
        // Each run of the stage, a restart included, counts its kills and loot from zero.
        Mission.Manager.tempKilled = Mission.Manager.titaniumLoot = 0;
		
		switch (type) {
		
		    case StageType.DestroyEnemies: //0 eliminate
				Mission.Manager.enemyCount.text = Mission.Manager.OnLocalize("Enemies") + ": "+enemyCount;
				break;
            case StageType.Survival: //1 survival
                // The survival clock is preloaded here, and StartSurvival sets it again from the
                // same value.
                Mission.Manager.surviveTime = survivalTime;
				break;
            case StageType.BeatBoss: //2 boss
				break;
            case StageType.GetItem://3 recover
                
				break;
		}
	}
}

[System.Serializable]
public class MissionSheet{
    public string Name;

    public string BossSprite;
    public string BossName;
    public string BossHint;

   
    
    public bool unlocked = false;
    public MissionState state;
    public List<Stage> stages = new List<Stage>();
    
    public GameObject MissionButton;
}
