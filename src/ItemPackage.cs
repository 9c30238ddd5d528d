/*
 * Serializable shop item record holding a name, a price, and titanium cost and amount.
 */
using UnityEngine;
using System;

[Serializable]
public class ItemPackage
{
	public string Name;
	public float price;
	public int titaniumCost;
	public int titaniumAmount;
}
