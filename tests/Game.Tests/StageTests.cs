/*
 * Plays the stage scene through the Play and Host helpers to check damage, death, stage goals,
 * doors, fog and the pause and options menus. G, M and P are shorthands for the in-game manager,
 * the mission manager and the ball's Player. Tests win stages with Play.Kill, reach areas with
 * Play.EnterZone or direct trigger messages, and advance time with Host.Run. That time lets
 * delayed results, such as completion screens, respawns and door animations, happen before the
 * asserts read them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StageTests
{
    static InGame G => InGame.Manager;
    static Mission M => Mission.Manager;
    static Player P => G.BallComp.PlayerScript;

    [Fact]
    public void HitsTakeTheShieldThenTheHullAndFlash()
    {
        Play.Stage();
        // Damage is passed as a negative number. Against 10 shield, -25 empties the shield and the
        // remaining 15 comes off health.
        P.shield = 10;
        P.DamageTarget(-25);
        Assert.Equal(0, P.shield);
        Assert.Equal(P.maxHealth - 15, P.health);
        // The health bar holds health divided by max health, and the label shows health floored, a
        // slash, then max health.
        Assert.Equal((P.maxHealth - 15) / P.maxHealth, G.IntactComp.HealthBar.sliderValue, 3);
        Assert.Equal(Mathf.FloorToInt(P.maxHealth - 15) + "/" + P.maxHealth, G.IntactComp.HealthVal.text);
        Assert.Equal("0/" + P.maxShield, G.IntactComp.ShieldVal.text);
        // The hit overlay shows and is gone within a second, and the hit sound, clip 11, is on
        // some audio source.
        Assert.True(G.screenOverlay.gameObject.activeSelf);
        Host.Run(1f);
        Assert.False(G.screenOverlay.gameObject.activeSelf);
        Assert.Contains(Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>(), s => s.clip == Audio.Manager.audioclip[11]);
    }

    [Fact]
    public void DeathShowsGameOverAndContinueRespawns()
    {
        Play.Stage();
        // The entry count is the current ammo plus the 20 just spent, and continuing must restore
        // it.
        Game.Manager.UpdateAmmo(1, -20);
        int entryAmmo = Game.Manager.machineGunAmmo + 20;
        G.BallComp.BallTransform.position = new Vector3(8, 1, 8);
        P.shield = 0;
        // A hit far beyond health kills the ball. After two seconds DeathFlag is 1, the labels
        // read GAME and OVER, and a featured ad load starts even though the log reports no ad.
        P.DamageTarget(-10000);
        Host.Run(2f);
        Assert.Equal(1, G.GameComp.DeathFlag);
        Assert.Equal("GAME", M.levelStat.text);
        Assert.Equal("OVER", M.StageStat.text);
        Assert.True(Game.Manager.isLoadingFeaturedAd);
        Assert.Contains(Muneris.Events, e => e == "takeover feature: no ad");

        // Respawn clears the death and the ad flag, refills health to max, restores the entry ammo
        // and puts the ball back at the spawn point's x.
        M.StartCoroutine(M.Respawn());
        Host.Run(3f);
        Assert.Equal(0, G.GameComp.DeathFlag);
        Assert.False(Game.Manager.isLoadingFeaturedAd);
        Assert.Equal(P.maxHealth, P.health);
        Assert.Equal(entryAmmo, Game.Manager.machineGunAmmo);
        Assert.Equal(G.GameComp.playerSpawnPoint.position.x, G.BallComp.BallTransform.position.x, 2);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void QuitAndRestartLeaveTheStage()
    {
        Play.Stage();
        G.ReturnTitle();
        Assert.True(Host.RunUntil(() => Application.loadedLevel == 0, 300));

        // The first mission's first stage is the tutorial, which restarts as itself.
        Play.Map(0, 0);
        // Restart on the tutorial sets isRestart and loads scene 2, the tutorial scene, again.
        M.StartCoroutine(M.Restart());
        Host.Run(1.5f);
        Assert.True(Game.Manager.isRestart);
        Assert.True(Host.RunUntil(() => InGame.Manager && InGame.Manager.isReady, 600));
        Assert.Equal(2, Application.loadedLevel);
    }

    [Fact]
    public void DestroyingAllEnemiesCompletesOnceAndUnlocksTheNextStage()
    {
        Play.Stage();
        int credits = Game.Manager.credits;
        // Seven enemies: three kills leave 4 on the label.
        Play.Kill(3);
        Assert.Equal("Enemies: 4", M.enemyCount.text);
        Play.Kill(4);
        // Four seconds let the win run through: the stage is completed with one star, the next
        // stage is unlocked, 100 credits are paid, the label reads COMPLETED and the win music
        // plays.
        Host.Run(4f);
        Stage s = M.missions[1].stages[0];
        Assert.Equal(StageStatus.completed, s.Status);
        Assert.Equal(1, s.stars);
        Assert.Equal(StageStatus.unlocked, M.missions[1].stages[1].Status);
        Assert.Equal(credits + 100, Game.Manager.credits);
        Assert.Equal("COMPLETED", M.StageStat.text);
        Assert.True(Audio.Manager.hasWon);

        // Kills after the win change neither the credits nor the stars, so completion pays only
        // once.
        Play.Kill(2);
        Host.Run(4f);
        Assert.Equal(credits + 100, Game.Manager.credits);
        Assert.Equal(1, s.stars);
    }

    [Fact]
    public void ARestartedRunCountsItsKillsFromZero()
    {
        Play.Stage();
        Play.Kill(1);
        // Kills before a restart do not carry over: one kill afterwards shows 7 - 1 = 6, not 5.
        G.RestartRun();
        Assert.True(Host.RunUntil(() => !Game.Manager.isLoading && InGame.Manager && InGame.Manager.isReady, 600));
        Play.Kill(1);
        Assert.Equal("Enemies: 6", M.enemyCount.text);
    }

    [Fact]
    public void EachStageTypeHasItsGoal()
    {
        // A boss stage: other kills count, the boss's wins it.
        Play.Map(1, 4);
        // On stage 4, three kills of kind 2 leave the stage unlocked, and one kill of kind 9
        // completes it.
        Play.Kill(3, 2);
        Host.Run(4f);
        Assert.Equal(StageStatus.unlocked, M.missions[1].stages[4].Status);
        Play.Kill(1, 9);
        Host.Run(4f);
        Assert.Equal(StageStatus.completed, M.missions[1].stages[4].Status);

        // An item stage: kills do not count; the start area's weapon drop wins it.
        Play.Map(1, 1);
        int credits = Game.Manager.credits;
        // Kills pay nothing on the item stage. Touching area 0's weapon drop pays the 100 credits.
        Play.Kill(7);
        Host.Run(4f);
        Assert.Equal(credits, Game.Manager.credits);
        Host.SendTrigger("OnTriggerEnter", Play.Areas[0].GetComponentInChildren<WeaponDrop>().gameObject, Play.Body);
        Host.Run(4f);
        Assert.Equal(credits + 100, Game.Manager.credits);

        // Survival: the ball reaching an area's checkpoint (its body and its minimap detector
        // both enter) starts that area's one clock at real time; one area survived per clock,
        // the stage won when its three areas are survived.
        Play.Map(1, 2);
        credits = Game.Manager.credits;
        Collider detector = G.BallComp.PlayerScript.minimapDetector.GetComponent<Collider>();
        for (int area = 0; area < 3; area++)
        {
            Assert.Equal(credits, Game.Manager.credits);
            // The ball rolls in at its speed of 6 and meets the area's checkpoint, zone and doors
            // by their near edges.
            GameObject checkpoint = Play.Areas[area].GetComponentInChildren<SetPlayerSpawn>().gameObject;
            // x starts as NaN, so the first comparison is false and no time runs before the first
            // trigger. Later gaps run for distance divided by speed 6, so a 12 unit gap takes 2
            // seconds.
            float x = float.NaN;
            foreach (Collider trigger in Play.Areas[area].GetComponentsInChildren<Collider>()
                .Where(c => c.GetComponent<SetPlayerSpawn>() || c.GetComponent<SpawnGroup>() || c.GetComponent<DoorActivator>()).OrderBy(c => c.bounds.min.x))
            {
                if (x < trigger.bounds.min.x) Host.Run((trigger.bounds.min.x - x) / 6f);
                x = trigger.bounds.min.x;
                Host.SendTrigger("OnTriggerEnter", trigger.gameObject, Play.Body);
            }
            // The checkpoint also needs the minimap detector to enter. After that, the spawn point
            // is this area's respawn point.
            Host.SendTrigger("OnTriggerEnter", checkpoint, detector);
            Assert.Same(Play.Areas[area].respawnPoint, G.GameComp.playerSpawnPoint);
            Host.Run(1f);
            // surviveTime counts down. One second after the checkpoint it lies between 3.5 and
            // 4.2, and the 4.5 seconds run at the end of each pass outlast it.
            Assert.InRange(M.surviveTime, 3.5f, 4.2f);
            if (area == 1) Assert.NotEmpty(Play.Enemies()); // the arena's enemies are up while its clock runs
            if (area == 0)
            {
                // An enemy of the start area walking onto the checkpoint leaves the clock running.
                Host.SendTrigger("OnTriggerEnter", checkpoint, Play.EnterZone(0, 1f)[0].GetComponent<CharacterController>());
                // The lower range shows the clock kept counting down instead of restarting when
                // the enemy stepped on the checkpoint.
                Assert.InRange(M.surviveTime, 2.8f, 3.2f);
            }
            Host.Run(4.5f);
        }
        // The check at the top of each pass shows no credits arrive before the third area, and 100
        // arrive after it.
        Assert.Equal(credits + 100, Game.Manager.credits);
    }

    [Fact]
    public void AStageWithARefillingArenaIsWonWithTheStartAreaClearedFirst()
    {
        // Stage 3: in each area, four rounds of defeating the enemies that are up, two seconds
        // apart, keep pace with the refilling arena.
        Play.Map(1, 3);
        for (int area = 0; area < 3; area++)
        {
            Play.EnterZone(area, 3f);
            for (int round = 0; round < 4; round++)
            {
                Play.Defeat(Play.Enemies());
                Host.Run(2f);
            }
        }
        Assert.Equal(StageStatus.completed, M.missions[1].stages[3].Status);
    }

    [Fact]
    public void ArenaDoorsCloseOnEntryAndOpenWhenTheLastEnemyFalls()
    {
        Play.Stage();
        // Entering area 1's arena plays the DoorOpen clip forward at speed 1, which closes the
        // doors, and the music switches to clip 4.
        DoorActivator arena = Play.Areas[1].GetComponentInChildren<DoorActivator>();
        Animation door = arena.doors[0];
        Assert.False(door.isPlaying || arena.hasBoss);
        EnemyCharController[] wave = Play.EnterZone(1, 3f);
        Host.SendTrigger("OnTriggerEnter", arena.gameObject, Play.Body);
        Host.Step(2);
        Assert.Equal(1f, door["DoorOpen"].speed);
        Assert.True(door.isPlaying);
        Assert.Same(Audio.Manager.audioclip[4], Audio.defaultEmitter.clip);

        Play.Defeat(wave);
        // The last defeat turns the clip's speed negative. Playback ends between 1 and 2.5 seconds
        // later, and then the stage music, clip 3, returns.
        Assert.True(Host.RunUntil(() => door["DoorOpen"].speed < 0, 300));
        // They open through the clip played back from the closed pose.
        Host.Run(1f);
        Assert.True(door.isPlaying);
        Host.Run(1.5f);
        Assert.False(door.isPlaying);
        Assert.Same(Audio.Manager.audioclip[3], Audio.defaultEmitter.clip);

        // The end area's doors hold the boss: entering them on a boss stage shows its intro.
        Play.Map(1, 4);
        DoorActivator end = Play.Areas[2].GetComponentInChildren<DoorActivator>();
        Assert.True(end.hasBoss);
        Play.EnterZone(2, 1f);
        Host.SendTrigger("OnTriggerEnter", end.gameObject, Play.Body);
        Host.Step(2);
        // The boss hint keeps the game paused until OffBossDesc dismisses it.
        Assert.True(M.OnBossHint.activeSelf && G.isPaused);
        M.OffBossDesc();
        Assert.False(G.isPaused);
    }

    [Fact]
    public void TheBallsUnveilerRevealsTheFog()
    {
        Play.Stage();
        GameObject tile = Play.Areas[0].GetComponentInChildren<FogOfWar>().gameObject;
        // A fog tile starts with its sprite hidden. The minimap detector entering it shows the
        // sprite and disables its FogOfWar component.
        Assert.False(tile.GetComponent<UISprite>().enabled);
        Host.SendTrigger("OnTriggerEnter", tile, G.BallComp.PlayerScript.minimapDetector.GetComponent<Collider>());
        Assert.True(tile.GetComponent<UISprite>().enabled);
        Assert.False(tile.GetComponent<FogOfWar>().enabled);
    }

    [Fact]
    public void PauseFreezesAndTheOptionsMenuSetsVolumes()
    {
        Play.Stage();
        var e = Play.EnterZone(0, 1f)[0];
        // The walk animation lets the test see pause set animator speed to 0 and unpause set it
        // back to 1.
        e.Animator.Play("Walk");
        Host.PressKey(KeyCode.Escape);
        Host.Step(1);
        Assert.True(G.isPaused && G.IntactComp.PauseMenu.activeSelf);
        // Pausing also switches off the radar camera's object.
        Assert.False(G.IntactComp.radarCam.gameObject.activeSelf);
        Assert.Equal(0f, e.Animator["Walk"].speed);

        G.OpenOptionsMenu();
        // The music slider opens at the Audio manager's volume, and Escape closes the options
        // menu.
        Assert.Equal(Audio.Manager.musicVolume, G.IntactComp.MusicSlider.sliderValue, 3);
        Assert.True(G.IntactComp.extraCheckbox[0].isChecked);
        Host.PressKey(KeyCode.Escape);
        Host.Step(1);
        Assert.False(G.IntactComp.OptionsMenu.activeSelf);

        G.UnPauseGame();
        Assert.False(G.isPaused);
        Assert.True(G.IntactComp.radarCam.gameObject.activeSelf);
        Assert.Equal(1f, e.Animator["Walk"].speed);

        // After a failed mission, an application pause still pauses the game, but without the
        // pause menu, and no featured ad is loading after unpausing.
        M.MissionFailed();
        Host.SendApplicationPause(true);
        Assert.True(G.isPaused);
        Assert.False(G.IntactComp.PauseMenu.activeSelf);
        G.UnPauseGame();
        Assert.False(Game.Manager.isLoadingFeaturedAd);

        // Showing the inventory makes every group active, and hiding it makes every group
        // inactive.
        G.ShowInventory();
        Assert.All(G.InvComp.invGrp, g => Assert.True(g.activeSelf));
        G.HideInventory();
        Assert.All(G.InvComp.invGrp, g => Assert.False(g.activeSelf));
    }
}
