/*
 * Four serializable map directions, valued 0 to 3 in order.
 */
using UnityEngine;
using System;

[Serializable]
public enum MapOrientation {
	Right,
	Left,
	Down,
	Up
}
