/*
 * Drives a two-level menu by chaining tweens. Picking a main entry slides the others right and
 * moves the picked one into the first entry's place; its finish callback then switches SlideTween
 * to that entry's sub-list and cascades it down. Going back runs these steps in reverse, with
 * VerClose counting finished tweens in ctr until HorReverse restores the main list. exceptionID
 * and exceptionID2 hold the picked indices, and 0 also means none, so index 0 cannot be picked.
 */
using UnityEngine;

[System.Serializable]
public class UIController : MonoBehaviour {
	
	public GameObject Robot;
	
	public float delay = 0.1f;
	public float duration = 0.2f;
	public int exceptionID;
	public int exceptionID2;
	
	public TweenScale BackButton;
	public TweenScale BackButton2;
	public TweenPosition[] SlideTween;
	public TweenPosition[] SlideTweenTier;
	public TweenPosition[] MenuList;
	public TweenPosition[] OptionsList;
	public TweenPosition[] ArmoryList;
	public TweenPosition HeaderTween;
	private Vector3 headerPosition;
	public GameObject[] DisplayList;
	
	public int ctr;
	
	public virtual void NextMenu(int param) {
		if (exceptionID == param)
			return;
		
		exceptionID = param;
		SlideTween = MenuList;	// initial container (Armory, Options, Gallery etc..)
		switch (param) {
			case 2:
			TweenSliderHor("ShowArmoryList");	// Show container 2
			break;
			
			case 3:
			TweenSliderHor("ShowOptionsList");	// Show container 3
			break;
		}
	}
	
	public virtual void TweenSliderHor(string targetFxn) {
		headerPosition = SlideTween[0].transform.localPosition;
		int i;
		for (i=0; i<SlideTween.Length; ++i) {
			if (i != exceptionID) {
				SlideTween[i].from = SlideTween[i].transform.localPosition;
				SlideTween[i].to = new Vector3(SlideTween[i].from.x + 2, SlideTween[i].from.y, SlideTween[i].from.z);
				SlideTween[i].delay = i * delay;
				SlideTween[i].duration = duration;
				SlideTween[i].Play(true);
			}
		}
		
		HeaderTween = SlideTween[exceptionID];
		SlideTween[exceptionID].from = SlideTween[exceptionID].transform.localPosition;
		SlideTween[exceptionID].to = headerPosition;
		// After the loop i equals the list length, so the picked entry starts last. Example: with
		// delay 0.1, four entries and exceptionID 2, entries 0, 1 and 3 start at 0, 0.1 and 0.3 s,
		// and entry 2 starts at 0.4 s and then calls targetFxn.
		SlideTween[exceptionID].delay = i * delay;
		SlideTween[exceptionID].duration = duration;
		SlideTween[exceptionID].callWhenFinished = targetFxn;
		SlideTween[exceptionID].Play(true);
	}
	
	public virtual void ShowOptionsSelection(int param) {
		if (exceptionID2 == param)
			return;
			
		exceptionID2 = param;
		SlideTweenTier = OptionsList;	// second tier of submenus (Options container)
		switch (param) {
			case 4:
			TweenSliderHor2("ShowCredits");
			break;
		}
	}
	
	public virtual void TweenSliderHor2(string targetFxn) {
		BackButton.Play(false);
		BackButton2.Play(true);
		
		headerPosition = SlideTweenTier[0].transform.localPosition;
		int i;
		for (i=0; i<SlideTweenTier.Length; ++i) {
			if (i != exceptionID2) {
				SlideTweenTier[i].from = SlideTweenTier[i].transform.localPosition;
				SlideTweenTier[i].to = new Vector3(SlideTweenTier[i].from.x + 2, SlideTweenTier[i].from.y, SlideTweenTier[i].from.z);
				SlideTweenTier[i].delay = i * delay;
				SlideTweenTier[i].duration = duration;
				SlideTweenTier[i].Play(true);
			}
		}
		
		SlideTweenTier[exceptionID2].from = SlideTweenTier[exceptionID2].transform.localPosition;
		SlideTweenTier[exceptionID2].to = headerPosition;
		SlideTweenTier[exceptionID2].delay = i * delay;
		SlideTweenTier[exceptionID2].duration = duration;
		SlideTweenTier[exceptionID2].callWhenFinished = targetFxn;
		SlideTweenTier[exceptionID2].Play(true);
	}
	
	public virtual void BackToPrevious() {
		BackButton2.Play(false);
		BackButton.Play(true);
		
		int i;
		for (i=0; i<DisplayList.Length; ++i) DisplayList[i].SetActiveRecursively(false);
		
		// Tier entries reverse starting from the last one, staggered, and lose their callbacks so
		// finishing the reverse fires nothing; exceptionID2 then drops to 0.
		for (i = SlideTweenTier.Length - 1; i > -1; i--) {
			SlideTweenTier[i].delay = (SlideTween.Length - 1 - i) * delay;
			SlideTweenTier[i].callWhenFinished = string.Empty;
			SlideTweenTier[i].Play(false);
		}
		
		exceptionID2 = 0;
	}
	
	public virtual void ShowArmoryList() {
		SlideTween[exceptionID].callWhenFinished = "";
		BackButton.Play(true);
		SlideTween = ArmoryList;
		TweenSliderVer();
	}
	
	public virtual void ShowOptionsList() {
		SlideTween[exceptionID].callWhenFinished = "";
		BackButton.Play(true);
		SlideTween = OptionsList;
		TweenSliderVer();
	}
	
	public virtual void ShowCredits() {		
		DisplayList[0].SetActiveRecursively(true);
	}

	public virtual void TweenSliderVer() {
		HeaderTween.gameObject.SetActiveRecursively(false);
		// Entry 0 holds at the first menu slot while each later entry slides from the slot above
		// to its own, so the sub-list unfolds downward; every index used must also exist in
		// MenuList.
		SlideTween[0].from = MenuList[0].from;
		SlideTween[0].to = MenuList[0].from;
		SlideTween[0].delay = delay;
		SlideTween[0].duration = duration;
		SlideTween[0].gameObject.SetActiveRecursively(true);
		SlideTween[0].Play(true);

		for (int i=1; i<SlideTween.Length; ++i) {
			SlideTween[i].from = MenuList[i - 1].from;
			SlideTween[i].to = MenuList[i].from;
			SlideTween[i].delay = i * delay;
			SlideTween[i].duration = duration;
			SlideTween[i].gameObject.SetActiveRecursively(true);
			SlideTween[i].Play(true);
		}
	}
	
	public virtual void BackToMain() {
		ctr = SlideTween.Length;
		HeaderTween.gameObject.SetActiveRecursively(true);
		VerReverse();
	}
	
	public virtual void VerReverse() {
		for (int i= SlideTween.Length - 1; i > -1; i--) {
			SlideTween[i].callWhenFinished = "VerClose";
			// Later entries start first. With three entries, the delays for indices 0, 1 and 2 are
			// 0.2, 0.1 and 0, so they finish from the end back, which matches the order in which
			// VerClose counts ctr down.
			SlideTween[i].delay = (SlideTween.Length - 1 - i) * delay;
			SlideTween[i].duration = duration;
			SlideTween[i].Play(false);
		}
	}
	
	public virtual void VerClose() {
		ctr--;
		// ctr picks the entry to close by count, not by which tween finished, so it relies on the
		// reverse finish order set in VerReverse. Each closed entry is parked at headerPosition.
		SlideTween[ctr].callWhenFinished = string.Empty;
		SlideTween[ctr].gameObject.SetActiveRecursively(false);
		SlideTween[ctr].transform.localPosition = headerPosition;

		if (ctr <= 0)	HorReverse();
	}

	public virtual void HorReverse() {
		BackButton.Play(false);
		// Back on MenuList, the picked entry returns first, and exceptionID drops to 0 so the
		// entry just used can be picked again.
		SlideTween = MenuList;
		SlideTween[exceptionID].delay = delay;
		SlideTween[exceptionID].callWhenFinished = string.Empty;
		SlideTween[exceptionID].Play(false);

		for (int i= SlideTween.Length - 1; i > -1; i--) {
			if (i != exceptionID) {
				SlideTween[i].delay = (SlideTween.Length - 1 - i) * delay;
				SlideTween[exceptionID].duration = duration;
				SlideTween[i].Play(false);
			}
		}
		
		exceptionID = 0;
	}
	
	public virtual void LoadMain(int isScene) {
		Game.Manager.LoadScene(isScene);
	}
}
