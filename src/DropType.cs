/*
 * Lists drop kinds, numbered from Health at 0 up to Credits at 7.
 */
using System;

[Serializable]
public enum DropType { Health = 0, Shield, Cannon, MachineGun, Laser, Missile, Key, Credits }
