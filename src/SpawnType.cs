/*
 * Three serializable spawn kinds; Normal is 0 and the default.
 */
using System;

[Serializable]
public enum SpawnType
{
	Normal,
	Wave,
	Replacement
}
