/*
 * Serializable stage statuses; locked is 0, so default values read locked.
 */
using UnityEngine;
using System;

[Serializable]
public enum StageStatus{
	locked,
	unlocked,
	completed
}
