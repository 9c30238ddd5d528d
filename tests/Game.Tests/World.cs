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
    }

    public static void FirstStart()
    {
        PlayerPrefs.Clear();
        Host.Reset();
    }

    /// Quits and starts the program again: the world is emptied, the saved prefs read back.
    public static void Restart()
    {
        PlayerPrefs.Save();
        Host.Reset();
    }
}
