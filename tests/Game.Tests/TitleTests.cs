/*
 * Exercises the title screen: the robot's touch spin and intro, the menu controllers' sliding
 * lists and Escape handling, the screens the title opens, scene loading, and settings that come
 * back after Play.Title(firstStart: false) restarts without clearing prefs. Three menu controllers
 * are covered, and the first two are only reached in the test scene that Play.Rig loads. Waits
 * through Host.Run let tweens and coroutines finish before state is read.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TitleTests
{
    /// <summary>
    /// Feeds a single touch, finger 0, with the given phase and movement; calling Host.SetTouches
    /// with no arguments later clears it.
    /// </summary>
    static void Touch(TouchPhase phase, float dx, float dy) =>
        Host.SetTouches(new Touch { fingerId = 0, phase = phase, deltaPosition = new Vector2(dx, dy) });

    [Fact]
    public void DragSpinsTheRobotAndTheSpinFadesAfterRelease()
    {
        Play.Title();
        TitleTouch robot = Play.UI.Robot.GetComponent<TitleTouch>();

        // A mostly horizontal drag (30 across, 0.05 up) over 10 frames turns the robot around z
        // and also tilts its vertical body.
        Touch(TouchPhase.Moved, 30, 0.05f);
        Host.Step(10);
        Assert.True(robot.allowRotation);
        float spun = robot.transform.localEulerAngles.z;
        Assert.NotEqual(0f, spun);
        // Rotations are compared through their text form, which rounds each component, so tiny
        // float noise cannot fail the check.
        Assert.NotEqual(Quaternion.identity.ToString(), robot.vertBody.localRotation.ToString());

        Touch(TouchPhase.Ended, 0, 0);
        Host.Step(1);
        Host.SetTouches();
        Host.Run(1f);
        // Within a second of release the momentum has decayed to zero, and after that the rotation
        // no longer changes.
        Assert.Equal(0f, robot.momentum);
        Quaternion still = robot.transform.localRotation;
        Host.Step(10);
        Assert.Equal(still.ToString(), robot.transform.localRotation.ToString());
    }

    [Fact]
    public void TitlePlaysTheRobotIntro()
    {
        Play.Title();
        Host.Run(2f);
        // Two seconds in, both weapon extensions are out and the Idle animation is running.
        Assert.True(Play.UI.WeaponExtension[0].activeSelf && Play.UI.WeaponExtension[1].activeSelf);
        Assert.True(Play.UI.Animator.IsPlaying("Idle"));
    }

    [Fact]
    public void MenusSlideThroughTheirTweensAndStepBack()
    {
        Play.Title();
        UIController3 ui = Play.UI;

        ui.NextMenu(3);
        // The button guard is up while the slide runs and must be down again once Animating is
        // false.
        Assert.True(ui.ButtonGuard.activeSelf);
        Host.Run(3f);
        Assert.Equal(UIState.options, ui.uiState);
        Assert.Same(ui.OptionsList, ui.list);
        Assert.False(ui.Animating);
        Assert.False(ui.ButtonGuard.activeSelf);
        // After the slide each options entry sits one slot along the move positions: entry 0 at
        // position 1, entry 4 at position 5.
        Assert.Equal(ui.movePositions[1].localPosition, ui.OptionsList[0].transform.localPosition);
        Assert.Equal(ui.movePositions[5].localPosition, ui.OptionsList[4].transform.localPosition);

        ui.SelectOption(1);
        Host.Run(1f);
        Assert.Equal(UIState.sounds, ui.uiState);
        Assert.True(ui.DisplayList[1].activeSelf);
        // Escape from a sub-screen returns to the options list and hides its display; a second
        // Escape goes back to the title list.
        Host.PressKey(KeyCode.Escape);
        Host.Run(1f);
        Assert.Equal(UIState.options, ui.uiState);
        Assert.False(ui.DisplayList[1].activeSelf);

        Host.PressKey(KeyCode.Escape);
        Host.Run(3f);
        Assert.Equal(UIState.title, ui.uiState);
        Assert.Same(ui.MenuList, ui.list);
        Assert.False(ui.Animating);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TitleOpensItsScreensAndQuits()
    {
        Play.Title();
        UIController3 ui = Play.UI;

        ui.OnStore();
        Assert.True(Upgrades.Manager.pages[0].activeSelf);
        Assert.Same(Upgrades.Manager.pages[0], Game.Manager.activeUI);
        ui.OnWarpedia();
        Assert.True(Warpedia.Manager.pages[0].activeSelf);
        ui.OpenInventory();
        Assert.Equal(UIState.armory, ui.uiState);
        Assert.True(Item.Manager.Inventory.activeSelf);
        ui.AccessGalaxyMap();
        Host.Run(1f);
        Assert.True(Mission.Manager.Map.activeSelf);
        Assert.Same(Audio.Manager.audioclip[1], Audio.defaultEmitter.clip);

        ui.ShowPrivacyPolicy();
        Assert.Single(Application.openedUrls);

        // Escape raises the exit panel from the title state; Quit(0) closes the panel and Quit(1)
        // requests the quit a frame later.
        ui.uiState = UIState.title;
        Host.PressKey(KeyCode.Escape);
        Host.Step(1);
        Assert.True(ui.ExitPanel.activeSelf);
        ui.Quit(0);
        Assert.False(ui.ExitPanel.activeSelf);
        ui.Quit(1);
        Host.Step(1);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void LoadMainStartsTheSceneOnce()
    {
        Play.Title();
        // Two calls in a row must still start only one load; the wait ends once scene 1 is in and
        // loading has finished, bounded at 300.
        Play.UI.LoadMain(1);
        Play.UI.LoadMain(1);
        Assert.True(Host.RunUntil(() => Application.loadedLevel == 1 && !Game.Manager.isLoading, 300));
        Assert.True(InGame.Manager);
        // One load fills each pool once: two copies of a gun.
        Assert.Equal(2, Resource.Manager.weaponList.entryList.Single(e => e.itemName == "Lazer").itemCount);
    }

    [Fact]
    public void FirstMenuControllerSlidesToAListAndBack()
    {
        Play.Rig();
        UIController ui = Play.Find<UIController>();

        ui.NextMenu(3);
        Host.Run(3f);
        // SlideTween holds the list currently shown, so reference identity tells which list the
        // slide ended on.
        Assert.Same(ui.OptionsList, ui.SlideTween);
        Assert.All(ui.OptionsList, t => Assert.True(t.gameObject.activeSelf));

        ui.ShowOptionsSelection(4);
        Host.Run(2f);
        Assert.True(ui.DisplayList[0].activeSelf);
        ui.BackToPrevious();
        Assert.False(ui.DisplayList[0].activeSelf);

        ui.BackToMain();
        Host.Run(3f);
        Assert.Same(ui.MenuList, ui.SlideTween);
        // Going back to the main list resets exceptionID to 0 and deactivates every options entry.
        Assert.Equal(0, ui.exceptionID);
        Assert.All(ui.OptionsList, t => Assert.False(t.gameObject.activeSelf));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SecondMenuControllerSlidesToAListAndBack()
    {
        Play.Rig();
        UIController2 ui = Play.Find<UIController2>();

        ui.NextMenu(3);
        Host.Run(3f);
        Assert.True(ui.verticalSlideDone);
        ui.SelectOption(2);
        Host.Run(2f);
        Assert.True(ui.DisplayList[2].activeSelf);
        // This controller's BackToPrevious is a coroutine, so it only runs once started.
        ui.StartCoroutine(ui.BackToPrevious());
        Host.Run(2f);
        Assert.False(ui.DisplayList[2].activeSelf);

        ui.BackToMain();
        Host.Run(3f);
        Assert.False(ui.isClosing);
        Assert.Equal(0, ui.exceptionList[0]);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SettingsAreSavedAndReadBackAtTheNextStart()
    {
        Play.Title();
        UIController3 ui = Play.UI;
        // Defaults at a first start: music at half, sound full, the first control checkbox set and
        // both display options clear.
        Assert.Equal(0.5f, Audio.Manager.musicVolume);
        Assert.Equal(1f, Audio.Manager.soundVolume);
        ui.NextMenu(3);
        Host.Run(3f);
        ui.SelectOption(3);
        Assert.True(ui.checkBox[0].isChecked && !ui.checkBox[1].isChecked);
        // The display options show what a stage has stored: nothing yet.
        Assert.False(ui.extraCheckbox[0].isChecked || ui.extraCheckbox[1].isChecked);
        ui.BackToPrevious();

        ui.MusicSlider.sliderValue = 0.2f;
        ui.SoundSlider.sliderValue = 0.7f;
        // The music label shows the slider value as a whole percent: 0.2 gives "20%".
        Assert.Equal("20%", ui.musicText.text);
        // Control 2, the second display option and music switched off must all survive the restart
        // that follows.
        ui.CurrentControl(2);
        ui.extraCheckbox[1].isChecked = true;
        ui.ExtraSettings(1);
        Audio.Manager.musicEnabled = false;

        Play.Title(firstStart: false);
        ui = Play.UI;
        Assert.Equal(0.2f, Audio.Manager.musicVolume, 3);
        Assert.Equal(0.7f, Audio.Manager.soundVolume, 3);
        Assert.Equal(0.2f, ui.MusicSlider.sliderValue, 3);
        Assert.False(Audio.Manager.musicEnabled);
        // With music disabled the default emitter stays silent after the restart.
        Assert.False(Audio.defaultEmitter.isPlaying);
        ui.NextMenu(3);
        Host.Run(3f);
        ui.SelectOption(3);
        Assert.True(ui.checkBox[2].isChecked && !ui.checkBox[0].isChecked);
        Assert.False(ui.extraCheckbox[0].isChecked);
        Assert.True(ui.extraCheckbox[1].isChecked);
    }

    [Fact]
    public void InGameSettingsAreSaved()
    {
        Play.Stage();
        InGame g = InGame.Manager;
        g.OpenOptionsMenu();
        g.IntactComp.MusicSlider.sliderValue = 0.3f;
        g.IntactComp.SoundSlider.sliderValue = 0.4f;
        g.IntactComp.extraCheckbox[1].isChecked = false;
        // The in-stage options store the same audio values, and unchecking the second display
        // option stores 0 under displayEnemyStats.
        g.ExtraSettings(1);
        Assert.False(g.showEnemStats);

        Play.Title(firstStart: false);
        Assert.Equal(0.3f, Audio.Manager.musicVolume, 3);
        Assert.Equal(0.4f, Audio.Manager.soundVolume, 3);
        Assert.Equal(0, SecurePrefs.GetInt("displayEnemyStats"));
    }
}
