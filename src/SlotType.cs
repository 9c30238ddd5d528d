/*
 * Slot kinds; None sits last at 3, so the default is Normal.
 */
using System;

[Serializable]
public enum SlotType
{
	Normal,
	Weapon,
	Upgrade,
	None
}
