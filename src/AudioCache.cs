using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A pool of AudioSources for one sound effect, found by the clip's Name. A source is free while
/// it is disabled and silent; when none is free the pool grows, so a playing sound is never cut.
/// </summary>
[System.Serializable]
public class AudioCache
{
    public string Name;
    public int count = 2;
    private GameObject emitter;
    private List<AudioSource> sources = new List<AudioSource>();

    public void init()
    {
        emitter = new GameObject("AudioCache " + Name);
        Object.DontDestroyOnLoad(emitter);
        sources = new List<AudioSource>();
        for (int i = 0; i < count; i++) AddSource();
    }

    AudioSource AddSource()
    {
        AudioSource s = emitter.AddComponent<AudioSource>();
        s.playOnAwake = false;
        s.enabled = false;
        sources.Add(s);
        return s;
    }

    public AudioSource UseSource()
    {
        foreach (AudioSource s in sources)
            if (!s.enabled && !s.isPlaying) return s;
        return AddSource();
    }
}
