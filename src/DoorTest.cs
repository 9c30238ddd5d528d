/*
 * Plays the door clip backward at a fifth of normal speed.
 */
using System;
using UnityEngine;

[Serializable]
public class DoorTest : MonoBehaviour
{
	public Animation anim;
	
	public void Start()
	{
		anim["DoorOpen"].speed=-0.2f;
		anim.Play();
	}
}
