/*
 * A rotating pickup. GenerateRegen sets its mesh, material, type and credit value and adds a radar
 * blip. Update deactivates it after more than 20 seconds active, and OnTriggerEnter applies its
 * effect when the player touches it, then moves it to the origin and deactivates it. OnEnable
 * resets the timer, so a reactivated drop gets a fresh 20 seconds.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ItemDrop : MonoBehaviour
{
	
    public MeshFilter mFilter;
    public Mesh[] iconList;
    public Material[] mat;
    public float regenPercent=0.25f;
    public DropType dropType;
    private Transform MyTrans;
	private GameObject MyGO;
	private ParticleSystem MyParticles;
    private Player playerComp;
	private float timer=0;
	private float interval=20;
	public float creditVal=0;
	
    public virtual void  Awake (){
        MyTrans=transform;
		MyGO=gameObject;
		mFilter=GetComponent<MeshFilter>();
        // Requires an object tagged Player with a Player component to exist when this drop awakes.
        playerComp=GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();//couldn't get it from ingame
		MyParticles=GetComponent<ParticleSystem>();
		MyParticles.Stop();
    }
	
	public virtual void OnEnable (){
		timer=0;
    }
	
    public virtual void  Update (){
		if(InGame.Manager.isPaused)
			return;
		if (MyGO.active){//if this is enabled
			// Time accumulates only while unpaused, so pauses do not shorten the 20-second
			// lifetime.
			if(timer>interval){
				timer=0;
				MyGO.SetActiveRecursively(false);
			}
			else
				timer+=Time.deltaTime;
		}
		// Spins 100 degrees per second about world up.
		MyTrans.Rotate(Vector3.up*100*Time.deltaTime, Space.World);
    }
    
    public virtual void GenerateRegen ( int type , float cred  ){
		creditVal=cred;
		// The blip is requested only once InGame is ready.
		if(InGame.Manager.isReady)
			InGame.Manager.IntactComp.nguiRadar.RequestBlip(this.gameObject);
        // type indexes iconList and is cast to DropType, so iconList must follow DropType's order.
        mFilter.mesh=iconList[type];
        dropType=(DropType)type;
    	// Health, Shield, Key and Credits use mat[0]; weapon ammo uses mat[1].
    	switch(dropType) {
    		case DropType.Health:	
    		case DropType.Shield:
    		case DropType.Key:		
			case DropType.Credits:
		        	renderer.material=mat[0];
    			break;
            case DropType.Cannon:	
    		case DropType.MachineGun:
    		case DropType.Laser:	
    		case DropType.Missile:	
            	renderer.material=mat[1];
    			break;
        }
		// Key drops also play particles, which stop on pickup.
		if(dropType==DropType.Key)
			MyParticles.Play();
	}
	
    public virtual IEnumerator  OnTriggerEnter ( Collider col  ){
		//seach for player to prevent trigger funcs on objects other than player/bullet
        if(col.CompareTag("Player")){
        	// Integer Random.Range excludes the maximum, so ammo pickups give 10–49 rounds.
        	int tempammo=Random.Range(10,50);
        	switch(dropType) {
        		case DropType.Health:	
							// Restores regenPercent of the maximum, e.g. 0.25 of a 200 hull gives
							// 50.
							float restoreVal=playerComp.maxHealth*regenPercent;
                            playerComp.UpdateHealth(restoreVal);
							Muneris.LogEventParams("Picked up item drop",new object[2]{"item","hull"});
							Mission.Manager.StartCoroutine_Auto(Mission.Manager.Notify(NotificationType.Normal, Mission.Manager.OnLocalize("Replenished Hull"), Color.white));
        			break;
        		case DropType.Shield:	
							float restoreVal2=playerComp.maxShield*regenPercent;
							playerComp.UpdateShield(restoreVal2);
							Muneris.LogEventParams("Picked up item drop",new object[2]{"item","shield"});
							Mission.Manager.StartCoroutine_Auto(Mission.Manager.Notify(NotificationType.Normal, Mission.Manager.OnLocalize("Replenished Shield"), Color.white));
        			break;
                case DropType.Cannon:	
							Game.Manager.UpdateAmmo((int)WeaponType.Cannon,tempammo);
							Muneris.LogEventParams("Picked up item drop",new object[2]{"item","cannon ammo"});
							Mission.Manager.StartCoroutine_Auto(Mission.Manager.Notify(NotificationType.Normal, Mission.Manager.OnLocalize("You got")+" "+tempammo+" "+Mission.Manager.OnLocalize("Cannon")+" "+Mission.Manager.OnLocalize("Ammo"), Color.white));
        			break;
        		case DropType.MachineGun:	
							Game.Manager.UpdateAmmo((int)WeaponType.MachineGun,tempammo);
							Muneris.LogEventParams("Picked up item drop",new object[2]{"item","machine gun ammo"});
							Mission.Manager.StartCoroutine_Auto(Mission.Manager.Notify(NotificationType.Normal, Mission.Manager.OnLocalize("You got")+" "+tempammo+" "+Mission.Manager.OnLocalize("Machine Gun")+" "+Mission.Manager.OnLocalize("Ammo"), Color.white));
        			break;
        		case DropType.Laser:	
							Game.Manager.UpdateAmmo((int)WeaponType.Laser,tempammo);
							Muneris.LogEventParams("Picked up item drop",new object[2]{"item","beam gun ammo"});
							Mission.Manager.StartCoroutine_Auto(Mission.Manager.Notify(NotificationType.Normal, Mission.Manager.OnLocalize("You got")+" "+tempammo+" "+Mission.Manager.OnLocalize("Beam Gun")+" "+Mission.Manager.OnLocalize("Ammo"), Color.white));
        			break;
        		case DropType.Missile:	
							Game.Manager.UpdateAmmo((int)WeaponType.Missile,tempammo);
							Muneris.LogEventParams("Picked up item drop",new object[2]{"item","missiles"});
							Mission.Manager.StartCoroutine_Auto(Mission.Manager.Notify(NotificationType.Normal, Mission.Manager.OnLocalize("You got")+" "+tempammo+" "+Mission.Manager.OnLocalize("Missiles"), Color.white));
        			break;
				case DropType.Key:
							// Key pickup calls UpdateStatus(1,0) and shows no notification, unlike
							// the other types.
							Mission.Manager.UpdateStatus(1,0);
							MyParticles.Stop();
							Muneris.LogEventParams("Picked up item drop",new object[2]{"item","key"});
							break;
				case DropType.Credits:	
							Muneris.LogEventParams("Picked up item drop",new object[2]{"item","credits"});
							// creditVal is rounded, then an amount from half of it up to one less
							// than it is drawn, e.g. 9.6 rounds to 10 and yields 5–9. The same
							// amount goes to the game's credits and the mission's titanium.
							int creds = Mathf.RoundToInt(creditVal);
							int tempTitanium=Random.Range((creds/2),creds);
							Game.Manager.AddCredits(tempTitanium);
							Mission.Manager.AddTitanium(tempTitanium);
							Mission.Manager.StartCoroutine_Auto(Mission.Manager.Notify(NotificationType.Normal, Mission.Manager.OnLocalize("You got")+" "+tempTitanium+" "+Mission.Manager.OnLocalize("Titanium"), Color.yellow));
							break;
			}

			// Deactivation waits until the end of the current frame; colliders without the Player
			// tag never reach this, so the drop stays for them.
			yield return new WaitForEndOfFrame();
			MyTrans.position=new Vector3 (0,0,0);
			MyGO.SetActiveRecursively(false);
        }
    }
}
