using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The persistent game manager: saved progress (titanium, ammo, quick slots, selected weapon,
/// experience and level, unlimited-ammo flags), the player's base stats, and scene loading with
/// the stage layout. Kept across scenes; other scripts reach it through the static Manager.
/// </summary>
[System.Serializable]
public class Game : MonoBehaviour
{
    [System.NonSerialized]
    public static Game Manager;

    public bool isLoading = true;
    public bool isRestart;
    public bool isTutorial;
    public bool isLoadingFeaturedAd;
    public GameObject activeUI;

    //saved progress
    public int credits;
    public int cannonCharge;
    public int machineGunAmmo;
    public int lazerCharge;
    public int missileCount;
    public bool unlimitedCannon;
    public bool unlimitedMachineGun;
    public bool unlimitedBeam;
    /// <summary>
    /// One item index per slot (the three quick slots, then the inventory's); -1 is an empty slot.
    /// </summary>
    public int[] slots = new int[30];
    public int selectedweapon = -1;
    public int exp;
    public int expGoal;
    public int playerLevel = 1;

    //first-start values
    public int startCredits = 1000;
    public int[] startAmmo = { 100, 500, 300, 20 };

    //level table: goal = baseExpGoal * expGoalGrowth^(level-1); stats grow by a step per level
    public int baseExpGoal = 100;
    public float expGoalGrowth = 1.5f;
    public float baseHealth = 100;
    public float healthPerLevel = 10;
    public float baseShield = 100;
    public float shieldPerLevel = 10;
    public float baseHealthRegen = 1;
    public float baseShieldRegen = 2;
    public float regenPerLevel = 0.1f;

    //player stats for the current level
    public float maxHealth;
    public float maxShield;
    public float healthRegen;
    public float shieldRegen;
    public float maxHealthDisplay;
    public float maxShieldDisplay;
    public UILabel[] nguiStats;

    //stage layout
    public int totalAreas;
    public MapOrientation orientation;
    public Transform playerSpawnPoint;
    /// <summary>
    /// Distance between two areas of a stage, along the stage's orientation.
    /// </summary>
    public float areaLength = 25;
    /// <summary>
    /// Pool folders and the copies made of each, per Resource list.
    /// </summary>
    public string[] resourceFolders = { "Items", "Enemies" };
    public int[] resourceCounts = { 3, 2 };
    public string[] explosionFolders = { "Explosions" };
    public int[] explosionCounts = { 3 };
    public string[] projectileFolders = { "Projectiles" };
    public int[] projectileCounts = { 10 };
    public string[] weaponFolders = { "Weapons" };
    public int[] weaponCounts = { 2 };

    private int[] baseAmmo = new int[4];

    public virtual void Awake()
    {
        Manager = this;
        DontDestroyOnLoad(this);
        LoadProgress();
        ComputeExpGoal();
        ComputePlayerStats();
        isLoading = false;
    }

    /// <summary>
    /// Reads the saved progress; a first start gets the start values.
    /// </summary>
    void LoadProgress()
    {
        credits = SecurePrefs.HasKey("credits") ? SecurePrefs.GetInt("credits") : startCredits;
        cannonCharge = SecurePrefs.HasKey("cannonCharge") ? SecurePrefs.GetInt("cannonCharge") : startAmmo[0];
        machineGunAmmo = SecurePrefs.HasKey("machineGunAmmo") ? SecurePrefs.GetInt("machineGunAmmo") : startAmmo[1];
        lazerCharge = SecurePrefs.HasKey("lazerCharge") ? SecurePrefs.GetInt("lazerCharge") : startAmmo[2];
        missileCount = SecurePrefs.HasKey("missileCount") ? SecurePrefs.GetInt("missileCount") : startAmmo[3];
        unlimitedCannon = SecurePrefs.GetInt("unlimitedCannon") == 1;
        unlimitedMachineGun = SecurePrefs.GetInt("unlimitedMachineGun") == 1;
        unlimitedBeam = SecurePrefs.GetInt("unlimitedBeam") == 1;
        for (int i = 0; i < slots.Length; i++)
            slots[i] = SecurePrefs.HasKey("slot" + i) ? SecurePrefs.GetInt("slot" + i) : -1;
        if (SecurePrefs.HasKey("selectedweapon")) selectedweapon = SecurePrefs.GetInt("selectedweapon");
        exp = SecurePrefs.GetInt("exp");
        if (SecurePrefs.HasKey("playerLevel")) playerLevel = SecurePrefs.GetInt("playerLevel");
        SetBaseAmmo();
    }

    //titanium
    public virtual void AddCredits(int val)
    {
        credits += val;
        SecurePrefs.SetInt("credits", credits);
        PlayerPrefs.Save();
    }

    public virtual void GetTitanium(float val)
    {
        AddCredits((int)val);
    }

    //ammo by weapon type
    public virtual int AmmoLeft(int weaponType)
    {
        switch (weaponType)
        {
            case (int)WeaponType.Cannon: return cannonCharge;
            case (int)WeaponType.MachineGun: return machineGunAmmo;
            case (int)WeaponType.Laser: return lazerCharge;
            case (int)WeaponType.Missile: return missileCount;
        }
        return 0;
    }

    /// <summary>
    /// Adds delta (negative for shots) to the type's ammo, never below 0; shots under an
    /// unlimited flag spend nothing. Shots are counted for the stage's usage log.
    /// </summary>
    public virtual void UpdateAmmo(int weaponType, int delta)
    {
        if (delta < 0 && InGame.Manager)
        {
            WeaponCount used = InGame.Manager.weaponUsedCount;
            switch (weaponType)
            {
                case (int)WeaponType.Cannon: used.cannonCharge -= delta; break;
                case (int)WeaponType.MachineGun: used.machineGunAmmo -= delta; break;
                case (int)WeaponType.Laser: used.lazerCharge -= delta; break;
                case (int)WeaponType.Missile: used.missileCount -= delta; break;
            }
        }
        switch (weaponType)
        {
            case (int)WeaponType.Cannon: if (!(delta < 0 && unlimitedCannon)) cannonCharge = Mathf.Max(0, cannonCharge + delta); break;
            case (int)WeaponType.MachineGun: if (!(delta < 0 && unlimitedMachineGun)) machineGunAmmo = Mathf.Max(0, machineGunAmmo + delta); break;
            case (int)WeaponType.Laser: if (!(delta < 0 && unlimitedBeam)) lazerCharge = Mathf.Max(0, lazerCharge + delta); break;
            case (int)WeaponType.Missile: missileCount = Mathf.Max(0, missileCount + delta); break;
            default: return;
        }
        //the HUD shows the selected weapon's ammo
        if (InGame.Manager && selectedweapon > -1 && (int)Item.Manager.item[selectedweapon].type == weaponType)
            InGame.Manager.ammoLeft.text = Ammos(weaponType);
    }

    /// <summary>
    /// The HUD text of a type's ammo count; an unknown type shows nothing.
    /// </summary>
    public virtual string Ammos(int weaponType)
    {
        if (weaponType < 0 || weaponType > (int)WeaponType.Missile) return string.Empty;
        return AmmoLeft(weaponType).ToString();
    }

    public virtual void SaveAmmos()
    {
        SecurePrefs.SetInt("cannonCharge", cannonCharge);
        SecurePrefs.SetInt("machineGunAmmo", machineGunAmmo);
        SecurePrefs.SetInt("lazerCharge", lazerCharge);
        SecurePrefs.SetInt("missileCount", missileCount);
        SecurePrefs.SetInt("unlimitedCannon", unlimitedCannon ? 1 : 0);
        SecurePrefs.SetInt("unlimitedMachineGun", unlimitedMachineGun ? 1 : 0);
        SecurePrefs.SetInt("unlimitedBeam", unlimitedBeam ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Takes the stage-entry snapshot of the ammo.
    /// </summary>
    public virtual void SetBaseAmmo()
    {
        baseAmmo = new int[] { cannonCharge, machineGunAmmo, lazerCharge, missileCount };
    }

    /// <summary>
    /// Puts the ammo back to the stage-entry snapshot (on leaving or respawning) and saves it.
    /// </summary>
    public virtual void SetAmmoDefaults()
    {
        cannonCharge = baseAmmo[0];
        machineGunAmmo = baseAmmo[1];
        lazerCharge = baseAmmo[2];
        missileCount = baseAmmo[3];
        SaveAmmos();
    }

    //weapons
    public virtual void StoreWeapon(int slot, int itemId)
    {
        slots[slot] = itemId;
        SecurePrefs.SetInt("slot" + slot, itemId);
        PlayerPrefs.Save();
    }

    public virtual void SelectWeapon(int itemId)
    {
        selectedweapon = itemId;
        SecurePrefs.SetInt("selectedweapon", itemId);
    }

    //experience
    public virtual void GainExp(int val)
    {
        exp += val;
        while (exp >= expGoal)
        {
            exp -= expGoal;
            playerLevel++;
            ComputeExpGoal();
            ComputePlayerStats();
            Debug.Log("Level up: " + playerLevel);
        }
        SecurePrefs.SetInt("exp", exp);
        SecurePrefs.SetInt("playerLevel", playerLevel);
        PlayerPrefs.Save();
        UpdateStats(1);
    }

    public virtual void ComputeExpGoal()
    {
        expGoal = Mathf.RoundToInt(baseExpGoal * Mathf.Pow(expGoalGrowth, playerLevel - 1));
    }

    /// <summary>
    /// The base stats the player starts a stage with at this level.
    /// </summary>
    public virtual void ComputePlayerStats()
    {
        maxHealth = baseHealth + healthPerLevel * (playerLevel - 1);
        maxShield = baseShield + shieldPerLevel * (playerLevel - 1);
        healthRegen = baseHealthRegen + regenPerLevel * (playerLevel - 1);
        shieldRegen = baseShieldRegen + regenPerLevel * (playerLevel - 1);
    }

    /// <summary>
    /// Display totals are the base stats plus mul times each equipped upgrade's bonus.
    /// </summary>
    public virtual void UpdateStats(int mul)
    {
        maxHealthDisplay = maxHealth;
        maxShieldDisplay = maxShield;
        foreach (ItemPlacement slot in Item.Manager.Upgrades)
            if (slot.index > -1)
            {
                maxHealthDisplay += Item.Manager.item[slot.index].maxHealth * mul;
                maxShieldDisplay += Item.Manager.item[slot.index].maxShield * mul;
            }
        DisplayPlayerStats();
    }

    /// <summary>
    /// Stat labels in order: level, health, shield, health regen, shield regen, experience.
    /// </summary>
    public virtual void DisplayPlayerStats()
    {
        string[] values = { playerLevel.ToString(), maxHealthDisplay.ToString(), maxShieldDisplay.ToString(),
                            healthRegen.ToString("0.#"), shieldRegen.ToString("0.#"), exp + "/" + expGoal };
        for (int i = 0; i < nguiStats.Length && i < values.Length; i++)
            nguiStats[i].text = values[i];
    }

    //scenes
    public virtual void LoadScene(int level)
    {
        StartCoroutine(Loading(level));
    }

    /// <summary>
    /// Loads the level; a stage then gets its pools filled and its areas laid out from the map
    /// before isLoading turns false.
    /// </summary>
    IEnumerator Loading(int level)
    {
        isLoading = true;
        Application.LoadLevel(level);
        yield return null;
        if (level != 0)
        {
            Resource.Manager.resourceList.ResourceFolderLoader(resourceFolders, resourceCounts);
            Resource.Manager.explosionList.ResourceFolderLoader(explosionFolders, explosionCounts);
            Resource.Manager.projectileList.ResourceFolderLoader(projectileFolders, projectileCounts);
            Resource.Manager.weaponList.ResourceFolderLoader(weaponFolders, weaponCounts);
            LayOutStage(Mission.mission(), Mission.stage());
        }
        isLoading = false;
    }

    /// <summary>
    /// Places the stage's areas one after another along its orientation; the player spawns at
    /// the first area's respawn point.
    /// </summary>
    void LayOutStage(int mID, int sID)
    {
        List<string> paths = Map.Manager.GetPathList(mID, sID);
        orientation = Map.Manager.missionMaps[mID].mapList[sID].mapOrientation;
        Vector3 step = orientation == MapOrientation.Right ? Vector3.right : orientation == MapOrientation.Left ? -Vector3.right
                     : orientation == MapOrientation.Up ? Vector3.forward : -Vector3.forward;
        playerSpawnPoint = null;
        for (int i = 0; i < paths.Count; i++)
        {
            GameObject prefab = (GameObject)Resources.Load(paths[i], typeof(GameObject));
            if (!prefab) { Debug.Log(paths[i] + " does not exist in Resource folder"); continue; }
            GameObject area = (GameObject)Instantiate(prefab, step * (areaLength * i), Quaternion.identity);
            area.transform.parent = InGame.Manager.areaParent.transform;
            if (!playerSpawnPoint)
                playerSpawnPoint = area.GetComponent<AreaManager>().respawnPoint;
        }
        totalAreas = paths.Count;
        Mission.Manager.missions[mID].stages[sID].InitializeStage();
    }
}
