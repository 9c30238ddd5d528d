/*
 * Runs the upgrade shop: it switches between shop pages, shows package descriptions and buy
 * buttons, and carries out purchases. A purchase goes in steps: AssignPackageDescription or a
 * Select method stores the chosen package index and sets PackageCallback as the pending action,
 * OnConfirmation shows the prompt, and Confirm runs the action with the stored index.
 * PackageCallback checks titanium, deducts it, and then either unlocks items, missions or ammo in
 * Item.Manager, Mission.Manager and Game.Manager, or asks Muneris for a store purchase. Unlocked
 * missions are stored as ints under "Mission" plus the index in SecurePrefs, and IsMissionLocked
 * reads them back from there.
 */
using UnityEngine;
using System.Collections;

public class Upgrades : MonoBehaviour {
	/// <summary>
	/// Single shared instance: Awake sets it to the first Upgrades found if none is set yet, and
	/// OnDisable clears it.
	/// </summary>
	[System.NonSerialized] public static Upgrades Manager;
	/// <summary>
	/// Index into packages of the current selection; -1 means nothing is selected, and OnPage
	/// resets it to that.
	/// </summary>
	private int upgardeId = -1;
	/// <summary>
	/// Action that Confirm runs with upgardeId; the Select methods set it to PackageCallback and
	/// OnPage clears it to null.
	/// </summary>
	private System.Action<int> func;
	
	/// <summary>
	/// Indexed by package id: 0 to 2 are the Standard, Arsenal and AllAccess packs, 3 to 7 are
	/// store purchases, and 8 to 21 are the weapon, ammo and mission bundles PackageCallback
	/// dispatches on.
	/// </summary>
	public ItemPackage[] packages;
	public UpgradePage page;
	/// <summary>
	/// Indexed by the UpgradePage value cast to int; OnPage and Update expect at least six entries,
	/// with index 0 as the main page.
	/// </summary>
	public GameObject[] pages;
	public GameObject confirmationPage;
	public GameObject successPage;
	public UILabel successText;
	public GameObject purchasingPage;
	public UILabel purchasingText;
	public UILabel message;
	public UILabel[] description;
	public GameObject[] buyButton;
	public UICheckbox[] checkBox;
	public GameObject bg;
	
	private UIState formerUIState;
	
	
	/// <summary>
	/// Found in Start; ClosePage(0) uses it to return the UI to the options or title state.
	/// </summary>
	private UIController3 uicontrol;
			
	public GameObject PopUp;
	public UILabel PopUpMessage;
	
	public UILabel titaniumLabel;
	public UILabel ammoLabel;
	public UILabel missileLabel;
	
	public void Awake()
	{
		if(!Manager) Manager = (Upgrades) FindObjectOfType(typeof(Upgrades));
	}

	// Update is called once per frame
	void Update ()
	{
	    // Each check runs in turn within one press; ClosePage(0) hides pages[0] before its first
	    // yield, so the later checks already see it closed.
	    if(Input.GetKeyDown(KeyCode.Escape))
		{			
			if(pages[0].active) StartCoroutine(ClosePage(0));
			
			// Goes back to the main page only when no overlay is open over the sub-page, so Escape
			// closes the overlay first and the sub-page on a later press.
			if(page != UpgradePage.Main && pages[(int) page].active && !successPage.active && !PopUp.active && !confirmationPage.active)
				OnPage(0);
						
			if(successPage.active) CloseSuccess();					
			
			if(PopUp.active) ClosePopUp();	
			
			if(confirmationPage.active) CloseConfirmation();						
		}
	}
	
	/// <summary>
	/// Hides page i; for the main page it also hides the titanium label and background, then waits
	/// 0.1 seconds before handing control back to the menu it was opened from.
	/// </summary>
	public IEnumerator ClosePage(int i)
	{
		pages[i].SetActiveRecursively(false);
		
		if(i == 0){
			CloseTitanium();
			bg.SetActiveRecursively(false);	
			yield return new WaitForSeconds(0.1f);
			
			// Any former state other than options, including the title state itself, sends the UI
			// back to the title screen.
			if(uicontrol.formerUIState == UIState.options)
				uicontrol.uiState = UIState.options;
			else 
				uicontrol.uiState = UIState.title;
		}
		else bg.SetActiveRecursively(true);
	}		
	
	public void CloseSuccess()
	{
		successPage.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Shows only the page matching pagenum, records it as the active UI, and wipes any earlier
	/// selection so a stale upgardeId or func can't be confirmed on the new page.
	/// </summary>
	public void OnPage(int pagenum)
	{
		page = (UpgradePage) pagenum;
		
		UpdateTitaniumUI();	
		
		bg.SetActiveRecursively(true);					
		
		// Only the first six pages are toggled; the last active one becomes Game.Manager.activeUI,
		// which the Main case then sets to pages[0] again.
		for(int i = 0; i < 6; i++){
			pages[i].SetActiveRecursively(i == pagenum);
			if(pages[i].active) Game.Manager.activeUI = pages[i];
		}
		
		switch(page)
		{
		case UpgradePage.Main:
			OpenTitanium();	
			Game.Manager.activeUI = pages[0];
			break;
			
		case UpgradePage.Titanium:
			OpenTitanium();							
			break;
			
		case UpgradePage.Weapon:
			OpenTitanium();	
			break;
			
		case UpgradePage.Ammo:
			OpenTitanium();	
			// The Ammo page also refreshes the ammo and missile counters, since AmmoBundle can
			// change them.
			UpdateAmmos();
			break;
			
		case UpgradePage.Missions:
			OpenTitanium();
			break;
			
		case UpgradePage.Bundles:
			OpenTitanium();
			break;
		}
		
		// Clears the three description slots and hides the three buy buttons;
		// AssignPackageDescription fills slot 0 for weapons, 1 for ammo and 2 for missions.
		description[0].text = string.Empty;		
		description[1].text = string.Empty;
		description[2].text = string.Empty;							
		
		buyButton[0].SetActiveRecursively(false);
		buyButton[1].SetActiveRecursively(false);
		buyButton[2].SetActiveRecursively(false);
		
		func = null;
		upgardeId = -1;							
		
		// Only active checkboxes get Set(false); DontRequireReceiver lets a checkbox without a Set
		// handler be skipped without an error.
		for(int i = 0; i < checkBox.Length; i++)
			if(checkBox[i].gameObject.active)
				checkBox[i].gameObject.SendMessage("Set", false, SendMessageOptions.DontRequireReceiver);				
	}
	
	/// <summary>
	/// Looks key up through Localization.instance; cached is a new null local on each call, so the
	/// lookup runs whenever a current language is set, and null is returned only when that language
	/// is itself null.
	/// </summary>
	public string OnLocalize(string key)
	{
		string cached = null;
		if (cached != Localization.instance.currentLanguage)
		{
			string s = Localization.instance.Get(key);
			cached = Localization.instance.currentLanguage;
			
			return s;
		}
		
		return null;
	}
	
	/// <summary>
	/// Paid packages (price above 0) need a network connection: without one the success page shows
	/// a connect message instead of the prompt. Titanium packages fill successText before
	/// confirmation, so the success page shows it once the unlock runs.
	/// </summary>
	public void SelectPackage(int i){
		upgardeId = i;
		func = PackageCallback;
		
		if(packages[upgardeId].price > 0){
			if(Application.internetReachability == NetworkReachability.NotReachable)
				onNoInternet();
			else
				OnConfirmation( OnLocalize("Are you sure you want to buy") + " [FFFF00]" + OnLocalize(packages[upgardeId].Name) 
									+ "[-] " + OnLocalize("for") + " [FFFF00]$" + packages[upgardeId].price + "[-]?" );			
		}
		else{
			OnConfirmation( OnLocalize("Are you sure you want to buy") + " [FFFF00]" + OnLocalize(packages[upgardeId].Name) 
									+ "[-] " + OnLocalize("for") + " [FFFF00]" + packages[upgardeId].titaniumCost + " Titanium[-]?" );
			
			successText.text = OnLocalize("You have successfully purchased") + " [FFFF00]" + OnLocalize(packages[upgardeId].Name) + "[-] ";
		}			
	}
	
	/// <summary>
	/// Called through Confirm with the stored index. Example: cost 300 with 250 credits shows the
	/// not-enough popup and changes nothing; with 400 credits it deducts 300, leaving 100,
	/// refreshes the label and then applies the package.
	/// </summary>
	public void PackageCallback(int packageId){
		if(packages[packageId].titaniumCost > Game.Manager.credits)
		{
			PopUp.SetActiveRecursively(true);
			PopUpMessage.text = OnLocalize("NOT ENOUGH TITANIUM.");
		}
		else
		{
			Game.Manager.AddCredits(-packages[packageId].titaniumCost);
			
			UpdateTitaniumUI();
					
			// Each titanium branch ends by showing the success page; ids 3 to 7 show the
			// purchasing page instead and look up the store item by package Name in
			// MunerisController.iapItem.
			switch(packageId){
			case 0:
				Standard();
				Muneris.LogEventParams("Non-titanium package purchased", "type", "Standard", "package", packages[packageId].Name	);
				break;
				
			case 1:
				Arsenal();
				Muneris.LogEventParams("Non-titanium package purchased", "type", "Arsenal", "package", packages[packageId].Name);
				break;
							
			case 2:
				AllAccess();
				Muneris.LogEventParams("Non-titanium package purchased", "type", "AllAccess", "package", packages[packageId].Name);
				break;
			
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
				purchasingText.text = OnLocalize("Purchasing") + " [FFFF00]" + "[-]...";
				purchasingPage.SetActiveRecursively(true);
				Muneris.RequestPurchase(MunerisController.iapItem[packages[upgardeId].Name]);				
				break;										
			
			case 8:
			case 9:
			case 10:
			case 19:
			case 20:
			case 21:
				Muneris.LogEventParams("Non-titanium package purchased", "type", "Weapon Bundle", "package", packages[packageId].Name);
				WeaponBundle(packageId);				
				break;
			
			case 11:
			case 12:
			case 13:
			case 14:
				AmmoBundle(packageId);
				UpdateAmmos();
				Muneris.LogEventParams("Non-titanium package purchased", "type", "Ammo Bundle", "package", packages[packageId].Name);
				break;
			
			case 15:
			case 16:
			case 17:
			case 18:
				MissionBundle(packageId);
				Muneris.LogEventParams("Non-titanium package purchased", "type", "Mission Bundle", "package", packages[packageId].Name);
				break;
			}		
		}
	}
	
	public void AddTitanium(int i)
	{
		Game.Manager.AddCredits(i);
	}
	
	/// <summary>
	/// Checks credits for the currently selected package before opening the confirmation;
	/// AssignPackageDescription must have set upgardeId first.
	/// </summary>
	public void UnlockWeapons(){
		if(packages[upgardeId].titaniumCost > Game.Manager.credits)
		{
			PopUp.SetActiveRecursively(true);
			PopUpMessage.text = OnLocalize("NOT ENOUGH TITANIUM.");
		}
		else SelectWeaponPackage(upgardeId);
	}
	
	/// <summary>
	/// Same prompt as SelectPackage but with no internet check, and successText is set for both
	/// paid and titanium packages.
	/// </summary>
	public void SelectWeaponPackage(int i){
		upgardeId = i;
		func = PackageCallback;
		
		if(packages[upgardeId].price > 0) {
			OnConfirmation( OnLocalize("Are you sure you want to") + " [FFFF00]" + OnLocalize(packages[upgardeId].Name) 
									+ "[-] " + OnLocalize("for") + " [FFFF00]$" + packages[upgardeId].price + "[-]?" );
		}
		else{
			OnConfirmation( OnLocalize("Are you sure you want to") + " [FFFF00]" + OnLocalize(packages[upgardeId].Name) 
									+ "[-] " + OnLocalize("for") + " [FFFF00]" + packages[upgardeId].titaniumCost + " Titanium[-]?" );			
		}
		
		successText.text = OnLocalize("Transaction successful.");
	}
	
	/// <summary>
	/// Shows a bundle's name and buy button in the slot for its group, and enables the button only
	/// when buying would still change something; ids outside 8 to 21 only set upgardeId.
	/// </summary>
	public void AssignPackageDescription(int i){		
		upgardeId = i;		
		switch(i)
		{
		case 8:
		case 9:
		case 10:
		case 19:
		case 20:
		case 21:
			description[0].text = OnLocalize(packages[upgardeId].Name);			
			
			buyButton[0].SetActiveRecursively(true);											
											
			// A weapon bundle stays buyable while at least one item it covers is still locked;
			// otherwise the button is greyed and its collider off so it can't be pressed.
			if(IsWeaponBundleAccessible(i)){
				buyButton[0].collider.enabled = true;
				buyButton[0].transform.Find("Sprite (btn_Buy)").GetComponent<UISprite>().color = Color.white;
			} else{
				buyButton[0].collider.enabled = false;
				buyButton[0].transform.Find("Sprite (btn_Buy)").GetComponent<UISprite>().color = Color.gray;
			}				
			break;
			
		case 11:
		case 12:
		case 13:
		case 14:
			description[1].text = OnLocalize(packages[upgardeId].Name);
			buyButton[1].SetActiveRecursively(true);
						
			if(IsAmmoBundleAccessible(i)){
				buyButton[1].collider.enabled = true;
				buyButton[1].transform.Find("Sprite (btn_Buy)").GetComponent<UISprite>().color = Color.white;
			} else{
				buyButton[1].collider.enabled = false;
				buyButton[1].transform.Find("Sprite (btn_Buy)").GetComponent<UISprite>().color = Color.gray;
			}						
			break;
			
		case 15:
		case 16:
		case 17:
		case 18:				
			description[2].text = OnLocalize(packages[upgardeId].Name);
			buyButton[2].SetActiveRecursively(true);
						
			// Mission bundles use the opposite test: the button is greyed once every mission in
			// the bundle's range is unlocked.
			if(IsMissionBundleBought(i)){
				buyButton[2].collider.enabled = false;
				buyButton[2].transform.Find("Sprite (btn_Buy)").GetComponent<UISprite>().color = Color.gray;												
			} else{												
				buyButton[2].collider.enabled = true;
				buyButton[2].transform.Find("Sprite (btn_Buy)").GetComponent<UISprite>().color = Color.white;
			}
			break;
		}	
	}
	
	public void ClosePopUp(){
		PopUp.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Checks credits for the selected mission bundle, then reuses the weapon confirmation flow;
	/// unlike the other buy checks, the popup text is set without OnLocalize.
	/// </summary>
	public void BuyMissionBundle(){
		if(packages[upgardeId].titaniumCost > Game.Manager.credits)
		{
			PopUp.SetActiveRecursively(true);
			PopUpMessage.text = "NOT ENOUGH TITANIUM.";
		}
		else SelectWeaponPackage(upgardeId);
	}
	
	//Mission Bundles
	public bool IsMissionLocked(int missionIndex){
		// A mission counts as locked when no key is stored for it, when TestLevels is set, or when
		// the stored state is Lock. With TestLevels, every mission reads as locked.
		return (!SecurePrefs.HasKey("Mission" + missionIndex) || Mission.Manager.TestLevels) || 
			(SecurePrefs.GetInt("Mission" + missionIndex) == (int)MissionState.Lock);
	}
	
	/// <summary>
	/// Reports true unless a mission in the bundle's index range is still locked in SecurePrefs.
	/// The ranges share a lower bound of 3: id 15 checks 3 to 4, 16 checks 3 to 9, 17 checks 3 to
	/// 14 and 18 checks 3 to 19. Unknown ids count as bought.
	/// </summary>
	public bool IsMissionBundleBought(int x){		
		switch(x){
		case 15: //BETA TESTERS BUNDLE - 3 UPDATES
			for(int i = 0; i < Mission.Manager.missions.Count; i++){
				if(i > 2 && i < 5 && IsMissionLocked(i)){ //3-5
					return false;
				}
			}				
			break;
			
		case 16: //STAND FIRM BUNDLE - YEAR 1
			for(int i = 0; i < Mission.Manager.missions.Count; i++){
				if(i > 2 && i < 10 && IsMissionLocked(i)){ //sector 1,2 and year 1 
					return false;
				}
			}
			break;
		
		case 17: //YEAR 2 ASSAULT PACK
			for(int i = 0; i < Mission.Manager.missions.Count; i++){
				if(i > 2 && i < 15 && IsMissionLocked(i)){ //Sector 1, 2 and 3 and year 1 and 2
					return false;
				}
			}
			break;
			
		case 18: //COMPLETIONIST'S BUNDLE
			for(int i = 0; i < Mission.Manager.missions.Count; i++){
				if(i > 2 && i < 20 && IsMissionLocked(i)){ //Sector 1, 2, 3, and 4 and year 1, 2 and 3
					return false;
				}
			}
			break;
		}
		
		return true;
	}
	
	/// <summary>
	/// Unlocks the same index ranges IsMissionBundleBought checks and saves each changed state, so
	/// the two stay in step; only missions still in Lock state are written.
	/// </summary>
	public void MissionBundle(int x){
		switch(x)
		{
		case 15: //BETA TESTERS BUNDLE - 3 UPDATES
			for(int i = 0; i < Mission.Manager.missions.Count; i++){
				if(i > 2 && i < 5 && Mission.Manager.missions[i].state == MissionState.Lock){ //BETA TESTER BUNDLE - 3 updates
					Mission.Manager.missions[i].state = MissionState.Unlock;
					SecurePrefs.SetInt("Mission" + i, (int) Mission.Manager.missions[i].state);
				}			
			}												
			break;
			
		case 16: //STAND FIRM BUNDLE - YEAR 1
			for(int i = 0; i < Mission.Manager.missions.Count; i++){
				if(i > 2 && i < 10 &&  Mission.Manager.missions[i].state == MissionState.Lock){ //sector 1,2 and year 1 
					Mission.Manager.missions[i].state = MissionState.Unlock;
					SecurePrefs.SetInt("Mission" + i, (int) Mission.Manager.missions[i].state);
				}
			}
			break;
		
		case 17: //YEAR 2 ASSAULT PACK
			for(int i = 0; i < Mission.Manager.missions.Count; i++){
				if(i > 2 && i < 15 && Mission.Manager.missions[i].state == MissionState.Lock){ //Sector 1, 2 and 3 and year 1 and 2
					Mission.Manager.missions[i].state = MissionState.Unlock;
					SecurePrefs.SetInt("Mission" + i, (int) Mission.Manager.missions[i].state);
				}
			}
			break;
			
		case 18: //COMPLETIONIST'S BUNDLE
			for(int i = 0; i < Mission.Manager.missions.Count; i++){
				if(i > 2 && i < 20 && Mission.Manager.missions[i].state == MissionState.Lock){ //Sector 1, 2, 3, and 4 and year 1, 2 and 3
					Mission.Manager.missions[i].state = MissionState.Unlock;
					SecurePrefs.SetInt("Mission" + i, (int) Mission.Manager.missions[i].state);
				}
			}
			break;
		}
		// Greys out the mission buy button after a purchase, matching what
		// AssignPackageDescription would show for a bought bundle.
		buyButton[2].collider.enabled = false;
		buyButton[2].transform.Find("Sprite (btn_Buy)").GetComponent<UISprite>().color = Color.gray;
		successPage.SetActiveRecursively(true);
	}	
	
	//Weapon Bundles
	public bool IsWeaponBundleAccessible(int x){
		// Each case uses the same item filter as the matching WeaponBundle case: level limit 10,
		// 20 or none, and missiles or non-missiles, excluding type None. It returns true on the
		// first such item still locked, and false for unknown ids.
		switch(x){
		case 8: //starter package
			for(int i = 0; i < Item.Manager.item.Count; i++){
				if(Item.Manager.item[i].level <= 10 &&
					Item.Manager.item[i].type != WeaponType.Missile &&
					Item.Manager.item[i].type != WeaponType.None &&
					!Item.Manager.item[i].unlocked)
					return true;				
			}
			break;
		
		case 9: //starter package
			for(int i = 0; i < Item.Manager.item.Count; i++){
				if(Item.Manager.item[i].level <= 10 &&
					Item.Manager.item[i].type == WeaponType.Missile &&
					Item.Manager.item[i].type != WeaponType.None &&
					!Item.Manager.item[i].unlocked)
					return true;				
			}			
			break;
		
		case 10: //complete weapon package 1
			for(int i = 0; i < Item.Manager.item.Count; i++){
				if(Item.Manager.item[i].level <= 20 &&
					Item.Manager.item[i].type != WeaponType.Missile &&
					Item.Manager.item[i].type != WeaponType.None &&
					!Item.Manager.item[i].unlocked)
					return true;				
			}							
			break;
		
		case 19: //complete missile package 1
			for(int i = 0; i < Item.Manager.item.Count; i++){
				if(Item.Manager.item[i].level <= 20 &&
					Item.Manager.item[i].type == WeaponType.Missile &&
					Item.Manager.item[i].type != WeaponType.None &&
					!Item.Manager.item[i].unlocked)
					return true;				
			}													
			break;
			
		case 20: //weapon complete package 2
			for(int i = 0; i < Item.Manager.item.Count; i++){
				if(Item.Manager.item[i].type != WeaponType.Missile &&
					Item.Manager.item[i].type != WeaponType.None &&
					!Item.Manager.item[i].unlocked)
					return true;				
			}											
			break;
			
		case 21: //missile complete package 2
			for(int i = 0; i < Item.Manager.item.Count; i++){
				if(Item.Manager.item[i].type == WeaponType.Missile &&
					Item.Manager.item[i].type != WeaponType.None &&
					!Item.Manager.item[i].unlocked)
					return true;				
			}																	
			break;
		}
		return false;
	}
	
	/// <summary>
	/// Unlocks every item that passes the bundle's filter, whether or not it was unlocked before,
	/// then saves the item list once.
	/// </summary>
	public void WeaponBundle(int x){
		switch(x){
		case 8: //starter weapon package
			for(int i = 0; i < Item.Manager.item.Count; i++){			
				if(Item.Manager.item[i].level <= 10 &&
					Item.Manager.item[i].type != WeaponType.Missile &&
					Item.Manager.item[i].type != WeaponType.None)
					Item.Manager.item[i].unlocked = true;				
			}
			break;
		
		case 9: //starter missile package
			for(int i = 0; i < Item.Manager.item.Count; i++){
				if(Item.Manager.item[i].level <= 10 &&
					Item.Manager.item[i].type == WeaponType.Missile &&
					Item.Manager.item[i].type != WeaponType.None)
					Item.Manager.item[i].unlocked = true;				
			}			
			break;
		
		case 10: //complete weapon package
			for(int i = 0; i < Item.Manager.item.Count; i++){
				if(Item.Manager.item[i].level <= 20 &&
					Item.Manager.item[i].type != WeaponType.Missile &&
					Item.Manager.item[i].type != WeaponType.None)
					Item.Manager.item[i].unlocked = true;				
			}		
			break;
		
		case 19: //complete missile package
			for(int i = 0; i < Item.Manager.item.Count; i++){
				if(Item.Manager.item[i].level <= 20 &&
					Item.Manager.item[i].type == WeaponType.Missile &&
					Item.Manager.item[i].type != WeaponType.None)
					Item.Manager.item[i].unlocked = true;				
			}	
			break;	
			
		case 20: //weapon complete package
			for(int i = 0; i < Item.Manager.item.Count; i++){
				if(Item.Manager.item[i].type != WeaponType.Missile &&
					Item.Manager.item[i].type != WeaponType.None)
					Item.Manager.item[i].unlocked = true;				
			}	
			break;
			
		case 21: //missile complete package
			for(int i = 0; i < Item.Manager.item.Count; i++){
				if(Item.Manager.item[i].type == WeaponType.Missile &&
					Item.Manager.item[i].type != WeaponType.None)
					Item.Manager.item[i].unlocked = true;				
			}																
			break;
		}
		Item.Manager.Save();
		buyButton[0].collider.enabled = false;
		buyButton[0].transform.Find("Sprite (btn_Buy)").GetComponent<UISprite>().color = Color.gray;
		successPage.SetActiveRecursively(true);
	}	
	
	/// <summary>
	/// Checks credits for the selected ammo bundle, then goes through SelectPackage, so the
	/// paid-package internet check applies here too.
	/// </summary>
	public void BuyAmmoBundle(){
		if(packages[upgardeId].titaniumCost > Game.Manager.credits)
		{
			PopUp.SetActiveRecursively(true);
			PopUpMessage.text = OnLocalize("NOT ENOUGH TITANIUM.");
		}
		else SelectPackage(upgardeId);
	}	
	
	//Ammo Bundles
	public bool IsAmmoBundleAccessible(int x){
		// An ammo bundle is unavailable only when all four counters are already at or above its
		// amounts. Example: cannon, machine gun and lazer at 300 with 40 missiles keep Small (id
		// 11) available, since 40 is below 50.
		switch(x)
		{
		case 11: //Small
			if(Game.Manager.cannonCharge >= 250 && 
				Game.Manager.machineGunAmmo >= 250 && 
				Game.Manager.lazerCharge >= 250 && 
				Game.Manager.missileCount >= 50) 
				return false;
			break;
		
		case 12: //Medium
			if(Game.Manager.cannonCharge >= 500 && 
				Game.Manager.machineGunAmmo >= 500 && 
				Game.Manager.lazerCharge >= 500 && 
				Game.Manager.missileCount >= 150) 
				return false;
			break;
		
		case 13: //Large
			if(Game.Manager.cannonCharge >= 1500 && 
				Game.Manager.machineGunAmmo >= 1500 && 
				Game.Manager.lazerCharge >= 1500 && 
				Game.Manager.missileCount >= 400) 
				return false;
			break;
			
		case 14: //Huge
			if(Game.Manager.cannonCharge >= 6000 && 
				Game.Manager.machineGunAmmo >= 6000 && 
				Game.Manager.lazerCharge >= 6000 && 
				Game.Manager.missileCount >= 950) 
				return false;
			break;
		}
		return true;
	}
	
	/// <summary>
	/// Assigns the bundle amounts rather than adding them, so a counter above the bundle's value is
	/// set down to it; the new values are then saved and the buy button greyed.
	/// </summary>
	public void AmmoBundle(int x){
		switch(x)
		{
		case 11: //small
			Game.Manager.cannonCharge = 250;
			Game.Manager.machineGunAmmo = 250;
			Game.Manager.lazerCharge = 250;
			Game.Manager.missileCount = 50;
			break;
		
		case 12: //medium
			Game.Manager.cannonCharge = 500;
			Game.Manager.machineGunAmmo = 500;
			Game.Manager.lazerCharge = 500;
			Game.Manager.missileCount = 150;
			break;
		
		case 13: //large
			Game.Manager.cannonCharge = 1500;
			Game.Manager.machineGunAmmo = 1500;
			Game.Manager.lazerCharge = 1500;
			Game.Manager.missileCount = 400;
			break;
			
		case 14: //huge			
			Game.Manager.cannonCharge = 6000;
			Game.Manager.machineGunAmmo = 6000;
			Game.Manager.lazerCharge = 6000;
			Game.Manager.missileCount = 950;
			break;
		}
		
		Game.Manager.SaveAmmos();
		buyButton[1].collider.enabled = false;
		buyButton[1].transform.Find("Sprite (btn_Buy)").GetComponent<UISprite>().color = Color.gray;
		successPage.SetActiveRecursively(true);
	}
	
	
	//Package Purchases	
	public void Standard(){
		
		//unlocks weapons (Root)
		for(int i = 0; i < Item.Manager.item.Count; i++){
			// Level 10 or lower, with no type filter, so missiles and every other type at that
			// level are unlocked too.
			if(Item.Manager.item[i].level <= 10)
				Item.Manager.item[i].unlocked = true;				
		}
		Item.Manager.Save();
		
		//unlocks all missions up to the end of Sector 2.	
		for(int i = 0; i < Mission.Manager.missions.Count; i++){
			// Unlocks mission indexes 3 to 9 and saves each one to SecurePrefs.
			if(i > 2 && i < 10 && Mission.Manager.missions[i].state == MissionState.Lock){ //xml index
				Mission.Manager.missions[i].state = MissionState.Unlock;
				SecurePrefs.SetInt("Mission" + i, (int) Mission.Manager.missions[i].state);
			}
		}									
		
		//gives 500 ammo of each (cannon, machinegun, lazer) 
		//gives 100 missiles. 
		//the ammo gain is a one time deal.		
		Game.Manager.cannonCharge = 500;
		// These are set, not added: earlier ammo is replaced by 500 of each and 100 missiles.
		Game.Manager.machineGunAmmo = 500;
		Game.Manager.lazerCharge = 500;
		Game.Manager.missileCount = 100;
		Game.Manager.SaveAmmos();
		successPage.SetActiveRecursively(true);
	}
	
	public void Arsenal(){
		//unlocks weapons
		for(int i = 0; i < Item.Manager.item.Count; i++){
			// Any item of level 20 or lower is unlocked, with no type filter.
			if(Item.Manager.item[i].level <= 20){
				Item.Manager.item[i].unlocked = true;	
			}
		}
		Item.Manager.Save();
		
		//unlocks all missions up to the end of Sector 3.	
		for(int i = 0; i < Mission.Manager.missions.Count; i++){
			// Unlocks mission indexes 5 to 14, saving each one to SecurePrefs.
			if(i > 4 && i < 15 && Mission.Manager.missions[i].state == MissionState.Lock){ //xml index
				Mission.Manager.missions[i].state = MissionState.Unlock;
				SecurePrefs.SetInt("Mission" + i, (int) Mission.Manager.missions[i].state);
			}
		}
		
		//gives 500 ammo of each (cannon, machinegun, lazer) 
		//gives 250 missiles. 
		//the ammo gain is a one time deal.		
		Game.Manager.cannonCharge = 500;
		Game.Manager.machineGunAmmo = 500;
		Game.Manager.lazerCharge = 500;
		Game.Manager.missileCount = 250;
		Game.Manager.SaveAmmos();
		successPage.SetActiveRecursively(true);
	}
	
	public void AllAccess(){
		//unlocks all weapons.
		for(int i = 0; i < 40; i++){			
					// Unlocks the first 40 entries of Item.Manager.item by index, with no level or
					// type check.
					Item.Manager.item[i].unlocked = true;
		}
		Item.Manager.Save();
		
		//unlocks all missions
		for(int i = 0; i < Mission.Manager.missions.Count; i++){
			// Every mission still in Lock state is unlocked and saved, whatever its index.
			if(Mission.Manager.missions[i].state == MissionState.Lock){
				Mission.Manager.missions[i].state = MissionState.Unlock;
				SecurePrefs.SetInt("Mission" + i, (int) Mission.Manager.missions[i].state);
			}
		}
		
		//gives 500 missile 
		Game.Manager.unlimitedMachineGun = true;
		// Sets the unlimited flags for machine gun, beam and cannon instead of giving those
		// counters fixed amounts.
		Game.Manager.unlimitedBeam = true;
		Game.Manager.unlimitedCannon = true;
		// Adds 500 missiles and keeps the total between 0 and 9999; for example 9700 becomes 9999
		// rather than 10200.
		Game.Manager.missileCount = Mathf.Clamp(Game.Manager.missileCount + 500, 0, 9999);
		Game.Manager.SaveAmmos();
		successPage.SetActiveRecursively(true);
	}
	
	public void OnDisable()
	{
		// Clears the shared instance so the next Awake can set it again.
		Manager = null;
	}
	
	//Confirmation Buttons
	public void OnConfirmation(string msg){
		confirmationPage.SetActiveRecursively(true);
		message.text = msg;
	}
	
	/// <summary>
	/// Needs a Select method to have run since the last OnPage, since func is null after OnPage;
	/// the prompt closes only after the action returns.
	/// </summary>
	public void Confirm(){
		func(upgardeId);
		confirmationPage.SetActiveRecursively(false);
	}
	
	public void CloseConfirmation(){
		confirmationPage.SetActiveRecursively(false);
	}
	
	public void UpdateTitaniumUI(){
		// Shows the current credit total in white, followed by the localized TITANIUM word.
		titaniumLabel.text = "[ffffff]" + Game.Manager.credits + "[-] " + OnLocalize("TITANIUM");
	}
	
	public void UpdateAmmos(){
		// The ammo label shows only the machine gun count; cannon and lazer counters are not
		// displayed here.
		ammoLabel.text = OnLocalize("AMMO") + ": [ffffff]" + Game.Manager.machineGunAmmo + "[-]";
		missileLabel.text = OnLocalize("MISSILES") + ": [ffffff]" + Game.Manager.missileCount + "[-]";
	}
	
	public void OpenTitanium()
	{
		titaniumLabel.gameObject.SetActiveRecursively(true);
	}
	
	public void CloseTitanium()
	{
		titaniumLabel.gameObject.SetActiveRecursively(false);
	}
	
	public void Start()
	{	
		// Looked up in Start, not Awake, so ClosePage can use it afterwards.
		uicontrol = (UIController3) FindObjectOfType(typeof(UIController3));
	}
	
	public void onNoInternet()
	{
		// Shown on the success page; SelectPackage calls this when a paid package is chosen
		// without a network connection.
		successText.text = OnLocalize("Please connect to the internet") + " [FFFF00]" + "[-] ";
		successPage.SetActiveRecursively(true);
	}
}
