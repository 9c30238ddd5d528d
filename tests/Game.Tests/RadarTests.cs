/*
 * Covers the HUD during a stage, the tutorial and the ad SDK flow. The minimap camera follows the
 * ball and has a zoom that shows the whole stage. The NGUI radar keeps pools of blips matched to
 * enemies, items and exits within range. The tutorial moves through its states, pausing on info
 * slides, and the SDK controller stays a single object across scene loads. Drop places a pooled
 * item drop and steps two frames so the radar's scan sees it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RadarTests
{
    static InGame G => InGame.Manager;

    [Fact]
    public void MinimapFollowsTheBallAndZooms()
    {
        Play.Stage();
        MinimapController map = G.IntactComp.radarCamScript;
        Camera cam = G.IntactComp.radarCam;
        // With the ball set at x 20, three seconds let the easing camera settle within 0.2 units
        // of it, at lookatHeight.
        G.BallComp.BallTransform.position = new Vector3(20, 1, 0);
        Host.Run(3f);
        // The camera eases onto the stopped ball, as the follow point does.
        Assert.Equal(20f, map.transform.position.x, 0.2f);
        Assert.Equal(20f, map.centerTargetBlip.position.x, 0.2f);
        Assert.Equal(map.lookatHeight, map.transform.position.y, 2);

        // The first toggle zooms out to size 50, centred on the stage. Three areas 25 apart run
        // from 0 to 50, and (3 - 1) * 25 / 2 puts the centre at 25.
        G.ViewMiniMap();
        Assert.True(G.IntactComp.zoomOut.activeSelf && !G.IntactComp.zoomIn.activeSelf);
        Assert.Equal(50f, cam.orthographicSize);
        Assert.Equal((3 - 1) * 25 / 2, (int)cam.transform.position.x);
        // A second toggle puts the camera back at its default size.
        G.ViewMiniMap();
        Assert.Equal(map.camDefSize, cam.orthographicSize);

        // The areas' fog tiles are coloured for the minimap.
        Assert.All(Play.Areas[0].GetComponentsInChildren<FogOfWar>(), t => Assert.Equal(Color.red, t.GetComponent<UISprite>().color));
    }

    [Fact]
    public void RadarShowsEnemiesItemsAndTheExitInRange()
    {
        Play.Stage();
        NGUIRadar radar = G.IntactComp.nguiRadar;
        // EnterZone wakes area 0's enemies within 2.5 units. The first enemy returned must have an
        // active blip at its own x.
        EnemyCharController near = Play.EnterZone(0, 2.5f)[0];
        GameObject drop = Drop(new Vector3(0, 1, 5));

        int n = System.Array.IndexOf(radar.enemyBlipTarget, near.gameObject);
        Assert.True(radar.enemyBlipPool[n].activeSelf);
        Assert.Equal(near.transform.position.x, radar.enemyBlipPool[n].transform.localPosition.x, 0.1f);
        // The item drop and the start area's weapon drop; the end area's exit.
        Assert.Equal(2, radar.itemBlipTarget.Length);
        Assert.True(radar.itemBlipPool[0].activeSelf && radar.itemBlipPool[1].activeSelf);
        Assert.Single(radar.endPointTarget);
        Assert.False(radar.endPointPool.Single().activeSelf);

        // Two of four items are picked up; the next drop's scan finds three, and the fourth blip goes.
        GameObject[] more = { Drop(new Vector3(0, 1, 6)), Drop(new Vector3(0, 1, 7)) };
        // Four item targets fill blips 0 to 3. After two pickups, the next scan counts 4 - 2 + 1 =
        // 3 targets and hides blip 3.
        Assert.True(radar.itemBlipPool[3].activeSelf);
        Host.SendTrigger("OnTriggerEnter", drop, Play.Body);
        Host.SendTrigger("OnTriggerEnter", more[0], Play.Body);
        Host.Step(2);
        Drop(new Vector3(0, 1, 4));
        Assert.Equal(3, radar.itemBlipTarget.Length);
        Assert.False(radar.itemBlipPool[3].activeSelf);

        // Rolled on to the end area, the start area's enemies are out of the radar's range and the
        // exit is in it.
        G.BallComp.BallTransform.position = Play.Areas[2].respawnPoint.position;
        Host.Step(1);
        Assert.False(radar.enemyBlipPool[n].activeSelf);
        Assert.True(radar.endPointPool[0].activeSelf);

        // The ball is turned 90 degrees. With ball radar on, the panel stays at 0 and the player
        // arrow shows 270.
        G.BallComp.BallTransform.rotation = Quaternion.Euler(0, 90, 0);
        Host.Step(1);
        Assert.Equal(0f, radar.panelParent.transform.localEulerAngles.z, 1);
        Assert.Equal(270f, radar.playerIndicator.localEulerAngles.z, 1);
        // With ball radar off, the panel itself rotates to 90 instead.
        G.GameComp.isBallRadar = false;
        Host.Step(1);
        Assert.Equal(90f, radar.panelParent.transform.localEulerAngles.z, 1);
    }

    static GameObject Drop(Vector3 at)
    {
        ItemDrop drop = Play.Drop(2);
        drop.transform.position = at;
        Host.Step(2);
        return drop.gameObject;
    }
}

public class TutorialTests
{
    static Tutorial T => Tutorial.Manager;

    /// <summary>
    /// The tutorial is mission 0, stage 0, started from the map.
    /// </summary>
    static void StartTutorial() => Play.Map(0, 0);

    [Fact]
    public void SlidesGoInOrderAndInfoSlidesPause()
    {
        StartTutorial();
        // The tutorial's layout has two areas instead of the stage's three.
        Assert.Equal(2, Game.Manager.totalAreas);
        // It opens on the intro slide alone, paused; its sheet counts and pools no enemy.
        Assert.Equal(TutorialState.Intro, T.State);
        Assert.Equal(new[] { T.Slides[0] }, T.Slides.Where(s => s && s.activeSelf));
        Assert.True(T.BG.activeSelf && InGame.Manager.isPaused);
        Assert.Equal("Enemies: 0", Mission.Manager.enemyCount.text);
        Assert.Equal(0, Enemies.Manager.mazeCtr + Enemies.Manager.arenaCtr + Enemies.Manager.bossCtr);

        // UpdateState takes the state's int value. 4 is Swipe, an active step that unpauses the
        // game.
        T.UpdateState(4);
        Assert.Equal(TutorialState.Swipe, T.State);
        Assert.False(InGame.Manager.isPaused);

        // The roll step has no slide: the game runs until the ball reaches the step's trigger.
        var trigger = Object.FindObjectsOfType(typeof(TutorialTrigger)).Cast<TutorialTrigger>().Single(t => t.state == 2);
        // The ball entering the state 2 trigger advances to TiltSuccess and pauses on slide 3. A
        // second entry leaves the state there, so the trigger acts once per step.
        T.UpdateState(2);
        Assert.False(InGame.Manager.isPaused || T.BG.activeSelf);
        Host.SendTrigger("OnTriggerEnter", trigger.gameObject, Play.Body);
        Assert.Equal(TutorialState.TiltSuccess, T.State);
        Assert.True(T.Slides[3].activeSelf && InGame.Manager.isPaused);
        Host.SendTrigger("OnTriggerEnter", trigger.gameObject, Play.Body);
        Assert.Equal(TutorialState.TiltSuccess, T.State);

        T.UpdateState((int)TutorialState.BattleInteract);
        Assert.False(InGame.Manager.isPaused);
        // Xform during BattleInteract moves the tutorial on to InventoryTutorial.
        InGame.Manager.Xform();
        Assert.Equal(TutorialState.InventoryTutorial, T.State);

        T.UpdateState((int)TutorialState.MinimapOne);
        // Each minimap toggle advances one minimap step.
        InGame.Manager.ViewMiniMap();
        Assert.Equal(TutorialState.MinimapTwo, T.State);
        InGame.Manager.ViewMiniMap();
        Assert.Equal(TutorialState.MinimapThree, T.State);

        T.UpdateState((int)TutorialState.InventoryOne);
        // Pausing during InventoryOne jumps to InventoryFive, and unpausing moves on to
        // PauseIntro.
        InGame.Manager.PauseGame();
        Assert.Equal(TutorialState.InventoryFive, T.State);
        InGame.Manager.UnPauseGame();
        Assert.Equal(TutorialState.PauseIntro, T.State);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheTrainingDroneMovesOnWhenDestroyedAndTheEndOpensTheMap()
    {
        StartTutorial();
        T.UpdateState((int)TutorialState.ControlTilt);
        Assert.False(InGame.Manager.isPaused);
        // The drone moves by itself once the game is unpaused. Lifted 5 units, it falls farther
        // each frame: y1 minus the next y is larger than y0 - y1.
        var ai = (TutorialAI)Object.FindObjectOfType(typeof(TutorialAI));
        Vector3 start = ai.transform.position;
        Host.Run(1f);
        Assert.NotEqual(start, ai.transform.position);
        // Off the ground it falls faster each frame.
        ai.transform.position += new Vector3(0, 5, 0);
        Host.Step(2);
        float y0 = ai.transform.position.y;
        Host.Step(1);
        float y1 = ai.transform.position.y;
        Host.Step(1);
        Assert.True(y1 - ai.transform.position.y > y0 - y1);
        // Damage is passed as a negative number. -20 destroys the drone and brings the tutorial to
        // endControl within three frames.
        ai.DamageTarget(-20);
        Host.Step(3);
        Assert.Equal(TutorialState.endControl, T.State);

        // End saves mission 0, stage 0 as completed under the key m0s0, unlocks stage 1, opens the
        // map and sends no takeover event.
        T.UpdateState((int)TutorialState.End);
        Host.Run(1f);
        Assert.Equal(StageStatus.completed, Mission.Manager.missions[0].stages[0].Status);
        Assert.Equal(StageStatus.unlocked, Mission.Manager.missions[0].stages[1].Status);
        Assert.Equal((int)StageStatus.completed, SecurePrefs.GetInt("m0s0"));
        Assert.True(Mission.Manager.Map.activeSelf);
        Assert.DoesNotContain(Muneris.Events, e => e.StartsWith("takeover"));
    }
}

public class AdsTests
{
    [Fact]
    public void TheSdkControllerIsCreatedOnceAndEventsReachIt()
    {
        // The controller is created on the title and must still be one object after a trip to the
        // stage and back.
        Play.Title();
        Host.Step(2);
        Assert.Single(Object.FindObjectsOfType(typeof(MunerisController)));
        Game.Manager.LoadScene(1);
        Host.RunUntil(() => !Game.Manager.isLoading);
        Game.Manager.LoadScene(0);
        Host.RunUntil(() => !Game.Manager.isLoading);
        Host.Step(3);
        Assert.Single(Object.FindObjectsOfType(typeof(MunerisController)));

        // CompleteAction(0, 0) is logged as Complete_mission_1, so the mission number in the event
        // counts from one.
        Mission.Manager.CompleteAction(0, 0);
        Assert.Contains("action Complete_mission_1", Muneris.Events);
    }

    [Fact]
    public void AFinishedStageLoadsTheTakeover()
    {
        // Opening the map from inside a stage starts a featured ad load.
        Play.Map(1, 0);
        Mission.Manager.StartCoroutine(Mission.Manager.OpenMapInside());
        Host.Run(1f);
        Assert.True(Game.Manager.isLoadingFeaturedAd);
    }
}
