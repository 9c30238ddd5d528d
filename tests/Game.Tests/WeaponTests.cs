using System.Linq;
using UnityEngine;
using Xunit;

public class WeaponTests
{
    static InGame G => InGame.Manager;

    /// An enemy of the stage's pool standing still at pos.
    public static EnemyCharController Enemy(Vector3 pos, string kind = "SpiderMineTiny")
    {
        var go = (GameObject)Object.Instantiate(Resources.Load("Enemies/" + kind));
        var e = go.GetComponent<EnemyCharController>();
        e.spawnedPoint = new GameObject("Spot").transform;
        e.spawnedPoint.position = pos;
        e.ResetData();
        e.idleSpeed = e.chaseSpeed = e.speed = 0;
        e.attackRange = 0;
        e.health = e.maxHealth = 5000;
        CharacterController body = go.GetComponent<CharacterController>();
        body.height = 4;
        body.radius = 1;
        body.center = new Vector3(0, 1, 0);
        return e;
    }

    /// Robot form with the item in quick slot 1, selected.
    public static void Equip(int item)
    {
        Game.Manager.StoreWeapon(0, item);
        Item.Manager.Slot[0].index = item;
        G.Xform();
        Host.Run(2f);
        G.UseEquip(1);
        Host.Step(2);
        // The stand-in rig has no bones: the camera is turned to look where the robot faces.
        G.BallComp.MainCam.rotation = G.BallComp.BallTransform.rotation;
    }

    static void FireFor(float seconds)
    {
        G.Fire();
        Host.Run(seconds);
        G.StopFire();
        Host.Run(0.3f);
    }

    [Fact]
    public void MachineGunSpendsAmmoAndHitsTheEnemyInFront()
    {
        Play.Stage();
        var enemy = Enemy(G.BallComp.BallTransform.position + new Vector3(0, 0, 2));
        float health = enemy.health;
        Equip(0);
        Assert.Equal(0, Item.Manager.selectedWeapon);
        Assert.True(G.ProjComp.L_Gun.GetComponentInChildren<MachineGun>());
        Assert.Equal(-1f, G.ProjComp.R_Gun.GetComponentInChildren<MachineGun>().transform.localScale.x);
        int ammo = Game.Manager.machineGunAmmo;

        var mgun = G.ProjComp.L_Gun.GetComponentInChildren<MachineGun>();
        FireFor(2.5f);
        Assert.InRange(Game.Manager.machineGunAmmo, ammo - 6, ammo - 2);
        Assert.Equal(Game.Manager.machineGunAmmo.ToString(), G.ammoLeft.text);
        Assert.Equal(ammo - Game.Manager.machineGunAmmo, G.weaponUsedCount.machineGunAmmo);
        Assert.True(enemy.health < health);
        // The damage arrives negative: the label reads "-7", not "--7".
        Assert.Contains(GameObject.FindGameObjectsWithTag("HitLabel"), l => System.Text.RegularExpressions.Regex.IsMatch(l.GetComponentInChildren<UILabel>().text, @"^-\d"));
        Assert.Contains(Object.FindObjectsOfType(typeof(ParticleDestroyer)).Cast<ParticleDestroyer>(), p => p.name == "Sparks(Clone)");
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BeamBurnsTheEnemyAndDoublesOnShields()
    {
        Play.Stage();
        var enemy = Enemy(G.BallComp.BallTransform.position + new Vector3(0, 0, 2), "SpiderMineSmall");
        float shield = enemy.shield;
        Equip(2);
        int charge = Game.Manager.lazerCharge;
        FireFor(2f);
        Assert.True(Game.Manager.lazerCharge < charge);
        Assert.True(enemy.shield < shield || enemy.health < enemy.maxHealth);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void NoAmmoNoShotAndUnlimitedSpendsNothing()
    {
        Play.Stage();
        Equip(0);
        Game.Manager.machineGunAmmo = 0;
        FireFor(1f);
        Assert.Equal(0, Game.Manager.machineGunAmmo);
        Assert.False(G.ProjComp.L_Gun.GetComponentInChildren<MachineGun>().onfire);

        Game.Manager.unlimitedMachineGun = true;
        FireFor(1f);
        Assert.Equal(0, Game.Manager.machineGunAmmo);
        Assert.Equal("∞", G.ammoLeft.text);
    }

    [Fact]
    public void DamageDependsOnTheWeaponAndTheShield()
    {
        Play.Stage();
        var enemy = Enemy(new Vector3(30, 0, 30), "SpiderMineSmall");
        Item.Manager.selectedWeapon = 2;
        Item.Manager.item[2].criticalPercent = 0;
        enemy.shield = enemy.maxShield = 100; enemy.health = enemy.maxHealth = 100;
        enemy.DamageTarget(-10, WeaponType.Laser);
        Assert.Equal(80, enemy.shield);
        enemy.DamageTarget(-10, WeaponType.Missile);
        Assert.Equal(75, enemy.shield);
        enemy.shield = 0;
        enemy.DamageTarget(-10, WeaponType.Laser);
        Assert.Equal(92, enemy.health);
        enemy.DamageTarget(-10, WeaponType.Missile);
        Assert.Equal(82, enemy.health);
        Item.Manager.item[2].criticalPercent = 1;
        Item.Manager.item[2].damageMultiplyer = 3;
        enemy.DamageTarget(-10, WeaponType.MachineGun);
        Assert.Equal(52, enemy.health);
    }
}

public class MoreWeaponTests
{
    static InGame G => InGame.Manager;

    [Theory]
    [InlineData(1, 1, 2)]
    [InlineData(4, 0, 3)]
    [InlineData(5, 3, 4)]
    [InlineData(3, 2, 2)]
    [InlineData(6, 3, 4)]
    [InlineData(9, 3, 4)]
    public void EveryGunFiresThroughItsOwnController(int item, int ammoType, float distance)
    {
        Play.Stage();
        var enemy = WeaponTests.Enemy(G.BallComp.BallTransform.position + new Vector3(0, 0, distance));
        float health = enemy.health;
        WeaponTests.Equip(item);
        Assert.Equal(Scenes.Catalogue()[item].modelName, G.ProjComp.L_Gun.GetComponentInChildren<WeaponController>().GetType().Name);
        int ammo = Game.Manager.AmmoLeft(ammoType);
        G.Fire();
        Host.Run(3f);
        G.StopFire();
        Host.Run(1f);
        Assert.True(Game.Manager.AmmoLeft(ammoType) < ammo);
        Assert.True(enemy.health < health);
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(5)]
    [InlineData(6)]
    [InlineData(9)]
    public void LaunchersStopWhenTheMissilesRunOut(int item)
    {
        Play.Stage();
        WeaponTests.Equip(item);
        Game.Manager.missileCount = 1;
        G.Fire();
        Host.Run(1.5f);
        Assert.Equal(0, Game.Manager.missileCount);
        Assert.False(G.ProjComp.L_Gun.GetComponentInChildren<WeaponController>().onfire);
        Assert.False(G.ProjComp.R_Gun.GetComponentInChildren<WeaponController>().onfire);
    }

    [Fact]
    public void LaunchersWaitTheMissilesOwnTakeOffDelay()
    {
        Play.Stage();
        GameObject go = Resource.Manager.projectileList.RequestItem("NormalMissile");
        go.GetComponent<NormalMissile>().takeoffDelay = 0.7f;
        MissileController asLaunched = go.GetComponent<MissileController>();
        Assert.Equal(0.7f, asLaunched.TakeOffDelay());
    }

    [Fact]
    public void TheSightsLockOnAndShowTheEnemyPanel()
    {
        Play.Stage();
        var enemy = WeaponTests.Enemy(G.BallComp.BallTransform.position + new Vector3(0, 0, 3));
        enemy.MyName = "Spider";
        enemy.health = 2500;
        G.Xform();
        Host.Run(2f);
        G.BallComp.Aim.rotation = G.BallComp.BallTransform.rotation;
        Host.Run(1f);
        Assert.Same(enemy.transform, G.ProjComp.aimTarget);
        Assert.True(G.ProjComp.aimLock.activeSelf);
        Assert.Equal(0.5f, G.IntactComp.enemHealth.sliderValue, 3);
        Assert.Equal("Spider", G.IntactComp.enemName.text);

        var ray = Scenes.Make<PerFrameRaycast>("Ray");
        ray.transform.position = enemy.transform.position + new Vector3(0, 1, -5);
        Host.Step(1);
        Assert.Same(enemy.collider, ray.GetHitInfo().collider);

        G.BallComp.Aim.rotation = Quaternion.LookRotation(new Vector3(0, -1, -1));
        Host.Run(1f);
        Assert.Null(G.ProjComp.aimTarget);
        Assert.False(G.ProjComp.aimLock.activeSelf);
        Assert.Equal("", G.IntactComp.enemName.text);
    }
}
