/*
 * Runs the in-game stage screen. Awake builds a pool of floating damage labels and starts Starter,
 * which waits until Game.Manager stops loading before it initialises the ball and interactive
 * components and sets isReady. The rest of the class is mostly UI and input callbacks for firing,
 * switching between ball and battle form, weapon slots, inventory, pause, options and minimap,
 * plus item drops and a red hit-flash overlay. Callbacks share state through the static Manager,
 * the W1/W2 gun pair, SelectedSlot and the two overlay flags. Several steps also advance the
 * tutorial, but only in scene index 2.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
[System.Serializable]

public class InGame : MonoBehaviour
{
    /// <summary>
    /// Time.time when the current run began. OnEnable sets it unless the stage is a restart,
    /// Respawn sets it again, and GetStageStartTime reads it.
    /// </summary>
    private float stageStartTime;

    public float rareRate = 30;
    public float epicRate = 10;
    /// <summary>
    /// Count of items picked up this stage, raised and displayed by UpdatePick.
    /// </summary>
    public int pickCtr;

    bool animating;
    /// <summary>
    /// Left and right controllers of the equipped weapon. WeaponChanged replaces them only when
    /// both new instances load. While either one is animating, form and weapon switches are
    /// refused.
    /// </summary>
    private WeaponController W1;
    private WeaponController W2;
    /// <summary>
    /// Next free index in Animator; AddAnimation keeps it equal to Animator.Count.
    /// </summary>
    int animCtr;
    public bool showDamage;
    public bool showEnemStats;

    //components
    public BallComponents BallComp;                         //ball components(player rendering and camera effects)
    public WeaponCount weaponUsedCount;
    public InteractiveComponents IntactComp;
    public ProjectileComponents ProjComp;                   //projectile of player
    public InventoryComponents InvComp;                     //all about inventory
    public GameComponents GameComp;                         //components that deal with enemy spawning,etc.

    public UILabel itemCountText;
    public UILabel CreditsLabel;
    public UILabel[] UseLabel;
    /// <summary>
    /// Zero-based index of the highlighted weapon slot, or -1 when an empty slot is chosen.
    /// </summary>
    public int SelectedSlot = -1;
    /// <summary>
    /// Animations that SetAnimSpeed freezes on pause and restarts on resume.
    /// </summary>
    List<Animation> Animator = new List<Animation>();
    [System.NonSerialized]
    public static InGame Manager = null;
    /// <summary>
    /// Set at the end of Starter; OnZoom ignores input until then.
    /// </summary>
    public bool isReady;
    public bool isPaused;

    public GameObject areaParent;

    public UILabel ammoLeft;
    public GameObject hitEffect;
    public UITexture screenOverlay;
    public UISprite slash1, slash2;
    public TweenColor overlayTweener;
    /// <summary>
    /// True from PlayHit until PlayBack runs the reverse leg of the flash.
    /// </summary>
    private bool overlayToTweening;
    /// <summary>
    /// True for the whole hit flash, from PlayHit until PlayBack's final call. OffOverlays leaves
    /// it set so OnOverlays can replay the flash after a pause.
    /// </summary>
    private bool overlayTweening;

    /// <summary>
    /// Parallel arrays over one pool of damage labels, so index i in each refers to the same label.
    /// </summary>
    private GameObject[] hitPoints;
    private TweenColor[] hitPointsTweenCol;
    private TweenPosition[] hitPointsTweenPos;
    private UILabel[] hitPointsLabel;

    void Awake()
    {
        // FindGameObjectsWithTag returns only active objects, so the labels must be active in the
        // scene at Awake to join the pool.
        hitPoints = GameObject.FindGameObjectsWithTag("HitLabel");
        hitPointsTweenCol = new TweenColor[hitPoints.Length];
        hitPointsTweenPos = new TweenPosition[hitPoints.Length];
        hitPointsLabel = new UILabel[hitPoints.Length];
        for (int i = 0; i < hitPoints.Length; i++)
        {
            hitPointsTweenCol[i] = hitPoints[i].GetComponentInChildren<TweenColor>();
            hitPointsTweenPos[i] = hitPoints[i].GetComponentInChildren<TweenPosition>();
            hitPointsLabel[i] = hitPoints[i].GetComponentInChildren<UILabel>();
            // A label shows only while its tween runs, and is free again once the tween finishes.
            hitPointsTweenPos[i].eventReceiver = gameObject;
            hitPointsTweenPos[i].callWhenFinished = "HideHitLabel";
            // An inactive label counts as free in HitPoints.
            hitPoints[i].SetActiveRecursively(false);
        }

        StartCoroutine(Starter());//delay the initialization because some data only load after x time
    }

    // Use this for initialization
    public IEnumerator Starter()
    {
        // Polls once per frame until the shared loader finishes.
        while (Game.Manager.isLoading)
        {
            yield return null;
        }

        Audio.Manager.PlayMazeBGM();
        BallComp.Init();
        IntactComp.Init();
        GameComp.playerSpawnPoint = Game.Manager.playerSpawnPoint;
        isReady = true;
        // The stage's exit shows on the radar.
        GameObject exit = GameObject.FindGameObjectWithTag("EndPoint");
        if (exit) IntactComp.nguiRadar.RequestBlip(exit);

        // On first run both display options default to on.
        if (!SecurePrefs.HasKey("displayDamage"))
            SecurePrefs.SetInt("displayDamage", 1);
        if (!SecurePrefs.HasKey("displayEnemyStats"))
            SecurePrefs.SetInt("displayEnemyStats", 1);

        showDamage = SecurePrefs.GetInt("displayDamage") == 1;
        showEnemStats = SecurePrefs.GetInt("displayEnemyStats") == 1;

        CreditsLabel.text = Mission.Manager.OnLocalize("Titanium") + ": " + Game.Manager.credits + string.Empty;
    }

    void OnEnable()
    {
        // SetBaseAmmo runs on enable and is paired with SetAmmoDefaults in OnDisable.
        Game.Manager.SetBaseAmmo();
        // A restart keeps the earlier start time, so the timing spans the whole attempt.
        if (!Game.Manager.isRestart)
            stageStartTime = Time.time;
        weaponUsedCount.Reset();
        Game.Manager.isLoadingFeaturedAd = false;
    }

    void OnDisable()
    {
        Game.Manager.SetAmmoDefaults();
    }

    public void RestartRun()
    {
        // Reloads the current scene.
        Game.Manager.LoadScene(Application.loadedLevel);
    }

    public float GetStageStartTime()
    {
        return stageStartTime;
    }

    /// <summary>
    /// Rolls eight drop slots independently and spawns one ItemDrop per success. The slot index
    /// goes to GenerateRegen. Random.Range(0, 100) on ints yields 0 to 99, so a chance of 7
    /// succeeds on 0 through 6, which is 7 percent. Slots 6 and 7 at 0 never drop.
    /// </summary>
    public void DropChance(EnemyID enemyID, Vector3 pos, float creditVal)//give chances for enemies to drop items
    {
        int [] key = null;
        switch (enemyID)
        {
            case EnemyID.SpiderMineTiny:
            case EnemyID.SpiderMineSmall:
            case EnemyID.SpiderMineMedium:
            case EnemyID.SpiderMineLarge:
            case EnemyID.Drone:
            case EnemyID.Assassin:
            case EnemyID.Minion:
            case EnemyID.Brute:
            case EnemyID.SpiderBoss:
            case EnemyID.MechBoss:
            case EnemyID.TurretBoss:
            case EnemyID.Destroyer:
                key = new [] { 7, 7, 7, 7, 7, 7, 0, 0 };//drop chance in percent for each drop slot
                break;
        }

        for (int a = 0; a < key.Length; a++)
        {
            if (key[a] > Random.Range(0, 100))
            {
                GameObject item = Resource.Manager.resourceList.RequestItem("ItemDrop");
                // Each offset is between -0.15 and 0.2. Because pos is changed in place, several
                // drops from one kill spread out cumulatively. Height is fixed at 1.
                pos.x += 0.1f * Random.Range(-1.5f, 2);
                pos.y = 1;
                pos.z += 0.1f * Random.Range(-1.5f, 2);
                item.transform.position = pos;
                item.GetComponent<ItemDrop>().GenerateRegen(a, creditVal);
            }
        }
    }

    public void UpdatePick()
    {
        pickCtr++;
        itemCountText.text = "Item Picked: " + pickCtr;
    }

    /// <summary>
    /// Resets the run after death. The player is moved to the spawn point and reset, and battle
    /// mode and the transform are started. After waiting for the end of the frame, the guns are
    /// hidden and every enemy with an EnemyCharController is reset. DeathFlag is cleared last.
    /// </summary>
    public IEnumerator Respawn()
    {
        weaponUsedCount.Reset();
        stageStartTime = Time.time;
        IntactComp.GameOver.SetActiveRecursively(false);
        IntactComp.radarCam.gameObject.SetActiveRecursively(true);
        BallComp.PlayerGO.transform.position = GameComp.playerSpawnPoint.position;
        BallComp.PlayerScript.StartCoroutine(BallComp.PlayerScript.ResetData());
        GameComp.BattleMode = true;
        BallComp.PlayerScript.StartCoroutine(BallComp.PlayerScript.Xform());

        yield return new WaitForEndOfFrame();

        ProjComp.L_Gun.SetActiveRecursively(false);
        ProjComp.R_Gun.SetActiveRecursively(false);
        // Only GameObjects tagged Enemy that carry an EnemyCharController are reset.
        GameObject[] enem = GameObject.FindGameObjectsWithTag("Enemy");
        for (int x = 0; x < enem.Length; x++)
            if (enem[x].GetComponent<EnemyCharController>())
                enem[x].GetComponent<EnemyCharController>().ResetData();

        GameComp.DeathFlag = 0;
    }

    public void ReturnTitle()
    {
        BallComp.PlayerScript.StartCoroutine(BallComp.PlayerScript.CompleteDeath());
    }

    public void BackToMainMenu()
    {
        Game.Manager.isRestart = false;
        Mission.Manager.enemyCount.text = string.Empty;
        Resources.UnloadUnusedAssets();	//need to unload unused resource here or crash while loading level
        Application.LoadLevel(0);
    }

    /// <summary>
    /// Firing is ignored in ball form.
    /// </summary>
    public void Fire()
    {
        if (!GameComp.BattleMode)
            return;

        BallComp.PlayerScript.Fire();
    }

    public void StopFire()
    {
        BallComp.PlayerScript.StartCoroutine(BallComp.PlayerScript.StopFire());
    }

    /// <summary>
    /// Switches from ball form to battle form. It does nothing if already in battle mode or while
    /// paused.
    /// </summary>
    public void Xform()
    {
        if (GameComp.BattleMode || isPaused)
            return;

        // BattleMode is still false here, so isBallRadar becomes false; Ballform sets it true the
        // same way.
        GameComp.isBallRadar = GameComp.BattleMode;
        BallComp.PlayerScript.StartCoroutine(BallComp.PlayerScript.Xform());
        // Both guns stop firing only when a pair has been equipped.
        if (W1 && W2)
        {
            W1.StopFire();
            W2.StopFire();
        }
        // The ball icon is dimmed to 115/255 and the transform icon lit to full; Ballform sets the
        // reverse.
        IntactComp.ballSprite.alpha = 115f / 255;
        IntactComp.transSprite.alpha = 1;
        if (Application.loadedLevel == 2 && Tutorial.Manager.State == TutorialState.BattleInteract)
            Tutorial.Manager.UpdateState((int)TutorialState.InventoryTutorial);
    }

    public void EndAnim()
    {
        animating = false;
    }

    /// <summary>
    /// Switches back to ball form. It works only in battle mode and is refused while either gun is
    /// animating.
    /// </summary>
    public void Ballform()
    {
        if (!GameComp.BattleMode)
            return;

        if (W1 && W2)
            if (W1.animating || W2.animating)
                return;

        GameComp.isBallRadar = GameComp.BattleMode;
        BallComp.PlayerScript.StartCoroutine(BallComp.PlayerScript.Xform());
        IntactComp.ballSprite.alpha = 1;
        IntactComp.transSprite.alpha = 115f / 255;
        if (Application.loadedLevel == 2 && Tutorial.Manager.State == TutorialState.BattleInteract)
            Tutorial.Manager.UpdateState((int)TutorialState.InventoryTutorial);
    }

    public void OnZoom(float val)
    {
        if (!isReady ) return;
        // Camera range grows linearly from minDistance. For example, a minDistance of 5, a val of
        // 0.5 and a distMult of 10 give a maxDistance of 10.
        BallComp.CameraControl.maxDistance = BallComp.CameraControl.minDistance + val * IntactComp.distMult;
    }

    public void PauseGame()
    {
        // The pause menu stays hidden while a featured ad is loading, but the game still pauses.
        if (!Game.Manager.isLoadingFeaturedAd)
            IntactComp.PauseMenu.SetActiveRecursively(true);
        IntactComp.radarCam.gameObject.SetActiveRecursively(false);
        isPaused = true;
        SetAnimSpeed(0);

        // The selected slot's uses and all slots are saved whenever the game pauses, including
        // when the application is backgrounded.
        if (Item.Manager.selectedSlot)
            Item.Manager.selectedSlot.SaveUses();

        Item.Manager.SaveSlots();
        if (Application.loadedLevel == 2 && Tutorial.Manager.State == TutorialState.InventoryOne)
            Tutorial.Manager.UpdateState((int)TutorialState.InventoryFive);

        OffOverlays();
    }

    public void UnPauseGame()
    {
        IntactComp.PauseMenu.SetActiveRecursively(false);
        // If an ad was loading, this clears that flag and leaves the radar off; otherwise the
        // radar comes back.
        if (Game.Manager.isLoadingFeaturedAd)
        {
            Game.Manager.isLoadingFeaturedAd = false;
        }
        else
        {
            IntactComp.radarCam.gameObject.SetActiveRecursively(true);
        }
        isPaused = false;
        OnOverlays();
        SetAnimSpeed(1);
        if (Application.loadedLevel == 2)
        {
            if (Tutorial.Manager.State == TutorialState.InventoryFive)
                Tutorial.Manager.UpdateState((int)TutorialState.PauseIntro);

            // From InventoryTwo the tutorial steps back to InventoryOne.
            if (Tutorial.Manager.State == TutorialState.InventoryTwo)
                Tutorial.Manager.UpdateState((int)TutorialState.InventoryOne);
        }
    }

    public void SetAnimSpeed(int val)
    {
        // Iterating an Animation yields its AnimationStates, so each clip's speed becomes 0 or 1.
        for (int i = 0; i < Animator.Count; i++)
        {
            foreach (AnimationState anim in Animator[i])
            {
                anim.speed = val;
            }
        }
    }

    public void ShowInventory()
    {
        // Opening the inventory during InventoryTwo advances the tutorial to Pause.
        if (Application.loadedLevel == 2 && Tutorial.Manager.State == TutorialState.InventoryTwo)
            Tutorial.Manager.UpdateState((int)TutorialState.Pause);

        for (int a = 0; a < InvComp.invGrp.Length; a++)
        {
            InvComp.invGrp[a].SetActiveRecursively(true);
        }
        Item.Manager.UpdateCurrent();
    }

    public void HideInventory()
    {
        for (int a = 0; a < InvComp.invGrp.Length; a++)
        {
            InvComp.invGrp[a].SetActiveRecursively(false);
        }
        // Hiding the inventory also hides every lock overlay.
        for (int b = 0; b < InvComp.lockList.Length; b++)
        {
            InvComp.lockList[b].SetActiveRecursively(false);
        }
    }
    /// <summary>
    /// Equips the weapon with item id. When id is the current weapon, the buttons are recoloured
    /// and the slot holding it is found first. Then two model instances are spawned: one on the
    /// left mount, and one mirrored on the right. Afterwards the slot that holds the weapon and is
    /// marked selected is highlighted. WeaponButtons is read at indices 0 to 2 and indexed by slot,
    /// so it is taken to match the Slot array.
    /// </summary>
    public void WeaponChanged(int id)
    {
        // An id of -1 means an empty slot. WeaponType.None falls into UpdateAmmo's else branch,
        // which hides the ammo display.
        if (id == -1)
            UpdateAmmo((int)WeaponType.None);
        if (id == Game.Manager.selectedweapon)
        {
            IntactComp.WeaponButtons[0].color = Color.gray;
            IntactComp.WeaponButtons[1].color = Color.gray;
            IntactComp.WeaponButtons[2].color = Color.gray;
            for (int k = 0; k < Item.Manager.Slot.Length; k++)
            {
                if (Item.Manager.Slot[k].index == Game.Manager.selectedweapon)
                {
                    if (id > -1)
                    {
                        Item.Manager.selectedSlot = Item.Manager.Slot[k];
                        IntactComp.WeaponButtons[k].color = Color.red;//good 
                        Debug.Log("Selected Slot");
                        SelectedSlot = k;
                        BallComp.PlayerScript.damage = Item.Manager.item[Game.Manager.selectedweapon].damage;
                        UpdateAmmo((int)Item.Manager.item[Game.Manager.selectedweapon].type);
                    }
                    break;
                }
            }
        }
        // An empty slot has no model to spawn.
        if (id == -1)
            return;

        if (W1 && W2)
            if (W1.animating || W2.animating)
                return;

        GameObject newWeapon;
        WeaponController W1Script = null, W2Script = null;

        // Items of type None select nothing and spawn nothing.
        if (Item.Manager.item[id].type != WeaponType.None)//if not none
        {
            Game.Manager.SelectWeapon(id);
            Item.Manager.selectedWeapon = id;
            // Logs an analytics event with the mission name, stage, weapon name, model and type.
            Muneris.LogEventParams("Select weapon", new object[] { "mission", Mission.Manager.missions[Mission.Manager.GetMissionID()].Name, "stage", Mission.Manager.GetStageID(), "weapon", Item.Manager.item[id].Name, "modelName", Item.Manager.item[id].modelName, "type", Item.Manager.item[id].type.ToString() });
            if (BallComp.PlayerScript.R_GunAnim)
            {
                // The old gun animations are detached and hidden before the new models are
                // attached.
                BallComp.PlayerScript.R_GunAnim.transform.parent = null;
                BallComp.PlayerScript.L_GunAnim.transform.parent = null;
                BallComp.PlayerScript.R_GunAnim.gameObject.SetActiveRecursively(false);
                BallComp.PlayerScript.L_GunAnim.gameObject.SetActiveRecursively(false);
            }

            newWeapon = Resource.Manager.weaponList.RequestItem(Item.Manager.item[id].modelName);
            if (newWeapon)
            {
                newWeapon.transform.parent = ProjComp.L_Gun.transform;
                newWeapon.transform.position = ProjComp.L_Gun.transform.position;
                newWeapon.transform.rotation = ProjComp.L_Gun.transform.rotation;
                W1Script = newWeapon.GetComponent<WeaponController>();
            }

            newWeapon = Resource.Manager.weaponList.RequestItem(Item.Manager.item[id].modelName);
            if (newWeapon)
            {
                newWeapon.transform.parent = ProjComp.R_Gun.transform;
                newWeapon.transform.position = ProjComp.R_Gun.transform.position;
                newWeapon.transform.rotation = ProjComp.R_Gun.transform.rotation;
                int thisDir = -1;
                // A negative x scale mirrors the right-hand copy of the model.
                newWeapon.transform.localScale = new Vector3(thisDir, newWeapon.transform.localScale.y, newWeapon.transform.localScale.z);
                W2Script = newWeapon.GetComponent<WeaponController>();
            }

            if (W1Script && W2Script)
            {
                W1 = W1Script;
                W2 = W2Script;

                BallComp.PlayerScript.Weapons(W1Script, W2Script);
                W1Script.Aim(ProjComp.C_blast);
                W2Script.Aim(ProjComp.C_blast);
            }

            BallComp.PlayerScript.SetGunAnim();
            // In ball form the new gun animations stay hidden until the next transform.
            if (!GameComp.BattleMode && BallComp.PlayerScript.R_GunAnim)
            {
                BallComp.PlayerScript.R_GunAnim.gameObject.SetActiveRecursively(false);
                BallComp.PlayerScript.L_GunAnim.gameObject.SetActiveRecursively(false);
            }

            IntactComp.WeaponButtons[0].color = Color.gray;
            IntactComp.WeaponButtons[1].color = Color.gray;
            IntactComp.WeaponButtons[2].color = Color.gray;
            for (int i = 0; i < Item.Manager.Slot.Length; i++)
            {
                if ((Item.Manager.Slot[i].index == Game.Manager.selectedweapon) && Item.Manager.Slot[i].selected)
                {
                    Item.Manager.selectedSlot = Item.Manager.Slot[i];
                    IntactComp.WeaponButtons[i].color = Color.red;//good
                    Debug.Log("Selected Slot");
                    SelectedSlot = i;
                    BallComp.PlayerScript.damage = Item.Manager.item[Game.Manager.selectedweapon].damage;
                    UpdateAmmo((int)Item.Manager.item[Game.Manager.selectedweapon].type);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// slotNo is one-based; slot 2 reads slots[1] and writes the key "isSelected1". Consumable
    /// items are ignored. For a weapon, the selected flag of every slot is cleared and saved, and
    /// only the chosen slot is marked. WeaponChanged then spawns the weapon. The call does nothing
    /// outside battle mode.
    /// </summary>
    public void UseEquip(int slotNo)
    {
        if (!GameComp.BattleMode)
            return;

        int id;

        id = Game.Manager.slots[slotNo - 1];
        if (id == -1)
            UpdateAmmo((int)WeaponType.None);

        // The empty-slot ammo reset above still happens while the guns are animating, but nothing
        // after this point does.
        if (W1 && W2)
            if (W1.animating || W2.animating)
                return;

        if (id > -1)
        {
            if (!Item.Manager.item[id].consumable)
            {
                IntactComp.WeaponButtons[0].color = Color.gray;
                IntactComp.WeaponButtons[1].color = Color.gray;
                IntactComp.WeaponButtons[2].color = Color.gray;
                Game.Manager.SelectWeapon(id);
                Item.Manager.selectedWeapon = id;
                SelectedSlot = slotNo - 1;
                for (int i = 0; i < Item.Manager.Slot.Length; i++)
                {
                    if (Item.Manager.Slot[i].selected)
                    {
                        Item.Manager.Slot[i].selected = false;
                        SecurePrefs.SetInt("isSelected" + i, Item.Manager.Slot[i].selected ? 1 : 0);
                    }
                }
                Item.Manager.Slot[slotNo - 1].selected = true;
                Item.Manager.selectedSlot = Item.Manager.Slot[slotNo - 1];
                SecurePrefs.SetInt("isSelected" + (slotNo - 1), Item.Manager.Slot[slotNo - 1].selected ? 1 : 0);
                IntactComp.WeaponButtons[slotNo - 1].color = Color.red;
                WeaponChanged(id);
            }
        }
        else if (id == -1)//Set weapons to null when empty slot selected
        {
            IntactComp.WeaponButtons[0].color = Color.gray;
            IntactComp.WeaponButtons[1].color = Color.gray;
            IntactComp.WeaponButtons[2].color = Color.gray;
            SelectedSlot = -1;
            // Hands that hold no gun yet have no gun animations to hide.
            if (BallComp.PlayerScript.R_GunAnim)
            {
                BallComp.PlayerScript.R_GunAnim.gameObject.SetActiveRecursively(false);
                BallComp.PlayerScript.L_GunAnim.gameObject.SetActiveRecursively(false);
            }
            // Clears the player's weapon pair.
            BallComp.PlayerScript.Weapons(null, null);
        }
    }
    public void AddAnimation(Animation anim)
    {
        // Adds a placeholder and then fills it through animCtr, which appends anim.
        Animator.Add(null);
        Animator[animCtr] = anim;
        animCtr++;
    }
    public void ViewMiniMap()
    {
        // Toggles map view. The zoomIn control shows when not viewing the map and zoomOut shows
        // while viewing, and the radar camera zooms to match.
        IntactComp.isViewingMap = !IntactComp.isViewingMap;
        IntactComp.zoomIn.SetActiveRecursively(!IntactComp.isViewingMap);
        IntactComp.zoomOut.SetActiveRecursively(IntactComp.isViewingMap);
        if (IntactComp.isViewingMap)
            IntactComp.radarCamScript.ZoomIn();
        else
            IntactComp.radarCamScript.ZoomOut();
    }

    public void TutorialMissile()
    {
    }

    public void OpenOptionsMenu()
    {
        // The sliders are filled from the current audio volumes and the checkboxes from saved
        // prefs, and the display flags are re-synced from those prefs.
        IntactComp.OptionsMenu.SetActiveRecursively(true);
        IntactComp.MusicSlider.sliderValue = Audio.Manager.musicVolume;
        IntactComp.SoundSlider.sliderValue = Audio.Manager.soundVolume;
        IntactComp.extraCheckbox[0].isChecked = SecurePrefs.GetInt("displayDamage") == 1;
        IntactComp.extraCheckbox[1].isChecked = SecurePrefs.GetInt("displayEnemyStats") == 1;
        showDamage = IntactComp.extraCheckbox[0].isChecked;
        showEnemStats = IntactComp.extraCheckbox[1].isChecked;
    }

    public void CloseOptionsMenu()
    {
        IntactComp.OptionsMenu.SetActiveRecursively(false);
    }

    public void ExtraSettings(int id)
    {
        // Id 0 saves the damage-number checkbox and id 1 the enemy-stats checkbox; other ids
        // change nothing.
        if (id == 0)
        {
            SecurePrefs.SetInt("displayDamage", IntactComp.extraCheckbox[0].isChecked ? 1 : 0);
            showDamage = IntactComp.extraCheckbox[0].isChecked;
        }
        if (id == 1)
        {
            SecurePrefs.SetInt("displayEnemyStats", IntactComp.extraCheckbox[1].isChecked ? 1 : 0);
            showEnemStats = IntactComp.extraCheckbox[1].isChecked;
        }
    }

    public void OnSoundChange(float val)
    {
        Audio.Manager.soundVolume = val;
    }

    public void OnMusicChange(float val)
    {
        Audio.Manager.musicVolume = val;
    }

    void Update()
    {
        // Escape opens the pause menu only when no pause is active and nothing is loading. It also
        // closes the options menu when that is open.
        if ((!IntactComp.PauseMenu.active) && !isPaused && Input.GetKeyDown(KeyCode.Escape) && !Game.Manager.isLoading)
        {
            PauseGame();
        }
        if ((IntactComp.OptionsMenu.active) && Input.GetKeyDown(KeyCode.Escape))
        {
            CloseOptionsMenu();
        }
    }

    public void UpdateOverlay(Color color, float alpha)
    {
        screenOverlay.color = color;
        screenOverlay.alpha = alpha;
    }

    /// <summary>
    /// Shows a damage number using the first free label in the pool; if all labels are busy the hit
    /// gets no number. The label sits at a fixed height of 0.8, with x jittered by up to 0.1. Its
    /// scale is 20 times the distance to the camera, so a label 3 units away gets a scale of 60.
    /// This keeps its on-screen size steady as the camera zooms.
    /// </summary>
    public void HitPoints(float damage, Vector3 pos)
    {
        if (!Manager.showDamage)
        {
            return;
        }

        for (int i = 0; i < hitPoints.Length; i++)
        {
            if (!hitPoints[i].active)
            {
                hitPoints[i].transform.position = new Vector3(pos.x + Random.Range(-0.1f, 0.1f), 0.8f, pos.z - 0.1f);
                Vector3 distance = hitPoints[i].transform.position - Manager.BallComp.CameraControl.transform.position;
                float dist = distance.magnitude;
                hitPointsLabel[i].transform.localScale = new Vector3(20 * dist, 20 * dist, 1);
                hitPointsLabel[i].text = damage.ToString();
                hitPoints[i].SetActiveRecursively(true);
                hitPointsTweenCol[i].Reset();
                hitPointsTweenPos[i].Reset();
                hitPointsTweenCol[i].Play(true);
                hitPointsTweenPos[i].Play(true);
                break;
            }
        }
    }

    /// <summary>
    /// Same as the two-argument overload, but a critical hit appends the word CRITICAL in NGUI
    /// yellow colour markup, which [-] closes.
    /// </summary>
    public void HitPoints(float damage, Vector3 pos, bool critical)
    {
        if (!Manager.showDamage)
        {
            return;
        }

        for (int i = 0; i < hitPoints.Length; i++)
        {
            if (!hitPoints[i].active)
            {
                hitPoints[i].transform.position = new Vector3(pos.x + Random.Range(-0.1f, 0.1f), 0.8f, pos.z - 0.1f);
                Vector3 distance = hitPoints[i].transform.position - Manager.BallComp.CameraControl.transform.position;
                float dist = distance.magnitude;
                hitPointsLabel[i].transform.localScale = new Vector3(20 * dist, 20 * dist, 1);
                if (critical)
                    hitPointsLabel[i].text = damage + " [FFFF00]CRITICAL[-]";
                else
                    hitPointsLabel[i].text = damage.ToString();
                hitPoints[i].SetActiveRecursively(true);
                hitPointsTweenCol[i].Reset();
                hitPointsTweenPos[i].Reset();
                hitPointsTweenCol[i].Play(true);
                hitPointsTweenPos[i].Play(true);
                break;
            }
        }
    }

    /// <summary>
    /// Runs through the tween's callWhenFinished hook set in Awake. It matches the finished tween
    /// to its label by array position and frees that label.
    /// </summary>
    public void HideHitLabel(TweenPosition tween)
    {
        hitPoints[System.Array.IndexOf(hitPointsTweenPos, tween)].SetActiveRecursively(false);
    }

    /// <summary>
    /// Starts the forward leg of the screen flash, tweening from the first colour to the second.
    /// </summary>
    public void PlayHit(Color from, Color to)
    {
        screenOverlay.gameObject.SetActiveRecursively(true);
        overlayTweener.from = from;
        overlayTweener.to = to;
        overlayTweening = true;
        overlayToTweening = true;
        overlayTweener.Play(true);
    }

    /// <summary>
    /// Backgrounding the app pauses the game unless a load is in progress.
    /// </summary>
    void OnApplicationPause(bool ispaused)
    {
        if (ispaused && !Game.Manager.isLoading)
        {
            PauseGame();
        }
    }

    /// <summary>
    /// Hides the flash and rewinds its tween. overlayTweening is left as it is, so OnOverlays can
    /// restart the flash later.
    /// </summary>
    public void OffOverlays()
    {
        if (overlayTweening)
        {
            overlayTweener.Reset();
        }
        screenOverlay.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Restarts the forward leg only if a flash was in progress when it was hidden.
    /// </summary>
    public void OnOverlays()
    {
        if (overlayTweening)
        {
            screenOverlay.gameObject.SetActiveRecursively(true);
            overlayToTweening = true;
            overlayTweener.Play(true);
        }
    }

    /// <summary>
    /// A flash needs two calls. The first plays the tween in reverse back to the starting colour.
    /// The second ends the flash and hides the overlay.
    /// </summary>
    public void PlayBack()
    {
        if (overlayToTweening)
        {
            overlayTweener.Play(false);
            overlayToTweening = false;
        }
        else
        {
            overlayTweening = false;
            screenOverlay.gameObject.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// i is a WeaponType cast to int. The four gun types pick their icon. Any other type, including
    /// None, hides the ammo widget.
    /// </summary>
    public void UpdateAmmo(int i)
    {
        AmmoGO.SetActiveRecursively(true);
        // Any other type than the four guns hides the ammo widget, but the label text is still
        // set.
        if (i == (int)WeaponType.Cannon)
            WeaponSprite.spriteName = "icon_cannons";
        else if (i == (int)WeaponType.MachineGun)
            WeaponSprite.spriteName = "icon_machineguns";
        else if (i == (int)WeaponType.Laser)
            WeaponSprite.spriteName = "icon_beamguns";
        else if (i == (int)WeaponType.Missile)
            WeaponSprite.spriteName = "icon_missiles";
        else
            AmmoGO.SetActiveRecursively(false);

        // The label text comes from Game.Manager.Ammos for any type.
        ammoLeft.text = Game.Manager.Ammos(i);
    }

    /// <summary>
    /// Points the static Manager at the InGame found in the scene.
    /// </summary>
    public void Main()
    {
        Manager = (InGame)FindObjectOfType(typeof(InGame));
    }

    /// <summary>
    /// Icon and container that UpdateAmmo switches per weapon type.
    /// </summary>
    public UISprite WeaponSprite;
    public GameObject AmmoGO;
}
