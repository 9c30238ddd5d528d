/*
 * Drives a tweened menu whose entries are pairs of TweenPosition objects: the even one of each
 * pair slides vertically and the odd one horizontally. Choosing a main entry (NextMenu) slides the
 * other rows off to the right, then ShowOptionsList swaps in the submenu and cascades it in.
 * Choosing a submenu entry repeats the slide and opens a display panel. Tweens chain these steps
 * by naming the method to run when they finish, and exceptionID, exceptionList, verticalSlideDone
 * and isClosing hold input until each chain ends.
 */
using System.Collections;

[System.Serializable]
public class UIController2 : UnityEngine.MonoBehaviour {

	public UnityEngine.GameObject Robot;
	public float delay;
	public float duration;
	/// <summary>
	/// Slot 0 holds the chosen main-menu entry and slot 1 the chosen submenu entry. 0 means none,
	/// and the same entry is refused twice in a row.
	/// </summary>
	public int[] exceptionList;
	public int exceptionID;
	public bool[] horBool;
	public bool[] verBool;
	public TweenScale BackButton;
	public TweenScale BackButton2;
	public TweenPosition[] HorSlider;
	public TweenPosition[] VerSlider;
	public UnityEngine.Component[] SlideTween;
	/// <summary>
	/// Resting local positions of the vertical sliders, captured in Start. Index 0 is the top slot
	/// that a chosen row moves to.
	/// </summary>
	public UnityEngine.Vector3[] guidePos;
	public TweenPosition[] MenuList;
	public TweenPosition[] OptionsList;
	public TweenPosition[] ArmoryList;
	private TweenPosition[] TempList;
	public UnityEngine.GameObject[] DisplayList;
	public bool verticalSlideDone;
	public int verSlideCtr;
	public int revVerSlideCtr;
	public int disListID;
	public bool isClosing;


	public UIController2()
	{
		duration = 0.2f;
		exceptionList = new int[5];
		
	}

	public virtual void LoadMain(int isScene) => Game.Manager.LoadScene(isScene);

	public virtual void Start()
	{
		// guidePos is filled from the main menu's vertical sliders, so it needs at least that many
		// entries, and later lists reuse these slots.
		LoadList(MenuList);
		for (int i = 0; i < VerSlider.Length; i++)
		{
			guidePos[i] = VerSlider[i].transform.localPosition;
		}
	}

	public virtual void LoadList(TweenPosition[] List)
	{
		// Splits the list in half by index. With 10 tweens, indices 0,2,4,6,8 become the vertical
		// sliders and 1,3,5,7,9 the horizontal ones, paired by position.
		VerSlider = new TweenPosition[List.Length / 2];
		HorSlider = new TweenPosition[List.Length / 2];
		int verCount = 0;
		int horCount = 0;
		for (int i = 0; i < List.Length; i++)
		{
			if (i % 2 == 0)
			{
				VerSlider[verCount] = List[i];
				verCount++;
			}
			else
			{

				HorSlider[horCount] = List[i];
				horCount++;
			}

		}
	}
	public virtual void HorizontalSlide(string targetFxn)
	{
		int i = 0;
		// i keeps its final value (the slider count) after the loop, so the selected vertical
		// slider starts only after every horizontal one has begun.
		for (; i < HorSlider.Length; i++)
		{
			if (i != exceptionID)
			{
				HorSlider[i].from = HorSlider[i].transform.localPosition;
				// Each row other than the chosen one is pushed 1000 units right from where it
				// stands. The i-th row starts i*delay later, so rows leave top to bottom.
				HorSlider[i].to = new UnityEngine.Vector3(HorSlider[i].from.x + 1000, HorSlider[i].from.y, HorSlider[i].from.z);
				HorSlider[i].delay = i * delay;
				HorSlider[i].duration = duration;
				HorSlider[i].Play(true);
				horBool[i] = true;
			}
		}
		VerSlider[exceptionID].from = VerSlider[exceptionID].transform.localPosition;
		// The chosen row's vertical slider rises to the top slot and, on arrival, triggers
		// targetFxn.
		VerSlider[exceptionID].to = guidePos[0];
		VerSlider[exceptionID].delay = i * delay;
		VerSlider[exceptionID].duration = duration;
		VerSlider[exceptionID].callWhenFinished = targetFxn;
		VerSlider[exceptionID].Play(true);
		verBool[exceptionID] = true;

	}

	public virtual void ContentHide()
	{
		VerSlider[exceptionID].delay = delay;
		// Clearing the callback keeps the finished slide from running the target method again. The
		// chosen row's horizontal part is hidden along with all the others.
		VerSlider[exceptionID].callWhenFinished = string.Empty;
		HorSlider[exceptionID].gameObject.SetActiveRecursively(false);

		for (int i = 0; i < HorSlider.Length; i++)
		{
			if (i != exceptionID)
			{
				HorSlider[i].delay = i * delay;
				HorSlider[i].gameObject.SetActiveRecursively(false);
			}
		}
	}

	public virtual void VerticalSlide(string targetFxn)
	{
		// Slider 0 tweens from and to the top slot, so it stays still yet still reports targetFxn
		// after delay.
		VerSlider[0].from = guidePos[0];
		VerSlider[0].to = guidePos[0];
		VerSlider[0].delay = delay;
		VerSlider[0].duration = duration;
		VerSlider[0].callWhenFinished = targetFxn;
		VerSlider[0].gameObject.SetActiveRecursively(true);
		VerSlider[0].Play(true);
		verBool[0] = true;
		for (int i = 1; i < VerSlider.Length; i++)
		{
			// Each later slider starts at the slot above its own and drops into place one delay
			// apart, so the list unrolls downward. Each one reports targetFxn when done.
			VerSlider[i].from = guidePos[i - 1];
			VerSlider[i].to = guidePos[i];
			VerSlider[i].delay = i * delay;
			VerSlider[i].duration = duration;
			VerSlider[i].callWhenFinished = targetFxn;
			VerSlider[i].gameObject.SetActiveRecursively(true);
			VerSlider[i].Play(true);
			verBool[i] = true;
		}
	}

	public virtual void SliderUnlock()
	{
		verSlideCtr++;
		// Counts the finish callbacks from VerticalSlide. The fifth one unlocks input, so this
		// expects a five-row list.
		if (verSlideCtr >= 5)
		{
			verticalSlideDone = true;
			verSlideCtr = 0;
		}
	}

	public virtual void SliderUnlockOptions()
	{
		UnityEngine.Debug.Log(">>>>>>>");
		verticalSlideDone = true;
	}

	public virtual void ReverseVerticalSlide(string str)
	{
		// MenuClose counts this down once per finished tween.
		revVerSlideCtr = VerSlider.Length;
		for (int i = VerSlider.Length - 1; i >= 0; i--)
		{
			VerSlider[i].callWhenFinished = str;
			// The last slider starts first with no delay and slider 0 starts last, so the list
			// rolls up from the bottom.
			VerSlider[i].delay = (VerSlider.Length - 1 - i) * delay;
			VerSlider[i].duration = duration;
			// verBool marks sliders that were played forward. Those are played in reverse here and
			// then marked clear.
			VerSlider[i].Play(!verBool[i]);
			verBool[i] = false;
		}
	}

	public virtual void MenuClose()
	{
		revVerSlideCtr--;
		// Hides one slider per callback, from the highest index down, whichever tween finished,
		// and parks it at the top slot. With five sliders the calls hide 4, 3, 2, 1, 0, and the
		// fifth call restores the main menu's arrays and slides its rows back.
		VerSlider[revVerSlideCtr].callWhenFinished = string.Empty;
		VerSlider[revVerSlideCtr].gameObject.SetActiveRecursively(false);
		VerSlider[revVerSlideCtr].transform.localPosition = guidePos[0];
		if (revVerSlideCtr <= 0)
		{
			LoadList(MenuList);
			ReverseHorizontalSlide();
		}
	}

	public virtual void ReverseHorizontalSlide()
	{
		// Undoes HorizontalSlide: the chosen row drops back and the others return from the right.
		// The highest index starts after one delay and index 0 after HorSlider.Length delays.
		VerSlider[exceptionID].delay = delay;
		VerSlider[exceptionID].gameObject.SetActiveRecursively(true);
		VerSlider[exceptionID].Play(false);
		verBool[exceptionID] = false;
		for (int i = HorSlider.Length - 1; i > -1; i--)
		{
			if (i != exceptionID)
			{
				HorSlider[i].delay = (HorSlider.Length - i) * delay;
				HorSlider[i].callWhenFinished = string.Empty;
				HorSlider[i].gameObject.SetActiveRecursively(true);
				HorSlider[i].Play(false);
				horBool[i] = false;
			}
		}
		// Resetting exceptionID to 0 is what BackToPrevious waits for, and clearing isClosing lets
		// the back actions run again.
		exceptionID = 0;
		isClosing = false;
	}

	//START OF CUSTOM FUNCTIONS ======================================

	public virtual void SelectOption(int param)
	{
		// Accepted only once the submenu has finished sliding in, and only for an entry not
		// already open. Entries 1 and 2 open panels 1 and 2, while 3 and 4 both open panel 0.
		if (verticalSlideDone && exceptionList[1] != param)
		{
			exceptionList[1] = param;
			exceptionID = exceptionList[1];
			verticalSlideDone = false;
			// Kept so BackToPrevious can reload this list after the rows return.
			TempList = OptionsList;
			switch (param)
			{
				case 1:
					disListID = 1;
					HorizontalSlide("DisplayOptions");
					break;

				case 2:
					disListID = 2;
					HorizontalSlide("DisplayOptions");
					break;

				case 3:
					disListID = 0;
					HorizontalSlide("DisplayOptions");
					break;

				case 4:
					disListID = 0;
					HorizontalSlide("DisplayOptions");
					break;
			}
		}
	}

	public virtual void SelectArmory(int param)
	{
		if (verticalSlideDone && exceptionList[1] != param)
		{
			exceptionList[1] = param;
			exceptionID = exceptionList[1];
			verticalSlideDone = false;
			// Every armory entry opens panel 3.
			TempList = ArmoryList;
			switch (param)
			{
				case 1:
					disListID = 3;
					HorizontalSlide("DisplayOptions");
					break;

				case 2:
					disListID = 3;
					HorizontalSlide("DisplayOptions");
					break;

				case 3:
					disListID = 3;
					HorizontalSlide("DisplayOptions");
					break;

				case 4:
					disListID = 3;
					HorizontalSlide("DisplayOptions");
					break;
			}
		}
	}

	public virtual IEnumerator BackToPrevious()
	{
		// Ignored while a slide is running or another close is under way.
		if (verticalSlideDone && isClosing == false)
		{
			isClosing = true;
			BackButton2.Play(false);
			BackButton.Play(true);
			VerSlider[exceptionID].callWhenFinished = string.Empty;
			for (int i = 0; i < DisplayList.Length; i++)
			{
				DisplayList[i].SetActiveRecursively(false);
			}
			ReverseHorizontalSlide();

			// Waits a frame at a time until exceptionID is 0. It then reloads the submenu arrays
			// and restores exceptionID to the chosen entry, and clears slot 1 so that entry can be
			// picked again.
			while (exceptionID != 0)
			{
				yield return null;
			}
			LoadList(TempList);
			exceptionID = exceptionList[1];
			exceptionList[1] = 0;

			yield return null;
		}
	}
	public virtual IEnumerator DisplayOptions()
	{
		// Runs as the finish callback of the chosen row. Input stays locked for one more second
		// after the panel appears.
		BackButton2.Play(true);
		BackButton.Play(false);
		VerSlider[exceptionID].callWhenFinished = string.Empty;
		DisplayList[disListID].SetActiveRecursively(true);
		yield return new UnityEngine.WaitForSeconds(1);
		verticalSlideDone = true;
	}

	public virtual void BackToMain()
	{
		if (verticalSlideDone && isClosing == false)
		{
			isClosing = true;
			BackButton.Play(false);
			// The closing slide and MenuClose work on the main-menu entry, and clearing slot 0
			// lets NextMenu accept it again.
			exceptionID = exceptionList[0];
			exceptionList[0] = 0;
			ReverseVerticalSlide("MenuClose");
		}
	}

	public virtual void NextMenu(int param)
	{
		if (exceptionList[0] != param)
		{
			exceptionList[0] = param;
			exceptionID = exceptionList[0];
			verticalSlideDone = false;
			// 2 opens the armory list and 3 the options list. Other values record the choice and
			// clear verticalSlideDone without starting a slide.
			switch (param)
			{
				case 2:
					TempList = ArmoryList;
					HorizontalSlide("ShowOptionsList");
					break;

				case 3:
					TempList = OptionsList;
					HorizontalSlide("ShowOptionsList");
					break;
			}
		}
	}

	public virtual void ShowOptionsList()
	{
		// ContentHide must run while VerSlider and HorSlider still hold the main menu, before
		// LoadList swaps in TempList. SliderUnlock then counts the new rows in.
		exceptionID = exceptionList[0];
		ContentHide();
		LoadList(TempList);
		VerticalSlide("SliderUnlock");
		BackButton.Play(true);
	}

	//END OF CUSTOM FUNCTIONS =======================================

	public virtual void Main() { }
}
