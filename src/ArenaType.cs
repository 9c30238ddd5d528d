/*
 * Names the three kinds of play area: maze, arena and boss.
 */
using System;

[Serializable]
public enum ArenaType {  Maze, Arena, Boss }
