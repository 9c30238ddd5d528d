using UnityEngine;

[System.Serializable]
public class FPSMain : MonoBehaviour{
	[System.NonSerialized]
	public static FPSMain Manager;
	
	public int selectedWeapon;
	public UIButtonEvent[] uiWeaponSlot;
	public Transform[] weaponSlot;
	public FPSInputController fpsController;
	public GameObject[] currentWeapon;
	public string[] weaponName;
	public bool useAimJoystick;
	
	/// <summary>
	/// Manager is the first FPSMain found in the scene, not necessarily this one; with several
	/// instances they all point at the same object.
	/// </summary>
	public void Awake(){Manager = GameObject.FindObjectOfType(typeof(FPSMain)) as FPSMain;}
	
	public void Start () {}
	public void Update () {}

/// <summary>
/// Picking the already selected slot fires instead of swapping, and equips first only when neither
/// hand holds a weapon yet.
/// </summary>
public void ChangeWeapon(int i){
	if(selectedWeapon == i){
		selectedWeapon = i;
		if(!fpsController.weapon1 && !fpsController.weapon2)	WeaponChanged(i);
		fpsController.Fire();
	}else{
		selectedWeapon = i;
		WeaponChanged(i);
	}
}

public void StartFire(){
	fpsController.Fire();
}
	
public void StopFire(){
	fpsController.StartCoroutine( fpsController.StopFire() );
}

public void AssignWeapon(int slot, int weaponId){
	uiWeaponSlot[slot].targets[0].param = weaponId;
}

/// <summary>
/// Both hands get their own instance of the same weapon id, so currentWeapon always holds a left
/// and right pair.
/// </summary>
public void WeaponChanged(int id){
	//Destroy previous weapon and enable iteself for reassignment when recycling
	if(currentWeapon[0] && currentWeapon[1]){
		currentWeapon[0].transform.parent = null;
		currentWeapon[1].transform.parent = null;
		if(Resource.Manager){
			currentWeapon[0].SetActiveRecursively(false);
			currentWeapon[1].SetActiveRecursively(false);
		}else{
			Destroy(currentWeapon[0]);
			Destroy(currentWeapon[1]);			
		}
	}
	
	//Requesting equipped weapon from resource system
	GameObject newWeapon;
	if( Resource.Manager )	newWeapon = Resource.Manager.weaponList.RequestItem( Item.Manager.item[id].modelName );
	else newWeapon = Instantiate( Resources.Load("Weapons/"+weaponName[id]) ) as GameObject;
	
	//Attaching and positioning of newly copied equipped weapon
	newWeapon.transform.parent = weaponSlot[0];
	newWeapon.transform.position = weaponSlot[0].position;
	newWeapon.transform.rotation = weaponSlot[0].rotation;
	// The left copy is mirrored to a negative x scale and the right copy kept positive, whatever
	// sign a pooled copy comes back with.
	float newScale = -Mathf.Abs(newWeapon.transform.localScale.x);
	Vector3 scale = newWeapon.transform.localScale;
	scale.x = newScale;
	newWeapon.transform.localScale = scale;
	currentWeapon[0] = newWeapon;
		var weaponScript1 = newWeapon.GetComponent<WeaponController>();
	
	//Requesting equipped weapon from resource system
	if( Resource.Manager )	newWeapon = Resource.Manager.weaponList.RequestItem( Item.Manager.item[id].modelName );
	else newWeapon = Instantiate( Resources.Load("Weapons/"+weaponName[id]) ) as GameObject;
	
	//Attaching and positioning of newly copied equipped weapon
	newWeapon.transform.parent = weaponSlot[1];
	newWeapon.transform.position = weaponSlot[1].position;
	newWeapon.transform.rotation = weaponSlot[1].rotation;
	newScale = Mathf.Abs(newWeapon.transform.localScale.x);
	scale = newWeapon.transform.localScale;
	scale.x = newScale;
	newWeapon.transform.localScale = scale;
	currentWeapon[1] = newWeapon;
		var weaponScript2 = newWeapon.GetComponent<WeaponController>();
	
	//Calling weapon controller to assign weapons in the script
	if( weaponScript1 && weaponScript2)	fpsController.Weapons(weaponScript1, weaponScript2);
}
}
