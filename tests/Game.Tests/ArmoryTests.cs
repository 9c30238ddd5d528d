/*
 * Drives the armory through its static managers: each test opens a page, clicks entries by sending
 * OnClick, and checks credits, unlock and equip flags, slot arrays and labels. Element finds an
 * item's entry on the page for its weapon type. Click presses an entry's button. Tap holds a slot
 * for a set time, and the hold length decides between selecting and removing. Several tests call
 * Play.Title(firstStart: false) after their changes to check that unlocks, credits and slots hold
 * across a return to the title.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ArmoryTests
{
    static Item I => Item.Manager;
    /// <summary>
    /// Indexed by the weapon type's integer value to get the armory page; e.g. a type whose value
    /// is 1 opens page 0. WeaponType.None has no entry here and goes to page 4 instead.
    /// </summary>
    static readonly int[] GridOfType = { 2, 0, 1, 3 };
    /// The element of item i, on the armory's page for its type.
    static ItemElement Element(int i)
    {
        // The search below runs over the inventory's lists, so the inventory is opened first when
        // hidden.
        if (!I.Inventory.activeSelf) I.OpenInventory();
        WeaponType t = I.item[i].type;
        I.ChangeList(t == WeaponType.None ? 4 : GridOfType[(int)t]);
        // Searches every list, inactive children included, for the element whose index is i; First
        // throws if the item has no element.
        return I.lists.SelectMany(g => g.GetComponentsInChildren<ItemElement>(true)).First(e => e.index == i);
    }
    static void Click(ItemElement e) { e.button.gameObject.SendMessage("OnClick"); Host.Step(2); }

    /// <summary>
    /// Press, hold for the given seconds, then release: a 0.005 s tap selects the slot's weapon,
    /// while a 0.2 s hold shows its remove button, as the tests below rely on.
    /// </summary>
    static void Tap(ItemPlacement slot, float seconds)
    {
        slot.OnPress(true);
        Host.Run(seconds);
        slot.OnPress(false);
        Host.Step(2);
    }

    [Fact]
    public void ArmoryListsTheCatalogueAndBuysWithTitanium()
    {
        Play.Title();
        Assert.Equal(I.item.Count(s => s.type == WeaponType.Cannon), I.lists[2].transform.childCount);
        Assert.Equal(I.item.Count(s => s.type == WeaponType.None), I.lists[4].transform.childCount);

        Click(Element(10));
        // Item 10 is paid for from Game.Manager.credits, which the refusal below calls titanium;
        // the purchase leaves 700.
        Assert.Equal(700, Game.Manager.credits);
        Assert.True(I.item[10].unlocked);
        Assert.Equal("Successful transaction", I.PopUpMessage.text);
        Assert.Equal("Equip", Element(10).Price.text);

        Click(Element(25));
        // A refused purchase changes neither the balance nor the unlock flag.
        Assert.Equal("NOT ENOUGH TITANIUM.", I.PopUpMessage.text);
        Assert.Equal(700, Game.Manager.credits);
        Assert.False(I.item[25].unlocked);

        Play.Title(firstStart: false);
        Assert.True(I.item[10].unlocked);
        Assert.Equal(700, Game.Manager.credits);
    }

    [Fact]
    public void RankLocksItemsAboveThePlayerLevel()
    {
        // At level 1 the rank 2 entry shows its rank and offers no Buy button to tap.
        Play.Title();
        ItemElement e = Element(1);
        Assert.True(e.LockedGO.activeSelf);
        Assert.False(e.UnLockedGO.activeSelf || e.button.gameObject.activeSelf);
        Assert.Equal("Rank 2", e.Rank.text);
        // Gaining exactly the experience goal raises the level, which lifts the rank lock so the
        // click below buys the item.
        Game.Manager.GainExp(Game.Manager.expGoal);
        Click(Element(1));
        Assert.True(I.item[1].unlocked);
        Assert.Equal(500, Game.Manager.credits);
    }

    [Fact]
    public void EquippingPutsAWeaponInOneSlotAndTheSlotSelectsIt()
    {
        Play.Title();
        Click(Element(0));
        Click(Element(20));
        // -1 marks an empty slot; the two equips fill slots 0 and 1 in order.
        Assert.Equal(new[] { 0, 20, -1 }, Game.Manager.slots.Take(3));
        Assert.Equal("Equipped", Element(0).Price.text);
        // Equipping again keeps it in the slot that holds it.
        Click(Element(0));
        Assert.Equal(new[] { 0, 20, -1 }, Game.Manager.slots.Take(3));

        Tap(I.Slot[0], 0.005f);
        Assert.Equal(0, I.selectedWeapon);
        Assert.Equal(0, Game.Manager.selectedweapon);
        // Only the selected weapon's model is shown on the inventory model.
        Assert.True(I.InventoryModel.GetComponent<WeaponSlot>().weapons[0].activeSelf);
        Assert.False(I.InventoryModel.GetComponent<WeaponSlot>().weapons[20].activeSelf);

        Tap(I.Slot[1], 0.2f);
        Assert.True(I.Slot[1].removeButton.activeSelf);
        I.Slot[1].UnEquip();
        // UnEquip clears the slot to -1 and also drops the item's equipped flag.
        Assert.Equal(-1, Game.Manager.slots[1]);
        Assert.False(I.Slot[1].isOccupied);
        Assert.False(I.item[20].equipped);

        Play.Title(firstStart: false);
        Assert.Equal(0, Game.Manager.slots[0]);
        Assert.Equal(0, I.Slot[0].index);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void UpgradesAddTheirBonusToTheDisplayedStats()
    {
        Play.Title();
        var ui = Play.UI;
        Click(Element(40));
        Assert.True(I.item[40].unlocked);
        Click(Element(40));
        Assert.True(I.Upgrades[0].isOccupied);
        Assert.Equal(120, Game.Manager.maxHealthDisplay);
        Assert.Equal("120", ui.nguiStats[1].text);
        // Tapping the equipped upgrade again stores it in the slot that holds it.
        I.Upgrades[0].icon.spriteName = "";
        Click(Element(40));
        Assert.Equal("Armor", I.Upgrades[0].icon.spriteName);
        Assert.False(I.Upgrades[1].isOccupied);

        // The remove button asks first; the warning's confirm takes the upgrade off.
        var warning = I.Warning;
        float shown = Game.Manager.maxHealthDisplay;
        Tap(I.Upgrades[0], 0.2f);
        I.Upgrades[0].removeButton.SendMessage("OnClick");
        Assert.True(warning.gameObject.activeSelf);
        Assert.Equal("Remove Armor?", warning.message.text);
        Assert.True(I.Upgrades[0].isOccupied);
        warning.transform.Find("Confirm").SendMessage("OnClick");
        Assert.False(I.Upgrades[0].isOccupied);
        // The armor's bonus is 20, so removal takes the display back down by that much.
        Assert.Equal(shown - 20, Game.Manager.maxHealthDisplay);
        Assert.Equal("", warning.message.text);
        Assert.False(warning.gameObject.activeSelf);
    }

    [Fact]
    public void PickedUpWeaponsFillTheInventoryAndSell()
    {
        Play.Stage();
        // Item 30, stored in the first inventory slot, is mirrored in Game.Manager.slots at that
        // slot's SlotNum.
        Assert.True(I.StoreItem(30, 2));
        ItemPlacement slot = I.InvSlot[0];
        Assert.Equal(30, slot.index);
        Assert.Equal(30, Game.Manager.slots[slot.SlotNum]);

        slot.OnClick();
        Assert.True(I.ItemDetail.activeSelf);
        Assert.Equal(I.item[30].Name, I.ItemLabels[0].text);
        int credits = Game.Manager.credits;
        I.SellItem();
        // Selling adds the item's price, truncated to int, and empties the slot to -1.
        Assert.Equal(credits + (int)I.item[30].price, Game.Manager.credits);
        Assert.Equal(-1, slot.index);
        Assert.False(I.ItemDetail.activeSelf);

        // 9 open slots and slot 18: ten picks fill it.
        for (int i = 0; i < 10; i++) Assert.True(I.StoreItem(1, 1));
        Assert.True(I.isFull);
        // Once full, a store is refused until UnlockTab(1) adds room.
        Assert.False(I.StoreItem(1, 1));
        I.UnlockTab(1);
        Assert.True(I.StoreItem(1, 1));
        Assert.False(I.isFull);
    }
}
