/*
 * Covers how the stage scene starts up and how the Audio manager plays sound. The in-game manager
 * reports isReady only after loading ends, and by then it has linked the spawn point, the credits
 * label and the radar camera. Sound effects each take their own pooled source and give it back
 * when done. Music follows the scene, the stage's state and the saved sound setting. Two test
 * classes share the file.
 */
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
        // isReady, not the scene index, marks the end of startup, and the assert fails if the
        // limit of 60 runs out before it is set.
        Assert.True(Host.RunUntil(() => InGame.Manager && InGame.Manager.isReady, 60));

        // Linked after the stage was laid out: the player spawns at the first area's point.
        InGame g = InGame.Manager;
        Assert.Same(Play.Areas[0].respawnPoint, g.GameComp.playerSpawnPoint);
        Assert.Equal("Titanium: 1000", g.CreditsLabel.text);
        // The radar script's default size has to equal the camera's own orthographic size once
        // linking is done.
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

        // Two overlapping requests for one clip must each get their own AudioCache source, so the
        // second does not cut off the first.
        audio.StartCoroutine(audio.PlaySFX(clip, false));
        audio.StartCoroutine(audio.PlaySFX(clip, false));
        AudioSource[] sources = Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>()
            .Where(s => s.clip == clip && s.isPlaying && s.name.StartsWith("AudioCache")).ToArray();
        Assert.Equal(2, sources.Length);

        // After 1.1 seconds both sources are stopped and disabled, and pool 0 hands one of them
        // out again.
        Host.Run(1.1f);
        Assert.All(sources, s => Assert.False(s.enabled || s.isPlaying));
        AudioCache cache = audio.AudioPool[0];
        Assert.Contains(cache.UseSource(), sources);
    }
}

public class AudioTests
{
    [Fact]
    public void MusicFollowsTheSceneAndTheStageState()
    {
        Play.Title();
        Audio a = Audio.Manager;
        // Clip 0 is the title music. The stage moves to clip 3, and a win moves to clip 10.
        Assert.Same(a.audioclip[0], Audio.defaultEmitter.clip);
        Assert.True(Audio.defaultEmitter.isPlaying);

        Game.Manager.LoadScene(1);
        Host.RunUntil(() => InGame.Manager && InGame.Manager.isReady);
        Host.Step(2);
        Assert.Same(a.audioclip[3], Audio.defaultEmitter.clip);
        a.PlayWin();
        Assert.True(a.hasWon);
        Assert.Same(a.audioclip[10], Audio.defaultEmitter.clip);
        // The win also plays the ball's rolling sound on its own BallSource.
        Assert.Same(InGame.Manager.BallComp.PlayerGO.GetComponent<RollABall>().BallSound, Audio.BallSource.clip);
        Assert.True(Audio.BallSource.isPlaying);

        // With sound off in the saved settings the ball rolls silently.
        World.FirstStart();
        // The setting is written between FirstStart and Scenes.Start, so the next start reads
        // sound off and the ball source stays silent.
        ArrayPrefs.SetBool("SoundEnabled", false);
        Scenes.Start();
        Play.Load();
        Assert.False(Audio.BallSource.isPlaying);
    }

    [Fact]
    public void TheMusicComponentPlaysItsClip()
    {
        // A bare rig holding a MusicComponent must play that component's clip on the default
        // emitter, looping.
        Play.Rig();
        Assert.Same(Play.Find<MusicComponent>().clip, Audio.defaultEmitter.clip);
        Assert.True(Audio.defaultEmitter.loop && Audio.defaultEmitter.isPlaying);
    }
}
