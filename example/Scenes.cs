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
    /// Registers the prefabs and the scene builders: 0 title, 1 a stage, 2 the tutorial stage.
    public static void Install()
    {
        RegisterAssets();
        Host.RegisterScene(0, Title);
        Host.RegisterScene(1, Stage);
        Host.RegisterScene(2, Stage);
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

    public static List<ItemSheet> Catalogue() => new List<ItemSheet>
    {
        Sheet("Vulcan", "MachineGun", WeaponType.MachineGun, 1, 0, 5, true),
        Sheet("Twin Vulcan", "DoubleBarrelMGun", WeaponType.MachineGun, 2, 500, 7, false),
        Sheet("Beam", "Lazer", WeaponType.Laser, 1, 0, 6, true),
        Sheet("Multi Beam", "MultipleLazer", WeaponType.Laser, 3, 800, 9, false),
        Sheet("Cannon", "Cannon", WeaponType.Cannon, 1, 300, 30, false),
        Sheet("Missile", "MissileLauncher", WeaponType.Missile, 1, 400, 20, false),
        Sheet("Multi Missile", "MultipleMissile", WeaponType.Missile, 4, 1200, 25, false),
        Sheet("Armor", "Armor", WeaponType.None, 1, 200, 0, false, maxHealth: 20),
        Sheet("Shield Booster", "ShieldBooster", WeaponType.None, 2, 200, 0, false, maxShield: 20),
        Sheet("Rain Launcher", "MissileLauncher1", WeaponType.Missile, 3, 900, 15, false),
    }.Concat(Enumerable.Range(10, 30).Select(i => Rarity(Sheet("Model " + i, WeaponModels[i % 7], (WeaponType)(i % 4), 1 + i % 25, 100 * i, 5 + i, false), (WeaponRarity)(i % 3)))).ToList();

    static ItemSheet Rarity(ItemSheet s, WeaponRarity r) { s.rarity = r; return s; }

    static ItemSheet Sheet(string name, string model, WeaponType type, int level, float price, float damage, bool unlocked, float maxHealth = 0, float maxShield = 0) =>
        new ItemSheet
        {
            Name = name, modelName = model, type = type, level = level, price = price, damage = damage, maxDamage = damage * 2,
            criticalPercent = 0.1f, damageMultiplyer = 2, unlocked = unlocked, maxHealth = maxHealth, maxShield = maxShield,
            slotType = type == WeaponType.None ? SlotType.Upgrade : SlotType.Weapon, description = name, rarity = WeaponRarity.Normal,
        };

    public static List<MissionSheet> Missions()
    {
        var list = new List<MissionSheet>();
        for (int m = 0; m < 20; m++)
        {
            var sheet = new MissionSheet { Name = "Mission " + (m + 1), BossName = "Boss", BossSprite = "boss", BossHint = "hint", unlocked = m == 0, state = m == 0 ? MissionState.Unlock : MissionState.Lock };
            for (int s = 0; s < 5; s++)
                sheet.stages.Add(new Stage
                {
                    description = "Stage " + (s + 1), type = s == 4 ? StageType.BeatBoss : StageType.DestroyEnemies, areas = 3,
                    Status = m == 0 && s == 0 ? StageStatus.unlocked : StageStatus.locked,
                    spiderTiny = 2, spiderSmall = 1, drone = 1, spiderBoss = s == 4 ? 1 : 0, baseReward = 100,
                });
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
            for (int s = 0; s < 5; s++) mm.mapList.Add(new MapList { stageName = "Stage " + (s + 1), mapOrientation = MapOrientation.Right, mapSequence = new MapSequence() });
            list.Add(mm);
        }
        return list;
    }

    public static readonly string[] EnemyTypes = { "EnemyCharController", "EnemyCharController", "EnemyCharController", "EnemyCharController", "DroneController", "MinionController", "AssassinController", "BruteController", "EnemyCharController", "MechBossController", "EnemyCharController", "DestroyerController" };
    public static readonly string[] EnemyNames = { "SpiderMineTiny", "SpiderMineSmall", "SpiderMineMedium", "SpiderMineLarge", "Drone", "Minion", "Assassin", "Brute", "SpiderBoss", "MechBoss", "TurretBoss", "Destroyer" };

    public static List<EnemyData> EnemyTable() =>
        Enumerable.Range(0, EnemyNames.Length).Select(i => new EnemyData
        {
            enemyID = (EnemyID)i, baseHealth = 10 + 5 * i, baseShield = 5 * i, baseDamage = 2 + i, baseExp = 10 + i, baseCredits = 5 + i, statMultiplier = 1,
        }).ToList();

    // ---------------------------------------------------------------- assets

    /// Plain placeholder prefabs and blank clips under the paths the code loads.
    public static void RegisterAssets()
    {
        Host.RegisterResource("Muneris/MunerisController", Host.Prefab("MunerisController", typeof(MunerisController)));

        GameObject element = Host.Prefab("Item", typeof(ItemElement));
        Host.Batch(() => Fill(element.GetComponent<ItemElement>(), element));
        var button = Host.Child(element, "Button", typeof(UIButtonEvent), typeof(BoxCollider)).GetComponent<UIButtonEvent>();
        button.targets = new[] { new UIButtonEvent.Target { target = element, functionName = "Buy" } };
        element.GetComponent<ItemElement>().button = button;
        Host.RegisterResource("ItemElements/Item", element);

        GameObject drop = Host.Prefab("ItemDrop", typeof(ItemDrop), typeof(SphereCollider), typeof(ParticleSystem), typeof(MeshFilter), typeof(MeshRenderer));
        drop.tag = "Item";
        drop.GetComponent<ItemDrop>().iconList = Enumerable.Range(0, 8).Select(i => new Mesh { name = "icon" + i }).ToArray();
        drop.GetComponent<ItemDrop>().mat = new[] { new Material { name = "regen" }, new Material { name = "ammo" } };
        Host.Batch(() => Fill(drop.GetComponent<ItemDrop>(), drop));
        Host.RegisterResource("Items/ItemDrop", drop);

        foreach (string model in WeaponModels)
        {
            Type t = typeof(Game).Assembly.GetType(model);
            GameObject w = Host.Prefab(model, t, typeof(Animation), typeof(LineRenderer));
            var wc = (WeaponController)w.GetComponent(t);
            wc.HitEffect = "Sparks";
            wc.BulletName = model == "Cannon" ? "CannonBall" : model.Contains("Missile") ? "NormalMissile" : "Bullet-Normal";
            Host.Batch(() => Fill(wc, w));
            if (wc is MultipleLazer ml) { ml.laserColor = new[] { Color.red, Color.green, Color.blue }; ml.textureScale = new[] { new Vector2(1, 2), new Vector2(1, 2), new Vector2(1, 2) }; }
            Host.RegisterResource("Weapons/" + model, w);
        }
        foreach (string p in new[] { "CannonBall", "NormalMissile", "SmallMissile", "MissileRain" })
        {
            Type t = typeof(Game).Assembly.GetType(p == "SmallMissile" ? "Homing" : p);
            GameObject m = Host.Prefab(p, t, typeof(SphereCollider));
            t.GetField("Explosion").SetValue(m.GetComponent(t), "Explosion");
            Host.Batch(() => Fill(m.GetComponent(t), m));
            Host.Child(m, "missile", typeof(MeshRenderer));
            Host.RegisterResource("Projectiles/" + p, m);
        }
        for (int i = 0; i < EnemyNames.Length; i++)
        {
            Type t = typeof(Game).Assembly.GetType(EnemyTypes[i]);
            GameObject e = Host.Prefab(EnemyNames[i], t, typeof(CharacterController));
            e.tag = "Enemy";
            var c = (EnemyCharController)e.GetComponent(t);
            c.enemyID = (EnemyID)i;
            Host.Child(e, "Model", typeof(Animation));
            foreach (string aim in new[] { "aim", "aimL", "aimR" })
                t.GetField(aim)?.SetValue(c, Host.Child(e, aim).transform);
            Type shieldType = c is DroneController ? typeof(ShieldInteractionDrone) : typeof(ShieldInteraction);
            c.MyShield = Host.Child(e, "Shield", shieldType, typeof(ParticleSystem), typeof(SphereCollider));
            c.MyShield.tag = "Enemy";
            if (c is DestroyerController d)
            {
                d.destroyerModel = Host.Child(e, "Model2").transform;
                d.weapons = new[] { Host.Child(e, "WeaponL"), Host.Child(e, "WeaponR") };
                d.barrierImpact = Host.Child(e, "Barrier", typeof(BarrierImpact), typeof(SphereCollider));
            }
            if (t.GetField("animator") != null)
            {
                GameObject fx = Host.Child(e, "Effects", typeof(Animator), typeof(Animation));
                var seq = fx.GetComponent<Animator>();
                seq.animator = fx.GetComponent<Animation>();
                seq.animator.clip = new AnimationClip { name = "Attack" };
                seq.sequence = Enumerable.Range(0, 6).Select(i => new AnimationSheet { animation = "Attack" + i, speed = 1, effects = new SpecialEffect[0] }).ToArray();
                t.GetField("animator").SetValue(c, seq);
            }
            if (c is MechBossController mb) mb.aimParts = new[] { Host.Child(e, "AimPart0").transform, Host.Child(e, "AimPart1").transform };
            Host.RegisterResource("Enemies/" + EnemyNames[i], e);
        }
        foreach (string p in new[] { "Bullet-Normal", "Bullet-Normal(Enemy)", "EnemyBullet", "Bullet-BossSpecial", "Slash", "BruteOrb" })
            Host.RegisterResource("Projectiles/" + p, Host.Prefab(p, typeof(Projectile), typeof(SphereCollider)));
        GameObject enemyMissile = Host.Prefab("EnemyMissile", typeof(EnemyMissile), typeof(SphereCollider));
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

        foreach (string area in new[] { "Map/StartArea/AreaManager-Start", "Map/ArenaArea/AreaManager-Arena", "Map/EndArea/AreaManager-End" })
        {
            GameObject a = Host.Prefab(area.Substring(area.LastIndexOf('/') + 1), typeof(AreaManager));
            GameObject spawn = Host.Child(a, "RespawnPoint");
            spawn.transform.localPosition = new Vector3(0, 1, 0);
            a.GetComponent<AreaManager>().respawnPoint = spawn.transform;
            if (area.Contains("End")) Host.Child(a, "Exit", typeof(BoxCollider)).tag = "EndPoint";
            Host.RegisterResource(area, a);
        }
        foreach (string clip in new[] { "Gun", "MachineGun", "Lazer", "Cannon", "Missile" })
            Host.RegisterResource("WeaponSounds/" + clip, new AudioClip(clip, 0.5f));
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
        ui.list = ui.MenuList;
        for (int i = 0; i < ui.movePositions.Length; i++) ui.movePositions[i].localPosition = new Vector3(0, -40 * i, 0);
        foreach (TweenPosition t in ui.MenuList.Concat(ui.OptionsList).Concat(ui.ArmoryList)) t.gameObject.AddComponent<TweenScale>().enabled = false;
        ui.MusicSlider.eventReceiver = ui.gameObject; ui.MusicSlider.functionName = "OnMusicChange";
        ui.SoundSlider.eventReceiver = ui.gameObject; ui.SoundSlider.functionName = "OnSoundChange";
        ui.Robot.SetActive(true);
        TitleTouch touch = ui.Robot.AddComponent<TitleTouch>();
        touch.vertBody = Host.Child(ui.Robot, "Body").transform;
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

    /// Scenes 1 and 2: a stage: the player's ball, the HUD, the pools and the enemy managers. The
    /// areas themselves come from the map when Game loads the stage.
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

        var player = new GameObject("Player", typeof(Rigidbody), typeof(SphereCollider), typeof(Animation)) { tag = "Player" };
        BallController ball = player.AddComponent<BallController>();
        Fill(ball, player);
        GameObject spine = Host.Child(player, "Spine");
        GameObject lGun = Host.Child(spine, "L_Gun"), rGun = Host.Child(spine, "R_Gun");
        // The gun animations are the weapon models' own, found once a weapon is in the hands.
        ball.L_GunAnim = ball.R_GunAnim = null;
        ball.ballTarget = player.transform; ball.changeTarget = spine.transform;
        RollABall roll = player.AddComponent<RollABall>();
        roll.speed = 600; roll.BallSound = new AudioClip("ball", 1f);
        // The robot form's look controls start off; the ball form rolls.
        GameObject look = Host.Child(player, "TransLook", typeof(FPSview));
        look.GetComponent<FPSview>().enabled = false;
        Host.Child(player, "Controls", typeof(TouchController)).GetComponent<TouchController>().enabled = false;
        orbit.target = player.transform;
        follower.target = player.transform;

        var floor = new GameObject("Floor", typeof(BoxCollider)) { tag = "Stage" };
        floor.GetComponent<BoxCollider>().size = new Vector3(1000, 1, 1000);
        floor.transform.position = new Vector3(0, -0.5f, 0);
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
            b.BallSpine = spine.transform; b.BallTurret = spine.transform; b.Aim = Host.Child(spine, "Aim").transform;
            b.Aim.gameObject.AddComponent<RayPointerMain>();
            b.Head = Host.Child(spine, "Head"); b.Cam = rig.GetComponent<Camera>(); b.MainCam = camGo.transform;
            b.CameraControl = orbit; b.CamSwipe = rig.GetComponent<CameraSwipe>(); b.ShooterControl = follower;
            g.ProjComp.L_Gun = lGun; g.ProjComp.R_Gun = rGun;
            GameObject radar = new GameObject("RadarCam", typeof(Camera));
            g.IntactComp.radarCam = radar.GetComponent<Camera>();
            g.IntactComp.radarCamScript = radar.AddComponent<MinimapController>();
            Fill(g.IntactComp.radarCamScript, radar);
            g.IntactComp.radarCamScript.centerTarget = player.transform;
            g.IntactComp.nguiRadar = Make<NGUIRadar>("Radar", r => { Fill(r, r.gameObject); r.center = player; r.radarWidth = 60; r.radarZoom = 1; });
            g.IntactComp.TransLook = look;
            Fill(g, g.gameObject);
            g.areaParent.SetActive(true);
            g.overlayTweener = g.screenOverlay.gameObject.AddComponent<TweenColor>();
            g.overlayTweener.enabled = false;
            g.overlayTweener.duration = 0.2f;
            g.overlayTweener.eventReceiver = g.gameObject;
            g.overlayTweener.callWhenFinished = "PlayBack";
            g.IntactComp.PauseMenu.SetActive(false);
            g.IntactComp.OptionsMenu.SetActive(false);
            g.IntactComp.GameOver.SetActive(false);
        });
        InventoryManager();
        if (Application.loadedLevel == 2) Make<Tutorial>("Tutorial", t => Fill(t, t.gameObject, 40));
    }

    /// The floating damage labels start hidden once the HUD has collected them.
    public static void HideHitLabels()
    {
        foreach (GameObject hit in GameObject.FindGameObjectsWithTag("HitLabel")) hit.SetActiveRecursively(false);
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
