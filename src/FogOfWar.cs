/*
 * Hides its sprite and removes its mesh renderer on Awake, then shows the sprite when an
 * Unveiler-tagged collider enters, disabling its collider and script.
 */
using UnityEngine;

[System.Serializable]
public class FogOfWar : MonoBehaviour
{
    private UISprite ui;
    private MeshRenderer block;
    
	public FogOfWar()
	{
	}
	
    public virtual void Awake (){
		if(!ui)
	        ui=GetComponent<UISprite>();
		if(!block)
			block=GetComponent<MeshRenderer>();
		Object.Destroy(block);
        ui.enabled=false;
    }
	
    public virtual void  OnTriggerEnter ( Collider col  ){
		// Entries are ignored while InGame exists but is not ready.
		if(InGame.Manager)
			while(!InGame.Manager.isReady)
				return;
		
        if(!ui.enabled){
			if(col.CompareTag("Unveiler")){
                ui.enabled=true;
				collider.enabled=false;//might as well do this
				enabled=false;
			}
        }
    }
    
    public virtual void ColorChange (){
        ui.color=Color.red;
    }
}
