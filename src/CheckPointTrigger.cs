/*
 * Lists six checkpoint roles: three spawns, area trap, exit and enemy activator.
 */
using UnityEngine;
using System;

[Serializable]
public enum CheckPointTrigger { MazeSpawn, ArenaSpawn, BossSpawn, AreaTrap, Exit, EnemyActivator }
