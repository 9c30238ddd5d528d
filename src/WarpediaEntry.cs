/*
 * Serializable record of an entry's name, sprite name and two descriptions.
 */
using UnityEngine;
using System;

[System.Serializable]
public class WarpediaEntry
{
	public string Name;
	public string spriteName;
	public string description;
	public string otherDescription;
}
