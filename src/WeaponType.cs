/*
 * Weapon kinds valued 0 to 3, with None set apart at 1000.
 */
using System;

[Serializable]
public enum WeaponType
{
	Cannon,
	MachineGun,
	Laser,
	Missile,
	None = 1000
}
