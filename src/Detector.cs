using UnityEngine;

/// <summary>
/// Trigger sphere that works under either an enemy or the player, and points enemies at the player
/// when they come in range.
/// </summary>
public class Detector : MonoBehaviour {
	private EnemyCharController enemyChar;
	private Transform MyParent;	
	
	public void Awake(){
		MyParent = transform.parent;
		if(MyParent.CompareTag("Enemy"))
			enemyChar = transform.parent.GetComponent<EnemyCharController>();
		
		// The radius scales with chaseRange, so a chaseRange of 100 gives 5; under the player the
		// collider keeps its own radius.
		if(enemyChar)
			this.GetComponent<SphereCollider>().radius = 0.05f * enemyChar.chaseRange;
	}
	
	public void OnTriggerEnter(Collider col){
		if(col.CompareTag("Player") && MyParent.CompareTag("Enemy")){
			enemyChar.SetTarget(col.transform);
			enemyChar.enabled = true;
		}
		else if(col.CompareTag("Enemy") && MyParent.CompareTag("Player")){
				EnemyCharController enemy = col.GetComponent<EnemyCharController>();
				enemy.SetTarget(MyParent);
				enemy.enabled = true;
		}
	}
	
	/// <summary>
	/// Only an enemy parent drops its target when the player leaves.
	/// </summary>
	public void OnTriggerExit(Collider col){
		if(col.CompareTag("Player") && MyParent.CompareTag("Enemy"))
			enemyChar.ResetTarget();
	}
}
