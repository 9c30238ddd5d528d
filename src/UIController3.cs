/*
 * Runs the title-screen menu: a five-entry tween list that scrolls off and back on as menus
 * change, plus submenu panels, volume sliders, saved settings and the Escape key. NextMenu and
 * BackToMain start a chain of tween callbacks named by method: HideList and RepeatHideCycle move
 * the entries off, PrepareOptions swaps in the next list off screen, and ShowList with
 * RepeatShowCycle scrolls it in. listCtr and movCtr carry progress between callbacks, and
 * Animating and ButtonGuard hold off input until the chain ends. uiState tracks the current screen
 * so Escape can step back.
 */
using System.Collections;

[System.Serializable]
public class UIController3 : UnityEngine.MonoBehaviour {

	public UnityEngine.GameObject Robot;
	public UnityEngine.GameObject ButtonGuard;
	public TweenScale BackButton;
	public TweenScale BackButton2;
	public UnityEngine.Transform[] movePositions;
	/// <summary>
	/// Local positions of movePositions, captured in Start. The chain uses indices 0 to 6: 6 is the
	/// entry point for a new list and 1 to 5 are its resting slots.
	/// </summary>
	private UnityEngine.Vector3[] movePoints;
	public TweenPosition[] MenuList;
	public TweenPosition[] OptionsList;
	public TweenPosition[] ArmoryList;
	public TweenPosition[] list;
	public TweenScale[] listScale;
	public UnityEngine.GameObject[] DisplayList;
	/// <summary>
	/// Set once LoadMain starts a load so repeated taps don't load again. While it is set, Update
	/// stops the robot animation every frame.
	/// </summary>
	private bool loadLock;
	public UISlider MusicSlider;
	public UISlider SoundSlider;
	public UIGrid weapongrid;
	public UIGrid MissileGrid;
	public UnityEngine.GameObject Store;
	public UnityEngine.GameObject Stats; //Temporary
	public UIState uiState;
	public UIState formerUIState;
	public UnityEngine.GameObject PrivacyPolicy;
	public UnityEngine.Animation Animator;
	public UnityEngine.GameObject[] WeaponExtension;
	public UILabel soundText;
	public UILabel musicText;
	public UILabel[] nguiStats;
	public bool Animating;
	public int listCtr;
	public int movCtr;
	public UnityEngine.GameObject menuListGO;
	public UnityEngine.GameObject controlGO;
	public UICheckbox[] checkBox;
	public UICheckbox[] extraCheckbox;
	public UnityEngine.GameObject ExitPanel;
	private float delay;
	private float duration;
	private int selectID;
	private int menuID;
	private int disListID;

	public UIController3()
	{
		duration = 0.11f;
		uiState = UIState.title;

	}

	public virtual void LoadMain(int isScene)
	{
		if (!loadLock)
		{
			ButtonGuard.SetActiveRecursively(true);
			loadLock = true;
			Game.Manager.LoadScene(isScene);
		}
	}

	public virtual void Update()
	{

		if (loadLock == true) this.Animator.Stop();

		if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape))
		{
			// Escape opens the exit panel on the title screen and returns from options unless a
			// list is still moving. It also closes an open sound, music or controls panel, and
			// other screens ignore it.
			switch (uiState)
			{
				case UIState.title:
					UnityEngine.Debug.Log(uiState);
					ExitPanel.SetActiveRecursively(true);
					break;

				case UIState.options:
					if (uiState != UIState.title && !Animating) BackToMain();
					break;

				case UIState.sounds:
				case UIState.music:
				case UIState.controls:
					if (uiState != UIState.options) BackToPrevious();
					break;
			}
		}
	}

	public virtual void Start()
	{
		UnityEngine.Resources.UnloadUnusedAssets();
		// The sliders start from the saved volumes.
		MusicSlider.sliderValue = SecurePrefs.GetFloat("MusicVolume");
		SoundSlider.sliderValue = SecurePrefs.GetFloat("SoundVolume");
		Audio.Manager.PlayMainBGM();

		StartCoroutine_Auto(AnimateRobot());
		// movePositions must be set before Start, since the list chain reads these points.
		movePoints = new UnityEngine.Vector3[movePositions.Length];
		for (int i = 0; i < movePositions.Length; i++)
		{
			movePoints[i] = movePositions[i].localPosition;
		}
		ManagerContentLinker();
	}

	public virtual IEnumerator AnimateRobot()
	{
		if (UnityEngine.Application.loadedLevel == 0)
		{
			// Plays Ball backwards at double speed from its end, then GunCock, waiting for each to
			// finish, and settles on Idle. This runs only in scene index 0.
			this.Animator["Ball"].time = this.Animator["Ball"].length;
			this.Animator["Ball"].speed = -2;
			this.Animator.Play("Ball");
			while (this.Animator.isPlaying)
			{
				yield return null;
			}
			WeaponExtension[0].SetActiveRecursively(true);
			WeaponExtension[1].SetActiveRecursively(true);
			this.Animator["GunCock"].speed = 1;
			this.Animator.Play("GunCock");
			while (this.Animator.isPlaying)
			{
				yield return null;
			}
			this.Animator.Play("Idle");
		}
		yield break;
	}

	public virtual void ManagerContentLinker()
	{
		// Hands the stat labels to Game.Manager before it computes the experience goal and stats
		// and updates the display.
		Game.Manager.nguiStats = nguiStats;
		Game.Manager.ComputeExpGoal();
		Game.Manager.ComputePlayerStats();
		Game.Manager.UpdateStats(1);
	}

	public virtual void NextMenu(int param)
	{
		ButtonGuard.SetActiveRecursively(true);
		menuID = param;
		Animating = true;
		if (menuID == 3) uiState = UIState.options;
		list = MenuList;
		// Both counters start at 0, so the first HideList pass moves every entry.
		movCtr = listCtr = 0;
		HideList();
	}
	public virtual void HideList()
	{
		// Each pass moves entries listCtr to 4 one slot up, entry i going to movePoints[i -
		// listCtr], and entry 4 calls RepeatHideCycle when done. Pass 0 moves all five, pass 1
		// moves entries 1 to 4, and pass 4 moves entry 4 alone, leaving each entry parked at
		// movePoints[0] in turn.
		for (int i = listCtr; i < 5; i++)
		{
			list[i].Reset();
			list[i].from = list[i].transform.localPosition;
			list[i].to = movePoints[movCtr];
			list[i].delay = delay;
			list[i].duration = duration;
			if (i == 4)
			{
				list[i].callWhenFinished = "RepeatHideCycle";
			}
			list[i].Play(true);
			movCtr++;
		}
		// The call with listCtr 5 moves nothing and ends the hide chain.
		if (listCtr >= 5)
		{
			listCtr = 0;
			PrepareOptions();
		}
	}

	public virtual void RepeatHideCycle()
	{
		listCtr++;
		movCtr = 0;
		HideList();
	}

	public virtual void PrepareOptions()
	{
		for (int i = 0; i < 5; i++)
		{
			list[i].callWhenFinished = string.Empty;
			list[i].gameObject.SetActiveRecursively(false);
		}
		// menuID 0 restores the main list and shows Stats and PrivacyPolicy, 2 opens the armory
		// and inventory, and 3 the options. Any other value keeps the current list.
		switch (menuID)
		{
			case 0:
				list = MenuList;
				Stats.SetActiveRecursively(true);
				PrivacyPolicy.SetActiveRecursively(true);
				Item.Manager.HideInventory();
				break;

			case 2:
				list = ArmoryList;
				OpenInventory();
				Stats.SetActiveRecursively(false);
				PrivacyPolicy.SetActiveRecursively(false);
				break;

			case 3:
				list = OptionsList;
				PrivacyPolicy.SetActiveRecursively(false);
				break;

		}

		// All five new entries start stacked at movePoints[6]. movCtr 5 and listCtr 1 set up the
		// first ShowList pass, which sends entry 0 to movePoints[5].
		for (int i = 0; i < 5; i++)
		{
			list[i].callWhenFinished = string.Empty;
			list[i].transform.localPosition = movePoints[6];
			list[i].gameObject.SetActiveRecursively(true);
		}
		movCtr = 5;
		listCtr = 1;
		ShowList();
	}

	public virtual void ShowPrivacyPolicy()
	{
		string url = "http://www.tordavex.com/privacy_policy.php";
		UnityEngine.Application.OpenURL(url);
	}
	public virtual void ShowList()
	{
		// Moves entries 0 to listCtr-1 to consecutive points starting at movCtr, and entry 0 calls
		// RepeatShowCycle when done.
		for (int i = 0; i < listCtr; i++)
		{
			list[i].Reset();
			list[i].from = list[i].transform.localPosition;
			list[i].to = movePoints[movCtr];
			list[i].delay = delay;
			list[i].duration = duration;
			if (i == 0)
			{
				list[i].callWhenFinished = "RepeatShowCycle";
			}
			list[i].Play(true);
			movCtr++;
		}
	}

	public virtual void RepeatShowCycle()
	{
		if (listCtr >= 5)
		{
			// After the fifth show pass, input is reopened and callbacks are cleared so later
			// tweens don't restart the chain.
			Animating = false;
			ButtonGuard.SetActiveRecursively(false);
			if (menuID != 0) BackButton.Play(true);
			for (int i = 0; i < 5; i++)
				list[i].callWhenFinished = string.Empty;
		}
		else
		{
			listCtr++;
			// Each pass ends with movCtr at 6, so the next starts at 6 - listCtr. Pass 2 sends
			// entries 0 and 1 to points 4 and 5, pass 3 sends 0 to 2 to points 3 to 5, and pass 5
			// leaves entry i at movePoints[i + 1].
			movCtr -= listCtr;
			ShowList();
		}
	}

	//START OF CUSTOM FUNCTIONS ======================================

	public virtual void BackToMain()
	{
		// menuID 0 makes PrepareOptions restore the main list. uiState and formerUIState are both
		// set to title only when no list is moving.
		menuID = movCtr = listCtr = 0;
		if (!Animating)
		{
			uiState = UIState.title;
			formerUIState = uiState;
		}
		Animating = true;
		BackButton.Play(false);
		HideList();
	}

	public virtual void SelectArmory(int param)
	{
		// A param equal to selectID is ignored. BackToPrevious resets selectID to 0 so an entry
		// can be opened again.
		if (selectID != param)
		{
			selectID = param;
			// A fresh array is made for each choice. ShowSubMenu fills it with the entries'
			// TweenScale components so BackToPrevious can reverse them.
			listScale = new TweenScale[list.Length];

			// Entries 1 and 4 open panel 3, and entries 2 and 3 open panel 4.
			switch (param)
			{
				case 1:
					disListID = 3;
					break;

				case 2:

					disListID = 4;
					break;

				case 3:

					disListID = 4;
					break;

				case 4:
					disListID = 3;
					break;

			}
			ShowSubMenu();
		}
	}

	public virtual void SelectOption(int param)
	{
		if (selectID != param)
		{
			selectID = param;
			listScale = new TweenScale[list.Length];
			// Entry 1 opens the sound panel and 2 the music panel. Entry 3 opens the controls
			// panel after loading saved settings into its checkboxes, and 4 opens panel 0 without
			// changing uiState.
			switch (param)
			{
				case 1:
					disListID = 1;
					uiState = UIState.sounds;
					break;

				case 2:
					disListID = 2;
					uiState = UIState.music;
					break;

				case 3:
					uiState = UIState.controls;
					// Control Scheme
					for (int i = 0; i < checkBox.Length; i++)
					{
						// Only the box at the saved control index is checked.
						if (i == SecurePrefs.GetInt("currControl"))
							checkBox[i].isChecked = true;
						else
							checkBox[i].isChecked = false;
					}
					
					//Extra Settings
					extraCheckbox[0].isChecked = (SecurePrefs.GetInt("displayDamage") == 1) ? true : false ;
					extraCheckbox[1].isChecked = (SecurePrefs.GetInt("displayEnemyStats") == 1) ? true : false ;	
					disListID = 5;
					break;

				case 4:
					disListID = 0;
					break;

			}

			ShowSubMenu();
		}
	}

	public virtual void ShowSubMenu()
	{

		// Every entry but the chosen one shrinks to zero in half the duration, while the chosen
		// one moves to movePoints[1], the top slot.
		for (int i = 0; i < 5; i++)
		{
			if (i != selectID)
			{
				listScale[i] = list[i].gameObject.GetComponent<TweenScale>();
				listScale[i].from = new UnityEngine.Vector3(0.00333f, 0.00333f, 0.00333f);
				listScale[i].to = new UnityEngine.Vector3(0, 0, 0);
				listScale[i].delay = delay;
				listScale[i].duration = duration / 2;
				listScale[i].Play(true);
			}
		}

		list[selectID].from = list[selectID].transform.localPosition;
		list[selectID].to = movePoints[1];
		list[selectID].delay = delay;
		list[selectID].duration = duration;
		list[selectID].Play(true);
		BackButton.Play(false);
		BackButton2.Play(true);
		DisplayList[disListID].SetActiveRecursively(true);
	}

	public virtual void BackToPrevious()
	{
		// Always returns to the options state, then plays the submenu tweens backwards.
		uiState = UIState.options;
		for (int i = 0; i < DisplayList.Length; i++)
		{
			DisplayList[i].SetActiveRecursively(false);
		}
		list[selectID].Play(false);
		for (int i = 0; i < 5; i++)
		{
			if (i != selectID)
				listScale[i].Play(false);
		}
		BackButton.Play(true);
		BackButton2.Play(false);
		selectID = 0;
	}

	public virtual void OnSoundChange(float val)
	{
		// A val of 0.756 shows 76%, and the raw value goes straight to the audio manager.
		soundText.text = UnityEngine.Mathf.Round(val * 100) + "%";
		Audio.Manager.soundVolume = val;
	}

	public virtual void OnMusicChange(float val)
	{
		musicText.text = UnityEngine.Mathf.Round(val * 100) + "%";
		Audio.Manager.musicVolume = val;
	}

	public virtual void AccessGalaxyMap()
	{
		uiState = UIState.mission;
		Audio.Manager.PlayMissionSelect();
		Mission.Manager.StartCoroutine_Auto(Mission.Manager.OpenMap());
	}

	public virtual void CloseStore()
	{
		Store.SetActiveRecursively(false);
	}

	public virtual void OnStore()
	{
		// Remembers the screen that opened the store.
		formerUIState = uiState;
		uiState = UIState.upgrades;
		Upgrades.Manager.OnPage(0);
	}

	public virtual void GetTitanium(float val)
	{
		Game.Manager.GetTitanium(val);
	}

	public virtual void GainExp(int val)
	{
		Game.Manager.GainExp(val);
	}

	public virtual void OpenInventory()
	{
		uiState = UIState.armory;
		Item.Manager.OpenInventory();
	}

	public virtual void HideController()
	{
		controlGO.SetActiveRecursively(false);
		menuListGO.SetActiveRecursively(true);
	}

	public virtual void CurrentControl(int id)
	{
		SecurePrefs.SetInt("currControl", id);
	}

	public virtual void ExtraSettings(int id)
	{
		// Stores each setting as 1 or 0. SelectOption reads them back and treats only 1 as
		// checked.
		if (id == 0) SecurePrefs.SetInt("displayDamage", (extraCheckbox[0].isChecked == false) ? 0 : 1);
		if (id == 1) SecurePrefs.SetInt("displayEnemyStats", (extraCheckbox[1].isChecked == false) ? 0 : 1);
	}

	public virtual void Quit(int isquit)
	{
		// 1 quits, and any other value just closes the exit panel.
		if (isquit == 1) UnityEngine.Application.Quit();
		else ExitPanel.SetActiveRecursively(false);
	}

	public virtual void OnWarpedia()
	{
		uiState = UIState.warpedia;
		Warpedia.Manager.OnPage(0);
	}

	//END OF CUSTOM FUNCTIONS ========================================

	public virtual void Main() { }
}
