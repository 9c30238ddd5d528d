/*
 * Keeps the weapon and upgrade catalogue and drives the inventory UI: what sits in weapon slots,
 * upgrade slots and inventory slots, buying, selling and choosing the active weapon. Awake
 * restores unlock flags and starts Init. Init waits for Game.Manager to finish loading, fills Slot
 * indices from Game.Manager.slots and Upgrades indices from SecurePrefs, and only then calls
 * Starter. Starter sorts catalogue indices into rarity buckets and creates one ItemElement
 * instance per entry under the grid for its weapon type, handing instances to the slots that
 * reference them. The static Manager lets other components such as Mission reach this instance,
 * and OnDisable writes the unlock flags and clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Item : MonoBehaviour {
	
    public UILabel titaniumLabel;
    /// <summary>
    /// Catalogue. An index into this list is the item id stored in slots, in prefs keys
    /// ('itemlock'+i) and in instance names ('Item'+i).
    /// </summary>
    public List<ItemSheet> item = new List<ItemSheet>();
    /// <summary>
    /// Catalogue index of the active weapon, -1 when none; set by Init and ChooseWeapon.
    /// </summary>
    public int selectedWeapon;
    [HideInInspector] public int WeaponLevel;
    public int selectedUpgrade;
    [HideInInspector] public bool isFull;
    /// <summary>
    /// Catalogue indices bucketed by rarity in Starter and drawn from by RequestWeapon; rareWeapon
    /// and epicWeapon work the same way.
    /// </summary>
    [HideInInspector] public List<int> normWeapon = new List<int>();
    [HideInInspector] public List<int> rareWeapon = new List<int>();
    [HideInInspector] public List<int> epicWeapon = new List<int>();
    /// <summary>
    /// Inventory slots filled by StoreItem in array order; UnlockTab unlocks fixed index ranges of
    /// it.
    /// </summary>
    public ItemPlacement[] InvSlot;
    /// <summary>
    /// Equipped weapon slots, where index is a catalogue id or -1 when empty. ButtonIcons indexes
    /// this by buttonIcon position, so it must be at least as long as buttonIcon.
    /// </summary>
    public ItemPlacement[] Slot;
    public ItemPlacement[] Upgrades;
    public UISprite[] buttonIcon;
    public Animation model;
    public GameObject ItemDetail;
    public UILabel[] ItemLabels;
    public UILabel[] UseLabel;
    /// <summary>
    /// currentItem and currentSlot are set by OnItemDetail and read by SellItem, so a sale acts on
    /// the detail that was opened last.
    /// </summary>
    private int currentItem;
    private ItemPlacement currentSlot;
    [HideInInspector] public ItemPlacement selectedSlot;
    public GameObject BG;
    /// <summary>
    /// Index into lists of the grid on show, kept so UpdateCurrent can reopen the same tab.
    /// </summary>
    private int currentList;
    /// <summary>
    /// Grids per weapon type in the order Starter fills them: 0 MachineGun, 1 Laser, 2 Cannon, 3
    /// Missile, 4 None.
    /// </summary>
    public List<UIGrid> lists = new List<UIGrid>();
    [System.NonSerialized]
    public static Item Manager;
    public GameObject InventoryModel;
    public GameObject Inventory;
    public GameObject PopUp;
    public UILabel PopUpMessage;
    public GameObject invOptions;
    public ItemWarning Warning;
    public GameObject ItemInventory;

	void Awake(){
		// Unity's overloaded bool makes a destroyed Manager count as missing too. Load runs before
		// Starter creates elements, and Init defers slot setup until Game.Manager is ready.
		if(!Manager)Manager = FindObjectOfType(typeof(Item)) as Item;
        Load();

        StartCoroutine(Init());
	}
    private UIController3 uicontrol;
    void Update()
    {

        // Escape closes the inventory only while it is shown and no pop-up is up, so the pop-up
        // has to be dismissed first.
        if (Input.GetKeyDown(KeyCode.Escape) && Inventory.active && !PopUp.active)
        {
      
            HideInventory();
        }
    }
    IEnumerator Init () {
		// Slot indices come from Game.Manager.slots, so they are read only once loading has ended.
		while(Game.Manager.isLoading){
			yield return new WaitForEndOfFrame();
		}
		
		//load weapon slots and inventory items

        if (Application.loadedLevel == 0 || Application.loadedLevel == 1) Game.Manager.isTutorial = false;
		selectedWeapon = Game.Manager.selectedweapon;
        

        for (int i = 0; i < Slot.Length; i++)
        {

            // The selection flag is restored per slot position. The index is taken from
            // Game.Manager and written back under the slot's own key, so both sources agree.
            if (SecurePrefs.HasKey("isSelected" + i)) Slot[i].selected = SecurePrefs.GetInt("isSelected" + i) == 1 ? true : false;
            Slot[i].index = Game.Manager.slots[i];

            SecurePrefs.SetInt(Slot[i].indexPrefKey, Slot[i].index);
                

            // The use count and slot type are keyed by the slot's key. A missing type key is
            // seeded from the inspector value, so the next run reads it back.
            if (SecurePrefs.HasKey("uses" + Slot[i].indexPrefKey)) Slot[i].uses = SecurePrefs.GetInt("uses" + Slot[i].indexPrefKey);

            if (SecurePrefs.HasKey(Slot[i].indexPrefKey + "_stype")) Slot[i].slotType = (SlotType)SecurePrefs.GetInt(Slot[i].indexPrefKey + "_stype");
            else SecurePrefs.SetInt(Slot[i].indexPrefKey + "_stype", (int)Slot[i].slotType);

            PlayerPrefs.Save();
        }
     
        			
		for(int i=0;i<Upgrades.Length;i++){
			// Upgrades take their index from prefs, unlike weapon slots, and seed prefs from the
			// inspector value on the first run.
			if(SecurePrefs.HasKey(Upgrades[i].indexPrefKey)) Upgrades[i].index = SecurePrefs.GetInt(Upgrades[i].indexPrefKey); 
			else SecurePrefs.SetInt(Upgrades[i].indexPrefKey, Upgrades[i].index);

            if (SecurePrefs.HasKey(Upgrades[i].indexPrefKey + "_stype")) Upgrades[i].slotType = (SlotType)SecurePrefs.GetInt(Upgrades[i].indexPrefKey + "_stype");
            else SecurePrefs.SetInt(Upgrades[i].indexPrefKey + "_stype", (int)Upgrades[i].slotType);
		}
					
		// Starter needs the slot and upgrade indices set above, because it matches each new
		// instance against them.
		Starter();
		StopCoroutine("Init");		
		yield return null;
	}
	
	public void Start(){
        uicontrol = GameObject.FindObjectOfType(typeof(UIController3)) as UIController3;
        
	}
	public void Starter()
	{
		
		// Each call appends, so a bucket holds each index once only when Starter runs once per
		// instance.
		for(int i=0; i< item.Count;i++){
			
			WeaponRarity r = item[i].rarity;

			if(r == WeaponRarity.Normal) {
				normWeapon.Add(i);
			}
			else if(r == WeaponRarity.Rare) {
				rareWeapon.Add(i);
			}
			else if(r == WeaponRarity.Epic) {
				epicWeapon.Add(i);
			}
		}	
		//turn ON inventory slots to instantiate items inside the panels
		if(Application.loadedLevel == 0){
			for(int i=0; i<Slot.Length;i++)Slot[i].OnEnable();
            if (InventoryModel) InventoryModel.SetActiveRecursively(true);

		}

		if(Application.loadedLevel == 1 || Application.loadedLevel ==2 || Application.loadedLevel == 0)
		{
            // Outside the title scene, the HUD buttons mirror the slot icons at once.
            if(Application.loadedLevel != 0) ButtonIcons();			
			
			for(int i=0; i<Manager.item.Count;i++){ //for everything on the item list	
				// One instance is made per catalogue entry, locked or not; with 12 entries,
				// 'Item0' through 'Item11' are created.
				GameObject g = Instantiate(Resources.Load("ItemElements/Item", typeof(GameObject))) as GameObject;
				
				// An entry referenced by both a weapon slot and an upgrade slot is given to both,
				// and equipped is true for it.
				for(int j=0;j<Slot.Length;j++)if(i == Slot[j].index){ //if the instance number is in a weapon slot place it on that slot
					Slot[j].GO = g; Manager.item[i].equipped = true;
					
				}
				for(int j=0;j<Upgrades.Length;j++)if(i == Upgrades[j].index){
                    Upgrades[j].GO = g; Manager.item[i].equipped = true;

				}
				
				g.SetActiveRecursively(false); //turn it off
				g.name = "Item"+i; //rename it according to the item's index array number
				
				g.GetComponent<ItemElement>().SetInfo(i); //information to pass to ItemInventory
				
				WeaponType type = Manager.item[i].type;	//keep the item on seperate lists depending on its weapon type
				if (type == WeaponType.Cannon){
                    g.transform.parent = lists[2].gameObject.transform;
                    g.transform.localScale = Vector3.one;
					g.transform.localPosition = new Vector3(g.transform.localPosition.x, g.transform.localPosition.y, 0);
                    lists[2].Reposition();
                }
				else if (type == WeaponType.Laser){
                    g.transform.parent = lists[1].gameObject.transform;
                    g.transform.localScale = Vector3.one;
					g.transform.localPosition = new Vector3(g.transform.localPosition.x, g.transform.localPosition.y, 0);
					lists[1].Reposition();
				}
				else if (type == WeaponType.MachineGun){
                    g.transform.parent = lists[0].gameObject.transform;
                    g.transform.localScale = Vector3.one;
                    g.transform.localPosition = new Vector3(g.transform.localPosition.x, g.transform.localPosition.y, 0);
                    lists[0].Reposition();
                }
				else if (type == WeaponType.Missile){
                    g.transform.parent = lists[3].gameObject.transform;
                    g.transform.localScale = Vector3.one;
                    g.transform.localPosition = new Vector3(g.transform.localPosition.x, g.transform.localPosition.y, 0);
                    lists[3].Reposition();
                }
				else if (type == WeaponType.None){
                    g.transform.parent = lists[4].gameObject.transform;
                    g.transform.localScale = Vector3.one;
                    g.transform.localPosition = new Vector3(g.transform.localPosition.x, g.transform.localPosition.y, 0);
                    lists[4].Reposition();
                }
				
				// With the prefab's own UIPanel destroyed, NGUI draws the element through the
				// nearest parent panel.
				UIPanel p = g.GetComponent(typeof(UIPanel)) as UIPanel;
				if(p)Destroy(p); //remove all panels of the new instances		
				
				g.SetActiveRecursively(false); //turn it off
			}
		}	
	}

    public void ButtonIcons()
    {
        // An empty slot (index -1 or below) clears its icon atlas and sprite, so the HUD button
        // shows nothing. An occupied slot shows the entry's modelName sprite from the slot's
        // default atlas.
        for (int i = 0; i < buttonIcon.Length; i++)
        {
            if (Slot[i].index > -1)
            {
                Slot[i].icon.spriteName = item[Slot[i].index].modelName;
                Slot[i].icon.atlas = Slot[i].DefaultAtlas;
                Slot[i].isOccupied = true;
                Slot[i].icon.MakePixelPerfect();
            }
            else
            {
                Slot[i].icon.atlas = null;
                Slot[i].icon.spriteName = string.Empty;
                Slot[i].isOccupied = false;
            }

            buttonIcon[i].atlas = Slot[i].icon.atlas;
            buttonIcon[i].spriteName = Slot[i].icon.spriteName;
            buttonIcon[i].MakePixelPerfect();
        }
    }
	/// <summary>
	/// Tier 0 is normal, 1 rare and 2 epic; any other value returns 0. The chosen bucket must be
	/// non-empty, because Random.Range(0, 0) gives 0 and indexing an empty list throws. With
	/// rareWeapon {3, 7}, Random.Range(0, 2) yields 0 or 1, so 3 or 7 comes back.
	/// </summary>
	public int RequestWeapon(int i){
		int item = 0;
		
		if(i==0)item = normWeapon[Random.Range(0, normWeapon.Count)];
		else if(i==1)item = rareWeapon[Random.Range(0, rareWeapon.Count)];
		else if(i==2)item = epicWeapon[Random.Range(0, epicWeapon.Count)];
		
		return item;		
	}

	//----------------------------------------

	public void UnlockItem(int i){	
		item[i].unlocked = true;		
	}
	/// <summary>
	/// Tab 1 unlocks InvSlot 9 through 17 and tab 2 unlocks 19 through 26, so tab 2 needs at least
	/// 27 slots. Tab 0 and other values unlock nothing but still clear isFull.
	/// </summary>
	public void UnlockTab(int tabnum){
		switch (tabnum) {		
            case 0: //main inventory (locked by default)
                break;
            case 1: //equipment inventory
                    for(int i=9;i<18;i++){
                        InvSlot[i].locked = false;
                    }					
                break;
               case 2://resource inventory (locked by default)
                    for(int i=19;i<27;i++){
                        InvSlot[i].locked = false;
                    }
		break;
		}		
		// The unlocked slots are free to fill.
		isFull = false;
	}
	/// <summary>
	/// Upgrades are named by their slot type alone. Typed weapons get the Level enum name for
	/// item.level plus a space and the type, for example that name followed by ' Laser'. Untyped
	/// items use modelName.
	/// </summary>
	public string GenerateName(int i){
		string n = string.Empty;
		
		Level level = (Level)item[i].level;		
		if(item[i].slotType == SlotType.Upgrade) n = item[i].slotType.ToString();
		else{
			if(item[i].type != WeaponType.None)n = level.ToString()+" "+item[i].type.ToString();
			else n = item[i].modelName;
		}
		return n;
	}

    /// <summary>
    /// Writes 1 for unlocked and 0 for locked under 'itemlock'+index. Load reads back only keys
    /// that exist, so entries never saved keep their inspector flag.
    /// </summary>
    public void Save()
    {
        int l = item.Count;

        for (int i = 0; i < l; i++)
        {
            SecurePrefs.SetInt("itemlock" + i, item[i].unlocked == false ? 0 : 1);
        }
    }
    public void Load()
    {
        int l = item.Count;
        for (int i = 0; i < l; i++)
        {
            if (SecurePrefs.HasKey("itemlock" + i)) item[i].unlocked = SecurePrefs.GetInt("itemlock" + i) == 1 ? true : false;
        }
    }

    /// <summary>
    /// With itemId -1, the first occupied slot becomes the weapon and is marked selected; slots
    /// {-1, 4, 6} pick 4. If every slot is empty, selectedWeapon stays -1.
    /// </summary>
    public IEnumerator ChooseWeapon(int itemId)
    {
        if (InventoryModel == null) InventoryModel = GameObject.Find("Inventory-Model");
        selectedWeapon = itemId;

        if (itemId == -1)
        {

            for (int i = 0; i < Slot.Length; i++)
            {
                if (Slot[i].index != -1)
                {
                    selectedWeapon = Slot[i].index;
                    Slot[i].selected = true;

                    break;
                }
            }

        }
        else
        {
            selectedWeapon = itemId;
        }


        // Persists each slot's index and type, and clears selected on occupied slots that hold a
        // different item than selectedWeapon.
        for (int i = 0; i < Slot.Length; i++)
        {
            SecurePrefs.SetInt(Slot[i].indexPrefKey + "_index", Slot[i].index);
            SecurePrefs.SetInt(Slot[i].indexPrefKey + "_stype", (int)Slot[i].slotType);

            if (Slot[i].index != -1 &&
                Slot[i].selected && Slot[i].index != selectedWeapon)
            {
                Slot[i].selected = false;
            }

        }

        // Game.Manager is told about the choice before the model and HUD are updated.
        Game.Manager.SelectWeapon(selectedWeapon);
        SecurePrefs.SetInt("WeaponLevel", WeaponLevel);

        if (InventoryModel)

        {

            // DontRequireReceiver lets the broadcast pass over children that have no AttachWeapon
            // handler.
            InventoryModel.BroadcastMessage("AttachWeapon", selectedWeapon, SendMessageOptions.DontRequireReceiver);

            if (Application.loadedLevel == 1 || Application.loadedLevel == 2)
            {

                //tell the ingame UI that Weapon was changed
                if (selectedWeapon > -1) InGame.Manager.WeaponChanged(selectedWeapon);
                ButtonIcons();

            }

            // The cock animation plays only for an explicit choice while the model is shown. The
            // coroutine waits until it ends before returning to Idle.
            if (InventoryModel.active && itemId > -1)
            {
                //if an item is selected it will do the animation on the inventory model gun
                model["GunCock"].speed = 1;
                model.Play("GunCock");
                while (model.isPlaying) yield return new WaitForEndOfFrame();
                model.Play("Idle");
            }


        }

        PlayerPrefs.Save();



        yield return null;
    }

	//----------------------------------------

    public void OnItemInventory()
    {
        ItemInventory.SetActiveRecursively(true);
        UpdateCurrent();

    }
	
	/// <summary>
	/// Puts a picked-up item into the first free unlocked inventory slot and keeps it in
	/// Game.Manager.slots; isFull is set once no free unlocked slot is left. False when full.
	/// </summary>
	public bool StoreItem(int index, int level){
		bool s = false;
		isFull = true;
		for (int i = 0; i < InvSlot.Length; i++)
		{
			// Locked and occupied slots are skipped. After storing, the loop goes on only to find
			// out whether another free slot exists: with free slots 2 and 5, the item goes to 2
			// and slot 5 clears isFull.
			if (InvSlot[i].locked || InvSlot[i].isOccupied) continue;
			if (s) { isFull = false; break; }
			InvSlot[i].StoreItem(index, level);
			InvSlot[i].level = level;
			// Mirrors the placement into Game.Manager under the slot's number.
			Game.Manager.StoreWeapon(InvSlot[i].SlotNum, index);
			s = true;
		}
		return s;
	}
	
	public void SaveSlots(){		
		for(int i=0;i<Slot.Length;i++){
			Slot[i].SaveUses();		
		}
	}
	
	//OPEN/CLOSE
	
	public void OnItemDetail(int i, ItemPlacement invslot){
        // Remembers the entry and the slot so SellItem, reached from this detail, knows what to
        // sell.
        ItemDetail.SetActiveRecursively(true);
        ItemLabels[0].text = item[i].Name;
        ItemLabels[1].text = "Type : "+item[i].slotType.ToString();
        ItemLabels[2].text = item[i].description;
        ItemLabels[3].text = "Price: "+item[i].price.ToString()+" Credits";
		currentItem = i;
		currentSlot = invslot;
		
	}
	/// <summary>
	/// Sells the item shown in the detail for its price and empties its inventory slot.
	/// </summary>
	public void SellItem(){
		// The price is truncated to int, so 149.9 gives 149 credits. The slot is cleared in
		// Game.Manager with -1 before the slot itself is emptied.
		Game.Manager.AddCredits((int)item[currentItem].price);
		Game.Manager.StoreWeapon(currentSlot.SlotNum, -1);
		currentSlot.EmptySlot();
		isFull = false;
		UpdateTitaniumUI();
		CloseDetail();
	}
	public void CloseDetail(){
        ItemDetail.SetActiveRecursively(false);
	}
	
	public void HideInventory(){
        invOptions.SetActiveRecursively(false);
        BG.SetActiveRecursively(false);
        for (int l = 0; l < lists.Count; l++) lists[l].gameObject.SetActiveRecursively(false);
        Inventory.SetActiveRecursively(false);
        ItemDetail.SetActiveRecursively(false);

        // Closing the inventory in scene 2 during tutorial step InventoryFour moves the tutorial
        // to InventoryFive.
        if (Application.loadedLevel == 2 && Tutorial.Manager.State ==TutorialState.InventoryFour) Tutorial.Manager.UpdateState((int)TutorialState.InventoryFive);

        // Delayed by 0.1 s, so the title UI state changes after the inventory objects are off.
        if (Application.loadedLevel == 0) Invoke("CloseInventory", 0.1f);
 }
 
	public void CloseInventory() {

        uicontrol.uiState = UIState.title;   
    }

    public void OpenInventory()
    {

        // Registers Inventory as Game.Manager.activeUI and reopens the last chosen list through
        // OnItemInventory.
        UpdateTitaniumUI();
        Inventory.SetActiveRecursively(true);
        Game.Manager.activeUI = Inventory;
        BG.SetActiveRecursively(true);
        OnItemInventory();

    }
	
	public bool Buy(int i, int level){	
		bool s = false;
		
		// Exact credits are enough: with 500 credits, a price of 500 succeeds and leaves 0. A
		// failed purchase changes nothing but the pop-up.
		if(Game.Manager.credits >= item[i].price){
			
			Game.Manager.AddCredits(-(int)item[i].price);
			UpdateTitaniumUI();
			UnlockItem(i);
			OpenPopUp(0);
			s = true;
		}
		else {
			OpenPopUp(1);
			s = false;
		}
		return s;
	}

	public void OpenPopUp(int i){
        PopUp.SetActiveRecursively(true);
    
        // Values other than 0 and 1 show the pop-up with its previous message.
        switch (i) { //0:purchase //1:not enough titanium
            case 0:
                PopUpMessage.text = OnLocalize("Successful transaction");
                break;
            case 1:
                PopUpMessage.text = OnLocalize("NOT ENOUGH TITANIUM.");
                break;
        }	
	}

    public void ClosePopUp()
    {
        PopUp.SetActiveRecursively(false);
	}

 public void OnDisable()
 {
     // Slot use counts are saved here only in the title scene. Clearing Manager lets the next
     // Awake find the new instance.
     if (Application.loadedLevel == 0)
     {
         for (int i = 0; i < Slot.Length; i++)
         {
             Slot[i].SaveUses();
         }
     }
     Save();
     Manager = null;
 }

 public void Main() {}

    //Lists
     public void UpdateCurrent()
    {
        ChangeList(currentList);
        
    }
    public void ChangeList(int x)
    {
        // x must be a valid index into lists. Every grid is hidden first, so only the chosen one
        // ends up visible.
        currentList = x;

        for (int i = 0; i < lists.Count; i++) lists[i].gameObject.SetActiveRecursively(false);
        lists[currentList].gameObject.SetActiveRecursively(true);
    }
	
	/// <summary>
	/// Returns Localization's text for key whenever currentLanguage is non-null, and null
	/// otherwise.
	/// </summary>
	public string OnLocalize(string key){
		string last = null;
		
		if(last != Localization.instance.currentLanguage){ 
			string s = Localization.instance.Get(key);
			last = Localization.instance.currentLanguage;
			return s;
		}else{
			return null;
		}		
	}

    public void UpdateTitaniumUI()
    {
        // NGUI colour tags: [ffffff] paints the credit count white and [-] restores the label's
        // own colour.
        titaniumLabel.text = OnLocalize("TITANIUM") + " : [ffffff]" + Game.Manager.credits + "[-]";
    }
    public void UnPressWeapon(int x)
    {

        // Leaves weapon slot x's remove button as it is and hides every other weapon and upgrade
        // remove button. UnPressUpgrades does the same with x counted among the upgrades.
        for (int i = 0; i < Slot.Length; i++) {
            if (i != x) Slot[i].removeButton.SetActiveRecursively(false);

        }
        for (int i = 0; i < Upgrades.Length; i++) {
            Upgrades[i].removeButton.SetActiveRecursively(false);

        }
    }
    public void UnPressUpgrades(int x)
    {

        for (int i = 0; i < Upgrades.Length; i++) {
            if (i != x) Upgrades[i].removeButton.SetActiveRecursively(false);

        }
        for (int i = 0; i < Slot.Length; i++) {
            Slot[i].removeButton.SetActiveRecursively(false);

        }
    }

}
