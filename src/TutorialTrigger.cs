/*
 * Advances the tutorial to nextstate when the player enters this trigger while the tutorial is at
 * state.
 */
using UnityEngine;
using System;

[Serializable]
public class TutorialTrigger : MonoBehaviour
{
	public int state;
	public int nextstate;
	public virtual void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Player" && (int)Tutorial.Manager.State == state)
		{
			Tutorial.Manager.UpdateState(nextstate);
		}
	}

	public virtual void Main()
	{
	}
	 public TutorialTrigger() { state = 2; nextstate = 3; }
}
