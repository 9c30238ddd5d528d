using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The host's part: the objects each scene holds (there are no scene files), the placeholder
/// prefabs and clips the game loads from Resources, and the scene data (item catalogue, missions,
/// maps, enemy table) in their plainest form.
/// </summary>
public static class Scenes
{
    /// Registers the prefabs and the scene builders: 0 title, 1 a stage, 2 the tutorial stage, 3 the
    /// test scene.
    public static void Install()
    {
        RegisterAssets();
        Host.RegisterScene(0, Title);
        Host.RegisterScene(1, Stage);
        Host.RegisterScene(2, Stage);
        Host.RegisterScene(3, TestScene);
    }

    /// Starts the game as the engine does: loads scene 0 and runs frames until Game has loaded.
    public static void Start()
    {
        Install();
        Application.LoadLevel(0);
        Host.RunUntil(() => Game.Manager && !Game.Manager.isLoading, 600);
        Host.Step(2);
    }

    // ---------------------------------------------------------------- scene data

    public static readonly string[] WeaponModels = { "MachineGun", "DoubleBarrelMGun", "Lazer", "MultipleLazer", "Cannon", "MissileLauncher", "MultipleMissile", "MissileLauncher1" };
    /// The upgrades' models: a weapon drop can roll an upgrade too.
    public static readonly string[] UpgradeModels = { "Armor", "ShieldBooster" };

    /// Ordered as the warpedia reads it: machine guns from item 0, cannons from 10, beams from 20,
    /// missiles from 30; the two upgrades follow at 40 and 41.
    public static List<ItemSheet> Catalogue()
    {
        var list = new List<ItemSheet>();
        void Class(WeaponType type, string[] models, params ItemSheet[] named)
        {
            list.AddRange(named);
            for (int i = list.Count; i % 10 != 0; i = list.Count)
            {
                ItemSheet s = Sheet("Model " + i, models[i % models.Length], type, 1 + i % 25, 100 * i, 5 + i % 10, false);
                s.rarity = (WeaponRarity)(i % 3);
                list.Add(s);
            }
        }
        Class(WeaponType.MachineGun, new[] { "MachineGun", "DoubleBarrelMGun" },
            Sheet("Vulcan", "MachineGun", WeaponType.MachineGun, 1, 0, 5, true),
            Sheet("Twin Vulcan", "DoubleBarrelMGun", WeaponType.MachineGun, 2, 500, 7, false));
        Class(WeaponType.Cannon, new[] { "Cannon" },
            Sheet("Cannon", "Cannon", WeaponType.Cannon, 1, 300, 30, false));
        Class(WeaponType.Laser, new[] { "Lazer", "MultipleLazer" },
            Sheet("Beam", "Lazer", WeaponType.Laser, 1, 0, 6, true),
            Sheet("Multi Beam", "MultipleLazer", WeaponType.Laser, 3, 800, 9, false));
        Class(WeaponType.Missile, new[] { "MissileLauncher", "MultipleMissile", "MissileLauncher1" },
            Sheet("Missile", "MissileLauncher", WeaponType.Missile, 1, 400, 20, false),
            Sheet("Multi Missile", "MultipleMissile", WeaponType.Missile, 4, 1200, 25, false),
            Sheet("Rain Launcher", "MissileLauncher1", WeaponType.Missile, 3, 900, 15, false));
        list.Add(Sheet("Armor", "Armor", WeaponType.None, 1, 200, 0, false, maxHealth: 20));
        list.Add(Sheet("Shield Booster", "ShieldBooster", WeaponType.None, 2, 200, 0, false, maxShield: 20));
        return list;
    }

    static ItemSheet Sheet(string name, string model, WeaponType type, int level, float price, float damage, bool unlocked, float maxHealth = 0, float maxShield = 0) =>
        new ItemSheet
        {
            Name = name, modelName = model, type = type, level = level, price = price, damage = damage, maxDamage = damage * 2,
            criticalPercent = 0.1f, damageMultiplyer = 2, unlocked = unlocked, maxHealth = maxHealth, maxShield = maxShield,
            slotType = type == WeaponType.None ? SlotType.Upgrade : SlotType.Weapon, description = name, rarity = WeaponRarity.Normal,
        };

    /// Twenty missions of five stages; missions 0-2 are free. The stages in turn: destroy the
    /// enemies, find the weapon drop, survive each area's clock, destroy the enemies, beat the boss
    /// (by mission: spider boss, mech boss, turret boss, destroyer in turn). Each stage holds four
    /// maze enemies and three arena enemies; the fourth also a spider boss in its end area, as its
    /// arena refills (odd stages) only while more enemies are left than its limit of three. The
    /// tutorial (mission 0, stage 0) holds none.
    public static List<MissionSheet> Missions()
    {
        StageType[] types = { StageType.DestroyEnemies, StageType.GetItem, StageType.Survival, StageType.DestroyEnemies, StageType.BeatBoss };
        var list = new List<MissionSheet>();
        for (int m = 0; m < 20; m++)
        {
            var sheet = new MissionSheet { Name = "Mission " + (m + 1), BossName = "Boss", BossSprite = "boss", BossHint = "hint", unlocked = m == 0, state = m < 3 ? MissionState.Unlock : MissionState.Lock };
            for (int s = 0; s < 5; s++)
            {
                bool boss = s == 4;
                Stage stage = new Stage
                {
                    description = "Stage " + (s + 1), type = types[s], areas = 3, numberofItem = 1, survivalTime = 5,
                    Status = m == 0 && s == 0 ? StageStatus.unlocked : StageStatus.locked, enemyCount = s == 3 ? 8 : 7,
                    spiderTiny = 2, spiderSmall = 1, drone = 1, minion = 1, assassin = 1, brute = 1, baseReward = 100,
                    spiderBoss = s == 3 || boss && m % 4 == 0 ? 1 : 0, boss2 = boss && m % 4 == 1 ? 1 : 0, boss3 = boss && m % 4 == 2 ? 1 : 0, boss4 = boss && m % 4 == 3 ? 1 : 0,
                };
                // The tutorial's map holds no stage enemies: its sheet lists none.
                if (m == 0 && s == 0) stage.enemyCount = stage.spiderTiny = stage.spiderSmall = stage.drone = stage.minion = stage.assassin = stage.brute = 0;
                sheet.stages.Add(stage);
            }
            list.Add(sheet);
        }
        return list;
    }

    public static List<MissionMaps> Maps()
    {
        var list = new List<MissionMaps>();
        for (int m = 0; m < 20; m++)
        {
            var mm = new MissionMaps { mapName = "Sector " + (m + 1) };
            // The even stages' arena sends waves, the odd stages' refills its fallen; the first
            // mission's first stage is the tutorial's two areas.
            for (int s = 0; s < 5; s++)
                mm.mapList.Add(new MapList { stageName = "Stage " + (s + 1), mapOrientation = MapOrientation.Right, mapSequence = m == 0 && s == 0
                    ? new MapSequence { StartMap = "Tutorial-Start", ArenaMap = new string[0], EndMap = "Tutorial-End" }
                    : new MapSequence { ArenaMap = new[] { s % 2 == 0 ? "AreaManager-Arena" : "AreaManager-Arena2" } } });
            list.Add(mm);
        }
        return list;
    }

    public static readonly string[] EnemyTypes = { "EnemyCharController", "EnemyCharController", "EnemyCharController", "EnemyCharController", "DroneController", "MinionController", "AssassinController", "BruteController", "EnemyCharController", "MechBossController", "EnemyCharController", "DestroyerController" };
    public static readonly string[] EnemyNames = { "SpiderMineTiny", "SpiderMineSmall", "SpiderMineMedium", "SpiderMineLarge", "Drone", "Minion", "Assassin", "Brute", "SpiderBoss", "MechBoss", "TurretBoss", "Destroyer" };

    public static List<EnemyData> EnemyTable() =>
        Enumerable.Range(0, EnemyNames.Length).Select(i => new EnemyData
        {
            enemyID = (EnemyID)i, baseHealth = 10 + 5 * i, baseShield = 5 * (i + 1), baseDamage = 2 + i, baseExp = 10 + i, baseCredits = 5 + i, statMultiplier = 1,
        }).ToList();

    // ---------------------------------------------------------------- assets

    /// The layer of triggers, pickups and projectiles, which the game's rays leave out (its
    /// ignoreLayer masks).
    public const int IgnoreRaycast = 2;

    /// Plain placeholder prefabs and blank clips under the paths the code loads.
    public static void RegisterAssets()
    {
        Host.RegisterResource("Muneris/MunerisController", Host.Prefab("MunerisController", typeof(MunerisController)));

        GameObject element = Host.Prefab("Item", typeof(ItemElement));
        Host.Batch(() => Fill(element.GetComponent<ItemElement>(), element));
        // The Buy button stands under UnLockedGO: a rank-locked entry (LockedGO) offers none.
        var button = Host.Child(element.GetComponent<ItemElement>().UnLockedGO, "Button", typeof(UIButtonEvent), typeof(BoxCollider)).GetComponent<UIButtonEvent>();
        button.targets = new[] { new UIButtonEvent.Target { target = element, functionName = "Buy" } };
        element.GetComponent<ItemElement>().button = button;
        Host.RegisterResource("ItemElements/Item", element);

        GameObject drop = Host.Prefab("ItemDrop", typeof(ItemDrop), typeof(SphereCollider), typeof(ParticleSystem), typeof(MeshFilter), typeof(MeshRenderer));
        drop.tag = "Item";
        drop.layer = IgnoreRaycast;
        drop.GetComponent<SphereCollider>().isTrigger = true;
        drop.GetComponent<ItemDrop>().iconList = Enumerable.Range(0, 8).Select(i => new Mesh { name = "icon" + i }).ToArray();
        drop.GetComponent<ItemDrop>().mat = new[] { new Material { name = "regen" }, new Material { name = "ammo" } };
        Host.Batch(() => Fill(drop.GetComponent<ItemDrop>(), drop));
        Host.RegisterResource("Items/ItemDrop", drop);

        foreach (string model in WeaponModels)
        {
            Type t = typeof(Game).Assembly.GetType(model);
            GameObject w = Host.Prefab(model, t, typeof(Animation));
            var wc = (WeaponController)w.GetComponent(t);
            wc.HitEffect = "Sparks";
            wc.BulletName = model == "Cannon" ? "CannonBall" : model == "MissileLauncher1" ? "MissileRain" : model.Contains("Missile") ? "NormalMissile" : "Bullet-Normal";
            t.GetField("ignoreLayer")?.SetValue(wc, (LayerMask)(1 << IgnoreRaycast));
            Host.Batch(() => { Fill(wc, w); wc.muzzle.AddComponent<MuzzleFlashAnimate>(); });
            if (wc is MultipleLazer ml) { ml.laserColor = new[] { Color.red, Color.green, Color.blue }; ml.textureScale = new[] { new Vector2(1, 2), new Vector2(1, 2), new Vector2(1, 2) }; }
            Host.RegisterResource("Weapons/" + model, w);
        }
        foreach (string model in UpgradeModels) Host.RegisterResource("Weapons/" + model, Host.Prefab(model, typeof(Animation)));
        foreach (string p in new[] { "CannonBall", "NormalMissile", "SmallMissile", "MissileRain" })
        {
            Type t = typeof(Game).Assembly.GetType(p == "SmallMissile" ? "Homing" : p);
            GameObject m = Host.Prefab(p, t);
            m.layer = IgnoreRaycast;
            t.GetField("Explosion").SetValue(m.GetComponent(t), "Explosion");
            if (p == "NormalMissile") m.GetComponent<NormalMissile>().takeoffDelay = 0.2f;
            Host.Batch(() => Fill(m.GetComponent(t), m));
            Host.Child(m, "missile", typeof(MeshRenderer));
            Host.RegisterResource("Projectiles/" + p, m);
        }
        for (int i = 0; i < EnemyNames.Length; i++) Host.RegisterResource("Enemies/" + EnemyNames[i], Enemy(i));
        foreach (string p in new[] { "Bullet-Normal", "Bullet-Normal(Enemy)", "EnemyBullet", "Bullet-BossSpecial", "Slash", "BruteOrb" })
            Host.RegisterResource("Projectiles/" + p, Host.Prefab(p, typeof(Projectile)));
        GameObject enemyMissile = Host.Prefab("EnemyMissile", typeof(EnemyMissile));
        enemyMissile.GetComponent<EnemyMissile>().Explosion = "Explosion";
        Host.Batch(() => Fill(enemyMissile.GetComponent<EnemyMissile>(), enemyMissile));
        Host.RegisterResource("Projectiles/EnemyMissile", enemyMissile);
        foreach (string e in new[] { "Sparks", "Explosion", "BigExplosion", "MachinegunHit2", "AssassinExplosion", "BruteAttackEffects", "BruteExplosion", "MinionExplosion", "SpiderMineBossExplosion2" })
        {
            GameObject x = Host.Prefab(e, typeof(ParticleSystem), typeof(ParticleDestroyer));
            Host.Child(x, "floorCollition", typeof(ParticleSystem));
            x.GetComponent<ParticleDestroyer>().other = Host.Child(x, "other", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            Host.RegisterResource("Explosions/" + e, x);
        }

        Host.RegisterResource("Map/StartArea/AreaManager-Start", Area("AreaManager-Start", SpawnType.Normal, CheckPointTrigger.MazeSpawn, 4));
        Host.RegisterResource("Map/ArenaArea/AreaManager-Arena", Area("AreaManager-Arena", SpawnType.Wave, CheckPointTrigger.ArenaSpawn, 2));
        Host.RegisterResource("Map/ArenaArea/AreaManager-Arena2", Area("AreaManager-Arena2", SpawnType.Replacement, CheckPointTrigger.ArenaSpawn, 2));
        Host.RegisterResource("Map/EndArea/AreaManager-End", Area("AreaManager-End", SpawnType.Normal, CheckPointTrigger.BossSpawn, 1));
        Host.RegisterResource("Map/StartArea/Tutorial-Start", Area("Tutorial-Start", SpawnType.Normal, CheckPointTrigger.MazeSpawn, 0));
        Host.RegisterResource("Map/EndArea/Tutorial-End", Area("Tutorial-End", SpawnType.Normal, CheckPointTrigger.BossSpawn, 0));
        foreach (string clip in new[] { "Gun", "MachineGun", "Lazer", "Cannon", "Missile" })
            Host.RegisterResource("WeaponSounds/" + clip, new AudioClip(clip, 0.5f));
    }

    /// An enemy as its prefab holds it: a body four units tall standing on its pivot's floor, its
    /// model clips, a shield bubble that the homing missiles find, the aim points it shoots from
    /// and, for the kinds that attack through it, the game's sequencer with the attack sheets
    /// whose callbacks reach the controller. Ranges are squared distances, as the controllers
    /// compare them.
    static GameObject Enemy(int i)
    {
        Type t = typeof(Game).Assembly.GetType(EnemyTypes[i]);
        GameObject e = Host.Prefab(EnemyNames[i], t, typeof(CharacterController), typeof(Animation));
        e.tag = "Enemy";
        var c = (EnemyCharController)e.GetComponent(t);
        c.enemyID = (EnemyID)i;
        c.MyName = EnemyNames[i];
        c.idleSpeed = 2; c.chaseSpeed = 4;
        CharacterController body = e.GetComponent<CharacterController>();
        body.height = 4; body.radius = 1; body.center = new Vector3(0, 1, 0);
        // The model's clips: the destroyer's own clip is its roll into a ball, the others walk.
        Animation model = e.GetComponent<Animation>();
        model.clip = model[c is DestroyerController ? "BallMode" : "Walk"].clip;
        if (c is DestroyerController) model.clip.length = 0.5f;
        else model.clip.wrapMode = WrapMode.Loop;
        foreach (string aim in new[] { "aim", "aimL", "aimR" })
            t.GetField(aim)?.SetValue(c, Point(e, aim, new Vector3(aim == "aimL" ? -1 : aim == "aimR" ? 1 : 0, 0, 1.2f)));
        c.MyShield = Host.Child(e, "Shield", c is DroneController ? typeof(ShieldInteractionDrone) : typeof(ShieldInteraction), typeof(ParticleSystem), typeof(SphereCollider));
        c.MyShield.tag = "Enemy";
        var bubble = c.MyShield.GetComponent<SphereCollider>();
        bubble.isTrigger = true; bubble.radius = 1;
        switch (c)
        {
            case DroneController: c.attackRange = 64; break;
            case MinionController m:
                c.attackRange = 64;
                m.animator = Sequencer(e, Sheet("Aim"), Sheet("Shoot", Effect(0.3f, "FireProjectile", 0.1f, "")));
                break;
            case AssassinController a:
                c.attackRange = 9; a.attackRangeAlt = 100;
                // The blade leaves its trail through the slash.
                SpecialEffect slash = Effect(0.1f, "FireProjectile", 1f, "AttackCallback");
                slash.trailEffect = Host.Child(e, "Blade", typeof(WeaponTrail)).GetComponent<WeaponTrail>();
                a.animator = Sequencer(e, Sheet("Slash", slash));
                a.animator.animationController = e.AddComponent<AnimationController>();
                break;
            case BruteController b:
                c.attackRange = 9; b.attackRangeAlt = 100;
                b.effects = Sequencer(e, Sheet("Gather", Effect(0.3f, "", 0.2f, "")), Sheet("Throw", Effect(0.2f, "FireSpecial", 0.2f, "")), Sheet("Recover"));
                break;
            case MechBossController mb:
                c.attackRange = 144;
                mb.aimParts = new[] { Point(e, "AimPart0", new Vector3(-1, 0, 1.2f)), Point(e, "AimPart1", new Vector3(1, 0, 1.2f)), Point(e, "AimPart2", new Vector3(0, 0, 1.2f)) };
                mb.animator = Sequencer(e, Sheet("Barrage", Effect(0.1f, "Fire1MachineGun", 1f, "OffFire1MachineGun")),
                    Sheet("Special", Effect(0.1f, "Fire2MachineGun", 1f, "OffFire2MachineGun"), Effect(0.2f, "FireBall", 0.3f, "SpecialEnd")));
                break;
            case DestroyerController d:
                d.battleDuration = 3; d.ballDuration = 3; d.chargeDuration = 2;
                d.destroyerModel = Host.Child(e, "Model").transform;
                d.weapons = new[] { Host.Child(e, "WeaponL"), Host.Child(e, "WeaponR") };
                d.barrierImpact = Host.Child(e, "Barrier", typeof(BarrierImpact), typeof(SphereCollider));
                d.barrierImpact.GetComponent<SphereCollider>().isTrigger = true;
                d.barrierImpact.GetComponent<SphereCollider>().radius = 2;
                d.animator = Sequencer(e, Sheet("ChargeReady", Effect(0.3f, "", 0.1f, "")), Sheet("Charge", Effect(0.1f, "StartChase", 0.1f, "")), Sheet("ChargeEnd"));
                break;
            default: c.attackRange = 4; break;
        }
        return e;
    }

    static Transform Point(GameObject parent, string name, Vector3 at)
    {
        Transform p = Host.Child(parent, name).transform;
        p.localPosition = at;
        return p;
    }

    /// The game's sequencer on the enemy's own object, so that its callbacks reach the controller.
    static Animator Sequencer(GameObject enemy, params AnimationSheet[] sheets)
    {
        Animator seq = null;
        Host.Batch(() => seq = enemy.AddComponent<Animator>());
        seq.animator = enemy.GetComponent<Animation>();
        seq.sequence = sheets;
        return seq;
    }

    static AnimationSheet Sheet(string clip, params SpecialEffect[] effects) => new AnimationSheet { animation = clip, speed = 1, effects = effects };

    static SpecialEffect Effect(float delayIn, string callbackIn, float delayOut, string callbackOut) =>
        new SpecialEffect { delayIn = delayIn, callbackIn = callbackIn, delayOut = delayOut, callbackOut = callbackOut };

    /// An area as its prefab holds it, in the area's own frame (the stage runs along +x, the
    /// player enters at x -12 and leaves at x +12): the respawn point and the checkpoint trigger
    /// that moves it there, one spawn zone with its points ahead of the entry, a trigger that
    /// clears the spawns at the exit, fog tiles over the floor, and by kind the arena's doors,
    /// the end's boss doors, the start's weapon drop. A tutorial area (no points) holds its
    /// respawn point and fog tiles alone, its manager switched off: in scene 2 its Start spawns
    /// nothing and marks the tutorial's roll step done (TiltSuccess) as soon as the stage loads.
    static GameObject Area(string name, SpawnType spawnType, CheckPointTrigger enemies, int points)
    {
        GameObject a = Host.Prefab(name, typeof(AreaManager));
        AreaManager area = a.GetComponent<AreaManager>();
        area.respawnPoint = Point(a, "RespawnPoint", new Vector3(0, 1, 0));
        GameObject tiles = Host.Child(a, "MapTiles", typeof(MiniMapColorChanger));
        for (int x = 0; x < 3; x++)
            Trigger(tiles, "Tile" + x, new Vector3(8 * x - 8, 0, 0), new Vector3(8, 1, 24), typeof(UISprite), typeof(MeshRenderer), typeof(FogOfWar));
        if (points == 0)
        {
            area.enabled = false;
            return a;
        }
        // The checkpoint reaches back past the entry, so a ball rolling in meets it before the zone and doors.
        Trigger(a, "Checkpoint", new Vector3(-5.5f, 0, 0), new Vector3(15, 4, 4), typeof(SetPlayerSpawn)).GetComponent<SetPlayerSpawn>().respawnPoint = area.respawnPoint;

        GameObject zone = Trigger(a, "SpawnZone", new Vector3(0, 2, 6), new Vector3(24, 4, 20), typeof(SpawnGroup));
        SpawnGroup group = zone.GetComponent<SpawnGroup>();
        group.spawnType = spawnType;
        group.checkPointTrigger = enemies;
        group.spawnPoints = Enumerable.Range(0, points).Select(i =>
            Trigger(zone, "SpawnPoint" + i, new Vector3(4 * i - 2 * (points - 1), -1, 4), Vector3.one, typeof(SpawnPoint)).GetComponent<SpawnPoint>()).ToArray();
        Trigger(a, "SpawnClear", new Vector3(12, 2, 0), new Vector3(1, 4, 24), typeof(SpawnGroupClear));

        if (enemies != CheckPointTrigger.MazeSpawn)
        {
            var doors = Trigger(a, "Doors", new Vector3(-10, 2, 0), new Vector3(2, 4, 24), typeof(DoorActivator)).GetComponent<DoorActivator>();
            doors.hasBoss = enemies == CheckPointTrigger.BossSpawn;
            doors.doors = new[] { Door(a, "DoorIn", -12), Door(a, "DoorOut", 12) };
        }
        if (enemies == CheckPointTrigger.MazeSpawn)
        {
            GameObject weaponDrop = Trigger(a, "WeaponDrop", new Vector3(6, 1, -6), Vector3.one, typeof(ParticleSystem));
            weaponDrop.tag = "Item";
            Host.Child(weaponDrop, "Icon", typeof(UISprite));
            Host.Batch(() => weaponDrop.AddComponent<WeaponDrop>());
        }
        return a;
    }

    /// A trigger box of the raycast-ignored layer, with these components.
    static GameObject Trigger(GameObject parent, string name, Vector3 at, Vector3 size, params Type[] types)
    {
        GameObject go = Host.Child(parent, name, new[] { typeof(BoxCollider) }.Concat(types).ToArray());
        go.transform.localPosition = at;
        go.layer = IgnoreRaycast;
        BoxCollider box = go.GetComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = size;
        return go;
    }

    /// A door (no geometry here) that closes by playing its one-second clip forward and opens by
    /// playing it back.
    static Animation Door(GameObject area, string name, float x)
    {
        GameObject door = Host.Child(area, name, typeof(Animation));
        door.transform.localPosition = new Vector3(x, 2, 0);
        Animation anim = door.GetComponent<Animation>();
        anim.clip = anim["DoorOpen"].clip;
        anim.clip.length = 1;
        return anim;
    }

    // ---------------------------------------------------------------- scenes

    /// Scene 0: the title with its menus, the armory, the store, the warpedia and the mission map.
    public static void Title()
    {
        Camera();
        Persistent();
        var ui = Make<UIController3>("UI Root");
        Fill(ui, ui.gameObject, 7);
        ui.Animator = ui.gameObject.AddComponent<Animation>();
        ui.Animator["Ball"].clip.length = 1f;
        ui.Animator["GunCock"].clip.length = 0.5f;
        ui.Animator["Idle"].clip.wrapMode = WrapMode.Loop;
        for (int i = 0; i < ui.movePositions.Length; i++) ui.movePositions[i].localPosition = new Vector3(0, -40 * i, 0);
        foreach (TweenPosition t in ui.MenuList.Concat(ui.OptionsList).Concat(ui.ArmoryList)) t.gameObject.AddComponent<TweenScale>().enabled = false;
        ui.MusicSlider.eventReceiver = ui.gameObject; ui.MusicSlider.functionName = "OnMusicChange";
        ui.SoundSlider.eventReceiver = ui.gameObject; ui.SoundSlider.functionName = "OnSoundChange";
        ui.Robot.SetActive(true);
        TitleTouch touch = ui.Robot.AddComponent<TitleTouch>();
        touch.vertBody = Host.Child(ui.Robot, "Body").transform;
        // The guard shown while a scene loads holds the loading dots.
        Host.Batch(() => ui.ButtonGuard.AddComponent<LoadingRotation>().display = Enumerable.Range(0, 3).Select(i => Host.Child(ui.ButtonGuard, "Dot" + i)).ToArray());
        ui.ButtonGuard.SetActive(false);
        ui.ExitPanel.SetActive(false);
        ui.Store.SetActive(false);

        Make<Upgrades>("Upgrades", u =>
        {
            // 0-2 packages and 8-21 bundles are paid in titanium; 3-7 are titanium packs for money.
            u.packages = Enumerable.Range(0, 22).Select(i => i >= 3 && i <= 7
                ? new ItemPackage { Name = "Titanium Pack " + i, price = 0.99f * i, titaniumAmount = 1000 * i }
                : new ItemPackage { Name = "Package " + i, titaniumCost = 100 * (i + 1) }).ToArray();
            Fill(u, u.gameObject, 6);
            foreach (GameObject b in u.buyButton)
            {
                b.AddComponent<BoxCollider>();
                Host.Child(b, "Sprite (btn_Buy)", typeof(UISprite));
            }
        });
        Make<Warpedia>("Warpedia", w =>
        {
            WarpediaEntry[] Entries(string kind) => Enumerable.Range(0, 2).Select(i => new WarpediaEntry { Name = kind + " " + i, spriteName = kind + i, description = "", otherDescription = kind + "Info" }).ToArray();
            w.beamGun = Entries("Beam"); w.machineGun = Entries("MachineGun"); w.cannon = Entries("Cannon"); w.missile = Entries("Missile");
            w.enemies = Entries("Enemy"); w.locations = Entries("Location");
            GameObject template = Host.Prefab("WarpediaItem", typeof(WarpediaItem), typeof(UIPanel));
            var wi = template.GetComponent<WarpediaItem>();
            Host.Batch(() => Fill(wi, template));
            wi.button.targets = new[] { new UIButtonEvent.Target() };
            w.EntryTemplate = template;
            Fill(w, w.gameObject, 9);
            w.beamGrid.transform.parent = w.pages[5].transform; w.machineGrid.transform.parent = w.pages[6].transform;
            w.cannonGrid.transform.parent = w.pages[7].transform; w.missileGrid.transform.parent = w.pages[8].transform;
        });
        InventoryManager();
        new GameObject("MunerisInitializer", typeof(MunerisInitializer));
    }

    /// Scenes 1 and 2: a stage: the player's ball with the robot inside it, the cameras, the HUD,
    /// the pools and the enemy managers. The areas themselves come from the map when Game loads
    /// the stage.
    public static void Stage()
    {
        Persistent();
        GameObject rig = new GameObject("CameraRig", typeof(Camera), typeof(OrbitCamera), typeof(CameraSwipe));
        rig.GetComponent<Camera>().enabled = false;
        OrbitCamera orbit = rig.GetComponent<OrbitCamera>();
        GameObject camGo = Camera();
        camGo.transform.parent = rig.transform;
        CameraFollower follower = rig.AddComponent<CameraFollower>();
        follower.enabled = false;

        // The ball (radius 1, resting on the floor) holds the robot. Its spine carries the head and
        // the hands; the hands hold the robot's own gun models until a weapon takes their place, and
        // are pitched up so that a gun's own aim (22 degrees down) on the spine's look limit
        // (11.5 degrees down) shoots level.
        var player = new GameObject("Player", typeof(Rigidbody), typeof(SphereCollider), typeof(Animation)) { tag = "Player" };
        player.GetComponent<SphereCollider>().radius = 1;
        player.GetComponent<Rigidbody>().drag = 1;
        BallController ball = player.AddComponent<BallController>();
        Fill(ball, player);
        ball.minimapDetector.tag = "Unveiler";
        ball.minimapDetector.layer = IgnoreRaycast;
        ball.minimapDetector.AddComponent<SphereCollider>().isTrigger = true;
        GameObject spine = Host.Child(player, "Spine");
        spine.transform.localPosition = new Vector3(0, 0.5f, 0);
        GameObject lGun = Hand(spine, "L_Gun", -0.6f), rGun = Hand(spine, "R_Gun", 0.6f);
        ball.L_GunAnim = lGun.GetComponentInChildren<Animation>();
        ball.R_GunAnim = rGun.GetComponentInChildren<Animation>();
        ball.ballTarget = player.transform; ball.changeTarget = spine.transform;
        RollABall roll = player.AddComponent<RollABall>();
        roll.speed = 600; roll.BallSound = new AudioClip("ball", 1f);
        // The robot form's look controls start off; the ball form rolls.
        GameObject look = Host.Child(player, "TransLook", typeof(FPSview));
        look.GetComponent<FPSview>().enabled = false;
        Host.Child(player, "Controls", typeof(TouchController)).GetComponent<TouchController>().enabled = false;
        // The ball-form camera orbits as Ballform sets it. The robot-form camera follows a point
        // ahead of the robot turned back, so that its offsets put it three units behind the robot at
        // its look height (2.7), looking ahead over the ball.
        orbit.target = player.transform;
        orbit.minDistance = 5; orbit.maxDistance = 8; orbit.yMinLimit = orbit.yMaxLimit = 30; orbit.targetHeight = -0.5f;
        Transform camTarget = Host.Child(player, "CameraTarget").transform;
        camTarget.localPosition = new Vector3(0, 1, 7);
        camTarget.localRotation = Quaternion.Euler(0, 180, 0);
        follower.target = camTarget;
        follower.horOffset = 10;

        var floor = new GameObject("Floor", typeof(BoxCollider)) { tag = "Stage" };
        floor.GetComponent<BoxCollider>().size = new Vector3(1000, 1, 1000);
        floor.transform.position = new Vector3(0, -0.5f, 0);
        // Below the areas, the border that returns a fallen ball to its checkpoint.
        var border = new GameObject("Border", typeof(BoxCollider), typeof(BorderCollider));
        border.GetComponent<BoxCollider>().size = new Vector3(1000, 1, 1000);
        border.transform.position = new Vector3(0, -30, 0);
        // The exit past the end area (the maps lay three areas 25 units apart along +x), in the
        // root space where the radar compares it with the ball.
        new GameObject("Exit") { tag = "EndPoint" }.transform.position = new Vector3(61, 2, 0);
        for (int i = 0; i < 5; i++)
        {
            GameObject hit = new GameObject("HitLabel" + i) { tag = "HitLabel" };
            Host.Child(hit, "Label", typeof(UILabel), typeof(TweenColor), typeof(TweenPosition));
            foreach (UITweener t in hit.GetComponentsInChildren<UITweener>(true)) t.enabled = false;
        }
        Make<Resource>("Resource");
        Make<Enemies>("Enemies", e => { e.enemyData = EnemyTable(); e.mobListRequest = new int[12]; Fill(e, e.gameObject); });
        Make<Spawn>("Spawn", s => { s.normalSettings.spawnInterval = 0.5f; s.waveSettings.waveCount = 2; s.waveSettings.waveInterval = 1f; s.replaceSettings.replaceLimit = 3; });
        Make<InGame>("InGame", g =>
        {
            BallComponents b = g.BallComp;
            b.PlayerGO = player; b.PlayerScript = ball; b.Ball = player.GetComponent<Rigidbody>(); b.BallTransform = player.transform;
            b.BallSpine = spine.transform; b.BallTurret = spine.transform;
            // The sights ride with the camera rig in ball form, as Ballform puts them back.
            b.Aim = Host.Child(rig, "Aim", typeof(RayPointerMain)).transform;
            b.Head = Host.Child(spine, "Head"); b.Cam = rig.GetComponent<Camera>(); b.MainCam = camGo.transform;
            b.CameraControl = orbit; b.CamSwipe = rig.GetComponent<CameraSwipe>(); b.ShooterControl = follower;
            g.ProjComp.L_Gun = lGun; g.ProjComp.R_Gun = rGun;
            g.GameComp.isBallRadar = true;
            g.GameComp.ignoreLayer = 1 << IgnoreRaycast;
            Minimap(g, player.transform);
            g.IntactComp.nguiRadar = Make<NGUIRadar>("Radar", r => { Fill(r, r.gameObject); r.center = player; r.radarWidth = 30; r.radarZoom = 1; });
            g.IntactComp.TransLook = look;
            Fill(g, g.gameObject);
            g.areaParent.SetActive(true);
            g.overlayTweener = g.screenOverlay.gameObject.AddComponent<TweenColor>();
            g.overlayTweener.enabled = false;
            g.overlayTweener.duration = 0.2f;
            g.overlayTweener.eventReceiver = g.gameObject;
            g.overlayTweener.callWhenFinished = "PlayBack";
            g.IntactComp.MusicSlider.eventReceiver = g.gameObject; g.IntactComp.MusicSlider.functionName = "OnMusicChange";
            g.IntactComp.SoundSlider.eventReceiver = g.gameObject; g.IntactComp.SoundSlider.functionName = "OnSoundChange";
            g.IntactComp.PauseMenu.SetActive(false);
            g.IntactComp.OptionsMenu.SetActive(false);
            g.IntactComp.GameOver.SetActive(false);
        });
        InventoryManager();
        if (Application.loadedLevel == 2) Tutorial();
    }

    /// The minimap's camera, following target.
    static void Minimap(InGame g, Transform target)
    {
        GameObject radar = new GameObject("RadarCam", typeof(Camera));
        g.IntactComp.radarCam = radar.GetComponent<Camera>();
        g.IntactComp.radarCamScript = radar.AddComponent<MinimapController>();
        g.IntactComp.radarCamScript.centerTargetBlip = new GameObject("RadarCenter").transform;
        Fill(g.IntactComp.radarCamScript, radar);
        g.IntactComp.radarCamScript.centerTarget = target;
    }

    /// Scene 3, the test scene: the scripts that no scene of the game holds, each with what it
    /// reads: the first-person rig with its slot buttons, weapon slots and look, the counters, the
    /// weapon animation tester, a door, the walkers and the navigator with their goal, the roller
    /// ball, a ray, an enemy with its detector, a music player and the two earlier menus; beside
    /// them the managers they use (a stage's InGame with no ball of its own, its minimap
    /// following the roller ball).
    public static void TestScene()
    {
        Persistent();
        Camera();
        InventoryManager();
        var floor = new GameObject("Floor", typeof(BoxCollider));
        floor.GetComponent<BoxCollider>().size = new Vector3(200, 1, 200);
        floor.transform.position = new Vector3(0, -0.5f, 0);

        var ball = new GameObject("RollerBall", typeof(CharacterController), typeof(SphereCollider)) { tag = "Player" };
        ball.transform.position = new Vector3(0, 1, 0);
        Make<InGame>("InGame", g => { Minimap(g, ball.transform); Fill(g, g.gameObject); });
        BallMove move = null;
        Host.Batch(() => { move = ball.AddComponent<BallMove>(); move.target = Host.Child(ball, "BallMesh", typeof(MeshRenderer)).transform; });
        Make<BallRoller>("Roller", r => r.target = move);

        GameObject body = new GameObject("FPSBody", typeof(CharacterController), typeof(CharacterMotor), typeof(Animation));
        body.transform.position = new Vector3(30, 1, 30);
        Make<FPSMain>("FPSMain", main =>
        {
            main.fpsController = body.AddComponent<FPSInputController>();
            main.fpsController.animator = body.GetComponent<Animation>();
            main.weaponSlot = new[] { Host.Child(body, "SlotL").transform, Host.Child(body, "SlotR").transform };
            main.currentWeapon = new GameObject[2];
            main.weaponName = Catalogue().Select(s => s.modelName).ToArray();
            main.uiWeaponSlot = Enumerable.Range(0, 2).Select(i =>
            {
                GameObject slot = Host.Child(main.gameObject, "Slot" + i);
                Button(slot, main.gameObject, "ChangeWeapon");
                return slot.GetComponent<UIButtonEvent>();
            }).ToArray();
            Host.Child(body, "Look", typeof(AimLook));
        });
        Make<FPS>("FPS", f => f.fpsLabel = Host.Child(f.gameObject, "Label", typeof(UILabel)).GetComponent<UILabel>());
        Make<DrawCallsJS>("DrawCalls");

        Make<AnimationTester>("AnimationTester", t =>
        {
            t.AnimLeftParent = Host.Child(t.gameObject, "Left").transform;
            t.AnimRightParent = Host.Child(t.gameObject, "Right").transform;
            foreach (string model in new[] { "MachineGun", "Lazer" })
            {
                Host.Child(t.AnimLeftParent.gameObject, model, typeof(Animation));
                Host.Child(t.AnimRightParent.gameObject, model, typeof(Animation));
            }
            t.Animator = new[] { t.gameObject.AddComponent<Animation>(), null, null };
            t.Animator[0]["Fire"].clip.length = 1;
        });
        Make<DoorTest>("Door", d => { d.anim = d.gameObject.AddComponent<Animation>(); d.anim.clip = d.anim["DoorOpen"].clip; d.anim.clip.length = 1; });

        Transform goal = new GameObject("Goal").transform;
        goal.position = new Vector3(10, 1, -20);
        new GameObject("Walker", typeof(CharacterController), typeof(Move)).transform.position = new Vector3(-20, 1, 0);
        Make<SimpleMoveEnemy>("WalkingEnemy", w => { w.gameObject.AddComponent<CharacterController>(); w.transform.position = new Vector3(0, 1, -20); w.target = goal; });
        Make<NavMeshEnemy>("Navigator", n => { n.gameObject.AddComponent<NavMeshAgent>(); n.transform.position = new Vector3(0, 1, -15); n.target = goal; });

        // An enemy waiting for the player to come within its detector's reach, and a ray cast at it.
        var enemy = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Enemies/SpiderMineSmall"));
        enemy.transform.position = new Vector3(-10, 0, 20);
        enemy.GetComponent<EnemyCharController>().enabled = false;
        Host.Batch(() =>
        {
            GameObject detector = Host.Child(enemy, "Detector", typeof(SphereCollider));
            detector.layer = IgnoreRaycast;
            detector.GetComponent<SphereCollider>().isTrigger = true;
            detector.AddComponent<Detector>();
        });
        Make<PerFrameRaycast>("Ray").transform.position = new Vector3(-10, 1, 15);

        Make<MusicComponent>("Music", m => m.clip = new AudioClip("theme", 2f));
        Make<UIController>("UIController", c => Fill(c, c.gameObject, 5));
        Make<UIController2>("UIController2", c =>
        {
            Fill(c, c.gameObject, 10);
            c.guidePos = new Vector3[5];
            c.horBool = new bool[5]; c.verBool = new bool[5];
            c.delay = 0.05f;
        });
    }

    /// A hand on the spine holding the robot's own gun model.
    static GameObject Hand(GameObject spine, string name, float x)
    {
        GameObject hand = Host.Child(spine, name);
        hand.transform.localPosition = new Vector3(x, 0, 0.5f);
        hand.transform.localRotation = Quaternion.Euler(-33.5f, 0, 0);
        Host.Child(hand, "Gun", typeof(Animation));
        return hand;
    }

    /// Scene 2's own parts: the slides (those of the steps where the player must roll, move or shoot
    /// to go on are empty, so the game runs), the floor triggers of the roll and move steps, and
    /// the training drone of the shooting step.
    static void Tutorial()
    {
        Make<Tutorial>("Tutorial", t =>
        {
            Fill(t, t.gameObject, 40);
            foreach (TutorialState step in new[] { TutorialState.TiltInteract, TutorialState.MoveInteract, TutorialState.ControlTilt }) t.Slides[(int)step] = null;
        });
        foreach (var (state, at) in new[] { (TutorialState.TiltInteract, new Vector3(0, 1, 10)), (TutorialState.MoveInteract, new Vector3(10, 1, 0)) })
        {
            GameObject trigger = Make<TutorialTrigger>("TutorialTrigger" + (int)state, tt => { tt.state = (int)state; tt.nextstate = (int)state + 1; }).gameObject;
            trigger.transform.position = at;
            trigger.layer = IgnoreRaycast;
            BoxCollider box = trigger.AddComponent<BoxCollider>();
            box.isTrigger = true; box.size = new Vector3(4, 2, 4);
        }
        Make<TutorialAI>("TrainingDrone", ai =>
        {
            ai.tag = "Enemy";
            ai.transform.position = new Vector3(20, 1, 0);
            ai.agent = ai.gameObject.AddComponent<CharacterController>();
            ai.agent.height = 4; ai.agent.radius = 1; ai.agent.center = new Vector3(0, 1, 0);
            ai.Animator = ai.gameObject.AddComponent<Animation>();
            ai.health = ai.maxHealth = 10;
        });
    }

    /// The managers kept across scenes, created once, as the first scene holds them.
    static void Persistent()
    {
        if (!Game.Manager) new GameObject("Game", typeof(Game));
        if (!Audio.Manager)
        {
            Make<Audio>("Audio", a =>
            {
                a.gameObject.AddComponent<Animation>();
                a.audioclip = Enumerable.Range(0, 21).Select(i => new AudioClip("clip" + i, 1f)).ToArray();
                a.AudioPool = a.audioclip.Select(c => new AudioCache { Name = c.name }).ToArray();
                Fill(a, a.gameObject);
            });
        }
        if (!Map.Manager) Make<Map>("Map", m => m.missionMaps = Maps());
        if (!Mission.Manager) Make<Mission>("Mission", m =>
        {
            m.missions = Missions();
            m.stars = Enumerable.Range(0, 5).Select(i => new Star { stars = Enumerable.Range(0, 3).Select(j => Host.Child(m.gameObject, "Star" + i + j, typeof(UISprite)).GetComponent<UISprite>()).ToArray() }).ToArray();
            Fill(m, m.gameObject, 5);
            // One marker a mission on the map, and the stage list's buttons.
            for (int i = 0; i < m.missions.Count; i++)
            {
                GameObject marker = Host.Child(m.Map, "Mission" + i, typeof(MissionObject));
                MissionObject o = marker.GetComponent<MissionObject>();
                o.parent = m.Map; o.missionIndex = i;
                Fill(o, marker);
                Button(marker, marker, "OnMission");
            }
            for (int i = 0; i < m.MissionsGO.Length; i++)
            {
                m.MissionsGO[i].transform.parent = m.MissionList.transform;
                m.MissionsGO[i].AddComponent<MissionSelect>().stageIndex = i;
                m.MissionsGO[i].AddComponent<BoxCollider>();
                m.MissionsGO[i].SetActive(true);
            }
            m.Boss.AddComponent<UISprite>();
            m.mapDrag.minBounds = new Vector3(-2000, 0, 0); m.mapDrag.maxBounds = new Vector3(0, 0, 0);
        });
    }

    static void InventoryManager()
    {
        Make<Item>("Item", item =>
        {
            item.item = Catalogue();
            item.lists = Enumerable.Range(0, 5).Select(i => new GameObject("Grid" + i, typeof(UIGrid)).GetComponent<UIGrid>()).ToList();
            item.Slot = Slots(item, "Slot", 3, SlotType.Weapon);
            item.Upgrades = Slots(item, "Upgrade", 2, SlotType.Upgrade);
            item.InvSlot = Slots(item, "InvSlot", 27, SlotType.None, 3);
            for (int i = 9; i < 27; i++) item.InvSlot[i].locked = i != 18;
            item.buttonIcon = item.Slot.Select(p => p.icon).ToArray();
            item.InventoryModel = Host.Child(item.gameObject, "Inventory-Model");
            item.InventoryModel.AddComponent<WeaponSlot>().weapons = item.item.Select(s => Host.Child(item.InventoryModel, s.modelName)).ToArray();
            item.InventoryModel.SetActive(false);
            item.Warning = Host.Child(item.gameObject, "Warning", typeof(ItemWarning)).GetComponent<ItemWarning>();
            Fill(item.Warning, item.Warning.gameObject);
            Button(Host.Child(item.Warning.gameObject, "Confirm"), item.Warning.gameObject, "UnEquip");
            Button(Host.Child(item.Warning.gameObject, "Cancel"), item.Warning.gameObject, "CloseWarning");
            item.Warning.gameObject.SetActive(false);
            Fill(item, item.gameObject, 5);
            item.Inventory.SetActive(false);
            item.PopUp.SetActive(false);
        });
    }

    static ItemPlacement[] Slots(Item item, string name, int count, SlotType type, int first = 0) =>
        Enumerable.Range(0, count).Select(i =>
        {
            GameObject go = Host.Child(item.gameObject, name + i, typeof(ItemPlacement));
            var p = go.GetComponent<ItemPlacement>();
            p.slotType = type; p.SlotNum = first + i; p.index = -1; p.indexPrefKey = name + i;
            Fill(p, go);
            Button(p.removeButton, go, "OnRemove");
            return p;
        }).ToArray();

    /// A button that sends function to target when clicked.
    static void Button(GameObject button, GameObject target, string function)
    {
        button.AddComponent<BoxCollider>();
        button.AddComponent<UIButtonEvent>().targets = new[] { new UIButtonEvent.Target { target = target, functionName = function } };
    }

    static GameObject Camera() => new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };

    // ---------------------------------------------------------------- helpers

    public static T Make<T>(string name, Action<T> setup = null) where T : Component
    {
        T c = null;
        Host.Batch(() => { c = new GameObject(name).AddComponent<T>(); setup?.Invoke(c); });
        return c;
    }

    /// What the scene would hold for the component's references: each unset public GameObject
    /// field gets a child object (inactive, as the panels start hidden), each unset widget or
    /// component field a child with that component (tweens disabled until played), each empty
    /// array `size` of them; [Serializable] holders are filled the same way.
    public static void Fill(object target, GameObject owner, int size = 3, int depth = 0)
    {
        foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.IsNotSerialized || f.GetCustomAttribute<HideInInspector>() != null) continue;
            Type t = f.FieldType;
            object v = f.GetValue(target);
            if (t.IsArray && IsSceneType(t.GetElementType()))
            {
                if (v is Array a && a.Length > 0) continue;
                Array arr = Array.CreateInstance(t.GetElementType(), size);
                for (int i = 0; i < size; i++) arr.SetValue(Create(t.GetElementType(), owner, f.Name + i, depth), i);
                f.SetValue(target, arr);
            }
            else if (IsSceneType(t))
            {
                if (v is UnityEngine.Object o && o) continue;
                f.SetValue(target, Create(t, owner, f.Name, depth));
            }
            else if (t.IsClass && t.IsSerializable && t.Assembly == typeof(Game).Assembly && !typeof(UnityEngine.Object).IsAssignableFrom(t) && v != null && depth < 2)
                Fill(v, owner, size, depth + 1);
        }
    }

    static bool IsSceneType(Type t) =>
        t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && (!t.IsAbstract || t == typeof(UITweener)) && t != typeof(MonoBehaviour)
            && t.Assembly != typeof(Game).Assembly);

    static object Create(Type t, GameObject owner, string name, int depth)
    {
        GameObject go = Host.Child(owner, name);
        if (t == typeof(GameObject)) { go.SetActive(false); return go; }
        if (t == typeof(Transform)) return go.transform;
        Component c = go.AddComponent(t == typeof(UITweener) ? typeof(TweenPosition) : t);
        if (c is UITweener tw) { tw.enabled = false; tw.eventReceiver = owner; }
        return c;
    }
}
