using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// A fresh world for each test: an empty scene and a first start (no saved prefs).
public static class World
{
    static World()
    {
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Environment.ProcessId + ".prefs");
        Host.Echo = false;
        System.AppDomain.CurrentDomain.ProcessExit += (s, e) => File.Delete(PlayerPrefs.FilePath);
    }

    public static void FirstStart()
    {
        Muneris.Events.Clear();
        Host.Reset();
        PlayerPrefs.Clear();
    }

    /// Quits and starts the program again: the world is emptied, the saved prefs read back.
    public static void Restart()
    {
        Host.Shutdown();
        Host.Reset();
    }
}

/// The game as the player meets it: the title (scene 0), then a stage.
public static class Play
{
    public static void Title(bool firstStart = true)
    {
        if (firstStart) World.FirstStart(); else World.Restart();
        Scenes.Start();
    }

    public static void Stage(int level = 1)
    {
        Title();
        Game.Manager.LoadScene(level);
        Assert.True(Host.RunUntil(() => !Game.Manager.isLoading && InGame.Manager && InGame.Manager.isReady, 600));
        Scenes.HideHitLabels();
        Host.Step(3);
    }
}
