/*
 * Runs the mission map and the life of a stage: choosing a mission and stage, loading its scene,
 * tracking the stage goal and showing the end panels. mID and sID name the current mission and
 * stage. SetMission and OnMissionDialog set them, SetStage loads the scene, and
 * Stage.InitializeStage seeds the per-run counters Enemies, tempKilled, titaniumLoot and
 * surviveTime. Gameplay reports kills and pickups through UpdateStatus or starts a timer through
 * StartSurvival, and both paths can end in MissionComplete, which pays the reward, unlocks what
 * follows and logs to Muneris. Stage status and mission unlock flags go to SecurePrefs on pause
 * and quit and are read back in Awake.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Mission : MonoBehaviour
{
	/// <summary>
	/// The idType codes that UpdateStatus reads besides 0 (an enemy killed) and 1 (an item picked up).
	/// </summary>
	public static class MissionType
	{
		public const int EquipmentRetrieval = 2;
	}
	public GameObject Map;
	public GameObject MapBG;
	public GameObject MissionList;
	public GameObject CompletionDialog;
	
	/// <summary>
	/// Current mission and stage indices into missions and missions[mID].stages. Every stage lookup
	/// uses both, so they must be in range together.
	/// </summary>
	int mID = 0;
	int sID = 0;
	
	public UILabel missionNo;
	public bool TestLevels = false;

	[HideInInspector]
	public int Enemies = 0;
	[HideInInspector]
	public int numberItems = 0;
	
	/// <summary>
	/// Survival areas finished without dying; reset once the required count is reached.
	/// </summary>
	int AreaSurvived = 0;

	/// <summary>
	/// When set, Awake overwrites every stage's baseReward with 100.
	/// </summary>
	public bool setBaseReward = true;
	
	[HideInInspector]
	public int page = 0;
	public GameObject EndDialog;
	
	[NonSerialized]
	public static Mission Manager;
	[HideInInspector]public float surviveTime = 0;
	
	public List<MissionSheet> missions = new List<MissionSheet>();
	
	// GUI Components
	public GameObject[] MissionsGO;
	
	public UISprite[] MissionLevelBG;
	public UILabel[] MissionsLabel;
	public UISprite[] MStatSprite;
	public Star[] stars;
	
	public GameObject MissionDialog;
	
	public GameObject ItemList;
	public UILabel DetailsLabel;
	public UILabel MissionNum;
	public UISprite ItemSprite;
	
	public UITweener tweener1, tweener2, tweener3,NavTweener;
	
	public GameObject nav1, nav2;
	
	public TweenPosition MapTweener;
	
	public UILabel enemyCount;
	
	public GameObject Boss;
	public GameObject[] EnemiesGo;
	
	bool Animating;
	
	public TypeWriter[] dynamicLabels;
	
	UIController3 uicontrol;
	
	public TweenScale panelScaleTween;
	public UILabel notificationLabel;
	public TweenScale notiScaleTween;
	public TweenAlpha notiAlphaTween;
	
	/// <summary>
	/// True while Notify is showing a message. A second Notify during that time is dropped, not
	/// queued.
	/// </summary>
	public bool isNotified  = false;
	
	[HideInInspector]
	public int tempKilled = 0;
	[HideInInspector]
	public int titaniumLoot = 0;

	public UILabel loot;
	public UILabel MissionReward;
	public UILabel TotalReward;
	
	public UILabel Kills;
	public UILabel StageStat, levelStat;
	
	public GameObject respawn;
	public GameObject completedObj;
	
	public UIDraggablePanel mapDrag;
	/// <summary>
	/// Set by Move and cleared by Stop; Update scrolls the map each frame while it is true.
	/// </summary>
	bool moving = false;
	int direction = 0;
	Vector2 mapPos;
	
	public UILabel ConfirmationPage;
	
	public GameObject OnBossHint;
	public UILabel BossHint;
	public UILabel BossName;
	public UISprite BossSprite;

	public virtual void Awake() 
	{
		// DontDestroyOnLoad keeps this object across scene loads, so Manager and the mission data
		// survive between the map and the stages. Every panel starts hidden.
		Manager = (Mission)FindObjectOfType(typeof(Mission));
		DontDestroyOnLoad (this);
		
		if (MissionDialog) MissionDialog.SetActiveRecursively(false);
		Map.SetActiveRecursively(false);
		MissionList.SetActiveRecursively(false);
		MapBG.SetActiveRecursively(false);
		CompletionDialog.SetActiveRecursively(false);
		
		tweener1.gameObject.SetActiveRecursively(false);
		tweener2.gameObject.SetActiveRecursively(false);
		tweener3.gameObject.SetActiveRecursively(false);
		
		nav1.SetActiveRecursively(false);
		nav2.SetActiveRecursively(false);
		
		OnBossHint.SetActiveRecursively(false);
		
		CloseEndDialog();
		
		
		// Test mode unlocks every mission and completes every stage, then saves. LoadMissionState
		// below then reads those saved values back.
		if (TestLevels) {
			for (int i = 0; i < missions.Count; i++) {
				missions[i].state = MissionState.Unlock;
				for (int j = 0; j < missions[i].stages.Count; j++) missions[i].stages[j].Status = StageStatus.completed;
			}
			
			SaveMissionState();
		}
		
		if (setBaseReward) {
			for (int i = 0; i < missions.Count; i++) {
				for (int j = 0; j < missions[i].stages.Count; j++) missions[i].stages[j].baseReward = 100;
			}
		}
		
		// Runs last, so saved stage status overrides the inspector and test values. baseReward
		// stays as set above because it is not saved.
		LoadMissionState();
	}



	public virtual void Start() {
		uicontrol = (UIController3)FindObjectOfType(typeof(UIController3));
	}

	public virtual IEnumerator Notify(NotificationType nType, string message, Color color)	
	{
		// A message stays up about 3 s: 0.5 s scale-in, 2 s after the fade starts, then 0.5 s
		// scale-out.
		if (isNotified) yield break;
		
		notificationLabel.text = message;
		panelScaleTween.Play(true);
		isNotified = true;
	
		notificationLabel.color = color;
		
		yield return new WaitForSeconds(0.5f);
		
		notiAlphaTween.Play(true);
		
		yield return new WaitForSeconds(2);
		
		panelScaleTween.Play(false);
		
		yield return new WaitForSeconds(0.5f);
		
		notificationLabel.text = string.Empty;
		isNotified  = false;
	}

	
	public virtual string OnLocalize(string key) {
		string lastLanguage = null;
			
		if (lastLanguage != Localization.instance.currentLanguage) {
			string text = Localization.instance.Get(key);
			lastLanguage = Localization.instance.currentLanguage;
			return text;
		}
		
		return null;
	}
	
	/// <summary>
	/// A locked stage opens nothing. mID must already be set by SetMission.
	/// </summary>
	public virtual void OnMissionDialog(int id) 
	{
		sID = id;
		
		if (missions[mID].stages[sID].Status == StageStatus.locked) return;
		
		if (missions[mID].stages[sID].type == StageType.DestroyEnemies) 
			DetailsLabel.text = OnLocalize("Secure the Level by Defeating") + " " + missions[mID].stages[sID].enemyCount + " " + OnLocalize("Enemies") + ".";

		if (missions[mID].stages[sID].type == StageType.BeatBoss) 
			DetailsLabel.text = OnLocalize("Secure the Level by Defeating") + " " + missions[mID].BossName + ".";

		
		
		// Mission 0 stage 0 replaces any text set above with the tutorial prompt.
		if (sID == 0 && mID == 0) DetailsLabel.text = OnLocalize("Play Tutorial") + ".";
		
		MissionDialog.SetActiveRecursively(true);
		
		ItemList.SetActiveRecursively(false);
		if (missions[mID].stages[sID].type == StageType.GetItem) ItemSprite.gameObject.SetActiveRecursively(true);
		else ItemSprite.gameObject.SetActiveRecursively(false);
			
		// Two-digit stage number: sID 4 shows '05' and sID 9 shows '10'.
		if (sID < 9) MissionNum.text = "0" + (sID + 1);
		else MissionNum.text = string.Empty + (sID + 1);
	}
	
	public virtual void CloseDialog() 
	{
		OpenList();
		MissionDialog.SetActiveRecursively(false);
	}
	
	public virtual void StartMission() 
	{
		Audio.Manager.PlayMissionStart();
		MissionDialog.SetActiveRecursively(false);
		// SetStage checks the lock again and decides which scene to load.
		Manager.SetStage(sID);
	}

	public virtual void StartSurvival()
	{
		surviveTime = missions[mID].stages[sID].survivalTime;
		// Each of the ball's colliders entering the checkpoint calls this; one clock runs.
		StopCoroutine("OnSurvival");
		StartCoroutine("OnSurvival");
	}

	public virtual IEnumerator OnSurvival()
	{
		while (surviveTime > 0)
		{
			// The clock runs only while the ball is alive and the game is unpaused.
			// WaitForSeconds(Time.deltaTime) resumes about one frame later.
			if (InGame.Manager.GameComp.DeathFlag == 0 && !InGame.Manager.isPaused) surviveTime -= 1 * Time.deltaTime;

			Debug.Log(surviveTime + " " + AreaSurvived);
			
			// When the time runs out, the area counts only if the ball is alive. With areas set to
			// 3, the third surviving expiry completes the stage and resets the count.
			// StopCoroutine by name ends this run even when the stage is not complete.
			if (surviveTime <= 0)
			{
				
				if (InGame.Manager.GameComp.DeathFlag == 0) AreaSurvived += 1;
				if (AreaSurvived >= missions[mID].stages[sID].areas && InGame.Manager.GameComp.DeathFlag == 0) 
				{
					StartCoroutine(MissionComplete());
					AreaSurvived = 0;
				}

				StopCoroutine("OnSurvival");	
			}

			yield return new WaitForSeconds(1 * Time.deltaTime);
		} 
	}
	
	public virtual void AddTitanium(int i)
	{
		titaniumLoot += i;
	}

	public virtual void Move(int Dir)
	{
		moving = true;
		direction = Dir;
	}

	public virtual void Stop()
	{
		moving = false;
	}

	public virtual void Update()
	{
		if (moving) 
		{
			// direction from Move gives the sign of the scroll, and the drag is clamped to its
			// bounds every frame.
			mapDrag.MoveAbsolute(Vector3.right * direction * Time.deltaTime);
			mapDrag.RestrictWithinBounds(true);
		}
		
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape closes the innermost layer shown: the dialog, else the list, else the map.
			// The map goes to the title in scene 0, or through Close elsewhere.
			if (Map.active && !MissionList.active && Application.loadedLevel == 0) StartCoroutine(CloseMission());
			if (Map.active && !MissionList.active && Application.loadedLevel != 0) StartCoroutine(CloseMap());
			
			if (MissionList.active && !MissionDialog.active) CloseList();
			if (MissionDialog.active) CloseDialog();
		}
	}
	
	/// <summary>
	/// idType 0 is a kill, and other codes are pickups as listed in MissionType. ObjectType matters
	/// only in BeatBoss stages.
	/// </summary>
	public virtual void UpdateStatus(int idType, int ObjectType)
	{
		switch (missions[mID].stages[sID].type)
		{
			case StageType.DestroyEnemies:
				
				// Once Enemies reaches zero, further kills are ignored so completion is not
				// started again.
				if (Enemies <= 0) return;
				
				if (idType == 0)
				{
					Enemies -= 1;
					tempKilled += 1;
					// Shows enemyCount minus tempKilled, clamped to 0..enemyCount; 10 enemies with
					// 3 killed shows 7.
					enemyCount.text = OnLocalize("Enemies") + ": " + Mathf.Clamp(missions[mID].stages[sID].enemyCount - tempKilled, 0, missions[mID].stages[sID].enemyCount);

					// Completion starts on the kill that brings Enemies to 0.
					if (Enemies <= 0) StartCoroutine(MissionComplete());
				}
				
				break;
			
			case StageType.BeatBoss:
				
				if (idType == 0) { 
					switch (ObjectType)
					{
						// ObjectType 8 through 11 completes a boss stage on the first such kill.
						// Any other kill only adds to tempKilled.
						case 8:
						case 9:
						case 10:
						case 11:
							StartCoroutine(MissionComplete());
							break;
						
						default:
							tempKilled += 1;
							break;
					}
				}
				
				break;
			
			case StageType.GetItem:
				
				// Picked-up items and retrieved equipment count; kills (idType 0) do not.
				if (idType == 0) break;
				numberItems += 1;
				
				// A numberofItem of 0 or less completes the stage on the first pickup.
				if (numberItems >= missions[mID].stages[sID].numberofItem) StartCoroutine(MissionComplete());
				
				break;
			
		}
	}
	
	public virtual IEnumerator ReturnTitle() 
	{
		// The 1 s wait lets the exit tweens play before the scene changes.
		AnimateExit();
		yield return new WaitForSeconds(1);
		
		InGame.Manager.isPaused = false;
		Game.Manager.LoadScene(0);
		enemyCount.text = string.Empty;
	}

	public virtual IEnumerator Restart()
	{
		// isRestart is set before SetStage loads the current stage again.
		Game.Manager.isRestart = true;
		
		AnimateExit();
		yield return new WaitForSeconds(1);
		
		Game.Manager.isLoadingFeaturedAd = false;
		SetStage(sID);
	}
	
	public virtual IEnumerator Respawn()
	{
		AnimateExit();
		yield return new WaitForSeconds(1);
		
		Game.Manager.isLoadingFeaturedAd = false;
		// Ammo is reset and the radar shown again before InGame.Manager's own Respawn coroutine
		// runs.
		Game.Manager.SetAmmoDefaults();
		Game.Manager.SetBaseAmmo();
		
		InGame.Manager.isPaused = false;
		InGame.Manager.IntactComp.radarCam.gameObject.SetActiveRecursively(true);
		InGame.Manager.StartCoroutine(InGame.Manager.Respawn());
	}

	public virtual void LogNumWeaponsUsed(int missionID, int stageID)
	{
		// stageID is sent 1-based, as in every log here.
		Muneris.LogEventParams("Weapons Used",
					"missionID", missions[missionID].Name,
					"stageID", stageID + 1,
					"missile", InGame.Manager.weaponUsedCount.missileCount,
					"laser", InGame.Manager.weaponUsedCount.lazerCharge,
					"machineGun", InGame.Manager.weaponUsedCount.machineGunAmmo,
					"cannon", InGame.Manager.weaponUsedCount.cannonCharge);

	}

	public virtual void LogNumWeaponsUsed()
	{
		LogNumWeaponsUsed(mID, sID);
	}

	public virtual void LogStageDuration()
	{
		LogStageDuration(mID, sID);
	}

	public virtual void LogBossStageResult(int missionID, int stageID, bool success)
	{
		// Only boss stages are logged.
		if (missions[missionID].stages[stageID].type != StageType.BeatBoss) return;

		Muneris.LogEventParams("Boss Stage",
					"missionID", missions[missionID].Name,
					"stageID", stageID + 1,
					"success", success,
					"kills", tempKilled);
					
	}

	public virtual void LogStageDuration(int missionID, int stageID)
	{
		// Logs minutes between the stage start and now; a start at 30 s and a current time of 150
		// s give 2.
		Muneris.LogEventParams("Stage Duration",
			 "missionID", missions[missionID].Name,
			 "stageID", stageID + 1,
			 "duration", Mathf.Abs((InGame.Manager.GetStageStartTime() - Time.time) / 60));
	}
	
	public virtual void CompleteAction(int missionID, int stageID)
	{
		// Only missions 0, 1 and 2 report an action; other missions report nothing.
		switch (missionID)
		{
			case 0:
				Muneris.CompleteAction("Complete_mission_1");
				break;
			
			case 1:
				Muneris.CompleteAction("Complete_mission_2");
				break;
				
			case 2:
				Muneris.CompleteAction("Complete_mission_3");
				break;
		}
	}

	public virtual int GetMissionID() { return mID; } // Debug tool
	public virtual int GetStageID() { return sID; } // Debug tool
	public virtual int GetTempKilled() { return tempKilled; } // Debug tool

	public virtual void LogStageData(int missionID, int stageID, bool isSuccessful, int kills, int rank, float health, float shield)
	{
		string s = string.Empty;
		// The event name carries a boss tag for BeatBoss stages.
		if (missions[missionID].stages[stageID].type == StageType.BeatBoss) s = "[BOSS STAGE]: Mission " + missions[missionID].Name + " Stage " + (stageID + 1);
		else s = "Mission " + missions[missionID].Name + " Stage " + (stageID + 1);

		Dictionary<string, object> logStats = new Dictionary<string, object>();
		Debug.Log("mission" + missions[mID].Name);                    
		logStats["mission name"] = missions[mID].Name;
		Debug.Log("stage: " + (stageID + 1));
		logStats["stage"] = (stageID + 1).ToString();
		Debug.Log("success: " + isSuccessful);
		logStats["success"] = isSuccessful.ToString();
		Debug.Log("kills: " + kills);
		logStats["kills"] = kills.ToString();
		logStats["rank"] = rank.ToString();
		logStats["health"] = health.ToString();
		logStats["shield"] = shield.ToString();
		logStats["stage duration"] = Mathf.Abs((InGame.Manager.GetStageStartTime() - Time.time) / 60).ToString();
		// currControl is read from SecurePrefs and cast to ControlType for the log.
		ControlType type = (ControlType)SecurePrefs.GetInt("currControl");
		Debug.Log("logging controltype " + type);
		logStats["controltype"] = type.ToString();
		Debug.Log("logged controltype " + type);
		Muneris.LogEvent("[New] " + s, logStats);	
		
			
		Dictionary<string, object> logStats2 = new Dictionary<string, object>();
		Debug.Log("logging ammo");
		logStats2["missiles used"] = InGame.Manager.weaponUsedCount.missileCount.ToString();
		logStats2["laser beams used"] = InGame.Manager.weaponUsedCount.lazerCharge.ToString();
		logStats2["machine guns used"] = InGame.Manager.weaponUsedCount.machineGunAmmo.ToString();
		logStats2["cannons used"] = InGame.Manager.weaponUsedCount.cannonCharge.ToString();
		for (int i = 0; i < Item.Manager.Slot.Length; i++)
		{
			// Empty slots (index below 0) are logged as the text 'null' instead of being looked up
			// in the catalogue.
			Debug.Log("slot: " + i + ", index: " + Item.Manager.Slot[i].index + " , item: " + ((Item.Manager.Slot[i].index >= 0) ? Item.Manager.item[Item.Manager.Slot[i].index].Name : "null"));
			logStats2["weapon"+(i+1)] = 
				(Item.Manager.Slot[i].index >= 0) ?
				Item.Manager.item[Item.Manager.Slot[i].index].Name :
				"null";
		}
		Debug.Log("will log the upgrades");
		for (int i = 0; i < Item.Manager.Upgrades.Length; i++)
		{
			Debug.Log("slot: " + i + ", index: " + Item.Manager.Upgrades[i].index + " , item: " + ((Item.Manager.Upgrades[i].index >= 0) ? Item.Manager.item[Item.Manager.Upgrades[i].index].Name : "null"));
			logStats2["upgrade"+(i+1)] = 
				(Item.Manager.Upgrades[i].index >= 0) ?
				Item.Manager.item[Item.Manager.Upgrades[i].index].Name :
				"null";
		}
		Muneris.LogEvent("[New Ammo, Weapon]: " + s, logStats2);
		
	}

	public virtual void MissionFailed()
	{
		// Logs before pausing. The game stays paused until a later call such as Respawn or
		// ReturnTitle clears isPaused.
		LogStageData(mID, sID, false, tempKilled, Game.Manager.playerLevel, InGame.Manager.BallComp.PlayerScript.health, InGame.Manager.BallComp.PlayerScript.shield);

		Game.Manager.isLoadingFeaturedAd = true;
		Muneris.LoadTakeover("feature");
		
		levelStat.text = OnLocalize("GAME");
		StageStat.text = OnLocalize("OVER");
		
		InGame.Manager.IntactComp.radarCam.gameObject.SetActiveRecursively(false);
		
		// Shows the same end panel as completion, with completedObj hidden.
		AnimateIn();
		
		completedObj.SetActiveRecursively(false);

		InGame.Manager.isPaused = true;
	}

	public virtual IEnumerator MissionComplete()
	{
		// Fills the reward panel: with baseReward 100 and titaniumLoot 35 it shows a total of 135.
		// Only baseReward is credited here.
		LogStageData(mID, sID, true, tempKilled, Game.Manager.playerLevel, InGame.Manager.BallComp.PlayerScript.health, InGame.Manager.BallComp.PlayerScript.shield);


		CompleteAction(mID, sID);
		
		Debug.Log("MissionComplete");
		
		InGame.Manager.isPaused = true;
		
		numberItems = 0;
		
		Kills.text = tempKilled + string.Empty;
		
		levelStat.text = OnLocalize("MISSION") + " ";

		StageStat.text = OnLocalize("COMPLETED");
		
		loot.text = titaniumLoot + string.Empty;
		MissionReward.text = missions[mID].stages[sID].baseReward + string.Empty;
		TotalReward.text = (missions[mID].stages[sID].baseReward + titaniumLoot) + string.Empty;
		
		Game.Manager.AddCredits(missions[mID].stages[sID].baseReward);
		
		Audio.Manager.PlayWin();

		// SaveMissionState writes status but not stars, and AddStar caps stars at 5.
		missions[mID].stages[sID].Status = StageStatus.completed;
		// Each completion rates the stage one more star.
		missions[mID].stages[sID].AddStar(1);

		// Mission 19 stage 4 is handled as the last stage of the game, and nothing further is
		// unlocked.
		if (mID == 19 && sID == 4)
		{
			StartCoroutine(Notify(NotificationType.Normal, OnLocalize("Level Secured!"), Color.white));
			missions[mID].state = MissionState.Done;
			if (!TestLevels) SecurePrefs.SetInt("Mission" + mID, (int)missions[mID].state); // Save mission status
		}
		else
		{

			StartCoroutine(Notify(NotificationType.Normal, " " + OnLocalize("Level") + " " + (sID + 1) + " " + OnLocalize("Secured. Next Level Unlocked"), Color.white));

			// The next stage is unlocked if it is still locked. On a mission's last stage, the
			// mission becomes Done, and the next mission becomes Current if it is in the Unlock
			// state, with its first stage unlocked. Finishing sID 3 of 5 unlocks stages[4], and
			// finishing stages[4] moves on to the next mission.
			if (sID < missions[mID].stages.Count - 1)
			{
				if (missions[mID].stages[sID + 1].Status == StageStatus.locked)
					missions[mID].stages[sID + 1].Status = StageStatus.unlocked;
			}
			else
			{
				if (mID < missions.Count - 1)
				{
					missions[mID].state = MissionState.Done;
					if (!TestLevels) SecurePrefs.SetInt("Mission" + mID, (int)missions[mID].state);
					
					if (missions[mID + 1].state == MissionState.Unlock)
					{
						missions[mID + 1].state = MissionState.Current;
						if (!TestLevels) SecurePrefs.SetInt("Mission" + (mID + 1), (int)missions[mID + 1].state);
					}

					if (missions[mID + 1].stages[0].Status == StageStatus.locked)
						missions[mID + 1].stages[0].Status = StageStatus.unlocked;
				}
			}
		}

		// The 3 s pause lets the notification finish before the end panel slides in.
		yield return new WaitForSeconds(3);
		InGame.Manager.IntactComp.radarCam.gameObject.SetActiveRecursively(false);
		AnimateIn();
		
		respawn.SetActiveRecursively(false);
	}

	public virtual void OnExit()
	{
		InGame.Manager.isPaused = true;
		if (CompletionDialog) CompletionDialog.SetActiveRecursively(true);
	}
	
	public virtual void CloseCompletionDialog()
	{
		InGame.Manager.isPaused = false;
		CompletionDialog.SetActiveRecursively(false);
		Game.Manager.LoadScene(0);
	}
	
	public virtual void OnBoss()
	{
		InGame.Manager.isPaused = true;
		OnBossHint.SetActiveRecursively(true);
	}
	
	public virtual void OffBossDesc()
	{
		OnBossHint.SetActiveRecursively(false);
		InGame.Manager.isPaused = false;
	}

	public virtual IEnumerator OpenMap()
	{
		nav1.SetActiveRecursively(true);
		nav2.SetActiveRecursively(true);
		
		// Clears the previous run's kills and loot.
		tempKilled = 0;
		titaniumLoot = 0;
		
		enemyCount.text = string.Empty;
		
		// In-game scenes slide the panel out, pause and freeze animation, then wait 0.6 s before
		// the map shows.
		if (Application.loadedLevel == 1 || Application.loadedLevel == 2) 
		{
			AnimateExit();
			InGame.Manager.IntactComp.radarCam.gameObject.SetActiveRecursively(false);
			
			InGame.Manager.isPaused = true;
			InGame.Manager.SetAnimSpeed(0);
			
			yield return new WaitForSeconds(0.6f);
		}
		
		Map.SetActiveRecursively(true);
		MapBG.SetActiveRecursively(true);
		CompletionDialog.SetActiveRecursively(false);
	}
	
	public virtual void CloseEndDialog()
	{
		EndDialog.SetActiveRecursively(false);
	}
	
	public virtual IEnumerator OpenMapInside()
	{
		// Like OpenMap but used after a stage: it shows the end dialog after the final stage,
		// clears isRestart, may load an ad and reopens the current mission's stage list.
		if (mID == 19 && sID == 4) EndDialog.SetActiveRecursively(true);
		
		Game.Manager.isRestart = false;

		nav1.SetActiveRecursively(true);
		nav2.SetActiveRecursively(true);
		
		tempKilled = 0;
		titaniumLoot = 0;
		
		enemyCount.text = string.Empty;
		
		if (Application.loadedLevel == 1 || Application.loadedLevel == 2) 
		{
			AnimateExit();
			InGame.Manager.IntactComp.radarCam.gameObject.SetActiveRecursively(false);
			
			InGame.Manager.isPaused = true;
			InGame.Manager.SetAnimSpeed(0);
			
			yield return new WaitForSeconds(0.6f);
		}

		// The featured ad is skipped only after mission 0 stage 0.
		if (mID != 0 || sID != 0)
		{	
			Debug.Log("[OpenMapInside]: loading featured ad");
			Game.Manager.isLoadingFeaturedAd = true;
			Muneris.LoadTakeover("feature");
		}

		Map.SetActiveRecursively(true);
		MapBG.SetActiveRecursively(true);
		CompletionDialog.SetActiveRecursively(false);
		
		
		SetMission(mID);
	}

	public virtual void OpenList()
	{
		MissionList.SetActiveRecursively(true);

		for (int i = 0; i < missions[mID].stages.Count; i++)
		{
			if (mID > 0)
			{
				if (missions[mID].stages[i].Status == StageStatus.completed)
					MissionsLabel[i].text = OnLocalize("Stage") + " " + (i + 1);
				else MissionsLabel[i].text = OnLocalize("Stage") + " " + (i + 1);
			}
			else
			{
				if (missions[mID].stages[i].Status == StageStatus.completed)
					MissionsLabel[i].text = OnLocalize("Stage") + " " + (i + 1);
				else MissionsLabel[i].text = OnLocalize("Stage") + " " + (i + 1);
			}

			// A completed stage shows its first stars count of icons white and the rest gray;
			// stars 2 with three icons gives white, white, gray. A stage that is not completed is
			// all gray.
			for (int j = 0; j < stars[i].stars.Length; j++)
			{
				if (missions[mID].stages[i].Status == StageStatus.completed)
				{
					stars[i].stars[j].alpha = 255f;
					if (j < missions[mID].stages[i].stars) stars[i].stars[j].color = Color.white;
					else stars[i].stars[j].color = Color.gray;
				}
				else stars[i].stars[j].color = Color.gray;
			}
	
			// The sprite name equals the StageStatus name, so the atlas needs one sprite per
			// status.
			MStatSprite[i].spriteName = missions[mID].stages[i].Status.ToString();
		}
		
		// Buttons beyond the mission's stage count are hidden.
		for (int i = 0; i < MissionsGO.Length; i++) if (i > missions[mID].stages.Count - 1) MissionsGO[i].SetActiveRecursively(false);

		EnemiesGo[0].SetActiveRecursively(false);
		// Enemy preview by band of five missions: 0–4 shows EnemiesGo[4], 5–9 shows [1], 10–14
		// shows [2] and 15–19 shows [3]; [0] is always hidden.
		EnemiesGo[4].SetActiveRecursively(mID < 5);
		EnemiesGo[1].SetActiveRecursively(mID > 4 && mID < 10);
		EnemiesGo[2].SetActiveRecursively(mID > 9 && mID < 15);
		EnemiesGo[3].SetActiveRecursively(mID > 14 && mID < 20);
		
		
		// Missions 4, 9, 14 and 19 have a boss, so its sprite, hint and name are filled in.
		if (mID == 4 || mID == 9 || mID == 14 || mID == 19)
		{
			UISprite sprite = Boss.GetComponentInChildren<UISprite>();
			sprite.spriteName = missions[mID].BossSprite;
			Boss.SetActiveRecursively(true);
			sprite.MakePixelPerfect();
			
			// BossDesc
			BossSprite.spriteName = missions[mID].BossSprite;
			BossSprite.MakePixelPerfect();
			BossHint.text = missions[mID].BossHint;
			BossName.text = missions[mID].BossName;
		}
		else Boss.SetActiveRecursively(false);
	}

	public virtual void SetMission(int id)	{
		mID = id;

		// Two-digit mission label, so mID 0 shows '01'.
		if (mID < 9) missionNo.text = "0" + (mID + 1);
		else missionNo.text = string.Empty + (mID + 1);
		
		OpenList();
	}

	public virtual void SetStage(int id) {
		// Locked stages are ignored. Mission 0 stage 0 loads scene 2 with isTutorial set and hides
		// the map at once. Every other stage calls Load after 0.1 s, and Load opens scene 1.
		if (missions[mID].stages[id].Status == StageStatus.locked) return;

		sID = id;

		if (mID > 0) Invoke("Load", 0.1f);
		else 
		{
			if (sID == 0)
			{
				Game.Manager.isTutorial = true;
				Game.Manager.LoadScene(2);
				Map.SetActiveRecursively(false);
				MissionList.SetActiveRecursively(false);
				MapBG.SetActiveRecursively(false);
				nav1.SetActiveRecursively(false);
				nav2.SetActiveRecursively(false);
			}
			else Invoke("Load", 0.1f);
		}
	}
	
	/// <summary>
	/// Both static accessors return 0 when no Mission exists.
	/// </summary>
	public static int mission() { if (!Manager) return 0; else return Manager.mID; }
	public static int stage() { if (!Manager) return 0; else return Manager.sID; }
	
	public virtual IEnumerator CloseMission()
	{
		Audio.Manager.PlayMainBGM();
		Map.SetActiveRecursively(false);
		MissionList.SetActiveRecursively(false);
		MapBG.SetActiveRecursively(false);
		nav1.SetActiveRecursively(false);
		nav2.SetActiveRecursively(false);
		
		yield return new WaitForSeconds(0.1f);
		
		// The title's controller is found again, as the one of an earlier visit is gone after a stage.
		uicontrol = (UIController3)FindObjectOfType(typeof(UIController3));
		uicontrol.uiState = UIState.title;
	}
	
	public virtual IEnumerator CloseMap() 
	{
		Audio.Manager.PlayMainBGM();
		
		yield return new WaitForSeconds(0.4f);
		
		StartCoroutine(Close());
	}
	
	public virtual void Load() 
	{
		Audio.Manager.PlayMainBGM();
		
		Game.Manager.LoadScene(1);
		Map.SetActiveRecursively(false);
		MissionList.SetActiveRecursively(false);
		MapBG.SetActiveRecursively(false);
		nav1.SetActiveRecursively(false);
		nav2.SetActiveRecursively(false);
	}
	
	public virtual IEnumerator Close() 
	{
		
		// From a stage, scene 0 is loaded and the map hides 1 s later.
		if (Application.loadedLevel == 1 || Application.loadedLevel == 2) 
		{
			Game.Manager.LoadScene(0);
			InGame.Manager.IntactComp.radarCam.gameObject.SetActiveRecursively(false);
			
			InGame.Manager.isPaused = true;
			InGame.Manager.SetAnimSpeed(0);
			enemyCount.text = string.Empty;
			
			yield return new WaitForSeconds(1);
		}

		Map.SetActiveRecursively(false);
		MapBG.SetActiveRecursively(false);
		nav1.SetActiveRecursively(false);
		nav2.SetActiveRecursively(false);
	}

	public virtual void CloseList()
	{
		MissionList.SetActiveRecursively(false);
	}

	public virtual void OnApplicationQuit()
	{
		SaveMissionState();
	}

	public virtual void OnDisable()
	{
	}

	public virtual void OnApplicationPause(bool pause)
	{
		if (pause) SaveMissionState();
	}

	public virtual void LoadMissionState()
	{
		for (int i = 0; i < missions.Count; i++)
		{
			// Keys are 'm'+i for the unlock flag and 'm'+i+'s'+j for stage status, such as 'm3s2'.
			// A missing key keeps the current value.
			if (SecurePrefs.HasKey("m" + i)) missions[i].unlocked = SecurePrefs.GetInt("m" + i) == 1 ? true : false;
			for (int j = 0; j < missions[i].stages.Count; j++) if (SecurePrefs.HasKey("m" + i + "s" + j)) missions[i].stages[j].Status = (StageStatus)SecurePrefs.GetInt("m" + i + "s" + j);
		}
	}

	public virtual void SaveMissionState()
	{
		for (int i = 0; i < missions.Count; i++)
		{
			// Unlocked is saved as 1 and locked as 2. The loader treats only 1 as unlocked, so
			// both values round-trip.
			SecurePrefs.SetInt("m" + i, missions[i].unlocked == false ? 2 : 1);
			for (int j = 0; j < missions[i].stages.Count; j++) SecurePrefs.SetInt("m" + i + "s" + j, (int)missions[i].stages[j].Status);
		}
	}

	/// <summary>
	/// Steps the map one page in direction i (-1 back, 1 on), as Move scrolls it continuously.
	/// </summary>
	public virtual void Nav(int i)
	{
		mapDrag.MoveAbsolute(Vector3.right * i);
		mapDrag.RestrictWithinBounds(true);
	}

	/// <summary>
	/// Animating tells OffTweeners which way the tweens last ran.
	/// </summary>
	public virtual void AnimateIn()
	{
		tweener1.gameObject.SetActiveRecursively(true);
		tweener2.gameObject.SetActiveRecursively(true);
		tweener3.gameObject.SetActiveRecursively(true);
		
		Animating = true;

		tweener1.Play(true);
		tweener2.Play(true);
		tweener3.Play(true);
	}

	public virtual void AnimateExit()
	{
		Animating = false;
		
		tweener1.Play(false);
		tweener2.Play(false);
		tweener3.Play(false);
	}
	
	public virtual void OffTweeners()
	{
		// After the panel came in, the type-writer labels start. After it went out, the tween
		// objects are turned off.
		if (Animating) 
		{
			for (int i = 0; i < dynamicLabels.Length; i++)
				dynamicLabels[i].Play();
		}
		else 
		{
			tweener1.gameObject.SetActiveRecursively(false);
			tweener2.gameObject.SetActiveRecursively(false);
			tweener3.gameObject.SetActiveRecursively(false);
		}
	}
}
