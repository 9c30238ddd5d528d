/*
 * Plays all music and sound effects from one object that survives scene loads and is reached
 * through the static Manager, which Main sets. Music runs on a single persistent source,
 * defaultEmitter, whose volume Update keeps equal to musicVolume. Effects use several kinds of
 * source: pooled AudioCache sources (PlaySFX), added or shared sources (PlaySound), and dedicated
 * sources for the gun loop, enemy walking, wall hits and the ball. Volumes and enabled flags are
 * loaded in Start and saved in OnDisable. Named helpers map game events to fixed slots in
 * audioclip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
/* This files contains Audio Manager Methods*/

//Manages sound and music
public class Audio : MonoBehaviour {
    //BGM Stuff
    public static Audio Manager;
    public float musicVolume;
    /// <summary>
    /// Read when each sound starts, so a change reaches only later sounds, apart from the ball
    /// source, which BallSoundVol rescales.
    /// </summary>
    public float soundVolume;
    public bool musicEnabled;
    public bool soundEnabled;
    /// <summary>
    /// The one music source; PlayMusic, FadeInMusic, OnMusicFadeOut and Update all act on it.
    /// </summary>
    public static AudioSource defaultEmitter;
    public static AudioSource BallSource;
    /// <summary>
    /// Held by FadeInMusic until the fade animation calls OnMusicFadeOut.
    /// </summary>
    AudioClip nextClip;
    /// <summary>
    /// Shared by the three-argument PlaySound, PlaySoundAtPoint and StopSound, and re-added
    /// whenever a delayed Destroy has removed it.
    /// </summary>
    AudioSource source;
    //Audio Cache
    public AudioCache[] AudioPool;

    AudioClip GunAudioClip;
    int pitch = 1;
    /// <summary>
    /// Never assigned, so the named helpers pass false and their effects play once.
    /// </summary>
    bool looping;

    public void Awake() {
        DontDestroyOnLoad(this);
        defaultEmitter = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
        BallSource = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
    }

    public void Start () {
        //Audio
        if(!SecurePrefs.HasKey("MusicVolume"))
            SecurePrefs.SetFloat("MusicVolume", 0.5f);
            // Runs every time despite the indentation; only the SetFloat above belongs to the if.
            musicVolume = SecurePrefs.GetFloat("MusicVolume", 1.0f);

        if(!SecurePrefs.HasKey("MusicEnabled"))
            ArrayPrefs.SetBool("MusicEnabled", true);
        // The flag is read back as an int where 1 means enabled, and a missing key also gives 1.
        musicEnabled = (PlayerPrefs.GetInt("MusicEnabled", 1) == 1) ? true : false;

        if(!SecurePrefs.HasKey("SoundVolume"))
            SecurePrefs.SetFloat("SoundVolume", 1.0f);
        soundVolume = SecurePrefs.GetFloat("SoundVolume", 1.0f);

        if(!SecurePrefs.HasKey("SoundEnabled"))
            ArrayPrefs.SetBool("SoundEnabled", true);
        soundEnabled = (PlayerPrefs.GetInt("SoundEnabled", 1) == 1) ? true : false;

        // init all audio clips from cache
        for(int i = 0; i < AudioPool.Length; i++)
		{
            AudioPool[i].init();
		}
	}
	
	public void Update () {
        // update background music if it's been changed with settings
        if (musicVolume != defaultEmitter.volume) {
            defaultEmitter.volume = musicVolume;
        }
    }

    //Play BGM/Sounds

    public void PlayMusic(AudioClip sVal, bool bLoop) {

        // Clip, loop and volume are set even when music is disabled; only Play is skipped.
        defaultEmitter.clip = sVal;
        defaultEmitter.loop = bLoop;
        defaultEmitter.volume = musicVolume;
        if (musicEnabled) {
            defaultEmitter.Play();
        }
    }

    /// <summary>
    /// The clip swap happens only when the MusicFadeOutIn animation event calls OnMusicFadeOut;
    /// loop is set now on the same emitter, so it carries over to the incoming clip.
    /// </summary>
    public void FadeInMusic(AudioClip sVal, bool bLoop) {

        nextClip = sVal; //Will use this in animation event "OnMusicFadeOut"
        defaultEmitter.loop = bLoop;
        
        //Animation will call this method when animation is finished
        animation.Play("MusicFadeOutIn");
    }

    /// <summary>
    /// Coroutine: it runs only through StartCoroutine. The name lookup has no break, so with
    /// duplicate pool names the last match wins.
    /// </summary>
    public IEnumerator PlaySFX(AudioClip sVal, bool bLoop) {
        // find sound source in audiocache
        AudioCache ac = null;

        // Searches Manager's pool rather than this instance's, so Main must have run first.
        for(int i = 0; i < Manager.AudioPool.Length; i++)
            if(Manager.AudioPool[i].Name == sVal.name)
                ac = Manager.AudioPool[i];

        // if not found in cache, log and stop
        if(ac == null) {
            Debug.Log("Not in Cache");
            yield break;
        } else {
            // use audiopool and sound
            AudioSource source = ac.UseSource();

            source.enabled = true;
            source.minDistance = 10;
            source.clip = sVal;
            source.volume = soundVolume;

            if (soundEnabled) {
                source.Play();
            }

            if (bLoop) {
                source.loop = true;
            } else {
                // The wait elapses even with sound disabled, keeping the source enabled but silent
                // for the clip's length.
                yield return new WaitForSeconds(source.clip.length);
                source.enabled = false;
            }
        }
    }

    /// <summary>
    /// Same as the two-argument version plus pitch, but the wait still uses the clip's full length;
    /// for example, a 2 s clip at pitch 2 ends after 1 s while its source stays enabled for 2 s.
    /// </summary>
    public IEnumerator PlaySFX(AudioClip sVal, bool bLoop, float pitchVal) {
        // find sound source in audiocache
        AudioCache ac = null;

        for(int i = 0; i < Manager.AudioPool.Length; i++)
            if(Manager.AudioPool[i].Name == sVal.name)
                ac = Manager.AudioPool[i];

        // if not found in cache, log and stop
        if(ac == null) {
            Debug.Log("Not in Cache");
            yield break;
        } else {
            // use audiopool and sound
            AudioSource source = ac.UseSource();

            source.enabled = true;
            source.minDistance = 10;
            source.clip = sVal;
            source.volume = soundVolume;
            source.pitch = pitchVal;

            if (soundEnabled) {
                source.Play();
            }

            if (bLoop) {
                source.loop = true;
            } else {
                yield return new WaitForSeconds(source.clip.length);
                source.enabled = false;
            }
        }
    }

    /// <summary>
    /// Adds a new source on every call, so sounds overlap; one-shot sources are destroyed after the
    /// clip's length, and looping ones stay attached.
    /// </summary>
    public void PlaySound(AudioClip sVal, bool bLoop) {
        Debug.Log("used");
        AudioSource source = Manager.gameObject.AddComponent(typeof(AudioSource)) as AudioSource;

        source.minDistance = 10;
        source.clip = sVal;
        source.volume = soundVolume;

        if (soundEnabled) {
            source.Play();
        }

        if (bLoop) {
            source.loop = true;
        } else {
            Destroy(source, source.clip.length);
        }
    }

    /// <summary>
    /// Reuses the shared source, so a new call replaces whatever it was playing.
    /// </summary>
    public void PlaySound(AudioClip sVal, bool bLoop, float pitchVal) {
        if(!source)
            source = Manager.gameObject.AddComponent(typeof(AudioSource)) as AudioSource;

        source.minDistance = 10;
        source.clip = sVal;
        source.volume = soundVolume;
        source.pitch = pitchVal;

        if (soundEnabled) {
            source.Play();
        }

        if (bLoop) {
            source.loop = true;
        } else {
            Destroy(source, source.clip.length);
        }
    }

    /// <summary>
    /// The audible sound comes from PlayClipAtPoint's own temporary source at pos; the shared
    /// source only receives clip and volume and is scheduled for removal.
    /// </summary>
    public void PlaySoundAtPoint(AudioClip sVal, Vector3 pos) {

        if(!source)
            source = Manager.gameObject.AddComponent(typeof(AudioSource)) as AudioSource;

        source.clip = sVal;
        source.volume = soundVolume;
        if (soundEnabled) {
            AudioSource.PlayClipAtPoint(sVal, pos);
        }
        Destroy(source, source.clip.length);
    }

    /// <summary>
    /// Stops only the shared source; pooled, per-call, walk, hit, ball and gun-loop sources keep
    /// playing.
    /// </summary>
    public void StopSound(AudioClip sVal) {

        if(!source)       
            source = Manager.gameObject.AddComponent(typeof(AudioSource)) as AudioSource;

        source.clip = sVal;
        source.Stop();
    }

    public void OnMusicUpdate(float fVal) {
        musicVolume = fVal;
    }

    public void OnSoundUpdate(float fVal) {
        soundVolume = fVal;
    }

    public void OnDestroy() {
        // Keeps the static handle from pointing at a destroyed object; Main must run again to
        // restore it.
        Manager = null;
    }

    /// <summary>
    /// OnDisable also runs before OnDestroy, so settings changed during play are written back on
    /// teardown.
    /// </summary>
    public void OnDisable() {

        SecurePrefs.SetFloat("MusicVolume", musicVolume);
        SecurePrefs.SetFloat("SoundVolume", soundVolume);
        ArrayPrefs.SetBool("MusicEnabled", musicEnabled);
        ArrayPrefs.SetBool("SoundEnabled", soundEnabled);
    }

    //Animation Events
    public void OnMusicFadeOut() {
        defaultEmitter.Stop();
        defaultEmitter.clip = nextClip;
        if (musicEnabled) {
            defaultEmitter.Play();
        }
    }

    //Gun firing sounds

    public IEnumerator StopLoop() {
        // Wait for the sound to fade out

        if(Manager.asource) { 
            // Lets the loop play one more full clip length before stopping it.
            yield return new WaitForSeconds(Manager.asource.clip.length);

            // Stop the processing and return the GunClip to it's starting state.

            Manager.asource.Stop();
            // With GunClip cleared, the next PlayLoop treats any clip as new and restarts
            // playback.
            Manager.GunClip = null;
		}
    }
	/// <summary>
	/// Keeps one gun loop on asource. The same clip returns early without checking whether it still
	/// plays; a different clip stops the old loop first.
	/// </summary>
	public void PlayLoop(AudioClip clip){
        if (GunClip)
        {
            // If core which Clip is being played right now is the same one as called for, then do nothing, it's playing. Otherwise, swap to the desired Clip.
            if (clip == GunClip)
            {
                return;
            }
            else
            {
                // Swap to desired new Clip.
                // this could happen as you could be on maze which doesn't have a loop gun sound. then you go to battle area which does.
                if (asource)
                    asource.Stop();
                GunClip = clip;
            }
        }
        else
        {
            GunClip = clip;
        }

		if(!asource) {
			asource = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		}
		
		
		asource.enabled = true;
		asource.loop = true;
		asource.minDistance = 10;
		asource.clip = GunClip;
		asource.volume = soundVolume;
		
		if (soundEnabled) {
			asource.Play();
		}
	}

    //Gun Sound managment---------------------------
    //Change Gun
    public void ChangeGun(string GunSound) {   
        // Needs a clip at Resources/WeaponSounds/<GunSound>. The rename lets PlaySFX match a pool
        // entry, so ChangeGun("Blaster") needs an AudioCache named Blaster.
        GunAudioClip = Resources.Load("WeaponSounds/" + GunSound, typeof(AudioClip)) as AudioClip;
        GunAudioClip.name = GunSound;
    }

    public void GunFireSound(bool loop) {      
        // Both branches run on Manager, so the loop source and the coroutine belong to the
        // manager's object, not the caller's.
        if (loop) {
            Manager.PlayLoop(GunAudioClip);
        }
        else {          
            Manager.StartCoroutine(Manager.PlaySFX(GunAudioClip, false));
        }
    }

    //Play Background Music
    public void PlayMainBGM() {
        // Slots are fixed by array order: 0 main, 1 mission select, 3 maze, 4 arena, 10 win, 14
        // boss. The highest slot used is 20, so audioclip needs at least 21 entries.
        PlayMusic(audioclip[0], true);
    }

    public void PlayMissionSelect() {
        PlayMusic(audioclip[1], true);
    }

    public void PlayMissionStart() {
        StartCoroutine(PlaySFX(audioclip[2], looping, pitch));
    }

    public void PlayMazeBGM() {
        PlayMusic(audioclip[3], true);
    }

    public void PlayArenaBGM() {
        PlayMusic(audioclip[4], true);
    }

    public void PlayBossBGM() {
        PlayMusic(audioclip[14], true);
    }

    //Sounds
    public void PlayIntruderAlert() {
       // The int Random.Range excludes its maximum, so Temp is 0, 1 or 2, choosing clip 5, 6 or 7
       // equally.
       int Temp = Random.Range(0, 3);
       
       
        if(Temp == 0)		
            StartCoroutine(PlaySFX(audioclip[5], looping, pitch));
        else if(Temp == 1)
           StartCoroutine(PlaySFX(audioclip[6], looping, pitch));
        else if(Temp == 2)
            StartCoroutine(PlaySFX(audioclip[7], looping, pitch));
    }

    public void PlayExplosion() {
        int Temp;  
        // Gives 0 or 1, picking clip 8 or 9.
        Temp = Random.Range(0,2);

        if(Temp == 0)
            StartCoroutine(PlaySFX(audioclip[8], looping, pitch));
        else if(Temp == 1)
           StartCoroutine(PlaySFX(audioclip[9], looping, pitch));
    }

    /// <summary>
    /// Layers clip 9 over clip 8 after 0.2 seconds; it must be started as a coroutine.
    /// </summary>
    public IEnumerator PlayBossExplosion() {
        StartCoroutine(PlaySFX(audioclip[8], looping, pitch));
		yield return new WaitForSeconds(.2f);
        StartCoroutine(PlaySFX(audioclip[9], looping, pitch));
    }

    public void PlayWin() {
        hasWon = true;
        PlayMusic(audioclip[10], true);
    }

    public void PlayerHit() {
        StartCoroutine(PlaySFX(audioclip[11], looping, pitch));
    }

    public void SpiderBossAttack() {
        StartCoroutine(PlaySFX(audioclip[12], looping, pitch));
    }

    public void SpiderBossSpecial() {
        StartCoroutine(PlaySFX(audioclip[13], looping, pitch));
    }

    //========Enemy AI Walking-For continious walking sound======
    public void PlayWalkSources(int index, AudioClip aClip, float aPitch) {
        // Valid indices are 0 to 3; each slot's source is created on first use and then kept.
        if (!walkSource[index])
            walkSource[index] = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
        walkSource[index].loop = false;
        walkSource[index].clip = aClip;
        // Walking plays at half the effect level; for example, soundVolume 0.8 gives 0.4.
        walkSource[index].volume = soundVolume / 2;
        walkSource[index].pitch = aPitch;
        // Skipping Play while the clip still runs lets callers invoke this every step without
        // restarting it, giving a continuous sound.
        if (soundEnabled && !walkSource[index].isPlaying) {
            walkSource[index].Play();
        }
    }

    public void SpiderMineWalk() {
        // Each enemy kind has its own slot and pitch, so one walker never cuts off another.
        PlayWalkSources(0, audioclip[15], 3.0f);
    }

    public void MinionWalk() {
        PlayWalkSources(1, audioclip[16], 2.0f);
    }

    public void BruteWalk() {
        PlayWalkSources(2, audioclip[17], 0.85f);
    }

    public void AssassinWalk() {
        PlayWalkSources(3, audioclip[18], 3.0f);
    }

    //Ball Sounds

    //BallToRobot
    public void PlayBallToRobot() {
        StartCoroutine(PlaySFX(audioclip[19], looping, pitch));
    }

    public void PlayRobotToBall() {
        StartCoroutine(PlaySFX(audioclip[20], looping, pitch));
    }

    //Hit
    public AudioClip[] audioclip;
    public AudioClip GunClip;
    public AudioSource asource;
    public bool hasWon = false;

    public AudioSource[] walkSource = new AudioSource[4];
    AudioSource hitSource;

    //Hitting a Wall
    public IEnumerator HitSound() {
        // A hit that arrives while the previous one still sounds is ignored rather than restarted.
        if(!hitSource)
            hitSource = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
        if(hitSource.isPlaying)
            yield break;
        hitSource.clip = audioclip[5];
        hitSource.pitch = pitch;
        hitSource.loop = false;
        hitSource.time = 0;
        hitSource.volume = soundVolume;
        if (soundEnabled) {
            hitSource.Play();
        }
        // Polled each frame and cut at 0.5 seconds, so a hit lasts at most about half a second;
        // with sound disabled nothing plays and the loop ends at once.
        while (hitSource.isPlaying) {
            if (hitSource.time >= 0.5f) 
            {
                hitSource.Stop();

            }
            yield return null;
        }
    }

    public void PlayBallSound(AudioClip sVal) {
        BallSource.clip = sVal;
        BallSource.minDistance = 10;
        BallSource.loop = true;
        BallSource.volume = soundVolume; 
        if (soundEnabled) {
            BallSource.Play();
        }
    }

    public void BallSoundVol(float magnitude, float speed) {
        if (soundVolume > 0) {
            // Magnitude is clamped to 0..1 for both values; for example, magnitude 0.5,
            // soundVolume 0.8 and speed 2 give volume 0.8 and pitch 0.5, while magnitude 3 gives
            // pitch 1.
            BallSource.volume = Mathf.Clamp01(magnitude) * soundVolume * speed;
            BallSource.pitch = Mathf.Clamp01(magnitude);
        }
    }

    //Load Audio
    public void Main() {
        // Manager is set only here and cleared only in OnDestroy, so this must run before anything
        // reaches Audio.Manager.
        Manager = (Audio)FindObjectOfType(typeof(Audio));
        if (Manager == null)
            Debug.Log("Could not locate the Audio Manager.");
    }
}
