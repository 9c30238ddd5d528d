/*
 * Holds one catalog item in an equipment slot and keeps its index, remaining uses and level in
 * SecurePrefs under indexPrefKey and the same key prefixed with uses and level. OnEnable loads the
 * index, from Game.Manager.slots for non-upgrade slots and from SecurePrefs for upgrade slots, and
 * redraws the icon; StoreItem fills the slot when an ItemElement equips an item, and OnRemove
 * leads through a warning to UnEquip, which empties it. Update turns presses into holds that show
 * the remove button and short taps that choose a weapon. Upgrade bonuses go to the in-game player
 * in scenes 1 and 2 and to the displayed stats in scene 0, and the SaveUses calls here run only in
 * scene 0.
 */
using UnityEngine;

[System.Serializable]
public class ItemPlacement: IgnoreTimeScale
{
	public UISprite icon;
    public UIAtlas DefaultAtlas;
    public UILabel UsesLabel;
	public bool isOccupied = false;
    public int index = -1;
    /// <summary>
    /// Restored from the level key in OnEnable and written back by SaveUses.
    /// </summary>
    [HideInInspector]public int level;
    public SlotType slotType;
    public int uses = 0;
    public bool locked = false;
    public string indexPrefKey;
    public bool selected = false;
    private bool isPressed = false;
    public GameObject removeButton;

    /// <summary>
    /// Position of this slot, used to read Game.Manager.slots and passed to StoreWeapon and the
    /// UnPress calls.
    /// </summary>
    public int SlotNum;
    private int TapCount;
    private float tapTime;

    [HideInInspector]public GameObject GO;

    public virtual void Awake()
    {

    }

    public virtual void OnEnable()
    {
        // An upgrade slot with no saved key seeds the prefs with its current index.
        if( slotType != SlotType.Upgrade)
            index = Game.Manager.slots[SlotNum];
        else if (SecurePrefs.HasKey(indexPrefKey)) 
            index = SecurePrefs.GetInt(indexPrefKey); 
        else SecurePrefs.SetInt(indexPrefKey, index);

        // Uses and level keep their inspector values when no saved key exists.
        if (SecurePrefs.HasKey("uses" + indexPrefKey))
            uses = SecurePrefs.GetInt("uses" + indexPrefKey);
        if (SecurePrefs.HasKey("level" + indexPrefKey))
            level = SecurePrefs.GetInt("level" + indexPrefKey);

        // The uses count is shown only for weapon or inventory slots holding a non-upgrade item;
        // otherwise the label is blanked, and other slot types leave it untouched.
        if (UsesLabel != null)
            if (slotType == SlotType.Weapon || slotType == SlotType.None)
                if (index > -1)
                    if (Item.Manager.item[index].slotType != SlotType.Upgrade) UsesLabel.text = uses + "";
                    else UsesLabel.text = "";
                else UsesLabel.text = "";

        if (index > -1)
        {
            icon.spriteName = Item.Manager.item[index].modelName;
            icon.atlas = DefaultAtlas;
            isOccupied = true;
            // Loading an index marks the item equipped, so its shop entry reads Equipped.
            Item.Manager.item[index].equipped = true;
            icon.MakePixelPerfect();
        }
        else
        {
            icon.atlas = null;
            icon.spriteName = "";
            isOccupied = false;
        }
        removeButton.SetActiveRecursively(false);
    }

    public virtual void OnDisable()
    {
        if( Application.loadedLevel == 0) SaveUses( );
    }

    public virtual void SaveUses(GameObject go )
    {
        SecurePrefs.SetInt(indexPrefKey, index);
        SecurePrefs.SetInt("uses" + indexPrefKey, uses);
        SecurePrefs.SetInt("level" + indexPrefKey, level);
        Debug.Log( go.name +" " + Application.loadedLevel);
    }

    public virtual void SaveUses()
    {
        SecurePrefs.SetInt(indexPrefKey, index);
        SecurePrefs.SetInt("uses" + indexPrefKey, uses);
        SecurePrefs.SetInt("level" + indexPrefKey, level);
    }

	/// <summary>
	/// Clears and saves the slot without changing the item's equipped flag or undoing upgrade
	/// bonuses, unlike UnEquip.
	/// </summary>
	public virtual void EmptySlot()
	{        
        icon.atlas = null;
        icon.spriteName = "";
        isOccupied = false;
        index = -1;
        uses = 0;
        if (UsesLabel != null)
            UsesLabel.text = "";
        if (Application.loadedLevel == 0) SaveUses();

    }

    /// <summary>
    /// A click on an inventory slot holding an item opens its detail.
    /// </summary>
    public virtual void OnClick()
    {
        if (slotType == SlotType.None && index > -1) Item.Manager.OnItemDetail(index, this);
    }
    public virtual void OnPress(bool pressed)
    {
        isPressed = pressed;
    }

    public virtual void Update()
    {
        UpdateRealTimeDelta();
        if (isPressed)
        {                        
            // Press time is measured with realTimeDelta, refreshed by UpdateRealTimeDelta each
            // frame.
            tapTime += 1 * realTimeDelta;
            // Past 0.01 s held, an occupied slot shows its remove button and calls UnPressWeapon
            // or UnPressUpgrades with SlotNum on every frame it stays pressed.
            if (tapTime >= 0.01f)
            {                
                if (isOccupied)
                {
                    removeButton.SetActiveRecursively(true);
                    if( Item.Manager.item[index].type != WeaponType.None )
                        Item.Manager.UnPressWeapon( SlotNum );
                    else Item.Manager.UnPressUpgrades( SlotNum );
                }
                else removeButton.SetActiveRecursively(false);
            }            
        }
        else
        {
            // On release, a press shorter than 0.5 s counts as a tap: a weapon slot holding a
            // weapon-type item, or an empty weapon slot, starts ChooseWeapon with its index, which
            // is -1 when empty. A 0.2 s press does both, showing the remove button and then
            // counting as a tap.
            if (tapTime < 0.5f && tapTime > 0)
            {
                if (index > -1)
                {
                    if (Item.Manager.item[index].slotType == SlotType.Weapon && slotType == SlotType.Weapon)
                        Item.Manager.StartCoroutine(Item.Manager.ChooseWeapon(index));
                }
                else if (slotType == SlotType.Weapon) Item.Manager.StartCoroutine(Item.Manager.ChooseWeapon(index));
            }
            // Reset on every unpressed frame so one release is handled once.
            tapTime = 0;
        }
    }

    /// <summary>
    /// The remove button asks through the armory's warning, whose confirm sends UnEquip back here.
    /// </summary>
    public virtual void OnRemove()
    {
        Item.Manager.Warning.OnWarning(gameObject, "UnEquip", Item.Manager.OnLocalize("Remove") + " " + Item.Manager.item[index].Name + "?");
    }

    public virtual void UnEquip()
    {        
        // The item's equipped flag and the GO entry refresh both read index, so they come before
        // it is cleared; the entry is redrawn with the flag already false.
        icon.atlas = null;
        icon.spriteName = "";
        isOccupied = false;
        selected = false;
        Item.Manager.item[index].equipped = false;
        if( GO != null ) GO.GetComponent<ItemElement>().SetInfo(index);

        if ( Item.Manager.item[index].type != WeaponType.None ) //if weapon
        {        
            // For weapons, index is cleared first so StoreWeapon, ChooseWeapon and WeaponChanged
            // all receive -1.
            index = -1;
            Game.Manager.StoreWeapon(SlotNum, index);
            Item.Manager.StartCoroutine(Item.Manager.ChooseWeapon(index));
            if (InGame.Manager != null) InGame.Manager.WeaponChanged(-1);
        }
        else
        {
            // For upgrades, ChooseUpgrade must run with the real index, subtracting its bonuses,
            // before index is cleared.
            ChooseUpgrade(index, -1);
            index = -1;
        }
        uses = 0;
		GO = null;
        if (UsesLabel != null) UsesLabel.text = "";
        if (Application.loadedLevel == 0) SaveUses();
        removeButton.SetActiveRecursively(false);
    }
    /// <summary>
    /// mul is 1 to add the item's bonuses and -1 to remove them; the index parameter hides the
    /// field. Example: an item with maxHealth 20 and mul -1 lowers both health and maxHealth by 20
    /// in scenes 1 and 2, and maxHealthDisplay by 20 in scene 0.
    /// </summary>
    public virtual void ChooseUpgrade( int index,int mul )
    {
        if (Application.loadedLevel == 1 || Application.loadedLevel == 2)
        {
            InGame.Manager.BallComp.PlayerScript.health += Item.Manager.item[index].maxHealth * mul;
            InGame.Manager.BallComp.PlayerScript.maxHealth += Item.Manager.item[index].maxHealth * mul;
            InGame.Manager.BallComp.PlayerScript.shield += Item.Manager.item[index].maxShield * mul;
            InGame.Manager.BallComp.PlayerScript.maxShield += Item.Manager.item[index].maxShield * mul;
            InGame.Manager.BallComp.PlayerScript.healthRegen += Item.Manager.item[index].healthRegen * mul;
            InGame.Manager.BallComp.PlayerScript.shieldRegen += Item.Manager.item[index].shieldRegen * mul;
            // The sum is cast to int, dropping any fraction.
            InGame.Manager.BallComp.PlayerScript.addDamage = (int)(InGame.Manager.BallComp.PlayerScript.addDamage + Item.Manager.item[index].damage * mul);
        }

        if (Application.loadedLevel == 0)
        {
            Game.Manager.maxHealthDisplay += Item.Manager.item[index].maxHealth * mul;
            Game.Manager.maxShieldDisplay += Item.Manager.item[index].maxShield * mul;
            Game.Manager.DisplayPlayerStats();
        }
        // The _index and _stype keys are written in every scene, with -1 marking a removed
        // upgrade.
        if (mul == -1)
        {
            SecurePrefs.SetInt(indexPrefKey + "_index", -1);
            SecurePrefs.SetInt(indexPrefKey + "_stype", (int)slotType);
        }
        else
        {
            SecurePrefs.SetInt(indexPrefKey + "_index", index);
            SecurePrefs.SetInt(indexPrefKey + "_stype", (int)slotType);
        }
    }

    /// <summary>
    /// Reloads the index from SecurePrefs, or seeds the key with the current index, and derives
    /// isOccupied from whether it is 0 or above.
    /// </summary>
    public virtual bool IsOccupied() //for upgrades slot
    {
        if (SecurePrefs.HasKey(indexPrefKey))
            index = SecurePrefs.GetInt(indexPrefKey);
        else SecurePrefs.SetInt(indexPrefKey, index);

        if (index > -1) isOccupied = true;
        else isOccupied = false;

        return isOccupied;
    }

    public virtual void UseConsumable()
    {
    }

    /// <summary>
    /// Fills the slot and its icon only; unlike the GameObject overload it applies no weapon choice
    /// or upgrade bonuses and keeps no GO.
    /// </summary>
    public virtual void StoreItem(int i, int Ilevel)
    {
        isOccupied = true;
        index = i;
        uses = Item.Manager.item[i].uses;

        icon.atlas = DefaultAtlas;
        icon.spriteName = Item.Manager.item[i].modelName;        
        if (Application.loadedLevel == 0) SaveUses();
    }

	public virtual void StoreItem(int i, GameObject go)
	{
		isOccupied = true;
        index = i;
        uses = Item.Manager.item[i].uses;

        icon.atlas = DefaultAtlas;
        icon.spriteName = Item.Manager.item[i].modelName;
        icon.MakePixelPerfect();
		// Remembered so UnEquip can redraw this entry.
		GO = go;
        if (index > -1)
        {
            // Weapons are chosen and marked selected; upgrades add their bonuses with mul 1.
            if (Item.Manager.item[i].type != WeaponType.None)
            {
                Item.Manager.StartCoroutine(Item.Manager.ChooseWeapon(index));
                selected = true;
            }
            else ChooseUpgrade(index, 1);

            // In scenes 1 and 2 the running game is told which weapon is now in this slot.
            if (slotType == SlotType.Weapon && index > -1)
                if (Application.loadedLevel == 1 || Application.loadedLevel == 2) InGame.Manager.WeaponChanged(index);

        }

        if (Application.loadedLevel == 0 ) SaveUses();        
	}
}
