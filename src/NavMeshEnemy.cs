/*
 * Each frame sets the attached NavMeshAgent's destination to the target's current position.
 */
using UnityEngine;

[System.Serializable]
public class NavMeshEnemy : MonoBehaviour {
	public Transform target;
	public virtual void Start (){}
	
	public virtual void Update (){
	GetComponent<NavMeshAgent>().destination = target.position;}
	public virtual void Main (){}
}
