/*
 * Four serializable modes; Idle is 0 and the default value.
 */
using UnityEngine;
using System;

[Serializable]
public enum Mode{
	Idle,
	Chase,
	Attack,
	Death
}
