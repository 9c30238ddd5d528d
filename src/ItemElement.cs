/*
 * Shows one catalog item, chosen by index, as a list entry and lets its button buy or equip it.
 * SetInfo fills the labels and icon from Item.Manager.item[i], picks the locked or unlocked look,
 * and stores i as the button's parameter, so Buy or BuyUpgrade receives the same index. Both
 * either place an unlocked item into a slot on Item.Manager or ask Item.Manager.Buy to purchase
 * it, then call SetInfo again to redraw.
 */
using UnityEngine;

[System.Serializable]
public class ItemElement : MonoBehaviour
{
    public UIButtonEvent button;
    public UISprite icon;
    public UILabel Name;
    public UILabel Price;
    public UILabel Stats;
    public UILabel Rank;

    public int index;
    /// <summary>
    /// Passed unchanged to Item.Manager.Buy by both purchase methods.
    /// </summary>
    public int level = -1;
    public GameObject LockedGO;
    public GameObject UnLockedGO;
    public virtual void OnEnable()
    {
        if (index > -1) SetInfo(index);                
    }

    public virtual void SetInfo(int i)
    {        
        Name.text = Item.Manager.item[i].Name;
        // Items whose type is WeaponType.None route the button to BuyUpgrade; for other types the
        // target's function name is left as it was set.
        if (Item.Manager.item[i].type == WeaponType.None) button.targets[0].functionName = "BuyUpgrade";

        if (Item.Manager.item[i].unlocked == false)
        {
            Price.text = Item.Manager.item[i].price + "";
            // A locked item can be bought once playerLevel reaches its level; below that the rank
            // requirement is shown instead.
            if (Game.Manager.playerLevel >= Item.Manager.item[i].level)
            {
                LockedGO.SetActiveRecursively(false);
                UnLockedGO.SetActiveRecursively(true);
            }
            else
            {
                Rank.text = Item.Manager.OnLocalize("Rank " + Item.Manager.item[i].level);
                LockedGO.SetActiveRecursively(true);
                UnLockedGO.SetActiveRecursively(false);
            }
        }
        else
        {
            LockedGO.SetActiveRecursively(false);
            UnLockedGO.SetActiveRecursively(true);
            Price.text = Item.Manager.OnLocalize("Equip");
        }

        // Applied after the branches above so an equipped item shows Equipped in place of Equip.
        if (Item.Manager.item[i].equipped) 
            Price.text = Item.Manager.OnLocalize("Equipped");

        Stats.text = Item.Manager.item[i].description;

        icon.spriteName = Item.Manager.item[i].modelName;
        button.targets[0].param = i;
        index = i;
        icon.MakePixelPerfect();
        // If the parent is inactive, the entry and all its children are switched off, undoing the
        // LockedGO or UnLockedGO activation above.
        if (transform.parent != null && transform.parent.gameObject.active == false) 
            gameObject.SetActiveRecursively( false );
    }

    public virtual void Buy (int i)
    {
        if (Item.Manager.item[i].unlocked)
        {
            // An equipped item is stored again into the occupied slot already holding it; an
            // unequipped one goes into the first free slot. Example: slots holding 3, nothing,
            // nothing put unequipped item 5 into slot 1. With no matching or free slot nothing
            // changes.
            for( int a = 0; a < Item.Manager.Slot.Length; a ++ )            
                if( Item.Manager.item[i].equipped ) 
                {
                    if (Item.Manager.Slot[a].isOccupied && Item.Manager.Slot[a].index == i)
                    {
                        Item.Manager.Slot[a].StoreItem(i, gameObject);
                        Game.Manager.StoreWeapon(a, i);

                        Item.Manager.item[i].equipped = true;
                        SetInfo(i);
                        break;
                    }
                }
                else if (!Item.Manager.Slot[a].isOccupied)
                {
                    Item.Manager.Slot[a].StoreItem(i, gameObject);
                    Game.Manager.StoreWeapon(a, i);
                    Item.Manager.item[i].equipped = true;
                    SetInfo(i);
                    break;
                }
        }
        else if (Item.Manager.Buy(i, level))
        {
            SetInfo(i);
        }   
    }

    /// <summary>
    /// Same flow as Buy but over the Upgrades slots, and without recording the choice through
    /// Game.Manager.StoreWeapon.
    /// </summary>
    public virtual void BuyUpgrade(int i)
    {
        if (Item.Manager.item[i].unlocked)
        {
            for (int a = 0; a < Item.Manager.Upgrades.Length; a++)
                if (Item.Manager.item[i].equipped)
                {
                    if (Item.Manager.Upgrades[a].isOccupied)
                        if (Item.Manager.Upgrades[a].index == i)
                        {
                            Item.Manager.Upgrades[a].StoreItem(i, gameObject);
                            Item.Manager.item[i].equipped = true;
                            SetInfo(i);
                            break;
                        }                        
                }
                else if (!Item.Manager.Upgrades[a].isOccupied)
                {
                    Item.Manager.Upgrades[a].StoreItem(i, gameObject);
                    Item.Manager.item[i].equipped = true;
                    SetInfo(i);
                    break;
                }
        }
        else if (Item.Manager.Buy(i, level))
        {
            SetInfo(i);
        }
    }
}
