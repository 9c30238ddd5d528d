using UnityEngine;

[System.Serializable]
public class SetPlayerSpawn : MonoBehaviour {
	//Set the spawn and continue game store from the destined area
	public Transform respawnPoint;//declare variable
	
	/// <summary>
	/// Any collider entering the trigger moves the spawn point, not only the player.
	/// </summary>
	public virtual void OnTriggerEnter (Collider col){
		if (respawnPoint)//if the variable is shown in the object's character
		{	//save for newely spawn place
			InGame.Manager.GameComp.playerSpawnPoint=respawnPoint;
		}
		// The player's entry hands on to the area (its spawn point, the alert, a survival clock).
		if (col.CompareTag("Player"))
			SendMessageUpwards("ActivateCheckpoint", null, SendMessageOptions.DontRequireReceiver);
	}
	public virtual void Main (){}
}
