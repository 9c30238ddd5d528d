/*
 * Drives one mission button on a map. On enable it picks the mission's state from saved prefs or
 * from the mission manager, writes that state back to the manager, and shows or hides the arrow,
 * lock, done and label widgets to match. Clicks go through OnMission, which lets every state
 * except Lock select the mission. The button hides itself when its parent object is inactive.
 */
using UnityEngine;
using System;

[Serializable]
public class MissionObject : MonoBehaviour
{
	public GameObject parent;
	public MissionState state;
	public UISprite planetSprite;
	public UISprite lockSprite;
	public UISprite doneSprite;
	public UIFilledSprite arrowSprite;
	public UILabel missionLabel;
	public UILabel indexLabel;
	/// <summary>
	/// Indexes Mission.Manager.missions and also forms the saved key, so index 3 reads "Mission3".
	/// </summary>
	public int missionIndex;
	private int stars;
	private int kills;
	public virtual void OnEnable()
	{
		// Saved state wins unless TestLevels is set. The stored int is cast with no range check,
		// so a value outside the enum matches no case below and leaves the widgets unchanged.
		if (SecurePrefs.HasKey("Mission" + missionIndex) && !Mission.Manager.TestLevels)
		{
			state = (MissionState)SecurePrefs.GetInt("Mission" + missionIndex);
		}
		else
		{
			state = Mission.Manager.missions[missionIndex].state;
		}
		// Writes the chosen state back, so the manager and this button agree even when the state
		// came from prefs.
		Mission.Manager.missions[missionIndex].state = state;
		if (parent.active)
		{
			switch (state)
			{
				case MissionState.Lock:
				{
					arrowSprite.gameObject.SetActiveRecursively(true);
					arrowSprite.color = Color.white;
					// Mission 0's arrow keeps its current fill; every later mission shows a full
					// arrow.
					if (missionIndex != 0)
					{
						arrowSprite.fillAmount = 1f;
					}
					indexLabel.gameObject.SetActiveRecursively(false);
					doneSprite.gameObject.SetActiveRecursively(false);
					missionLabel.gameObject.SetActiveRecursively(true);
					lockSprite.gameObject.SetActiveRecursively(true);
					break;
				}
				case MissionState.Unlock:
				{
					arrowSprite.gameObject.SetActiveRecursively(true);
					arrowSprite.color = Color.white;
					if (missionIndex != 0)
					{
						arrowSprite.fillAmount = 1f;
					}
					indexLabel.gameObject.SetActiveRecursively(true);
					doneSprite.gameObject.SetActiveRecursively(false);
					missionLabel.gameObject.SetActiveRecursively(true);
					lockSprite.gameObject.SetActiveRecursively(false);
					break;
				}
				case MissionState.Current:
				{
					arrowSprite.gameObject.SetActiveRecursively(true);
					arrowSprite.color = Color.white;
					if (missionIndex != 0)
					{
						arrowSprite.fillAmount = 1f;
					}
					missionLabel.gameObject.SetActiveRecursively(true);
					indexLabel.gameObject.SetActiveRecursively(true);
					doneSprite.gameObject.SetActiveRecursively(false);
					lockSprite.gameObject.SetActiveRecursively(false);
					break;
				}
				case MissionState.Done:
				{
					arrowSprite.gameObject.SetActiveRecursively(true);
					// Done is the only state that tints the arrow green.
					arrowSprite.color = Color.green;
					if (missionIndex != 0)
					{
						arrowSprite.fillAmount = 1f;
					}
					indexLabel.gameObject.SetActiveRecursively(true);
					doneSprite.gameObject.SetActiveRecursively(true);
					missionLabel.gameObject.SetActiveRecursively(true);
					lockSprite.gameObject.SetActiveRecursively(false);
					break;
				}
			}
		}
		else
		{
			// With the parent hidden, the button deactivates itself and skips all widget setup.
			gameObject.SetActiveRecursively(false);
		}
	}

	public virtual void OnCurrent()
	{
		missionLabel.gameObject.SetActiveRecursively(true);
		indexLabel.gameObject.SetActiveRecursively(true);
	}

	public virtual void OnMission()
	{
		switch (state)
		{
			// Lock only logs; Unlock, Current and Done all select the mission through the manager.
			case MissionState.Lock:
			{
				Debug.Log("This mission is locked.");
				break;
			}
			case MissionState.Unlock:
			{
				Debug.Log("This mission is Unlocked.");
				Mission.Manager.SetMission(missionIndex);
				break;
			}
			case MissionState.Current:
			{
				Mission.Manager.SetMission(missionIndex);
				break;
			}
			case MissionState.Done:
			{
				Mission.Manager.SetMission(missionIndex);
				break;
			}
		}
	}

	public virtual void OnDisable()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void Main()
	{
	}
}
