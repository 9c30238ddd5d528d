using System.Linq;
using UnityEngine;
using Xunit;

public class InGameTests
{
    [Fact]
    public void StageStartWaitsForLoadingThenLinksTheScene()
    {
        Play.Title();
        Game.Manager.LoadScene(1);
        Host.Step(1);
        Game.Manager.isLoading = true;
        Host.Step(5);
        Assert.False(InGame.Manager.isReady);

        Game.Manager.isLoading = false;
        Host.Step(2);

        InGame g = InGame.Manager;
        Assert.True(g.isReady);
        Assert.Equal("Titanium: 1000", g.CreditsLabel.text);
        Assert.Same(Camera.main.transform.parent.GetComponent<OrbitCamera>(), g.BallComp.CameraControl);
        Assert.Equal(Camera.main.transform, g.BallComp.MainCam);
        Assert.Equal(g.IntactComp.radarCam.orthographicSize, g.IntactComp.radarCamScript.camDefSize);
        Assert.True(g.showDamage && g.showEnemStats);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SoundEffectsShareThePoolWithoutCuttingAPlayingSound()
    {
        Play.Title();
        Audio audio = Audio.Manager;
        AudioClip clip = audio.audioclip[0];

        audio.StartCoroutine(audio.PlaySFX(clip, false));
        audio.StartCoroutine(audio.PlaySFX(clip, false));
        AudioSource[] sources = Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>()
            .Where(s => s.clip == clip && s.isPlaying && s.name.StartsWith("AudioCache")).ToArray();
        Assert.Equal(2, sources.Length);

        Host.Run(1.1f);
        Assert.All(sources, s => Assert.False(s.enabled || s.isPlaying));
        AudioCache cache = audio.AudioPool[0];
        Assert.Contains(cache.UseSource(), sources);
    }
}
