/*
 * Drives the store through its packages and its bundles paid in titanium, checking credits, item
 * unlocks, mission states, ammo, popups and what a restart reads back. Each test starts from a
 * fresh title, where credits begin at 1000, so a test that adds 9000 works from 10000. Buy is the
 * select-then-confirm path that the package purchases share.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StoreTests
{
    /// <summary>
    /// Read anew on every use, so after a restart it follows whatever Upgrades.Manager holds then.
    /// </summary>
    static Upgrades U => Upgrades.Manager;

    /// <summary>
    /// Selecting must raise the confirmation page and confirming must close it, so a purchase that
    /// skips either step fails here.
    /// </summary>
    static void Buy(int package)
    {
        U.SelectPackage(package);
        Assert.True(U.confirmationPage.activeSelf);
        U.Confirm();
        Assert.False(U.confirmationPage.activeSelf);
    }

    [Fact]
    public void PackagesUnlockWeaponsAndMissionsAndSetAmmo()
    {
        Play.Title();
        Game.Manager.AddCredits(9000);
        // Mission 3 is marked done both in memory and in the save, so the package's unlocking can
        // be shown to leave finished and current missions as they are.
        Mission.Manager.missions[3].state = MissionState.Done;
        Mission.Manager.missions[4].state = MissionState.Current;
        SecurePrefs.SetInt("Mission3", (int)MissionState.Done);
        U.OnPage(1);

        Buy(0);
        // The starting 1000 plus 9000 gives 10000; package 0 takes 100, leaving 9900, which the
        // titanium label must also show.
        Assert.Equal(10000 - 100, Game.Manager.credits);
        Assert.Contains("9900", U.titaniumLabel.text);
        // Package 0 must unlock every item of level 10 or below.
        Assert.True(Item.Manager.item.Where(s => s.level <= 10).All(s => s.unlocked));
        Assert.Equal(MissionState.Done, Mission.Manager.missions[3].state);
        Assert.Equal(MissionState.Current, Mission.Manager.missions[4].state);
        Assert.Equal(MissionState.Unlock, Mission.Manager.missions[9].state);
        Assert.Equal(MissionState.Lock, Mission.Manager.missions[10].state);
        Assert.Equal(500, Game.Manager.cannonCharge);
        Assert.Equal(100, Game.Manager.missileCount);
        Assert.True(U.successPage.activeSelf);

        Buy(2);
        Assert.True(Game.Manager.unlimitedBeam && Game.Manager.unlimitedCannon && Game.Manager.unlimitedMachineGun);
        // From the 100 missiles after package 0, package 2 brings the count to 600 and turns on
        // all three unlimited flags.
        Assert.Equal(600, Game.Manager.missileCount);
        Assert.Equal(MissionState.Done, Mission.Manager.missions[3].state);
        Assert.Equal(MissionState.Unlock, Mission.Manager.missions[19].state);

        // The restart keeps the save, so the unlimited flag, mission 3's stored state and item
        // 39's unlock must all come back from it.
        Play.Title(firstStart: false);
        Assert.True(Game.Manager.unlimitedBeam);
        Assert.Equal((int)MissionState.Done, SecurePrefs.GetInt("Mission3"));
        Assert.True(Item.Manager.item[39].unlocked);
    }

    [Fact]
    public void BundlesPaidInTitanium()
    {
        Play.Title();
        Game.Manager.AddCredits(9000);
        U.OnPage(2);
        U.AssignPackageDescription(8);
        Assert.True(U.buyButton[0].collider.enabled);
        U.UnlockWeapons();
        U.Confirm();
        Assert.True(Item.Manager.item[10].unlocked);
        // Bundle 8 unlocks item 10 but not item 30.
        Assert.False(Item.Manager.item[30].unlocked);

        U.AssignPackageDescription(11);
        U.BuyAmmoBundle();
        U.Confirm();
        Assert.Equal(250, Game.Manager.machineGunAmmo);
        Assert.Contains("250", U.ammoLabel.text);
        Assert.False(U.buyButton[1].collider.enabled);

        Mission.Manager.missions[3].state = MissionState.Done;
        U.AssignPackageDescription(15);
        U.BuyMissionBundle();
        U.Confirm();
        Assert.Equal(MissionState.Done, Mission.Manager.missions[3].state);
        Assert.Equal(MissionState.Unlock, Mission.Manager.missions[4].state);
        // The three bundles together take 3700, leaving 6300.
        Assert.Equal(10000 - 900 - 1200 - 1600, Game.Manager.credits);
    }

    [Fact]
    public void TooLittleTitaniumBuysNothing()
    {
        Play.Title();
        U.OnPage(2);
        U.AssignPackageDescription(21);
        U.UnlockWeapons();
        Assert.True(U.PopUp.activeSelf);
        Assert.Equal("NOT ENOUGH TITANIUM.", U.PopUpMessage.text);
        // No credits are added, so the starting 1000 is too little for bundle 21 and stays
        // untouched.
        Assert.Equal(1000, Game.Manager.credits);
    }

    [Fact]
    public void TitaniumPacksForMoneyAreNeverGranted()
    {
        Play.Title();
        // While offline, selecting a money pack goes straight to the success page with the connect
        // message.
        Host.SetReachability(NetworkReachability.NotReachable);
        U.SelectPackage(4);
        Assert.True(U.successPage.activeSelf);
        Assert.StartsWith("Please connect to the internet", U.successText.text);

        Host.SetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
        U.CloseSuccess();
        U.SelectPackage(4);
        U.Confirm();
        Assert.True(U.purchasingPage.activeSelf);
        // Online, confirming starts a purchase that the event log records as unpaid; a second
        // later the credits are still 1000.
        Assert.Contains(Muneris.Events, e => e.StartsWith("purchase iap.titanium.pack.4: unpaid"));
        Host.Run(1f);
        Assert.Equal(1000, Game.Manager.credits);
    }

    [Fact]
    public void StorePagesStepBackWithEscape()
    {
        Play.Title();
        var ui = Play.UI;
        ui.OnStore();
        U.OnPage(3);
        // Page 3 replaces the store's front page. Escape steps back to page 0 after one frame, and
        // a second Escape closes the store and returns the menu to the title state.
        Assert.True(U.pages[3].activeSelf && !U.pages[0].activeSelf);
        Assert.Contains("AMMO", U.ammoLabel.text);
        Host.PressKey(KeyCode.Escape);
        Host.Step(1);
        Assert.True(U.pages[0].activeSelf);
        Host.PressKey(KeyCode.Escape);
        Host.Run(0.5f);
        Assert.False(U.pages[0].activeSelf);
        Assert.Equal(UIState.title, ui.uiState);
    }
}
