/*
 * Tests enemy behaviour, spawning, damage and pickups by loading maps, entering spawn zones and
 * stepping time, then reading the managers' counters and the objects' states. A theory runs each
 * enemy kind through a chase-and-attack phase and then a death. Spawn tests cover normal, wave and
 * replacement zones, occupied points and the active cap. Other tests check mission stat scaling,
 * shields, enemy missiles, item and weapon drops, and the simple enemies of the test rig.
 * Play.Defeat removes enemies that would interfere, and trigger and collision messages are sent by
 * hand to simulate contact with the player's body.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    static InGame G => InGame.Manager;

    /// <summary>
    /// Each row names a kind by its name prefix, plus the mission, stage and area whose zone spawns
    /// it. The stage 4 rows are checked for stage completion instead of the enemy count.
    /// </summary>
    [Theory]
    [InlineData("SpiderMineTiny", 1, 0, 0)]
    [InlineData("Drone", 1, 0, 0)]
    [InlineData("Minion", 1, 0, 1)]
    [InlineData("Assassin", 1, 0, 1)]
    [InlineData("Brute", 1, 0, 1)]
    [InlineData("MechBoss", 1, 4, 2)]
    [InlineData("Destroyer", 3, 4, 2)]
    public void EachKindChasesActsAndDies(string kind, int mission, int stage, int area)
    {
        Play.Map(mission, stage);
        EnemyCharController[] spawned = Play.EnterZone(area, 2.5f);
        EnemyCharController e = spawned.First(x => x.name.StartsWith(kind));
        Assert.True(e.maxHealth > 0);
        // The others are taken out first, so whatever hurts the player is this kind.
        Play.Defeat(spawned.Where(x => x != e).ToArray());
        Player player = G.BallComp.PlayerScript;
        // least tracks the lowest health plus shield the player reaches; fastest tracks the
        // enemy's highest horizontal speed, in units per second.
        float start = Vector3.Distance(e.transform.position, player.transform.position), least = player.health + player.shield, fastest = 0;
        for (int frame = 0; frame < 600; frame++)
        {
            Vector3 was = e.transform.position;
            Host.Step(1);
            least = Mathf.Min(least, player.health + player.shield);
            // Horizontal step length over the frame time; e.g. 0.05 units in a 1/60 s frame gives
            // 3 units per second.
            fastest = Mathf.Max(fastest, new Vector3(e.transform.position.x - was.x, 0, e.transform.position.z - was.z).magnitude / Time.deltaTime);
        }
        Assert.Empty(Host.Errors);
        // The spider mines only chase; every other kind attacks the player by itself.
        if (kind.StartsWith("Spider")) Assert.True(Vector3.Distance(e.transform.position, player.transform.position) < start - 2);
        else Assert.True(least < player.maxHealth + player.maxShield, kind + " never hurt the player");
        if (e is DestroyerController d)
        {
            // Its chase goes at its speed a second, at most doubled by the charge's boost.
            Assert.InRange(fastest, 0.1f, d.chaseSpeed * 2 + 0.01f);
            // A barrier impact trigger with the player's body makes the destroyer fall back.
            Host.SendTrigger("OnTriggerEnter", d.barrierImpact, Play.Body);
            Assert.True(d.hasFallBack);
        }

        int exp = Game.Manager.exp, level = Game.Manager.playerLevel, left = Mission.Manager.Enemies;
        // Damage is negative; four times the combined maxima, sent twice, is more than the enemy
        // can hold.
        e.DamageTarget(-(e.maxHealth + e.maxShield) * 4);
        e.DamageTarget(-(e.maxHealth + e.maxShield) * 4);
        Host.Run(3f);
        Assert.True(e.isDead);
        Assert.False(e.gameObject.activeSelf);
        // Either check passes, so a level-up that leaves exp at its old value still counts.
        Assert.True(Game.Manager.exp != exp || Game.Manager.playerLevel > level);
        // Killing an enemy lowers the mission's remaining count by one, while the stage 4 kills
        // complete their stage.
        if (stage < 4) Assert.Equal(left - 1, Mission.Manager.Enemies);
        else Assert.Equal(StageStatus.completed, Mission.Manager.missions[mission].stages[stage].Status);
        Assert.Empty(Host.Errors);
    }
}

public class SpawnTests
{
    static InGame G => InGame.Manager;
    static SpawnGroup Zone(int area) => Play.Areas[area].GetComponentInChildren<SpawnGroup>();

    [Fact]
    public void NormalZoneFillsItsPointsAndKillsCount()
    {
        Play.Stage();
        SpawnGroup zone = Zone(0);
        Play.EnterZone(0, 3f);
        // Every spawn point of the start zone holds an active enemy, and point 1's enemy records
        // that point's position as spawnedPoint.
        Assert.All(zone.spawnPoints, p => Assert.True(p.enemy && p.enemy.gameObject.activeSelf));
        Assert.Equal(zone.spawnPoints[1].transform.position.x, zone.spawnPoints[1].enemy.spawnedPoint.position.x);
        Assert.Equal(4, Spawn.Manager.currCount);

        EnemyCharController e = zone.spawnPoints[0].enemy;
        Play.Defeat(e);
        Host.Run(2f);
        // The defeated enemy frees its point and lowers the active count from 4 to 3.
        Assert.Null(zone.spawnPoints[0].enemy);
        Assert.Equal(3, Spawn.Manager.currCount);
        Assert.Equal(6, Mission.Manager.Enemies);

        // The area's clearing trigger, at its exit, returns the rest.
        Host.SendTrigger("OnTriggerEnter", Play.Areas[0].GetComponentInChildren<SpawnGroupClear>().gameObject, Play.Body);
        Host.Step(3);
        // The clearing trigger returns every active enemy: the count goes to 0 and every point is
        // emptied.
        Assert.Equal(0, Spawn.Manager.currCount);
        Assert.All(zone.spawnPoints, p => Assert.Null(p.enemy));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void WavesAndReplacementsSpawnAgain()
    {
        // The first stage's arena sends two waves: both points, then the arena enemy left.
        Play.Stage();
        SpawnGroup waves = Zone(1);
        Assert.Equal(SpawnType.Wave, waves.spawnType);
        Play.EnterZone(1, 3f);
        // ctr counts spawns per point: the first point spawned twice, the second once, and the
        // manager is then done.
        Assert.Equal(new[] { 2, 1 }, waves.spawnPoints.Select(p => p.ctr));
        Assert.True(Spawn.Manager.isDone);

        // The second stage's arena refills a point whose enemy has fallen.
        Play.Map(1, 1);
        SpawnGroup replace = Zone(1);
        Assert.Equal(SpawnType.Replacement, replace.spawnType);
        Play.EnterZone(1, 0.5f);
        EnemyCharController first = replace.spawnPoints[0].enemy;
        Assert.True(first && replace.spawnPoints[1].enemy);
        Play.Defeat(first);
        Host.Run(1f);
        Assert.False(first.gameObject.activeSelf);
        // The freed point gets a fresh active enemy within a second of the kill.
        Assert.True(replace.spawnPoints[0].enemy && replace.spawnPoints[0].enemy.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void OccupiedPointsWaitWithoutStallingAndTheCapHolds()
    {
        Play.Stage();
        SpawnGroup zone = Zone(0);
        // Something stands on every point (any collider counts; here the ball's body).
        foreach (SpawnPoint p in zone.spawnPoints) Host.SendTrigger("OnTriggerEnter", p.gameObject, Play.Body);
        Play.EnterZone(0, 2f);
        Assert.All(zone.spawnPoints, p => Assert.Null(p.enemy));
        Host.SendTrigger("OnTriggerExit", zone.spawnPoints[2].gameObject, Play.Body);
        Host.Run(2f);
        // Once point 2 is vacated it spawns, so the zone keeps trying rather than giving up.
        Assert.True(zone.spawnPoints[2].enemy);

        Spawn.Manager.ClearAllSpawns();
        foreach (SpawnPoint p in zone.spawnPoints) Host.SendTrigger("OnTriggerExit", p.gameObject, Play.Body);
        // With the active count preset to 2, the manual activation fills one point and then stops,
        // which shows the cap.
        Spawn.Manager.activeEnemies = 2;
        Spawn.Manager.StartCoroutine(Spawn.Manager.ActivateZone(zone.zoneID));
        Host.Run(4f);
        Assert.Equal(1, zone.spawnPoints.Count(p => p.enemy));
    }

    [Fact]
    public void EnemyStatsScaleWithTheMission()
    {
        Play.Map(1, 0);
        float[] second = Enemies.Manager.ComputeEnemyStats(EnemyID.Brute);
        Play.Map(3, 0);
        float[] fourth = Enemies.Manager.ComputeEnemyStats(EnemyID.Brute);
        // From mission 1 to mission 3 the brute's first stat doubles and its third rises by 3.
        Assert.Equal(second[0] * 2, fourth[0], 3);
        Assert.Equal(second[2] + 3, fourth[2], 3);
        // An unknown enemy id yields null rather than stats.
        Assert.Null(Enemies.Manager.ComputeEnemyStats((EnemyID)99));
    }

    [Fact]
    public void ShieldsPassHitsToTheirEnemy()
    {
        Play.Stage();
        EnemyCharController[] spawned = Play.EnterZone(0, 2.5f);
        EnemyCharController e = spawned.First(x => x.enemyID == EnemyID.SpiderMineSmall);
        e.shield = e.maxShield = 10;
        e.MyShield.SendMessage("SetValues");
        var shield = e.MyShield.GetComponent<ShieldInteraction>();
        Assert.Equal(10, shield.shield);
        Item.Manager.selectedWeapon = 0;
        // A zero critical chance keeps each hit at exactly 8.
        Item.Manager.item[0].criticalPercent = 0;
        shield.DamageTarget(-8, WeaponType.MachineGun);
        // The shield and its enemy share one value: 10 - 8 leaves 2 on both.
        Assert.Equal(2, e.shield);
        Assert.Equal(2, shield.shield);
        shield.DamageTarget(-8, WeaponType.MachineGun);
        // The second hit stops at 0 instead of going to -6; the third hides the shield object.
        Assert.Equal(0, e.shield);
        shield.DamageTarget(-8, WeaponType.MachineGun);
        Assert.False(shield.gameObject.activeSelf);

        EnemyCharController drone = spawned.First(x => x is DroneController);
        drone.shield = 0;
        drone.MyShield.GetComponent<ShieldInteractionDrone>().DamageTarget(-5);
        Assert.True(drone.MyShield.activeSelf);
        // With its shield at 0, a hit on the drone's shield object goes to its health and the
        // shield object stays shown.
        Assert.True(drone.health < drone.maxHealth);
    }

    [Fact]
    public void EnemyMissileDamagesThePlayerItHits()
    {
        Play.Stage();
        Player player = G.BallComp.PlayerScript;
        float before = player.health + player.shield;
        GameObject m = Resource.Manager.projectileList.RequestItem("EnemyMissile");
        var missile = m.GetComponent<EnemyMissile>();
        // The missile gets a radius of 2, is aimed from a launcher 20 units ahead and is placed
        // half a unit under the player, so its next steps hit the player.
        missile.radius = 2;
        Transform launcher = new GameObject("Launcher").transform;
        launcher.position = player.transform.position + new Vector3(0, 0, 20);
        missile.SetAimFwd(launcher);
        m.transform.position = player.transform.position + new Vector3(0, -0.5f, 0);
        Host.Step(2);
        Assert.True(player.health + player.shield < before);
        Assert.False(m.activeSelf);
    }
}

public class PickupTests
{
    static InGame G => InGame.Manager;

    [Fact]
    public void DropsRestoreAddAmmoAndTitanium()
    {
        Play.Stage();
        Player p = G.BallComp.PlayerScript;
        p.health = p.maxHealth / 2;
        ItemDrop hull = Play.Drop(0);
        Host.SendTrigger("OnTriggerEnter", hull.gameObject, Play.Body);
        Host.Step(2);
        // The hull drop adds a quarter of maximum health; e.g. with a maximum of 100, health goes
        // from 50 to 75.
        Assert.Equal(p.maxHealth * 0.75f, p.health, 2);
        Assert.False(hull.gameObject.activeSelf);
        Host.Run(1f);
        Assert.Equal("Replenished Hull", Mission.Manager.notificationLabel.text);

        int mg = Game.Manager.machineGunAmmo;
        Host.SendTrigger("OnTriggerEnter", Play.Drop(3).gameObject, Play.Body);
        // The ammo drop adds from 10 to 49 rounds.
        Assert.InRange(Game.Manager.machineGunAmmo - mg, 10, 49);

        int credits = Game.Manager.credits;
        Host.SendTrigger("OnTriggerEnter", Play.Drop(7, 40).gameObject, Play.Body);
        Assert.InRange(Game.Manager.credits - credits, 20, 39);
        // Drop(7, 40) adds 20 to 39 credits and logs a pickup event.
        Assert.Contains(Muneris.Events, e => e.Contains("Picked up item drop [item, credits]"));

        ItemDrop untouched = Play.Drop(1);
        Host.Run(19f);
        Assert.True(untouched.gameObject.activeSelf);
        Host.Run(2f);
        // An untouched drop stays for at least 19 s and is gone by 21 s.
        Assert.False(untouched.gameObject.activeSelf);
    }

    [Fact]
    public void KillsDropItemsByChance()
    {
        Play.Stage();
        // A fixed seed makes the twenty rolls repeat from run to run.
        Random.InitState(3);
        for (int i = 0; i < 20; i++) G.DropChance(EnemyID.Brute, new Vector3(i, 0, 5), 10);
        var drops = Object.FindObjectsOfType(typeof(ItemDrop)).Cast<ItemDrop>().ToArray();
        Assert.InRange(drops.Length, 1, 20);
        Assert.All(drops, d => Assert.True((int)d.dropType < 6));
    }

    [Fact]
    public void WeaponDropsGoToTheInventoryAndCountForTheStage()
    {
        Play.Stage(0);
        // The start area's drop has rolled its item and shows its model where it lies.
        WeaponDrop drop = Play.Areas[0].GetComponentInChildren<WeaponDrop>();
        // The drop shows the rolled item's model, placed on the drop, and the drop is a radar
        // blip.
        Assert.Equal(Item.Manager.item[drop.weapID].modelName, drop.go.name);
        Assert.Equal(drop.transform.position, drop.go.transform.position);
        Assert.Contains(drop.gameObject, G.IntactComp.nguiRadar.itemBlipTarget);
        G.epicRate = 0; G.rareRate = 100;
        drop.RandomizeItemDrop();
        // With the epic rate at 0 and the rare rate at 100, a reroll gives a rare item.
        Assert.Equal(WeaponRarity.Rare, Item.Manager.item[drop.weapID].rarity);
        // The picked gun goes to the inventory; the robot keeps the gun in its hands.
        Play.Arm();
        Host.SendTrigger("OnTriggerEnter", drop.gameObject, Play.Body);
        Host.Step(2);
        Assert.Equal(drop.weapID, Item.Manager.InvSlot[0].index);
        // The pickup goes to the first inventory slot; the armed gun stays selected and still sits
        // in L_Gun.
        Assert.Equal(0, Game.Manager.selectedweapon);
        Assert.True(G.ProjComp.L_Gun.GetComponentInChildren<MachineGun>());
        Assert.Equal("Item Picked: 1", G.itemCountText.text);
        Assert.False(drop.gameObject.activeSelf);

        // A full inventory, as the next stage starts with it, leaves the drop where it lies until a
        // tab is unlocked.
        while (Item.Manager.StoreItem(1, 1)) { }
        Game.Manager.LoadScene(1);
        Assert.True(Host.RunUntil(() => !Game.Manager.isLoading && InGame.Manager && InGame.Manager.isReady, 600));
        Host.Step(2);
        WeaponDrop second = Play.Areas[0].GetComponentInChildren<WeaponDrop>();
        Host.SendTrigger("OnTriggerEnter", second.gameObject, Play.Body);
        Host.Step(2);
        Assert.True(second.gameObject.activeSelf);
        // Refused while full: the drop stays and the pick counter stays at 0.
        Assert.Equal(0, G.pickCtr);
        Item.Manager.UnlockTab(1);
        Host.SendTrigger("OnTriggerEnter", second.gameObject, Play.Body);
        Host.Step(2);
        Assert.False(second.gameObject.activeSelf);
        // After the tab opens, the pickup lands in inventory slot 9.
        Assert.Equal(second.weapID, Item.Manager.InvSlot[9].index);
    }
}

public class SimpleEnemyTests
{
    [Fact]
    public void WalkersNavigatorsAndDetectorsGoForTheirTarget()
    {
        Play.Rig();
        Transform walker = Play.Find<SimpleMoveEnemy>().transform, nav = Play.Find<NavMeshEnemy>().transform;
        float walkerX = walker.position.x, navX = nav.position.x;
        Host.Run(1f);
        // In one second the walker moves over 3 units along x and the navigator over 2.
        Assert.True(walker.position.x > walkerX + 3);
        Assert.True(nav.position.x > navX + 2);

        // The ray in front of the waiting enemy hits it; its detector wakes it for the player.
        EnemyCharController e = Play.Find<Detector>().transform.parent.GetComponent<EnemyCharController>();
        Assert.Same(e.collider, Play.Find<PerFrameRaycast>().GetHitInfo().collider);
        GameObject detector = e.GetComponentInChildren<Detector>().gameObject;
        // The detector's radius is 0.05 of the chase range; e.g. a range of 40 gives 2.
        Assert.Equal(0.05f * e.chaseRange, detector.GetComponent<SphereCollider>().radius, 3);
        Collider player = Play.Find<BallMove>().collider;
        Host.SendTrigger("OnTriggerEnter", detector, player);
        Assert.True(e.enabled);
        Assert.Same(player.transform, e.target);
        Host.SendTrigger("OnTriggerExit", detector, player);
        // When the player leaves, the enemy falls back to its idle speed.
        Assert.Equal(e.idleSpeed, e.speed);

        // Under the player it wakes the enemy that comes in range and points it at the player.
        GameObject own = Host.Child(player.gameObject, "PlayerDetector", typeof(SphereCollider), typeof(Detector));
        own.GetComponent<SphereCollider>().isTrigger = true;
        e.enabled = false;
        // A Detector under the player wakes an enemy whose collider enters it and points it at the
        // player.
        Host.SendTrigger("OnTriggerEnter", own, e.collider);
        Assert.True(e.enabled);
        Assert.Same(player.transform, e.target);
        Assert.Empty(Host.Errors);
    }
}
