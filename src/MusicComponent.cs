using UnityEngine;

public class MusicComponent : MonoBehaviour 
{
	public AudioClip clip;
	public bool loop = true;
	public bool playOnStart = true;
	
	// Use this for initialization
	public void Start () 
	{
		// Needs Audio.Manager to be set before this Start runs.
		if(playOnStart)
			Audio.Manager.PlayMusic(clip, loop);
	}
		
	// This would be to restart the music to play at the start of the section
	public void Play()
	{
		Audio.Manager.PlayMusic(clip, loop);
	}

}
