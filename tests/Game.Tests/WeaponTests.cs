/*
 * Tests the stage's weapons: the machine gun's ammo use and hit effects, the empty and unlimited
 * cases, a shot's lifetime across a pause, damage scaling by weapon type and shield, each gun's
 * controller and aim, launcher ammo and take-off, and the sights' lock-on panel. Each test starts
 * a stage through Play.Stage with the items it names in the quick slots, and Play.Arm turns to
 * robot form and draws slot 1. MoreWeaponTests reuses Angle.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class WeaponTests
{
    /// <summary>
    /// Read on each use, so it follows the current stage's InGame.Manager.
    /// </summary>
    static InGame G => InGame.Manager;

    /// <summary>
    /// Holds fire for the given time, then lets 0.3 more seconds pass after stopping before the
    /// caller reads the results.
    /// </summary>
    static void FireFor(float seconds)
    {
        G.Fire();
        Host.Run(seconds);
        G.StopFire();
        Host.Run(0.3f);
    }

    /// Degrees between two directions.
    public static float Angle(Vector3 a, Vector3 b) => (float)System.Math.Acos(Mathf.Clamp(Vector3.Dot(a.normalized, b.normalized), -1f, 1f)) * 180f / Mathf.PI;

    [Fact]
    public void MachineGunSpendsAmmoAndHitsTheEnemyInFront()
    {
        Play.Stage(0);
        Play.EnterZone(0, 2.5f);
        Play.Arm();
        EnemyCharController enemy = Play.Ahead();
        float hull = enemy.health + enemy.shield;
        Assert.Equal(0, Item.Manager.selectedWeapon);
        MachineGun[] guns = { G.ProjComp.L_Gun.GetComponentInChildren<MachineGun>(), G.ProjComp.R_Gun.GetComponentInChildren<MachineGun>() };
        // The right gun is mirrored through a negative x scale.
        Assert.Equal(-1f, guns[1].transform.localScale.x);
        // The robot faces an enemy, the camera looks the same way, and both guns shoot level along it
        // (their own 23 degree aim included).
        Transform robot = G.BallComp.BallTransform;
        Vector3 toEnemy = enemy.transform.position - robot.position;
        Assert.InRange(Angle(robot.forward, new Vector3(toEnemy.x, 0, toEnemy.z)), 0f, 5f);
        Assert.InRange(Angle(G.BallComp.MainCam.forward, robot.forward), 0f, 1f);
        Assert.All(guns, g => Assert.InRange(Angle(g.transform.forward, robot.forward), 0f, 1.5f));
        int ammo = Game.Manager.machineGunAmmo;

        FireFor(2.5f);
        // 2.5 seconds of fire spends between 2 and 6 rounds, and both the ammo label and the
        // used-ammo tally must match what was spent.
        Assert.InRange(Game.Manager.machineGunAmmo, ammo - 6, ammo - 2);
        Assert.Equal(Game.Manager.machineGunAmmo.ToString(), G.ammoLeft.text);
        Assert.Equal(ammo - Game.Manager.machineGunAmmo, G.weaponUsedCount.machineGunAmmo);
        Assert.True(enemy.health + enemy.shield < hull);
        // The damage arrives negative and shows as "-7", not "--7", while its tween runs.
        Assert.Contains(GameObject.FindGameObjectsWithTag("HitLabel"), l => Regex.IsMatch(l.GetComponentInChildren<UILabel>().text, @"^-\d"));
        Assert.Contains(Object.FindObjectsOfType(typeof(ParticleDestroyer)).Cast<ParticleDestroyer>(), p => p.name == "Sparks(Clone)");
        Host.Run(1.5f);
        // The hit labels are gone 1.5 seconds later.
        Assert.Empty(GameObject.FindGameObjectsWithTag("HitLabel"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void NoAmmoNoShotAndUnlimitedSpendsNothing()
    {
        Play.Stage(0);
        Play.Arm();
        Game.Manager.machineGunAmmo = 0;
        // With no rounds left the gun never reports firing; with unlimited ammo on, the count
        // stays at 0.
        FireFor(1f);
        Assert.Equal(0, Game.Manager.machineGunAmmo);
        Assert.False(G.ProjComp.L_Gun.GetComponentInChildren<MachineGun>().onfire);

        Game.Manager.unlimitedMachineGun = true;
        FireFor(1f);
        Assert.Equal(0, Game.Manager.machineGunAmmo);
        Assert.Equal("0", G.ammoLeft.text);
    }

    [Fact]
    public void AShotPausedInFlightIsRetiredAfterThePause()
    {
        Play.Stage(0);
        Play.Arm();
        G.Fire();
        Projectile shot = null;
        // Waits for the first projectile, giving up after 60.
        Assert.True(Host.RunUntil(() => (shot = Play.Find<Projectile>()) != null, 60));
        G.StopFire();
        G.PauseGame();
        // Paused for longer than the shot's fRate, it stays active, so its lifetime does not run
        // during the pause; one more fRate plus margin after unpausing retires it.
        Host.Run(shot.fRate + 0.2f);
        Assert.True(shot.gameObject.activeSelf);
        G.UnPauseGame();
        Host.Run(shot.fRate + 0.2f);
        Assert.False(shot.gameObject.activeSelf);
    }

    [Fact]
    public void DamageDependsOnTheWeaponAndTheShield()
    {
        Play.Stage();
        EnemyCharController enemy = Play.EnterZone(0, 2.5f).First(e => e.enemyID == EnemyID.SpiderMineSmall);
        Item.Manager.selectedWeapon = 20;
        // Critical hits are off, so each 10-point hit shows the scaling exactly: against the
        // shield a laser counts double (100 to 80) and a missile half (80 to 75); against the hull
        // a laser counts 0.8 (100 to 92) and a missile in full (92 to 82).
        Item.Manager.item[20].criticalPercent = 0;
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
        // With criticalPercent at 1 and damageMultiplyer at 3, a 10-point machine-gun hit takes
        // 30, from 82 to 52.
        Item.Manager.item[20].criticalPercent = 1;
        Item.Manager.item[20].damageMultiplyer = 3;
        enemy.DamageTarget(-10, WeaponType.MachineGun);
        Assert.Equal(52, enemy.health);
    }
}

public class MoreWeaponTests
{
    static InGame G => InGame.Manager;

    /// <summary>
    /// Each row pairs an item with the ammo type it spends, as AmmoLeft reads it.
    /// </summary>
    [Theory]
    [InlineData(1, 1)]
    [InlineData(10, 0)]
    [InlineData(20, 2)]
    [InlineData(21, 2)]
    [InlineData(30, 3)]
    [InlineData(31, 3)]
    [InlineData(32, 3)]
    public void EveryGunFiresThroughItsOwnController(int item, int ammoType)
    {
        Play.Stage(item);
        EnemyCharController[] enemies = Play.EnterZone(0, 2.5f);
        Play.Arm();
        float hull = enemies.Sum(e => e.health + e.shield);
        WeaponController gun = G.ProjComp.L_Gun.GetComponentInChildren<WeaponController>();
        // The controller on the left gun must be the class that the item's model name names.
        Assert.Equal(Scenes.Catalogue()[item].modelName, gun.GetType().Name);
        Vector3 facing = G.BallComp.BallTransform.forward;
        int ammo = Game.Manager.AmmoLeft(ammoType);
        float highest = 0, shellTurn = 0;
        G.Fire();
        // Over 180 frames of fire it records the highest point any missile rain reaches and the
        // widest turn any cannon shell makes from the robot's facing.
        for (int frame = 0; frame < 180; frame++)
        {
            Host.Step(1);
            foreach (MissileRain rain in Object.FindObjectsOfType(typeof(MissileRain))) highest = Mathf.Max(highest, rain.transform.position.y);
            foreach (CannonBall shell in Object.FindObjectsOfType(typeof(CannonBall))) shellTurn = Mathf.Max(shellTurn, WeaponTests.Angle(shell.transform.forward, facing));
        }
        G.StopFire();
        Host.Run(1f);
        Assert.True(Game.Manager.AmmoLeft(ammoType) < ammo);
        Assert.True(enemies.Sum(e => e.health + e.shield) < hull);
        // The guns aim level ahead (the cannon's own pitch is its muzzle's: its shells fly along the
        // camera, level ahead); the rain of missiles climbs first.
        if (item != 10) Assert.InRange(WeaponTests.Angle(gun.transform.forward, facing), 0f, 1.5f);
        Assert.InRange(shellTurn, 0f, 1f);
        // Only item 32's missiles are expected to climb to between 2.5 and 5 high.
        if (item == 32) Assert.InRange(highest, 2.5f, 5f);
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(30)]
    [InlineData(31)]
    [InlineData(32)]
    public void LaunchersStopWhenTheMissilesRunOut(int item)
    {
        Play.Stage(item);
        Play.Arm();
        // With one missile left, firing spends it and both guns stop within 1.5 seconds.
        Game.Manager.missileCount = 1;
        G.Fire();
        Host.Run(1.5f);
        Assert.Equal(0, Game.Manager.missileCount);
        Assert.False(G.ProjComp.L_Gun.GetComponentInChildren<WeaponController>().onfire);
        Assert.False(G.ProjComp.R_Gun.GetComponentInChildren<WeaponController>().onfire);
    }

    [Fact]
    public void TheMultipleLauncherWaitsOutEachMissilesTakeOff()
    {
        Play.Stage(31);
        Play.Arm();
        int missiles = Game.Manager.missileCount;
        G.Fire();
        NormalMissile missile = null;
        Assert.True(Host.RunUntil(() => (missile = Play.Find<NormalMissile>()) != null, 60));
        G.StopFire();
        // The salvo is charged once its missile's take-off delay has passed.
        Host.Run(missile.takeoffDelay / 2);
        // Halfway through the take-off delay the count is unchanged; after a further full delay it
        // has dropped.
        Assert.Equal(missiles, Game.Manager.missileCount);
        Host.Run(missile.takeoffDelay);
        Assert.True(Game.Manager.missileCount < missiles);
        // Taken off, it moves once a frame.
        Vector3 at = missile.transform.position;
        Host.Step(1);
        // The distance covered in one frame must equal speed times that frame's delta time, to 3
        // decimal places.
        Assert.Equal(missile.speed * Time.deltaTime, Vector3.Distance(at, missile.transform.position), 3);
    }

    [Fact]
    public void TheSightsLockOnAndShowTheEnemyPanel()
    {
        Play.Stage();
        Play.EnterZone(0, 2.5f);
        // An empty quick slot before any weapon puts the robot's own guns away.
        G.Xform();
        Host.Run(2f);
        G.UseEquip(1);
        Assert.False(G.BallComp.PlayerScript.L_GunAnim.gameObject.activeSelf);
        // Locked on after a ball, robot, ball, robot cycle, as at the first change.
        G.Ballform();
        Host.Run(2f);
        G.Xform();
        Host.Run(2f);
        EnemyCharController enemy = Play.Ahead();
        Assert.Same(enemy.transform, G.ProjComp.aimTarget);
        Assert.True(G.ProjComp.aimLock.activeSelf);
        // The enemy panel shows health and shield as fractions of their maxima, plus the enemy's
        // name.
        Assert.Equal(enemy.health / enemy.maxHealth, G.IntactComp.enemHealth.sliderValue, 3);
        Assert.Equal(enemy.shield / enemy.maxShield, G.IntactComp.enemShield.sliderValue, 3);
        Assert.Equal(enemy.MyName, G.IntactComp.enemName.text);

        // With no enemy left in the sights the lock clears.
        Play.Defeat(Play.Enemies());
        Host.Run(1f);
        Assert.Null(G.ProjComp.aimTarget);
        Assert.False(G.ProjComp.aimLock.activeSelf);
    }
}
