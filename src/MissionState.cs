using UnityEngine;
using System;

[Serializable]
public enum MissionState {
	/// <summary>
	/// Values are positional from zero, so inserting a state shifts every later stored value.
	/// </summary>
	Lock,          // locked
	Unlock,         // unlocked
	Current,          // current
	Done,        // completed
}
