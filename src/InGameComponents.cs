using UnityEngine;

/// <summary>
/// The player's ball and robot, and the cameras that follow them. Scene data: the scene sets the
/// references.
/// </summary>
[System.Serializable]
public class BallComponents
{
    public GameObject PlayerGO;
    public BallController PlayerScript;
    public Rigidbody Ball;
    public Transform BallTransform;
    public Transform BallSpine;
    public Transform BallTurret;
    public Transform Aim;
    public GameObject Head;
    public Transform MainCam;
    public Camera Cam;
    public OrbitCamera CameraControl;
    public CameraSwipe CamSwipe;
    public CameraFollower ShooterControl;

    /// <summary>
    /// The scene sets every reference, so nothing is left to find.
    /// </summary>
    public void Init()
    {
    }
}

/// <summary>
/// The HUD and the menus of a stage.
/// </summary>
[System.Serializable]
public class InteractiveComponents
{
    public GameObject BattleButton;
    public GameObject BallButton;
    public GameObject Joystick;
    public GameObject TransLook;
    public GameObject GameOver;
    public GameObject PauseMenu;
    public GameObject OptionsMenu;
    public GameObject zoomIn;
    public GameObject zoomOut;
    public UISprite ballSprite;
    public UISprite transSprite;
    public UISprite[] WeaponButtons;
    public UISlider HealthBar;
    public UISlider ShieldBar;
    public UILabel HealthVal;
    public UILabel ShieldVal;
    public UISlider ExpBar;
    public UISlider MusicSlider;
    public UISlider SoundSlider;
    public UICheckbox[] extraCheckbox;
    public UISlider enemHealth;
    public UISlider enemShield;
    public UILabel enemName;
    public Camera radarCam;
    public MinimapController radarCamScript;
    public NGUIRadar nguiRadar;
    public bool isViewingMap;
    public float battleMinDist = 3;
    public float battleMaxDist = 5;
    public float ballMinDist = 5;
    public float ballMaxDist = 8;
    public float distMult = 10;

    public void Init()
    {
        radarCamScript.Init();
        UpdateExpBar();
    }

    /// <summary>
    /// Shows the experience gained toward the goal of the next level.
    /// </summary>
    public void UpdateExpBar()
    {
        ExpBar.sliderValue = (float)Game.Manager.exp / Game.Manager.expGoal;
    }
}

/// <summary>
/// The player's guns and aim.
/// </summary>
[System.Serializable]
public class ProjectileComponents
{
    public GameObject L_Gun;
    public GameObject R_Gun;
    public Transform C_blast;
    public GameObject aimLock;
    public Transform aimTarget;
}

/// <summary>
/// The inventory's slot groups and their locks.
/// </summary>
[System.Serializable]
public class InventoryComponents
{
    public GameObject[] invGrp;
    public GameObject[] lockList;
}

/// <summary>
/// The stage state shared by the player, the enemies and the HUD.
/// </summary>
[System.Serializable]
public class GameComponents
{
    public bool BattleMode;
    public int DeathFlag;
    public LayerMask ignoreLayer;
    public bool isBallRadar;
    public Transform playerSpawnPoint;
}

/// <summary>
/// Shots fired in the stage per weapon type, for the stage's usage log.
/// </summary>
[System.Serializable]
public class WeaponCount
{
    public int cannonCharge;
    public int machineGunAmmo;
    public int lazerCharge;
    public int missileCount;

    public void Reset()
    {
        cannonCharge = 0;
        machineGunAmmo = 0;
        lazerCharge = 0;
        missileCount = 0;
    }
}
