/*
 * Steps the tutorial through its states. Each UpdateState call hides the previous slide, shows the
 * slide at the new state's index over a background, pauses or resumes play, and then applies extra
 * steps for a few states. Start waits for loading to finish before entering Intro. The End state
 * records and saves stage progress for mission 0 and opens the map.
 */
using System.Collections;
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class Tutorial : MonoBehaviour
{
	[NonSerialized]
	public static Tutorial Manager;
	public TutorialState State;
	public GameObject[] Slides;
	public GameObject BG;
	public GameObject enemy;
	public GameObject Back;
	public GameObject Forward;
	public GameObject FirstHUD;
	public GameObject SecondHUD;
	public virtual void Awake()
	{
		Manager = (Tutorial)FindObjectOfType(typeof(Tutorial));
	}

	public virtual IEnumerator Start()
	{
		while (Game.Manager.isLoading)
		{
			yield return null;
		}
		Game.Manager.totalAreas = 2;
		UpdateState((int)TutorialState.Intro);
	}

	public virtual void UpdateState(int state)
	{
		State = (TutorialState)state;
		// Slides is indexed by state number, so every state passed in needs state - 1 to be below
		// Slides.Length.
		if (state > 0 && Slides[state - 1])
		{
			Slides[state - 1].SetActiveRecursively(false);
		}
		if (state < Slides.Length)
		{
			if (Slides[state])
			{
				BG.SetActiveRecursively(true);
				Slides[state].SetActiveRecursively(true);
				// Slides for the listed hands-on states keep play running; every other slide
				// pauses play and animations.
				if (State != TutorialState.Swipe && State != TutorialState.Start && State != TutorialState.Battle && State != TutorialState.BattleInteract && State != TutorialState.Inventory)
				{
					InGame.Manager.isPaused = true;
					InGame.Manager.SetAnimSpeed(0);
				}
				else
				{
					InGame.Manager.isPaused = false;
					InGame.Manager.SetAnimSpeed(1);
				}
			}
			else
			{
				// An empty slot hides the background and resumes play.
				BG.SetActiveRecursively(false);
				InGame.Manager.isPaused = false;
				InGame.Manager.SetAnimSpeed(1);
			}
		}
		switch (State)
		{
			case TutorialState.Start:
			{
				// This runs after the block above, which unpaused Start, so Start ends paused with
				// animation speed still at 1.
				InGame.Manager.isPaused = true;
				break;
			}
			case TutorialState.Swipe:
			{
				InGame.Manager.isPaused = false;
				break;
			}
			case TutorialState.Quest:
			{
				Slides[4].SetActiveRecursively(false);
				break;
			}
			case TutorialState.Level_End:
			{
				// Needs at least 19 slides.
				Slides[18].SetActiveRecursively(false);
				break;
			}
			case TutorialState.End:
			{
				Mission.Manager.LogStageData(Mission.Manager.GetMissionID(), Mission.Manager.GetStageID(), true, Mission.Manager.GetTempKilled(), Game.Manager.playerLevel, InGame.Manager.BallComp.PlayerScript.health, InGame.Manager.BallComp.PlayerScript.shield);
				Mission.Manager.missions[0].stages[0].Status = StageStatus.completed;
				SecurePrefs.SetInt("m0s0", (int)Mission.Manager.missions[0].stages[0].Status);
				// Stage 1 is unlocked only if not already completed, so replaying the tutorial
				// never lowers it; both statuses are saved as ints.
				if (Mission.Manager.missions[0].stages[1].Status != StageStatus.completed)
				{
					Mission.Manager.missions[0].stages[1].Status = StageStatus.unlocked;
				}
				SecurePrefs.SetInt("m0s1", (int)Mission.Manager.missions[0].stages[1].Status);
				Mission.Manager.StartCoroutine_Auto(Mission.Manager.OpenMapInside());
				break;
			}
		}
	}

	public virtual void Main()
	{
	}
}
