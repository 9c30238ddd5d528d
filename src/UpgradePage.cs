/*
 * Six serializable upgrade pages valued 0 to 5; Main is the default.
 */
using System;

[Serializable ()]
public enum UpgradePage
{
	Main,
	Titanium,
	Weapon,
	Ammo,
	Missions,
	Bundles
}
