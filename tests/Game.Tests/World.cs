using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// A fresh world for each test: an empty scene and a first start (no saved prefs).
public static class World
{
    static World()
    {
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Environment.ProcessId + ".prefs");
        Host.Echo = false;
        System.AppDomain.CurrentDomain.ProcessExit += (s, e) => File.Delete(PlayerPrefs.FilePath);
    }

    public static void FirstStart()
    {
        Muneris.Events.Clear();
        Host.Reset();
        PlayerPrefs.Clear();
    }

    /// Quits and starts the program again: the world is emptied, the saved prefs read back.
    public static void Restart()
    {
        Host.Shutdown();
        Host.Reset();
    }
}

/// The game as the player meets it: the title (scene 0), then a stage.
public static class Play
{
    static InGame G => InGame.Manager;

    public static void Title(bool firstStart = true)
    {
        if (firstStart) World.FirstStart(); else World.Restart();
        Scenes.Start();
    }

    /// The second mission's first stage (scene 1) chosen on the map, with these items in the quick
    /// slots as the armory stores them.
    public static void Stage(params int[] quickSlots) => Map(1, 0, quickSlots);

    /// Scene 1 started from the title as it stands.
    public static void Load()
    {
        Game.Manager.LoadScene(1);
        Ready();
    }

    /// The test scene (3), loaded after the title as the start's `rig` does.
    public static void Rig()
    {
        Title();
        Application.LoadLevel(3);
        Host.Step(3);
    }

    /// The scene's one object of this kind.
    public static T Find<T>() where T : Component => (T)Object.FindObjectOfType(typeof(T));

    /// The title's menu controller.
    public static UIController3 UI => Find<UIController3>();

    /// A mission's stage chosen on the map, its stage unlocked in the save as earlier play would
    /// have left it.
    public static void Map(int mission, int stage, params int[] quickSlots)
    {
        TitleWithUnlocked(mission, stage);
        for (int i = 0; i < quickSlots.Length; i++) Game.Manager.StoreWeapon(i, quickSlots[i]);
        Mission.Manager.SetMission(mission);
        Mission.Manager.SetStage(stage);
        Ready();
    }

    /// The title at a first start whose save holds this stage unlocked.
    public static void TitleWithUnlocked(int mission, int stage)
    {
        World.FirstStart();
        SecurePrefs.SetInt("m" + mission + "s" + stage, (int)StageStatus.unlocked);
        Scenes.Start();
    }

    static void Ready()
    {
        Assert.True(Host.RunUntil(() => !Game.Manager.isLoading && InGame.Manager && InGame.Manager.isReady, 600));
        Host.Step(3);
    }

    /// The stage's areas in their order along it.
    public static AreaManager[] Areas => Object.FindObjectsOfType(typeof(AreaManager)).Cast<AreaManager>().OrderBy(a => a.transform.position.x).ToArray();

    public static Collider Body => G.BallComp.PlayerGO.GetComponent<Collider>();

    /// The ball reaches an area (it is put at the area's respawn point) and meets its spawn zone;
    /// the enemies that the zone spawns within the time are returned.
    public static EnemyCharController[] EnterZone(int area, float seconds)
    {
        AreaManager a = Areas[area];
        G.BallComp.BallTransform.position = a.respawnPoint.position;
        Host.SendTrigger("OnTriggerEnter", a.GetComponentInChildren<SpawnGroup>().gameObject, Body);
        Host.Run(seconds);
        return Enemies();
    }

    public static EnemyCharController[] Enemies() =>
        Object.FindObjectsOfType(typeof(EnemyCharController)).Cast<EnemyCharController>().Where(e => e.enabled && !e.isDead).ToArray();

    /// Counts this many kills of the enemy type with this id on the stage's sheet.
    public static void Kill(int times, int id = 0) { for (int i = 0; i < times; i++) Mission.Manager.UpdateStatus(0, id); }

    /// An item drop of this type from the pool, as a kill's loot roll makes one.
    public static ItemDrop Drop(int type, float credits = 0)
    {
        var d = Resource.Manager.resourceList.RequestItem("ItemDrop").GetComponent<ItemDrop>();
        d.GenerateRegen(type, credits);
        return d;
    }

    /// Takes these enemies out: the first hit empties the shield, the second the hull.
    public static void Defeat(params EnemyCharController[] enemies)
    {
        foreach (EnemyCharController e in enemies) { e.DamageTarget(-10000); e.DamageTarget(-10000); }
    }

    /// The enemy that the robot faces most nearly.
    public static EnemyCharController Ahead()
    {
        Transform robot = G.BallComp.BallTransform;
        return Enemies().OrderBy(e => Vector3.Dot(robot.forward, (e.transform.position - robot.position).normalized)).Last();
    }

    /// Robot form, then quick slot 1's weapon in the hands.
    public static void Arm()
    {
        G.Xform();
        Host.Run(1.5f);
        G.UseEquip(1);
        Host.Step(2);
    }
}
