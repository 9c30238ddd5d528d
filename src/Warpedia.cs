/*
 * Builds and drives an in-game encyclopedia of weapons, enemies and locations. On Awake it
 * registers itself as the shared Manager, makes sure Item.Manager exists, then clones
 * EntryTemplate once per weapon entry into four grids and appends a stat block read from
 * Item.Manager to each entry's description. Clicking an entry calls one of the Description methods
 * by name with its index, which hides the list page and fills a detail panel. OnPage switches
 * among the pages, and Escape walks back from a detail panel to its list, from a list to the main
 * page, and from there closes the encyclopedia.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Warpedia : MonoBehaviour
{
    [System.NonSerialized]
    public static Warpedia Manager;

    private UIController3 uicontrol;

    /// <summary>
    /// Last page chosen through OnPage; Update uses it to decide whether Escape should return to
    /// the main page.
    /// </summary>
    public WarpediaPage page;
    /// <summary>
    /// Indexed by page number and expected to hold at least nine pages: 0 is the main page, 1
    /// enemies, 2 locations, 5 beam guns, 6 machine guns, 7 cannons and 8 missiles, as the
    /// Description methods and Escape handling use them.
    /// </summary>
    public GameObject[] pages;

    /// <summary>
    /// No list items are generated here for enemies and locations; only their detail panels are
    /// filled, by EnemyDescription and LocationDescription.
    /// </summary>
    public WarpediaEntry[] enemies;
    public WarpediaEntry[] locations;

    /// <summary>
    /// Each weapon array index is the entry's position in its grid and, with a fixed offset per
    /// category, its slot in Item.Manager.item.
    /// </summary>
    public WarpediaEntry[] beamGun;
    public WarpediaEntry[] machineGun;
    public WarpediaEntry[] cannon;
    public WarpediaEntry[] missile;

    public GameObject mgDescription;
    public GameObject beamDescription;
    public GameObject cannonDescription;
    public GameObject missileDescription;

    public GameObject locationDescription;
    public GameObject enemyDescription;

    /// <summary>
    /// The weapon and enemy detail panels use three labels each (name, short text, description);
    /// the location panel uses four.
    /// </summary>
    public UILabel[] mgdLabel;
    public UILabel[] beamdLabel;
    public UILabel[] cannondLabel;
    public UILabel[] missiledLabel;

    public UILabel[] ldLabel;
    public UILabel[] edLabel;

    public UISprite mgdUISprite;
    public UISprite beamdUISprite;
    public UISprite cannondUISprite;
    public UISprite missiledUISprite;

    public UISprite ldUISprite;
    public UISprite edUISprite;

    public UIGrid beamGrid;
    public UIGrid machineGrid;
    public UIGrid cannonGrid;
    public UIGrid missileGrid;

    public GameObject bg;

    /// <summary>
    /// Prefab cloned for each weapon entry; it must carry a WarpediaItem, and any UIPanel on it is
    /// removed after cloning.
    /// </summary>
    public GameObject EntryTemplate;

    public virtual void Start()
    {
        uicontrol=(UIController3) GameObject.FindObjectOfType(typeof(UIController3));
    }

    public virtual void Update()
    {
        // The checks are separate ifs run in order, so each sees the state the earlier ones left:
        // on a machine gun detail panel, page is 6 but MachineGunDescription hid pages[6], so only
        // the OnPage(6) branch fires and the list comes back.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            // StartCoroutine runs CloseWarpedia up to its first yield at once, so pages[0] is
            // already hidden when the next check runs.
            if(pages[0].active) StartCoroutine(CloseWarpedia());
            if(page!=WarpediaPage.Main&&pages[(int) page].active) OnPage(0);
            // Each detail panel returns to the list page it was opened from.
            if(mgDescription.active) OnPage(6);
            if(beamDescription.active) OnPage(5);
            if(cannonDescription.active) OnPage(7);
            if(missileDescription.active) OnPage(8);
            if(locationDescription.active) OnPage(2);
            if(enemyDescription.active) OnPage(1);
        }
    }

    /// <summary>
    /// Shows the one page among 0 to 8 that matches pagenum, makes it Game.Manager.activeUI and
    /// hides every detail panel, so it is also the way out of a detail view. A pagenum outside 0 to
    /// 8 leaves all nine pages hidden and activeUI unchanged, while bg is still shown.
    /// </summary>
    public virtual void OnPage(int pagenum)
    {
        page=(WarpediaPage) pagenum;
        bg.SetActiveRecursively(true);
        // Only the first nine entries of pages are touched; any later ones keep their state.
        for(int i=0;i<9;++i)
        {
            pages[i].SetActiveRecursively(i==pagenum);
            if(pages[i].active) Game.Manager.activeUI=pages[i];
        }
        if(pages[0].active) Game.Manager.activeUI=pages[0];
        mgDescription.SetActiveRecursively(false);
        beamDescription.SetActiveRecursively(false);
        cannonDescription.SetActiveRecursively(false);
        missileDescription.SetActiveRecursively(false);
        locationDescription.SetActiveRecursively(false);
        enemyDescription.SetActiveRecursively(false);
    }

    public virtual void OnDisable()
    {
        // Leaves Manager null until another Awake sets it, so code reading Warpedia.Manager must
        // not run in between.
        Manager=null;
    }

    public virtual void Awake()
    {
        // Manager must be set before the Load calls below, because each entry's SetInfo points its
        // button at Warpedia.Manager.gameObject.
        Manager=(Warpedia) GameObject.FindObjectOfType(typeof(Warpedia));
        // The Load methods read weapon stats from Item.Manager.item, so it is looked up here if no
        // other script has set it yet.
        if(!Item.Manager) Item.Manager=(Item) GameObject.FindObjectOfType(typeof(Item));
        LoadBeamEntry();
        LoadMachineGunEntry();
        LoadCannonEntry();
        LoadMissileEntry();
    }

    /// <summary>
    /// Returns the text held under key in the current Localization table; names, the "space"
    /// separator and the Yes/No values all go through it.
    /// </summary>
    public virtual string OnLocalize(string key)
    {
        string last=null;
        if(last==Localization.instance.currentLanguage) return null;
        string t=Localization.instance.Get(key);
        last=Localization.instance.currentLanguage;
        return t;
    }

    public virtual void LoadBeamEntry()
    {
        for(int i=0;i<beamGun.Length;++i)
        {
            // One clone per beam entry; SetInfo wires its button to call BeamGunDescription with
            // index i on this object.
            GameObject obj=(GameObject) Instantiate(EntryTemplate);
            WarpediaItem wp=obj.GetComponent<WarpediaItem>();
            wp.SetInfo(beamGun[i].Name,beamGun[i].spriteName,OnLocalize(beamGun[i].otherDescription),"BeamGunDescription",i);
            // Setting transform.parent keeps world scale and position, so localScale is reset to
            // one and z zeroed to sit the clone flat in the grid.
            obj.transform.parent=beamGrid.transform;
            obj.name="WarpediaItem_"+i;
            obj.SetActiveRecursively(false);
            obj.transform.localScale=Vector3.one;
            var vector=obj.transform.localPosition;
            vector.z=0;
            obj.transform.localPosition=vector;
            UIPanel panel=obj.GetComponent<UIPanel>();
            // Removes any UIPanel the template carried; Destroy takes effect at the end of the
            // frame, not at once.
            if(panel) Destroy(panel);
            // Beam entries map to item slots from 20: beamGun[3] reads Item.Manager.item[23], so
            // Item.Manager.item must reach every offset slot.
            int _id=i+20;
            // The stat block is appended to whatever description the entry already holds, one line
            // per stat with NGUI colour tags ([rrggbb] ... [-]); running the load again adds a
            // second block.
            beamGun[i].description=beamGun[i].description+"[f00000]"+OnLocalize("Min Damage")+"[-]"+OnLocalize("space")+Item.Manager.item[_id].damage;
            beamGun[i].description=beamGun[i].description+"\n[f00000]"+OnLocalize("Max Damage")+"[-]"+OnLocalize("space")+Item.Manager.item[_id].maxDamage;
            // criticalPercent is held as a fraction and shown as a percentage: 0.15 becomes 15%.
            beamGun[i].description=beamGun[i].description+"\n\n[ffff00]"+OnLocalize("Critical  Hit")+" [-]"+OnLocalize("space")+(Item.Manager.item[_id].criticalPercent*100)+"%";
            beamGun[i].description=beamGun[i].description+"\n\n[ffff90]"+OnLocalize("Damage")+"[-]"+OnLocalize("space")+"x"+Item.Manager.item[_id].damageMultiplyer;
            beamGun[i].description=beamGun[i].description+"\n\n[0fff00]"+OnLocalize("AOE")+"[-]"+OnLocalize("space")+OnLocalize("No");
            // The AOE, SP and HP lines are fixed per category, not read from the item: beam guns
            // show no AOE, +50% SP and -20% HP.
            beamGun[i].description=beamGun[i].description+"\n\n[0fff90]"+OnLocalize("SP Penalty")+"[-]"+OnLocalize("space")+"+50%";
            beamGun[i].description=beamGun[i].description+"\n\n[0f5f9f]"+OnLocalize("HP Penalty")+"[-]"+OnLocalize("space")+"-20%";
        }
        // Lays out the grid once all clones are its children.
        beamGrid.Reposition();
    }

    public virtual void LoadMachineGunEntry()
    {
        for(int i=0;i<machineGun.Length;++i)
        {
            GameObject obj=(GameObject) Instantiate(EntryTemplate);
            WarpediaItem wp=obj.GetComponent<WarpediaItem>();
            wp.SetInfo(machineGun[i].Name,machineGun[i].spriteName,OnLocalize(machineGun[i].otherDescription),"MachineGunDescription",i);
            obj.transform.parent=machineGrid.transform;
            obj.name="WarpediaItem_"+i;
            obj.SetActiveRecursively(false);
            obj.transform.localScale=Vector3.one;
            var vector=obj.transform.localPosition;
            vector.z=0;
            obj.transform.localPosition=vector;
            UIPanel panel=obj.GetComponent<UIPanel>();
            if(panel) Destroy(panel);
            // Machine guns use item slots from 0, so machineGun[i] reads Item.Manager.item[i].
            int _id=i;
            machineGun[i].description=machineGun[i].description+"[f00000]"+OnLocalize("Min Damage")+"[-]"+OnLocalize("space")+Item.Manager.item[_id].damage;
            machineGun[i].description=machineGun[i].description+"\n[f00000]"+OnLocalize("Max Damage")+"[-]"+OnLocalize("space")+Item.Manager.item[_id].maxDamage;
            machineGun[i].description=machineGun[i].description+"\n\n[ffff00]"+OnLocalize("Critical  Hit")+" [-]"+OnLocalize("space")+(Item.Manager.item[_id].criticalPercent*100)+"%";
            machineGun[i].description=machineGun[i].description+"\n\n[ffff90]"+OnLocalize("Damage")+"[-]"+OnLocalize("space")+"x"+Item.Manager.item[_id].damageMultiplyer;
            machineGun[i].description=machineGun[i].description+"\n\n[0fff00]"+OnLocalize("AOE")+"[-]"+OnLocalize("space")+OnLocalize("No");
            // Machine guns show no AOE and 0% SP and HP penalties.
            machineGun[i].description=machineGun[i].description+"\n\n[0fff90]"+OnLocalize("SP Penalty")+"[-]"+OnLocalize("space")+"0%";
            machineGun[i].description=machineGun[i].description+"\n\n[0f5f9f]"+OnLocalize("HP Penalty")+"[-]"+OnLocalize("space")+"0%";
        }
        machineGrid.Reposition();
    }

    public virtual void LoadCannonEntry()
    {
        for(int i=0;i<cannon.Length;++i)
        {
            GameObject obj=(GameObject) Instantiate(EntryTemplate);
            WarpediaItem wp=obj.GetComponent<WarpediaItem>();
            wp.SetInfo(cannon[i].Name,cannon[i].spriteName,OnLocalize(cannon[i].otherDescription),"CannonDescription",i);
            obj.transform.parent=cannonGrid.transform;
            obj.name="WarpediaItem_"+i;
            obj.SetActiveRecursively(false);
            obj.transform.localScale=Vector3.one;
            var vector=obj.transform.localPosition;
            vector.z=0;
            obj.transform.localPosition=vector;
            UIPanel panel=obj.GetComponent<UIPanel>();
            if(panel) Destroy(panel);
            // Cannons use slots from 10: cannon[0] reads Item.Manager.item[10].
            int _id=i+10;
            cannon[i].description=cannon[i].description+"[f00000]"+OnLocalize("Min Damage")+"[-]"+OnLocalize("space")+Item.Manager.item[_id].damage;
            cannon[i].description=cannon[i].description+"\n[f00000]"+OnLocalize("Max Damage")+"[-]"+OnLocalize("space")+Item.Manager.item[_id].maxDamage;
            cannon[i].description=cannon[i].description+"\n\n[ffff00]"+OnLocalize("Critical  Hit")+" [-]"+OnLocalize("space")+(Item.Manager.item[_id].criticalPercent*100)+"%";
            cannon[i].description=cannon[i].description+"\n\n[ffff90]"+OnLocalize("Damage")+"[-]"+OnLocalize("space")+"x"+Item.Manager.item[_id].damageMultiplyer;
            cannon[i].description=cannon[i].description+"\n\n[0fff00]"+OnLocalize("AOE")+"[-]"+OnLocalize("space")+OnLocalize("No");
            // Cannons share the machine gun's fixed lines: no AOE, 0% SP, 0% HP.
            cannon[i].description=cannon[i].description+"\n\n[0fff90]"+OnLocalize("SP Penalty")+"[-]"+OnLocalize("space")+"0%";
            cannon[i].description=cannon[i].description+"\n\n[0f5f9f]"+OnLocalize("HP Penalty")+"[-]"+OnLocalize("space")+"0%";
        }
        cannonGrid.Reposition();
    }

    public virtual void LoadMissileEntry()
    {
        for(int i=0;i<missile.Length;++i)
        {
            GameObject obj=(GameObject) Instantiate(EntryTemplate);
            WarpediaItem wp=obj.GetComponent<WarpediaItem>();
            wp.SetInfo(missile[i].Name,missile[i].spriteName,OnLocalize(missile[i].otherDescription),"MissileDescription",i);
            obj.transform.parent=missileGrid.transform;
            obj.name="WarpediaItem_"+i;
            obj.SetActiveRecursively(false);
            obj.transform.localScale=Vector3.one;
            var vector=obj.transform.localPosition;
            vector.z=0;
            obj.transform.localPosition=vector;
            UIPanel panel=obj.GetComponent<UIPanel>();
            if(panel) Destroy(panel);
            // Missiles use slots from 30: missile[2] reads Item.Manager.item[32].
            int _id=i+30;
            missile[i].description=missile[i].description+"[f00000]"+OnLocalize("Min Damage")+"[-]"+OnLocalize("space")+Item.Manager.item[_id].damage;
            missile[i].description=missile[i].description+"\n[f00000]"+OnLocalize("Max Damage")+"[-]"+OnLocalize("space")+Item.Manager.item[_id].maxDamage;
            missile[i].description=missile[i].description+"\n\n[ffff00]"+OnLocalize("Critical  Hit")+" [-]"+OnLocalize("space")+(Item.Manager.item[_id].criticalPercent*100)+"%";
            missile[i].description=missile[i].description+"\n\n[ffff90]"+OnLocalize("Damage")+"[-]"+OnLocalize("space")+"x"+Item.Manager.item[_id].damageMultiplyer;
            // Missiles are the one category shown with AOE Yes, and they list -50% SP and 0% HP.
            missile[i].description=missile[i].description+"\n\n[0fff00]"+OnLocalize("AOE")+" [-]"+OnLocalize("space")+OnLocalize("Yes");
            missile[i].description=missile[i].description+"\n\n[0fff90]"+OnLocalize("SP Penalty")+"[-]"+OnLocalize("space")+"-50%";
            missile[i].description=missile[i].description+"\n\n[0f5f9f]"+OnLocalize("HP Penalty")+"[-]"+OnLocalize("space")+"0%";
        }
        missileGrid.Reposition();
    }

    public virtual IEnumerator CloseWarpedia()
    {
        // Hides the main page and background at once; the UI state switches to title only after
        // the wait.
        pages[0].SetActiveRecursively(false);
        bg.SetActiveRecursively(false);
        // WaitForSeconds counts scaled time, so the switch to title needs Time.timeScale above
        // zero.
        yield return new WaitForSeconds(0.1f);
        // uicontrol is found in Start, which must have run before this coroutine resumes.
        uicontrol.uiState=UIState.title;
    }

    public virtual void LocationDescription(int i)
    {
        // Hides the locations list (page 2) before showing the detail panel; OnPage(2) reverses
        // this.
        pages[2].SetActiveRecursively(false);
        locationDescription.SetActiveRecursively(true);
        ldUISprite.spriteName=locations[i].spriteName;
        // Resizes the sprite to its atlas pixel size after the sprite name changes.
        ldUISprite.MakePixelPerfect();
        ldLabel[0].text=OnLocalize(locations[i].Name);
        ldLabel[1].text=OnLocalize(locations[i].otherDescription);
        // The third and fourth labels use keys built from the entry name: a location named X reads
        // X+"Desc" and X+"Desc2".
        ldLabel[2].text=OnLocalize(locations[i].Name+"Desc");
        ldLabel[3].text=OnLocalize(locations[i].Name+"Desc2");
    }

    public virtual void EnemyDescription(int i)
    {
        pages[1].SetActiveRecursively(false);
        enemyDescription.SetActiveRecursively(true);
        edUISprite.spriteName=enemies[i].spriteName;
        edUISprite.MakePixelPerfect();
        // Name and short text are shown as stored; only the third label is localized, keyed by the
        // enemy's name.
        edLabel[0].text=enemies[i].Name;
        edLabel[1].text=enemies[i].otherDescription;
        edLabel[2].text=OnLocalize(enemies[i].Name);
    }

    public virtual void MachineGunDescription(int i)
    {
        pages[6].SetActiveRecursively(false);
        mgDescription.SetActiveRecursively(true);
        mgdUISprite.spriteName=machineGun[i].spriteName;
        mgdUISprite.MakePixelPerfect();
        mgdLabel[0].text=machineGun[i].Name;
        mgdLabel[1].text=OnLocalize(machineGun[i].otherDescription);
        // The third label shows the stat block built in LoadMachineGunEntry, so this must run
        // after Awake.
        mgdLabel[2].text=machineGun[i].description;
    }

    public virtual void BeamGunDescription(int i)
    {
        pages[5].SetActiveRecursively(false);
        beamDescription.SetActiveRecursively(true);
        beamdUISprite.spriteName=beamGun[i].spriteName;
        beamdUISprite.MakePixelPerfect();
        beamdLabel[0].text=beamGun[i].Name;
        beamdLabel[1].text=OnLocalize(beamGun[i].otherDescription);
        beamdLabel[2].text=beamGun[i].description;
    }

    public virtual void CannonDescription(int i)
    {
        pages[7].SetActiveRecursively(false);
        cannonDescription.SetActiveRecursively(true);
        cannondUISprite.spriteName=cannon[i].spriteName;
        cannondUISprite.MakePixelPerfect();
        cannondLabel[0].text=cannon[i].Name;
        cannondLabel[1].text=OnLocalize(cannon[i].otherDescription);
        cannondLabel[2].text=cannon[i].description;
    }

    public virtual void MissileDescription(int i)
    {
        pages[8].SetActiveRecursively(false);
        missileDescription.SetActiveRecursively(true);
        missiledUISprite.spriteName=missile[i].spriteName;
        missiledUISprite.MakePixelPerfect();
        missiledLabel[0].text=missile[i].Name;
        missiledLabel[1].text=OnLocalize(missile[i].otherDescription);
        missiledLabel[2].text=missile[i].description;
    }

    public virtual void Main()
    {
    }
}
