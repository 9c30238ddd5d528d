/*
 * One catalogue entry's display, unlock, slot and stat data, read and updated by Item.
 */
using UnityEngine;

[System.Serializable]
public class ItemSheet{	
	public string Name;
	public string modelName;
	public WeaponType type;
	[HideInInspector]  public WeaponRarity rarity;
    [HideInInspector]  public int uses=0;
    public bool consumable=false;
	public bool unlocked;
    /// <summary>
    /// Set by Item.Starter when any weapon or upgrade slot references this entry.
    /// </summary>
    [HideInInspector]  public bool equipped;
    [HideInInspector]  public SlotType slotType; 
    /// <summary>
    /// Cast to the Level enum by Item.GenerateName to build the display name.
    /// </summary>
    public int level;
    public float maxHealth;
    public float maxShield;
    public float healthRegen;
    public float shieldRegen;
    public float damage;
    public float maxDamage;
    public float criticalPercent;
    public float damageMultiplyer;
    public float spdamage;
    public float price;
    [HideInInspector]  public float credits;
    public string description;
   

}
