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
        G.BallComp.BallTransform.position = new Vector3(20, 1, 0);
        Host.Run(3f);
        // The camera eases onto the stopped ball, as the follow point does.
        Assert.Equal(20f, map.transform.position.x, 0.2f);
        Assert.Equal(20f, map.centerTargetBlip.position.x, 0.2f);
        Assert.Equal(map.lookatHeight, map.transform.position.y, 2);

        G.ViewMiniMap();
        Assert.True(G.IntactComp.zoomOut.activeSelf && !G.IntactComp.zoomIn.activeSelf);
        Assert.Equal(50f, cam.orthographicSize);
        Assert.Equal((3 - 1) * 25 / 2, (int)cam.transform.position.x);
        G.ViewMiniMap();
        Assert.Equal(map.camDefSize, cam.orthographicSize);

        GameObject tile = null;
        Host.Batch(() =>
        {
            var parent = new GameObject("MapTiles", typeof(MiniMapColorChanger));
            tile = Host.Child(parent, "Tile", typeof(UISprite), typeof(MeshRenderer), typeof(BoxCollider), typeof(FogOfWar));
        });
        Host.Step(1);
        Assert.Equal(Color.red, tile.GetComponent<UISprite>().color);
    }

    [Fact]
    public void RadarShowsEnemiesItemsAndTheExitInRange()
    {
        Play.Stage();
        NGUIRadar radar = G.IntactComp.nguiRadar;
        Vector3 ball = G.BallComp.BallTransform.position;
        var near = WeaponTests.Enemy(ball + new Vector3(10, 0, 0));
        var far = WeaponTests.Enemy(ball + new Vector3(0, 0, 90));
        GameObject drop = Resource.Manager.resourceList.RequestItem("ItemDrop");
        drop.transform.position = ball + new Vector3(0, 0, 5);
        drop.GetComponent<ItemDrop>().GenerateRegen(2, 0);
        Host.Step(2);

        Assert.Contains(near.gameObject, radar.enemyBlipTarget);
        int n = System.Array.IndexOf(radar.enemyBlipTarget, near.gameObject), f = System.Array.IndexOf(radar.enemyBlipTarget, far.gameObject);
        Assert.True(radar.enemyBlipPool[n].activeSelf);
        Assert.False(radar.enemyBlipPool[f].activeSelf);
        Assert.Equal(10f, radar.enemyBlipPool[n].transform.localPosition.x, 2);
        Assert.Single(radar.itemBlipTarget);
        Assert.True(radar.itemBlipPool[0].activeSelf);
        Assert.Single(radar.endPointTarget);
        Assert.Single(radar.endPointPool);

        G.GameComp.isBallRadar = true;
        G.BallComp.BallTransform.rotation = Quaternion.Euler(0, 90, 0);
        Host.Step(1);
        Assert.Equal(0f, radar.panelParent.transform.localEulerAngles.z, 1);
        Assert.NotEqual(0f, radar.playerIndicator.localEulerAngles.z);
        G.GameComp.isBallRadar = false;
        Host.Step(1);
        Assert.Equal(90f, radar.panelParent.transform.localEulerAngles.z, 1);
    }
}

public class TutorialTests
{
    static Tutorial T => Tutorial.Manager;

    static void StartTutorial()
    {
        Play.Title();
        Mission.Manager.SetMission(0);
        Mission.Manager.SetStage(0);
        Assert.True(Host.RunUntil(() => Application.loadedLevel == 2 && InGame.Manager && InGame.Manager.isReady, 600));
        Host.Step(3);
    }

    [Fact]
    public void SlidesGoInOrderAndInfoSlidesPause()
    {
        StartTutorial();
        Assert.Equal(2, Game.Manager.totalAreas);
        T.UpdateState(0);
        Assert.Equal(TutorialState.Intro, T.State);
        Assert.True(T.Slides[0].activeSelf && T.BG.activeSelf);
        Assert.True(InGame.Manager.isPaused);

        T.UpdateState(4);
        Assert.Equal(TutorialState.Swipe, T.State);
        Assert.False(InGame.Manager.isPaused);

        var trigger = new GameObject("Trigger", typeof(TutorialTrigger)).GetComponent<TutorialTrigger>();
        T.UpdateState(2);
        Host.SendTrigger("OnTriggerEnter", trigger.gameObject, InGame.Manager.BallComp.PlayerGO.GetComponent<Collider>());
        Assert.Equal(TutorialState.TiltSuccess, T.State);
        Assert.False(T.Slides[2].activeSelf);
        Host.SendTrigger("OnTriggerEnter", trigger.gameObject, InGame.Manager.BallComp.PlayerGO.GetComponent<Collider>());
        Assert.Equal(TutorialState.TiltSuccess, T.State);

        T.UpdateState((int)TutorialState.BattleInteract);
        Assert.False(InGame.Manager.isPaused);
        InGame.Manager.Xform();
        Assert.Equal(TutorialState.InventoryTutorial, T.State);

        T.UpdateState((int)TutorialState.MinimapOne);
        InGame.Manager.ViewMiniMap();
        Assert.Equal(TutorialState.MinimapTwo, T.State);
        InGame.Manager.ViewMiniMap();
        Assert.Equal(TutorialState.MinimapThree, T.State);

        T.UpdateState((int)TutorialState.InventoryOne);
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
        TutorialAI ai = null;
        Host.Batch(() =>
        {
            GameObject go = new GameObject("TrainingDrone", typeof(CharacterController), typeof(Animation)) { tag = "Enemy" };
            go.transform.position = new Vector3(5, 1, 5);
            ai = go.AddComponent<TutorialAI>();
            ai.agent = go.GetComponent<CharacterController>();
            ai.Animator = go.GetComponent<Animation>();
            ai.health = ai.maxHealth = 10;
        });
        Host.Run(1f);
        Assert.NotEqual(new Vector3(5, 1, 5), ai.transform.position);
        ai.DamageTarget(-20);
        Host.Step(3);
        Assert.Equal(TutorialState.endControl, T.State);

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
        Play.Title();
        Host.Step(2);
        Assert.Single(Object.FindObjectsOfType(typeof(MunerisController)));
        Game.Manager.LoadScene(1);
        Host.RunUntil(() => !Game.Manager.isLoading);
        Game.Manager.LoadScene(0);
        Host.RunUntil(() => !Game.Manager.isLoading);
        Host.Step(3);
        Assert.Single(Object.FindObjectsOfType(typeof(MunerisController)));

        Mission.Manager.CompleteAction(0, 0);
        Assert.Contains("action Complete_mission_1", Muneris.Events);
    }

    [Fact]
    public void AFinishedStageLoadsTheTakeoverAndThePauseMenuStaysHidden()
    {
        Play.Title();
        Mission.Manager.missions[1].stages[0].Status = StageStatus.unlocked;
        Mission.Manager.SetMission(1);
        Mission.Manager.SetStage(0);
        Assert.True(Host.RunUntil(() => Application.loadedLevel == 1 && InGame.Manager && InGame.Manager.isReady, 600));
        Mission.Manager.StartCoroutine(Mission.Manager.OpenMapInside());
        Host.Run(1f);
        Assert.True(Game.Manager.isLoadingFeaturedAd);
        Assert.Contains("takeover feature: no ad", Muneris.Events);
        InGame.Manager.PauseGame();
        Assert.False(InGame.Manager.IntactComp.PauseMenu.activeSelf);
    }
}
