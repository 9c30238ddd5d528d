/*
 * Checks that the Game manager keeps credits, ammo, weapon slots and experience, and how it sets
 * up and leaves a stage. Each test starts from Play.Title or Play.Stage, changes state through
 * Game.Manager, and asserts on the managers and labels that result. The first test changes and
 * saves values, then starts the title again with firstStart false, so its asserts show what comes
 * back from the save. The stage tests check the area layout, the pooled objects and the ammo by
 * weapon type.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    [Fact]
    public void StartBringsBackTheSavedProgress()
    {
        // The asserts below imply a first start with 1000 credits and 500 machine gun rounds: 1000
        // - 300 gives 700 and 500 - 10 gives 490.
        Play.Title();
        Game.Manager.AddCredits(-300);
        Game.Manager.UpdateAmmo(1, -10);
        // SaveAmmos runs after the spend, so the saved machine gun count is 490 and the second
        // start can read it back.
        Game.Manager.SaveAmmos();
        Game.Manager.StoreWeapon(0, 2);
        Game.Manager.SelectWeapon(2);
        // Gaining exactly expGoal raises level 1 to 2, which is why the stats labels later read 2
        // and 110.
        Game.Manager.GainExp(Game.Manager.expGoal);

        // firstStart false runs the title start again without a first-start reset, so every value
        // asserted below has to come from what was stored.
        Play.Title(firstStart: false);

        Assert.Equal(700, Game.Manager.credits);
        Assert.Equal(490, Game.Manager.machineGunAmmo);
        Assert.Equal(2, Game.Manager.slots[0]);
        Assert.Equal(2, Game.Manager.selectedweapon);
        Assert.Equal(2, Game.Manager.playerLevel);
        Assert.False(Game.Manager.isLoading);
        // A destroyed or absent Unity object converts to false, so one missing manager singleton
        // makes the whole conjunction fail.
        Assert.True(Audio.Manager && Item.Manager && Upgrades.Manager && Mission.Manager && Warpedia.Manager && Map.Manager);
        var ui = Play.UI;
        // nguiStats[0] shows the level and nguiStats[1] the max health, both as text.
        Assert.Equal("2", ui.nguiStats[0].text);
        Assert.Equal("110", ui.nguiStats[1].text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ExperienceRaisesTheLevelAndTheBaseStats()
    {
        Play.Title();
        var ui = Play.UI;
        int goal = Game.Manager.expGoal;

        // One point short of the goal must leave the level unchanged, so the level rises only when
        // exp reaches expGoal.
        ui.GainExp(goal - 1);
        Assert.Equal(1, Game.Manager.playerLevel);

        // The last point levels up. Exp resets to 0, the goal grows, max health and max shield
        // both become 110 at level 2, and labels 1 and 2 show them.
        ui.GainExp(1);
        Assert.Equal(2, Game.Manager.playerLevel);
        Assert.Equal(0, Game.Manager.exp);
        Assert.True(Game.Manager.expGoal > goal);
        Assert.Equal(110, Game.Manager.maxHealth);
        Assert.Equal(110, Game.Manager.maxShield);
        Assert.Equal("2", ui.nguiStats[0].text);
        Assert.Equal("110", ui.nguiStats[1].text);
        Assert.Equal("110", ui.nguiStats[2].text);

        // Three goals' worth at once must carry through several levels, to at least 4, so leftover
        // exp has to roll into the next level rather than stop at one.
        Game.Manager.GainExp(Game.Manager.expGoal * 3);
        Assert.True(Game.Manager.playerLevel >= 4);
    }

    [Fact]
    public void LoadingAStageFillsPoolsAndLaysOutTheAreas()
    {
        // Play.Stage ends with scene 1 loaded and a three-area layout oriented to the right.
        Play.Stage();

        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(3, Game.Manager.totalAreas);
        Assert.Equal(MapOrientation.Right, Game.Manager.orientation);
        var areas = Object.FindObjectsOfType(typeof(AreaManager));
        Assert.Equal(3, areas.Length);
        // The third area sits at x 50, which puts the areas 25 units apart along the orientation:
        // index 2 times 25.
        Assert.Equal(new Vector3(50, 0, 0), ((AreaManager)areas[2]).transform.position);
        Assert.Equal("RespawnPoint", Game.Manager.playerSpawnPoint.name);
        // The stage has seven enemies, and the mission label shows the same number.
        Assert.Equal(7, Mission.Manager.Enemies);
        Assert.Equal("Enemies: 7", Mission.Manager.enemyCount.text);
        Assert.NotNull(Resource.Manager.weaponList.RequestItem("Lazer"));
        // The vectors are compared as strings, so the ball must start on the spawn point only to
        // the precision that Vector3.ToString prints.
        Assert.Equal(Game.Manager.playerSpawnPoint.position.ToString(), InGame.Manager.BallComp.BallTransform.position.ToString());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PoolsHandOutCopiesAndGrow()
    {
        Play.Stage();
        ResourceList pool = Resource.Manager.resourceList;
        ResourceEntry drops = pool.entryList.Single(e => e.itemName == "ItemDrop");
        int copies = drops.itemCount;
        // Taking one more than the stocked count forces the pool to grow. The extra copy is new
        // and active, is named plainly ItemDrop, and raises itemCount by one.
        GameObject[] taken = Enumerable.Range(0, copies + 1).Select(i => pool.RequestItem("ItemDrop")).ToArray();
        Assert.Equal(copies + 1, taken.Distinct().Count());
        Assert.All(taken, t => Assert.True(t.activeSelf));
        Assert.Equal("ItemDrop", taken[copies].name);
        Assert.Equal(copies + 1, drops.itemCount);
        // An unknown name returns null rather than an object or an exception.
        Assert.Null(pool.RequestItem("Missing"));
    }

    [Fact]
    public void AmmoIsSpentAndAddedByType()
    {
        Play.Stage();
        Game g = Game.Manager;
        // Cannon ammo starts at 2. Spending 1 and then 5 would reach -4, but AmmoLeft reads 0, so
        // spending stops at zero.
        g.cannonCharge = 2;

        g.UpdateAmmo(0, -1);
        g.UpdateAmmo(0, -5);
        Assert.Equal(0, g.AmmoLeft(0));
        g.UpdateAmmo(0, 12);
        Assert.Equal(12, g.AmmoLeft(0));
        // The cannon's used count grows by the requested 1 + 5 = 6, not by the 2 rounds that were
        // actually there.
        Assert.Equal(6, InGame.Manager.weaponUsedCount.cannonCharge);

        // Type 1 is the machine gun and type 3 the missiles. With unlimited machine gun set,
        // spending leaves the count and its label unchanged.
        g.unlimitedMachineGun = true;
        int mg = g.machineGunAmmo;
        g.UpdateAmmo(1, -1);
        Assert.Equal(mg, g.AmmoLeft(1));
        Assert.Equal(mg.ToString(), g.Ammos(1));
        Assert.Equal(g.missileCount.ToString(), g.Ammos(3));

        // An unknown type index spends nothing, reports 0 left and gives an empty label.
        g.UpdateAmmo(1000, -1);
        Assert.Equal(0, g.AmmoLeft(1000));
        Assert.Equal("", g.Ammos(1000));
    }

    [Fact]
    public void LeavingAStageRestoresTheEntryAmmo()
    {
        Play.Stage();
        int entry = Game.Manager.lazerCharge;
        Game.Manager.UpdateAmmo(2, -7);
        Assert.Equal(entry - 7, Game.Manager.lazerCharge);

        // The scene load is asynchronous, so the host is stepped until isLoading clears. The lazer
        // charge, type 2, must then be back at its value on entering the stage.
        Game.Manager.LoadScene(0);
        Host.RunUntil(() => !Game.Manager.isLoading);

        Assert.Equal(entry, Game.Manager.lazerCharge);
    }
}
