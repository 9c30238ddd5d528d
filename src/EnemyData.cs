/*
 * A serializable record of an enemy's name, id and base stats, plus a stat multiplier defaulting
 * to 1.
 */
using System;
using UnityEngine;

[Serializable]
public class EnemyData
{
	public string enemyName;
	public EnemyID enemyID;
	public float statMultiplier=1.0f;		//multiply total stat together
	public float baseHealth=0;
	public float baseShield=0;
	public float baseDamage=0;
	public float baseExp=0;
	public float baseCredits=0;
}
