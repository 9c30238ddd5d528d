/*
 * Three serializable rarity tiers: Normal 0, Rare 1, Epic 2.
 */
using UnityEngine;
using System;

[Serializable]
public enum WeaponRarity
{
	Normal,
	Rare,
	Epic
}
