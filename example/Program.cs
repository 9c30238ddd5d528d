using UnityEngine;

// The start: the engine's part is done by the stand-in host. Scene 0 is built, frames run until
// the game has loaded its saved progress, and what the game logs is printed as it goes.
Scenes.Start();
Host.Run(1f);
System.Console.WriteLine("Titanium: " + Game.Manager.credits + ", level " + Game.Manager.playerLevel
    + ", errors: " + Host.Errors.Count);
if (args.Length > 0 && args[0] == "stage")
{
    // As the map's Start: the stage chosen last (the tutorial, scene 2, at a first start).
    Mission.Manager.SetStage(Mission.stage());
    Host.RunUntil(() => !Game.Manager.isLoading && InGame.Manager && InGame.Manager.isReady, 600);
    Host.Run(2f);
    System.Console.WriteLine("Stage: scene " + Application.loadedLevel + ", areas " + Game.Manager.totalAreas + ", enemies " + Mission.Manager.Enemies + ", errors: " + Host.Errors.Count);
}
if (args.Length > 0 && args[0] == "rig")
{
    Application.LoadLevel(3);
    Host.Run(2f);
    System.Console.WriteLine("Test scene: objects " + Object.FindObjectsOfType(typeof(GameObject)).Length + ", errors: " + Host.Errors.Count);
}
PlayerPrefs.Save();
