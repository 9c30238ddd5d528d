using System;
/// <summary>
/// 'DestroyEnemies' Destroy all the enemies of that type to complete the mission
/// 'Survival' Survive N minutes, some enemies will spawn
/// 'BeatBoss' Beat the boss to complete the mission
/// 'GetItem' Get an especific item to complete the mission
/// </summary>
[Serializable]
public enum StageType
{
	DestroyEnemies,
	Survival,
	BeatBoss,
	GetItem,
    /// <summary>
    /// BeatTheClock follows the four described kinds; the summary above does not cover it.
    /// </summary>
    BeatTheClock
}
