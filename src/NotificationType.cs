/*
 * Four serializable notification kinds; Alert is 0, the default value.
 */
using UnityEngine;
using System;

[Serializable]
public enum NotificationType {
	Alert,
	Warning,
	Normal,
	Rank
}
