/*
 * Drives the Warpedia pages and the galaxy map of the Mission manager from the title UI. Warpedia
 * panels close one level per Escape. Map markers show mission states stored in SecurePrefs. Clicks
 * on locked markers or stages do nothing, and starting a stage loads its scene. W and M are
 * shorthands for the two managers, and Escape presses the key and then runs the host for a moment
 * so the UI can react.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests
{
    static Warpedia W => Warpedia.Manager;
    static Mission M => Mission.Manager;

    static void Escape(float seconds = 0.05f) { Host.PressKey(KeyCode.Escape); Host.Run(seconds); }

    [Fact]
    public void WarpediaShowsWeaponStatsAndStepsBack()
    {
        Play.Title();
        var ui = Play.UI;
        ui.OnWarpedia();
        // Page 5 lists the beam guns, and opening it hides the index, page 0.
        W.OnPage(5);
        Assert.True(W.pages[5].activeSelf && !W.pages[0].activeSelf);
        WarpediaItem[] entries = W.beamGrid.GetComponentsInChildren<WarpediaItem>();
        Assert.Equal(2, entries.Length);
        Assert.Equal("Beam 1", entries[1].Name.text);
        // Each beam's description is built from the item table, with entry 21 giving the minimum
        // damage for Beam 1.
        Assert.Contains("Min Damage[-]space" + Item.Manager.item[21].damage, W.beamGun[1].description);

        // SendMessage calls the button's OnClick handler the way a tap would. It opens the details
        // panel, with the name in label 0 and the description in label 2.
        entries[1].button.gameObject.SendMessage("OnClick");
        Assert.True(W.beamDescription.activeSelf);
        Assert.Equal("Beam 1", W.beamdLabel[0].text);
        Assert.Equal(W.beamGun[1].description, W.beamdLabel[2].text);

        // Each Escape backs out one level: details to page 5, page 5 to the index, and the index
        // to the title. The last step is given 0.3 seconds.
        Escape();
        Assert.True(W.pages[5].activeSelf && !W.beamDescription.activeSelf);
        Escape();
        Assert.True(W.pages[0].activeSelf);
        Escape(0.3f);
        Assert.False(W.pages[0].activeSelf);
        Assert.Equal(UIState.title, ui.uiState);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MapShowsMissionStatesAndOpensUnlockedStages()
    {
        // As earlier play saved them: mission 0 done, mission 1 the current one.
        Play.Title();
        // Mission states are stored as ints under the key Mission plus the index. Starting again
        // with firstStart false makes the map read them.
        SecurePrefs.SetInt("Mission0", (int)MissionState.Done);
        SecurePrefs.SetInt("Mission1", (int)MissionState.Current);
        Play.Title(firstStart: false);
        Play.UI.AccessGalaxyMap();
        Host.Run(1f);
        MissionObject[] markers = M.Map.GetComponentsInChildren<MissionObject>();
        Assert.Equal(M.missions.Count, markers.Length);
        // Missions 0 to 2 are free; the others wait for a bundle or the mission before them.
        Assert.Equal(new[] { MissionState.Done, MissionState.Current, MissionState.Unlock, MissionState.Lock }, markers.Take(4).Select(o => o.state));
        Assert.True(markers[0].doneSprite.gameObject.activeSelf);
        Assert.Equal(Color.green, markers[0].arrowSprite.color);
        Assert.False(markers[1].lockSprite.gameObject.activeSelf || markers[1].doneSprite.gameObject.activeSelf);
        Assert.True(markers[3].lockSprite.gameObject.activeSelf);

        // Clicking a locked marker does nothing. Clicking an unlocked one opens the mission list,
        // numbered from 01 for mission 0.
        markers[3].SendMessage("OnClick");
        Assert.False(M.MissionList.activeSelf);
        markers[0].SendMessage("OnClick");
        Assert.True(M.MissionList.activeSelf);
        Assert.Equal("01", M.missionNo.text);
        // Stage 0 is unlocked and stage 1 is still locked, which is why clicking the second stage
        // entry opens no dialog.
        Assert.Equal("unlocked", M.MStatSprite[0].spriteName);
        Assert.Equal("locked", M.MStatSprite[1].spriteName);

        M.MissionsGO[1].SendMessage("OnClick");
        Host.Run(0.5f);
        Assert.False(M.MissionDialog.activeSelf);
        M.MissionsGO[0].SendMessage("OnClick");
        Host.Run(0.5f);
        Assert.True(M.MissionDialog.activeSelf);
        Assert.Equal("Play Tutorial.", M.DetailsLabel.text);

        // Mission 0, stage 0 is the tutorial. It sets isTutorial and loads scene 2 instead of the
        // stage scene 1.
        M.StartMission();
        Assert.True(Game.Manager.isTutorial);
        Assert.True(Host.RunUntil(() => Application.loadedLevel == 2 && !Game.Manager.isLoading, 300));
    }

    [Fact]
    public void StagesBeyondTheTutorialLoadTheStageScene()
    {
        // Opens mission 1, stage 0 from the map and loads the stage scene.
        Play.Map(1, 0);
        Assert.Equal(1, Application.loadedLevel);
        // The stage won, the map opens on its mission with the stars earned.
        Play.Kill(7);
        Host.Run(4f);
        M.StartCoroutine(M.OpenMapInside());
        Host.Run(1f);
        // The details show the stage's goal. The star row shows earned stars white and the rest
        // gray, and here only the first star is earned.
        M.OnMissionDialog(0);
        Assert.Equal("Secure the Level by Defeating 7 Enemies.", M.DetailsLabel.text);
        Assert.Equal(Color.white, M.stars[0].stars[0].color);
        Assert.Equal(Color.gray, M.stars[0].stars[1].color);
        // Stage 2 is still locked after the win, so choosing it leaves the current stage at 0.
        // Stage 1 was unlocked by the win, so choosing it loads.
        M.SetStage(2);
        Host.Run(0.5f);
        Assert.Equal(0, Mission.stage());
        M.SetStage(1);
        Assert.True(Host.RunUntil(() => Mission.stage() == 1 && !Game.Manager.isLoading && InGame.Manager && InGame.Manager.isReady, 300));
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void AStageFromTheMapLeavesTheMapBehindAndTheTitleStillAnswersEscape()
    {
        // Mission 1's first stage unlocked in the save, as earlier play leaves it.
        Play.TitleWithUnlocked(1, 0);
        var ui = Play.UI;
        ui.AccessGalaxyMap();
        Host.Run(1f);
        M.SetMission(1);
        M.SetStage(0);
        Assert.True(Host.RunUntil(() => Application.loadedLevel == 1 && InGame.Manager && InGame.Manager.isReady, 600));
        // Starting a stage hides every map panel, so the two Escapes below leave the stage loaded
        // and paused instead of reaching the map.
        Assert.False(M.Map.activeSelf || M.MissionList.activeSelf || M.MapBG.activeSelf || M.nav1.activeSelf);
        Escape();
        Escape(1.5f);
        Assert.Equal(1, Application.loadedLevel);
        Assert.True(InGame.Manager.isPaused);

        // Back at the title, the map must still answer Escape. It closes to the title state with
        // the title music, and a further Escape opens the exit panel.
        InGame.Manager.ReturnTitle();
        Assert.True(Host.RunUntil(() => Application.loadedLevel == 0 && !Game.Manager.isLoading, 600));
        Host.Step(2);
        ui = Play.UI;
        ui.AccessGalaxyMap();
        Host.Run(1f);
        Escape(0.3f);
        Assert.Equal(UIState.title, ui.uiState);
        Assert.Same(Audio.Manager.audioclip[0], Audio.defaultEmitter.clip);
        Escape();
        Assert.True(ui.ExitPanel.activeSelf);
    }

    [Fact]
    public void MapScrollsAndEscapeCloses()
    {
        Play.Title();
        var ui = Play.UI;
        ui.AccessGalaxyMap();
        Host.Step(2);
        Transform map = M.mapDrag.transform;
        // Move drags the map over time, and after one second it rests within 10 units of -300. Nav
        // then shifts it by exactly its argument.
        M.Move(-300);
        Host.Run(1f);
        M.Stop();
        Assert.InRange(map.localPosition.x, -310f, -290f);
        float x = map.localPosition.x;
        M.Nav(-1);
        Assert.Equal(x - 1, map.localPosition.x, 3);
        // A drag far past the right edge stops at x 0.
        M.Move(3000);
        Host.Run(1f);
        Assert.Equal(0f, map.localPosition.x);

        Escape(0.3f);
        Assert.False(M.Map.activeSelf);
        Assert.Equal(UIState.title, ui.uiState);
    }

    [Fact]
    public void StageStatesAreSavedAndComeBack()
    {
        // A won stage is completed and the next unlocked; both come back at the next start, as
        // does a mission that the save holds unlocked.
        Play.Map(1, 0);
        Play.Kill(7);
        Host.Run(4f);
        // Shutdown ends the host, so the next start has only the save to go on. Setting m3 to 1
        // unlocks mission 3, and mission 4 stays locked.
        Host.Shutdown();
        SecurePrefs.SetInt("m3", 1);
        Play.Title(firstStart: false);
        Assert.Equal(StageStatus.completed, M.missions[1].stages[0].Status);
        Assert.Equal(StageStatus.unlocked, M.missions[1].stages[1].Status);
        Assert.True(M.missions[3].unlocked);
        Assert.False(M.missions[4].unlocked);
    }
}
