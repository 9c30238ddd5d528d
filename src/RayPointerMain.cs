using UnityEngine;

[System.Serializable]
public class RayPointerMain : MonoBehaviour {
	//Declare variable
	public float interval=0.4f;//maximum delay
	private float timer;//timer
	public GameCharacter enemCon;//Find the GameObject which has GameCharacter's script
	
	public virtual void Update (){
		
	if (!InGame.Manager.GameComp.BattleMode)//If not in battle mode
	{
		return;
	}

	// The enemy panel is wiped every frame while no GameCharacter is held, before the timer check.
	if(!enemCon)//there is no GameCharacter's script which found,initialize the setup for health and shield for enemy
	{	InGame.Manager.IntactComp.enemHealth.sliderValue =0;//enemHealth is set to 0
		InGame.Manager.IntactComp.enemShield.sliderValue=0;//enemShield is set to 0
		InGame.Manager.IntactComp.enemName.text ="";//enemName is cleared
	}
	
	// The ray is cast only once the timer reaches interval. The timer resets only on an Enemy hit,
	// so after any other result the cast repeats every frame. With 0.4, an enemy hit pauses
	// casting for about 0.4 s.
	if (timer < interval)//timer<timelimit
	{
		timer+=Time.deltaTime;//start timer
	}else
	{//if timer>=timelimit
		Transform transform = this.transform;
		RaycastHit TargetC=new  RaycastHit();//Get the character of target
		// The mask is inverted, so every layer except ignoreLayer is hit, up to 100 units. The
		// debug ray is only drawn 30 long.
		Physics.Raycast(transform.position, transform.forward, out TargetC , 100f  ,~InGame.Manager.GameComp.ignoreLayer.value);
		//Send a ray from enemy StartPoint which pointed in front with distance 100
		Debug.DrawRay(transform.position,transform.forward * 30, Color.red);//Draw a red ray
		// The aim target is cleared before each cast, so a cast that finds no enemy drops the
		// lock.
		InGame.Manager.ProjComp.aimTarget=null;//initialize variable
		if (TargetC.transform)//When it touches the GameObject's ditance at at destination
		{
			if (TargetC.transform.CompareTag("Enemy"))//if touches the collider in the tag "Enemy"
			{ //reset variables
				timer = 0;
				if (!enemCon)//if cannot find the gameobject which has script GameCharacter
				{
					enemCon=TargetC.transform.GetComponent<GameCharacter>();//the variable gets the game object's and its subobject's script GameCharacter
				}
				if (enemCon)//if get the gameobject which has script GameCharacter
				{	if (enemCon != TargetC.transform.GetComponent< GameCharacter>())//when the target variable is differet
				    {	//change the target to new one
						enemCon=TargetC.transform.GetComponent< GameCharacter>();
					}
				}else//else
				{
					enemCon= null;//reset the enemy status
				}
				InGame.Manager.ProjComp.aimTarget=TargetC.transform;//seting enemy's stuctor game object as target
			}else//if not
			{
				enemCon= null;//enemy status null
			}
		}
		
		if (InGame.Manager.ProjComp.aimTarget)//if there is new target
		{
			InGame.Manager.ProjComp.aimLock.SetActiveRecursively(true);//start indicating aiming target
		}else//else
		{
			InGame.Manager.ProjComp.aimLock.SetActiveRecursively(false);//end indicator
		}
		
		if (enemCon)//show enemy status
		{
			// Stats are shown only when the stored displayEnemyStats value is exactly 1.
			if(SecurePrefs.GetInt("displayEnemyStats")==1)
			{
					// maxHealth and maxShield must be nonzero for these fractions.
					InGame.Manager.IntactComp.enemHealth.sliderValue=enemCon.health/enemCon.maxHealth;
					InGame.Manager.IntactComp.enemShield.sliderValue=enemCon.shield/enemCon.maxShield;
				//Adjust the sliderValue once colliders entered with divided the section by the max value which player has
					InGame.Manager.IntactComp.enemName.text= enemCon.MyName;
				//set the name as available as the selected character
			}
			
		}
	}
	
	}
	public virtual void Main (){}
}
