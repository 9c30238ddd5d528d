/*
 * Forwards robot events to the shared Audio manager. Each one plays a fixed slot of this object's
 * audioclip, once, at normal pitch.
 */
using UnityEngine;

public class RobotSoundBehavior : MonoBehaviour {
	AudioClip GunAudioClip;
	int pitch = 1;
	bool looping = false;
	/// <summary>
	/// Slots 0 to 5 are used, so at least six entries are needed.
	/// </summary>
	public AudioClip[] audioclip;
	
	// Use this for initialization
	public void Start () {
	}

	
	// Update is called once per frame
	public void Update () {
	
	}
	
	
	//Change Gun
	public void ChangeGun(string GunSound)
	{
		// Loads from the Resources root, not the WeaponSounds folder.
		GunAudioClip = Resources.Load(GunSound, typeof(AudioClip)) as AudioClip;
	}
	
	public void GunFireSound() 
	{		
		// Plays through the manager's shared source, so any robot sound replaces one still playing
		// there.
		Audio.Manager.PlaySound(GunAudioClip, looping, pitch);
	}
	
	public void PickUpItem()
	{
		Audio.Manager.PlaySound(audioclip[0] ,looping, pitch);
	}
	
	public void Dead()
	{
		Audio.Manager.PlaySound(audioclip[1] ,looping, pitch);
	}
	
	public void entruderAlert()
	{
		Audio.Manager.PlaySound(audioclip[2] ,looping, pitch);
	}
	
	public void HealthReplenish()
	{
		Audio.Manager.PlaySound(audioclip[3] ,looping, pitch);
	}
	
	public void LevelUp()
	{
		Audio.Manager.PlaySound(audioclip[4] ,looping, pitch);
	}
	
	public void HitSound()
	{
		Audio.Manager.PlaySound(audioclip[5] ,looping, pitch);
	}


}
