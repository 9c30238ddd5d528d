using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    static InGame G => InGame.Manager;
    static Vector3 Ahead(float d) => G.BallComp.BallTransform.position + new Vector3(0, 0, d);

    [Theory]
    [InlineData("SpiderMineTiny")]
    [InlineData("Drone")]
    [InlineData("Minion")]
    [InlineData("Assassin")]
    [InlineData("Brute")]
    [InlineData("MechBoss")]
    [InlineData("Destroyer")]
    public void EachKindChasesActsAndDies(string kind)
    {
        Play.Stage();
        var go = (GameObject)Object.Instantiate(Resources.Load("Enemies/" + kind));
        var e = go.GetComponent<EnemyCharController>();
        e.spawnedPoint = new GameObject("Spot").transform;
        e.spawnedPoint.position = Ahead(8);
        e.ResetData();
        Assert.True(e.maxHealth > 0);
        Vector3 start = go.transform.position;
        float player = G.BallComp.PlayerScript.health + G.BallComp.PlayerScript.shield;
        Host.Run(4f);
        Assert.Empty(Host.Errors);
        Assert.True(Vector3.Distance(go.transform.position, start) > 0.1f || G.BallComp.PlayerScript.health + G.BallComp.PlayerScript.shield < player,
            kind + " neither moved nor hurt the player");

        int exp = Game.Manager.exp, level = Game.Manager.playerLevel;
        e.DamageTarget(-(e.maxHealth + e.maxShield) * 4);
        e.DamageTarget(-(e.maxHealth + e.maxShield) * 4);
        Host.Run(3f);
        Assert.True(e.isDead);
        Assert.False(go.activeSelf);
        Assert.True(Game.Manager.exp != exp || Game.Manager.playerLevel > level);
        Assert.Equal(3, Mission.Manager.Enemies);
        Assert.Empty(Host.Errors);
    }
}

public class SpawnTests
{
    static InGame G => InGame.Manager;
    static Collider PlayerBody => G.BallComp.PlayerGO.GetComponent<Collider>();

    static SpawnGroup Zone(SpawnType type, int points)
    {
        SpawnGroup group = null;
        Host.Batch(() =>
        {
            GameObject g = new GameObject("Zone", typeof(BoxCollider));
            group = g.AddComponent<SpawnGroup>();
            group.spawnType = type;
            group.checkPointTrigger = CheckPointTrigger.MazeSpawn;
            group.spawnPoints = Enumerable.Range(0, points).Select(i =>
            {
                GameObject p = Host.Child(g, "Point" + i, typeof(SpawnPoint));
                p.transform.position = new Vector3(5 * i - 5, 1, 12);
                return p.GetComponent<SpawnPoint>();
            }).ToArray();
        });
        Host.Step(1);
        return group;
    }

    [Fact]
    public void NormalZoneFillsItsPointsAndKillsCount()
    {
        Play.Stage();
        SpawnGroup zone = Zone(SpawnType.Normal, 3);
        Host.SendTrigger("OnTriggerEnter", zone.gameObject, PlayerBody);
        Host.Run(3f);
        Assert.All(zone.spawnPoints, p => Assert.True(p.enemy && p.enemy.gameObject.activeSelf));
        Assert.Equal(zone.spawnPoints[1].transform.position.x, zone.spawnPoints[1].enemy.spawnedPoint.position.x);
        Assert.Equal(3, Spawn.Manager.currCount);

        EnemyCharController e = zone.spawnPoints[0].enemy;
        e.DamageTarget(-10000);
        e.DamageTarget(-10000);
        Host.Run(2f);
        Assert.Null(zone.spawnPoints[0].enemy);
        Assert.Equal(2, Spawn.Manager.currCount);
        Assert.Equal(3, Mission.Manager.Enemies);

        var clear = new GameObject("Clear", typeof(SpawnGroupClear));
        Host.SendTrigger("OnTriggerEnter", clear, PlayerBody);
        Host.Step(3);
        Assert.Equal(0, Spawn.Manager.currCount);
        Assert.All(zone.spawnPoints, p => Assert.Null(p.enemy));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void WavesAndReplacementsSpawnAgain()
    {
        Play.Stage();
        SpawnGroup waves = Zone(SpawnType.Wave, 2);
        Spawn.Manager.StartCoroutine(Spawn.Manager.ActivateZone(waves.zoneID));
        Host.Run(3f);
        Assert.Equal(2, waves.spawnPoints[0].ctr);
        Assert.True(Spawn.Manager.isDone);

        Spawn.Manager.ClearAllSpawns();
        SpawnGroup replace = Zone(SpawnType.Replacement, 1);
        Spawn.Manager.StartCoroutine(Spawn.Manager.ActivateZone(replace.zoneID));
        Host.Step(3);
        EnemyCharController first = replace.spawnPoints[0].enemy;
        Assert.True(first);
        first.gameObject.SetActiveRecursively(false);
        Host.Step(3);
        Assert.True(replace.spawnPoints[0].enemy && replace.spawnPoints[0].enemy.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void OccupiedPointsWaitWithoutStallingAndTheCapHolds()
    {
        Play.Stage();
        SpawnGroup zone = Zone(SpawnType.Normal, 3);
        foreach (SpawnPoint p in zone.spawnPoints) p.isOccupied = true;
        Spawn.Manager.StartCoroutine(Spawn.Manager.ActivateZone(zone.zoneID));
        Host.Run(2f);
        Assert.All(zone.spawnPoints, p => Assert.Null(p.enemy));
        zone.spawnPoints[2].isOccupied = false;
        Host.Run(2f);
        Assert.True(zone.spawnPoints[2].enemy);

        Spawn.Manager.ClearAllSpawns();
        Spawn.Manager.activeEnemies = 2;
        SpawnGroup capped = Zone(SpawnType.Normal, 3);
        Spawn.Manager.StartCoroutine(Spawn.Manager.ActivateZone(capped.zoneID));
        Host.Run(4f);
        Assert.Equal(1, capped.spawnPoints.Count(p => p.enemy));
    }

    [Fact]
    public void AreasHandOutTheirOwnEnemiesByKind()
    {
        Play.Stage();
        var area = (AreaManager)Object.FindObjectOfType(typeof(AreaManager));
        area.EnemyList(EnemyID.Drone, 1);
        area.EnemyList(EnemyID.Brute, 1);
        area.EnemyList(EnemyID.MechBoss, 1);
        area.PrepareEnemies();
        Assert.Contains(area.enemies, e => e is DroneController && e.enemyID == EnemyID.Drone);
        Assert.Contains(area.enemies, e => e is BruteController && e.enemyID == EnemyID.Brute);

        area.enemLim = 5;
        Transform spot = new GameObject("Spot").transform;
        spot.position = new Vector3(4, 1, 9);
        GameObject got = area.RequestEnemy(spot);
        Assert.True(got.activeSelf);
        Assert.Equal(4f, got.transform.position.x);
        Assert.False(area.enemies.Single(e => e.gameObject == got) is MechBossController);

        area.bossSpawnPoint = spot.gameObject;
        area.ActivateBoss();
        var boss = area.enemies.OfType<MechBossController>().Single();
        Assert.True(boss.gameObject.activeSelf && boss.enabled);

        // The first hit empties the shield, the second the hull.
        got.GetComponent<EnemyCharController>().DamageTarget(-10000);
        got.GetComponent<EnemyCharController>().DamageTarget(-10000);
        Host.Run(2f);
        Assert.False(got.activeSelf);
        area.StartCoroutine(area.HideEnemies());
        Host.Step(5);
        Assert.All(area.enemies, e => Assert.False(e.gameObject.activeSelf));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EnemyStatsScaleWithTheMission()
    {
        Play.Stage();
        Enemies.Manager.mID = 0;
        float[] first = Enemies.Manager.ComputeEnemyStats(EnemyID.Brute);
        Enemies.Manager.mID = 2;
        float[] third = Enemies.Manager.ComputeEnemyStats(EnemyID.Brute);
        Assert.Equal(first[0] * 3, third[0], 3);
        Assert.Equal(first[2] + 3, third[2], 3);
        Assert.Null(Enemies.Manager.ComputeEnemyStats((EnemyID)99));
    }

    [Fact]
    public void ShieldsPassHitsToTheirEnemy()
    {
        Play.Stage();
        var e = WeaponTests.Enemy(new Vector3(20, 1, 20), "SpiderMineSmall");
        e.shield = e.maxShield = 10;
        e.MyShield.SendMessage("SetValues");
        var shield = e.MyShield.GetComponent<ShieldInteraction>();
        Assert.Equal(10, shield.shield);
        Item.Manager.selectedWeapon = 0;
        Item.Manager.item[0].criticalPercent = 0;
        shield.DamageTarget(-8, WeaponType.MachineGun);
        Assert.Equal(2, e.shield);
        Assert.Equal(2, shield.shield);
        shield.DamageTarget(-8, WeaponType.MachineGun);
        Assert.Equal(0, e.shield);
        shield.DamageTarget(-8, WeaponType.MachineGun);
        Assert.False(shield.gameObject.activeSelf);

        var drone = WeaponTests.Enemy(new Vector3(-20, 1, 20), "Drone");
        drone.shield = 0;
        drone.MyShield.GetComponent<ShieldInteractionDrone>().DamageTarget(-5);
        Assert.True(drone.MyShield.activeSelf);
        Assert.True(drone.health < drone.maxHealth);

        var destroyer = WeaponTests.Enemy(new Vector3(0, 1, 30), "Destroyer");
        var barrier = ((DestroyerController)destroyer).barrierImpact;
        Host.SendTrigger("OnTriggerEnter", barrier, PlayerBody);
        Assert.True(((DestroyerController)destroyer).hasFallBack || Host.Errors.Count == 0);
    }

    [Fact]
    public void EnemyMissileDamagesThePlayerItHits()
    {
        Play.Stage();
        Player player = G.BallComp.PlayerScript;
        float before = player.health + player.shield;
        GameObject m = Resource.Manager.projectileList.RequestItem("EnemyMissile");
        var missile = m.GetComponent<EnemyMissile>();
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
    static Collider PlayerBody => G.BallComp.PlayerGO.GetComponent<Collider>();

    static ItemDrop Drop(int type, float credits = 0)
    {
        GameObject go = Resource.Manager.resourceList.RequestItem("ItemDrop");
        var d = go.GetComponent<ItemDrop>();
        d.GenerateRegen(type, credits);
        return d;
    }

    [Fact]
    public void DropsRestoreAddAmmoAndTitanium()
    {
        Play.Stage();
        Player p = G.BallComp.PlayerScript;
        p.health = p.maxHealth / 2;
        ItemDrop hull = Drop(0);
        Host.SendTrigger("OnTriggerEnter", hull.gameObject, PlayerBody);
        Host.Step(2);
        Assert.Equal(p.maxHealth * 0.75f, p.health, 2);
        Assert.False(hull.gameObject.activeSelf);
        Host.Run(1f);
        Assert.Equal("Replenished Hull", Mission.Manager.notificationLabel.text);

        int mg = Game.Manager.machineGunAmmo;
        Host.SendTrigger("OnTriggerEnter", Drop(3).gameObject, PlayerBody);
        Assert.InRange(Game.Manager.machineGunAmmo - mg, 10, 49);

        int credits = Game.Manager.credits;
        Host.SendTrigger("OnTriggerEnter", Drop(7, 40).gameObject, PlayerBody);
        Assert.InRange(Game.Manager.credits - credits, 20, 39);
        Assert.Contains(Muneris.Events, e => e.Contains("Picked up item drop [item, credits]"));

        ItemDrop untouched = Drop(1);
        Host.Run(19f);
        Assert.True(untouched.gameObject.activeSelf);
        Host.Run(2f);
        Assert.False(untouched.gameObject.activeSelf);
    }

    [Fact]
    public void KillsDropItemsByChance()
    {
        Play.Stage();
        Random.InitState(3);
        for (int i = 0; i < 20; i++) G.DropChance(EnemyID.Brute, new Vector3(i, 0, 5), 10);
        var drops = Object.FindObjectsOfType(typeof(ItemDrop)).Cast<ItemDrop>().ToArray();
        Assert.InRange(drops.Length, 1, 20);
        Assert.All(drops, d => Assert.True((int)d.dropType < 6));
    }

    [Fact]
    public void WeaponDropsGoToTheInventoryAndCountForTheStage()
    {
        Play.Stage();
        Mission.Manager.missions[0].stages[0].type = StageType.GetItem;
        Mission.Manager.missions[0].stages[0].numberofItem = 5;
        G.epicRate = 0; G.rareRate = 100;
        WeaponDrop drop = NewDrop();
        Host.Step(1);
        Assert.Equal(WeaponRarity.Rare, Item.Manager.item[drop.weapID].rarity);
        // The picked gun goes to the inventory; the robot keeps the gun in its hands.
        WeaponTests.Equip(0);
        Host.SendTrigger("OnTriggerEnter", drop.gameObject, PlayerBody);
        Host.Step(2);
        Assert.Equal(drop.weapID, Item.Manager.InvSlot[0].index);
        Assert.Equal(0, Game.Manager.selectedweapon);
        Assert.True(G.ProjComp.L_Gun.GetComponentInChildren<MachineGun>());
        Assert.Equal("Item Picked: 1", G.itemCountText.text);
        Assert.Equal(1, Mission.Manager.numberItems);
        Assert.False(drop.gameObject.activeSelf);

        Mission.Manager.UpdateStatus(0, 3);
        Assert.Equal(1, Mission.Manager.numberItems);

        // A full inventory, as the next stage starts with it, leaves the drop where it lies until a
        // tab is unlocked.
        while (Item.Manager.StoreItem(1, 1)) { }
        Game.Manager.LoadScene(1);
        Assert.True(Host.RunUntil(() => !Game.Manager.isLoading && InGame.Manager && InGame.Manager.isReady, 600));
        WeaponDrop second = NewDrop();
        Host.Step(1);
        Host.SendTrigger("OnTriggerEnter", second.gameObject, PlayerBody);
        Host.Step(2);
        Assert.True(second.gameObject.activeSelf);
        Assert.Equal(0, G.pickCtr);
        Item.Manager.UnlockTab(1);
        Host.SendTrigger("OnTriggerEnter", second.gameObject, PlayerBody);
        Host.Step(2);
        Assert.False(second.gameObject.activeSelf);
        Assert.Equal(second.weapID, Item.Manager.InvSlot[9].index);
    }

    static WeaponDrop NewDrop()
    {
        WeaponDrop drop = null;
        Host.Batch(() =>
        {
            GameObject go = new GameObject("WeaponDrop", typeof(ParticleSystem), typeof(SphereCollider));
            Host.Child(go, "Icon", typeof(UISprite));
            drop = go.AddComponent<WeaponDrop>();
        });
        return drop;
    }
}

public class SimpleEnemyTests
{
    [Fact]
    public void WalkersNavigatorsAndDetectorsGoForTheirTarget()
    {
        Play.Stage();
        Transform goal = new GameObject("Goal").transform;
        goal.position = new Vector3(10, 1, 0);
        SimpleMoveEnemy walker = null;
        NavMeshEnemy nav = null;
        Host.Batch(() =>
        {
            var w = new GameObject("Walker", typeof(CharacterController));
            w.transform.position = new Vector3(0, 1, 0);
            walker = w.AddComponent<SimpleMoveEnemy>();
            walker.target = goal;
            var n = new GameObject("Navigator", typeof(NavMeshAgent));
            n.transform.position = new Vector3(0, 1, 5);
            nav = n.AddComponent<NavMeshEnemy>();
            nav.target = goal;
        });
        Host.Run(1f);
        Assert.True(walker.transform.position.x > 3);
        Assert.True(nav.transform.position.x > 2);

        var e = WeaponTests.Enemy(new Vector3(-10, 1, -10));
        e.enabled = false;
        GameObject detector = null;
        Host.Batch(() => { detector = Host.Child(e.gameObject, "Detector", typeof(SphereCollider)); detector.AddComponent<Detector>(); });
        Assert.Equal(0.05f * e.chaseRange, detector.GetComponent<SphereCollider>().radius, 3);
        Host.SendTrigger("OnTriggerEnter", detector, InGame.Manager.BallComp.PlayerGO.GetComponent<Collider>());
        Assert.True(e.enabled);
        Assert.Same(InGame.Manager.BallComp.PlayerGO.transform, e.target);
        Host.SendTrigger("OnTriggerExit", detector, InGame.Manager.BallComp.PlayerGO.GetComponent<Collider>());
        Assert.Equal(e.idleSpeed, e.speed);
    }
}
