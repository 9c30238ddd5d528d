using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class NGUIRadar : MonoBehaviour
{
		// Constants
		public GameObject panelParent;
		public GameObject enemyBlip;		//We load blip here
		public GameObject itemBlip;
		public GameObject endBlip;
		
		// Blip Data
		public List<GameObject> enemyBlipPool=new List<GameObject>();			//another GameObects for "Enemy" tag
		public List<GameObject> itemBlipPool = new List<GameObject>();			//another GameObects for "Item" tag
		public List<GameObject> endPointPool =new List<GameObject>();			//another GameObects for "EndPoint" tag 

		// Returns an array GameObjects tagged "Enemy", "Item", and "EndPoint"
		// These are the things that actually show up on the radar
		public GameObject[] enemyBlipTarget;									//Get GameObjects widh tag"Enemy"
		public GameObject[] itemBlipTarget;										//Get GameObjects with tag"Item"
		public GameObject[] endPointTarget;										//Get GameObjects with tag"EndPoint"
		
		// Core
		public GameObject center;												//player in the center radar
		public Transform playerIndicator;										//Indicate location of player1
	
		// Radar Stats
		public float radarWidth = 0.2f;											//Radar size 
		public float radarZoom = 2.0f;											//Amplify the distance.
		public float radarRange = 100.0f;										//the range of radar
		
		//Internal Stuff
		public Transform MyTrans;												//CurrentTransform
	    public bool  isDone = false;
		public virtual void  Start () {
        MyTrans = transform;
   }
	
	/// <summary>
	/// Update this instance
	/// </summary>
	public virtual void  Update ()
	{
        // Nothing on the radar moves or spawns until the manager reports ready.
        if (!InGame.Manager.isReady)
	    {
	        return;
	    }

        // Each of these ones take the corresponding blip, target, and pool from
        // their respective arrays, spawns things and sorts out the pools
        BallFormRadar(enemyBlip, enemyBlipTarget, enemyBlipPool);				//Create "Enemy" GameObjectBlip from enemyBlip in the radar
        // Each target array must already be filled by RequestBlip for its tag, because
        // BallFormRadar reads its Length.
        BallFormRadar(itemBlip, itemBlipTarget, itemBlipPool);					//Create "Item"GameObjectBlip from itemBlip in the radar
        BallFormRadar(endBlip, endPointTarget, endPointPool);					//Create "EndPoint"GameObjectBlip from endBlip in the radar

	    if (InGame.Manager.GameComp.isBallRadar)								//In Ball form
		{
			Quaternion TargetRotation = Quaternion.LookRotation(InGame.Manager.BallComp.BallTransform.forward);	// Watch ballTransform rotation
			Vector3 targ=new Vector3(0,0,0);													//Creat new vector3
			// In ball form the panel is held at zero rotation and only the player indicator turns.
			Quaternion rot=panelParent.transform.localRotation;
			rot.eulerAngles = targ;
			panelParent.transform.localRotation = rot;											
			Vector3 ang=new Vector3(0, 0,-TargetRotation.eulerAngles.y);
			Quaternion rot1=playerIndicator.localRotation;
			rot1.eulerAngles=ang;
			playerIndicator.localRotation=rot1;
		}
		else if (!InGame.Manager.GameComp.isBallRadar)									//In FPS form
		{
			// In FPS form the panel turns by the ball's yaw plus the turret's z angle.
			float ang=InGame.Manager.BallComp.BallTransform.localRotation.eulerAngles.y+InGame.Manager.BallComp.BallTurret.localRotation.eulerAngles.z;
			Quaternion rot=panelParent.transform.localRotation;
			Vector3 ang1=rot.eulerAngles;
			ang1.z=ang;
			rot.eulerAngles=ang1;
			panelParent.transform.localRotation = rot;
			// The angle is read back from the quaternion, so it is in the 0–360 range before it is
			// negated for the indicator.
			float ang2=-(panelParent.transform.localRotation.eulerAngles).z;
			Quaternion rot2 =playerIndicator.localRotation;
			Vector3 ang3=rot2.eulerAngles;
			ang3.z=ang2;
			rot2.eulerAngles=ang3;
			playerIndicator.localRotation=rot2;
		}
	}
	
	/// <summary>
	/// Ads the blip.
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	public virtual void  RequestBlip (GameObject go)									//Collect FullnameGameObject collected for load
	{
		// Here you choose where this goes by tags
		if (go.CompareTag ("Enemy"))
		{
			// This rescans the whole scene, so one call refreshes every target with the tag, not
			// just go. Objects that appear later show only after another call.
			enemyBlipTarget = GameObject.FindGameObjectsWithTag ("Enemy");				//Variable Blip "Enemy"
		}
		if (go.CompareTag ("Item"))
		{
			itemBlipTarget = GameObject.FindGameObjectsWithTag ("Item");				//Variable Blip "Item"
		}
		if (go.CompareTag ("EndPoint"))
		{
			endPointTarget = GameObject.FindGameObjectsWithTag ("EndPoint");			//Variable Blip "EndPoint"
		}
		
	}
	
	/// <summary>
	/// Balls the form radar.-Add a ball shape in the radar
	/// </summary>
	public virtual void  BallFormRadar ( GameObject blip ,   GameObject[] blipTarget ,  List<GameObject> poolBlipList)
	{
		// i always equals k. It indexes the pool in step with the targets.
		int i = 0;
		for (int k = 0;   k < blipTarget.Length;   k += 1)										//From 0 down to default(tag whithin quantity)
		{
			Vector3 centerpos = center.transform.localPosition;									//Locate the center gameobject playerIndicator
			// Both positions are local, so the distances match only when the target and center
			// share the same parent space.
			Vector3 blippos = blipTarget[k].transform.localPosition;							//locate default GameObject here
			// The distance includes height, while the blip offset below uses only x and z.
			float dist = Vector3.Distance(centerpos, blippos);									//calculate the distance from player to GameObjectBlip/Vector3
			float blipx = (centerpos.x - blippos.x) * radarZoom;								//Apply ralculation and amplifier for Vector3 x and zoom
			float blipy = (centerpos.z - blippos.z) * radarZoom;								//Apply ralculation and amplifier for Vector3 z and zoom
			// The pool grows by at most one blip per target index and never shrinks, so
			// poolBlipList[i] always exists when it is read.
			if (poolBlipList.Count < blipTarget.Length)											// Add the blips to poolsBlips
			{
				// The blip is created under panelParent and then reparented to this radar's own
				// transform.
				GameObject tempblip=NGUITools.AddChild (panelParent,blip);						//  Create a copy of the blip, parenting it to the panelParent
				tempblip.transform.parent =MyTrans;												// Set the blip's parent variable
				// Set its position, scale, and rotation		
				tempblip.transform.localPosition = new Vector3(blipx, blipy, 0);			//  Create a copy of the blip,the position can past the local position
				tempblip.transform.localScale = blip.transform.localScale;							//	ScaleTransform
				tempblip.transform.parent = MyTrans;												//Parenting
				// Get rid of it
				tempblip.SetActiveRecursively (false);												//  Inactivate the blip
				poolBlipList.Add (tempblip);														//	Add the blip to poolBlipList
			}
			GameObject blipobject = poolBlipList[i];												//	Extract the blip from the blip list retrieved
			// The offset is negated, so the blip sits at (target - center) * zoom. Example: center
			// x=0, target x=5, zoom 2 gives blip x=10. World z maps to blip y.
			blipobject.transform.localPosition = new Vector3(-blipx, -blipy, 0);				// Position blip
			// The serialized radarRange is overwritten on every pass. With the defaults it becomes
			// 0.2 / 2 = 0.1.
			radarRange = radarWidth / radarZoom;													// Get the radar size
			// Blips are hidden when the unzoomed distance reaches the range or the target is
			// inactive.
			if (dist >= radarRange || !blipTarget[k].active)										// Determine the relevance of the blipTarget
			{
				blipobject.SetActiveRecursively(false);												// If not close stop
			}
			else
			{
				blipobject.SetActiveRecursively(true);												// If close then set active
			}
			i++;
		}
		// Blips left over from a longer scan have no target now and are hidden.
		for (int k = blipTarget.Length; k < poolBlipList.Count; k++)
			poolBlipList[k].SetActiveRecursively(false);
	}
	public virtual void Main (){}
}
