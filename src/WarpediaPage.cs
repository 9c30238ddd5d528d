/*
 * Nine serializable Warpedia pages valued 0 to 8; Main is the default.
 */
using System;

[Serializable]
public enum WarpediaPage
{
	Main,
	Enemies,
	Locations,
	Story,
	Weapons,
	Beam,
	MahineGun,
	Cannon,
	Missile
}
