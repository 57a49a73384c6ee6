/*
 * Covers the builds and tools outside normal racing. ClickGUI clicks a GUI button by its text and
 * runs three frames. OpenSinglePlayerMenu goes from the choice menu to test_scene_P, and
 * StartAtMenu starts a later run, optionally through a build action, and checks that main loads.
 * Each test then drives one feature: time-limited quit, debug tools, tutorial, benchmark, demo
 * build, intro comic, race cutscene and demo lock.
 */
using System;
using UnityEngine;
using Xunit;

// Jobs 15-19 and 29: tutorial, benchmark, demo, cutscenes and comics, debug tools, trial lock.
public class ToolsTests : GameTest
{
    static void ClickGUI(string text) { EngineHost.ClickGUI(text); EngineHost.RunFrames(3); }

    static MainMenu OpenSinglePlayerMenu()
    {
        Click(Find<ChoseMenu>().SinglePlayerButton);
        // Waits up to 30 frames for both the scene name and its MainMenu, then two more frames
        // before returning it.
        RaceKit.RunUntil(() => Application.loadedLevelName == "test_scene_P" && Find<MainMenu>() != null, 30);
        EngineHost.RunFrames(2);
        return Find<MainMenu>();
    }

    static GameManager StartAtMenu(Action<GameManager> build = null)
    {
        GameManager game = StartLaterRun(build);
        EngineHost.RunFrames(120);
        Assert.Equal("main", Application.loadedLevelName);
        return game;
    }

    [Fact]
    public void TimeLimitedBuildQuitsFromItsDate()
    {
        StartGame(ExtraScenes.TimeLimitedBuild);
        EngineHost.RunFrames(120);
        // Within 120 frames the time-limited build must request quit instead of opening a menu.
        Assert.True(EngineHost.QuitRequested);
        Assert.Equal("", Application.loadedLevelName);
    }

    [Fact]
    public void DebugToolsLogInOpenTheTestMenusAndRunTheDebugRace()
    {
        GameManager game = StartAtMenu(ExtraScenes.DebugBuild);
        var serverTest = Find<ServerTest>();
        // A random suffix gives ServerTest a new username, so Register can succeed.
        serverTest.Username = "tester" + Guid.NewGuid().ToString("N").Substring(0, 6);
        ClickGUI("Connect To Server");
        RunUntil(() => game.server.IsConnected);
        ClickGUI("Register");
        RunUntil(() => game.server.User.IsLoggedIn);
        EngineHost.RunFrame();
        // One frame after login lets the GUI draw the success text.
        Assert.Contains(EngineHost.GUITexts, t => t.Contains("Login successfull"));

        ClickGUI("MULTIPLAYER");
        Assert.True(game.multiplayer.IsActive);
        Assert.Contains("GHOST RACE", EngineHost.GUITexts);

        ClickGUI("BACK");
        ClickGUI("SINGLEPLAYER");
        // Going back and choosing SINGLEPLAYER must disconnect from the server.
        Assert.False(game.server.IsConnected);
        ClickGUI("DEBUG");
        // DEBUG then RUN must start a DebugRace on tracks[0] with the player's ship alone.
        ClickGUI("RUN");
        RaceKit.RunUntil(() => RaceKit.Rules.Player != null && RaceKit.Rules.Player.IsStarted, 600);
        Assert.IsType<DebugRace>(RaceKit.Rules);
        Assert.Equal(game.tracks[0].name, Application.loadedLevelName);
        Assert.Single(RaceKit.Rules.Ships);
    }

    // The task's description pauses the race until the player closes it.
    static void CloseDescription(string task)
    {
        // Time must stay at 0 while the description is open and return to 1 when it closes.
        Assert.Equal(task, GameManager.Instance.TutorialManager.CurrentTask.name);
        Assert.Equal(0f, Time.timeScale);
        Click(Find<TutorialDescriptionPanel>().CloseButton);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TutorialTasksFollowTheRaceAndTheLastEndsIt()
    {
        StartAtMenu();
        Click(OpenSinglePlayerMenu().TutorialBtn);
        Click(Find<TutorialMenu>().TutorialButtons[0]);
        ARace race = RaceKit.Started();
        Assert.Equal(2, race.Ships.Length);
        CloseDescription("tutorialCheckpoint");
        int rockets = race.Player.ShipFight.rockets.Ammo;
        // Two checkpoints must open tutorialPoints and grant five rockets.
        RaceKit.Next(race.Player);
        RaceKit.Next(race.Player);
        EngineHost.RunFrames(5);
        CloseDescription("tutorialPoints");
        Assert.Equal(rockets + 5, race.Player.ShipFight.rockets.Ammo);
        // Taking the points bonus must open tutorialLap; finishing the lap then ends the tutorial
        // and returns to the menu with PrevMenu set to Tutorial.
        RaceKit.Touch(Find<SmallPointsBonus>(), race.Player);
        EngineHost.RunFrames(5);
        CloseDescription("tutorialLap");
        EngineHost.RunFrames(40);
        RaceKit.Laps(race.Player, 1);
        Assert.Equal(MenuSurvival.SubMenuType.Tutorial, Loads<MainMenu>("test_scene_P").PrevMenu);
    }

    [Fact]
    public void FirstRunBenchmarkSavesTheQualityItMeasuredAndOpensTheMenu()
    {
        // Marking the language as chosen makes a first start skip the choice but still run the
        // benchmark.
        PreferencesWrapper.savePropery(GameManager.LANGUAGE_SELECTED_KEY, true);
        EngineHost.FrameTime = 1f / 25f; // a device that draws 25 frames a second
        // The finally block restores 1/30 s even on failure, so later tests keep the usual frame
        // time.
        try
        {
            GameManager game = StartGame();
            // Up to 1500 frames for the benchmark. At 25 frames a second it must pick Medium and
            // store it as an int under currentQualityLevel.
            RaceKit.RunUntil(() => Application.loadedLevelName == "main", 1500);
            Assert.Equal(QualityManager.QualityLevel.Medium, game.settings.QualityManager.CurrentQualityLevel);
            Assert.Equal((int)QualityManager.QualityLevel.Medium, PlayerPrefs.GetInt("currentQualityLevel"));
        }
        finally { EngineHost.FrameTime = 1f / 30f; }
    }

    [Fact]
    public void DemoBuildRacesOnInputWithTheDemoLoadoutAndComesBackToTheDemo()
    {
        PreferencesWrapper.savePropery(GameManager.LANGUAGE_SELECTED_KEY, true);
        GameManager game = StartGame(ExtraScenes.DemoBuild);
        EngineHost.RunFrames(5);
        Assert.Equal("demo", Application.loadedLevelName);
        // Space held for one frame starts the demo race.
        EngineHost.SetKey(KeyCode.Space, true);
        EngineHost.RunFrame();
        EngineHost.SetKey(KeyCode.Space, false);
        RaceKit.RunUntil(() => RaceKit.Rules.Player != null && RaceKit.Rules.Player.IsStarted, 600);
        ARace race = RaceKit.Rules;
        Assert.IsType<DemoRace>(race);
        Assert.Equal(game.tracks[0].name, Application.loadedLevelName);
        // The demo race must give the player the DemoModel's quick respawns.
        Assert.Equal(game.singlePlayer.DemoModel.PlayerQuickRespawns, race.Player.ShipEnergy.respawns.QuickRespawns);

        RaceKit.Laps(race.Player, 3);
        RaceKit.RunUntil(() => race.Player.Hud.SingleRaceSummary.gameObject.activeInHierarchy, 300);
        UICamera.HostClick(race.Player.Hud.SingleRaceSummary.ContinueBtn.gameObject);
        RaceKit.RunUntil(() => Application.loadedLevelName == "demo", 60);
    }

    [Fact]
    public void IntroComicPlaysItsFramesOnceThenOpensTheCareerMenu()
    {
        // With the demo lock cleared, the career button opens the intro comic.
        PreferencesWrapper.savePropery("DemoVersionContentLock", false);
        StartAtMenu();
        Click(OpenSinglePlayerMenu().CareerBtn);
        Assert.Equal(ExtraScenes.IntroComicScene, Application.loadedLevelName);
        var comic = Find<Comic>();
        Animator panel2 = comic.ComicFrames[1].OnShowAnimations[0].AnimationRoot;
        // Panel 1 plays its in animation while panel 2 is idle. After 100 frames panel 2 plays in,
        // and after 100 more the comic still waits for input.
        Assert.Equal("panel1_in", comic.ComicFrames[0].OnShowAnimations[0].AnimationRoot.playingState);
        Assert.Null(panel2.playingState);
        EngineHost.RunFrames(100);
        Assert.Equal("panel2_in", panel2.playingState);
        EngineHost.RunFrames(100);
        Assert.Equal(ExtraScenes.IntroComicScene, Application.loadedLevelName);

        // Five frames of Space must play panel2_out, then lead to test_scene_P with IntroPlayed
        // saved and no ComicSurvival left.
        EngineHost.SetKey(KeyCode.Space, true);
        EngineHost.RunFrames(5);
        EngineHost.SetKey(KeyCode.Space, false);
        Assert.Equal("panel2_out", panel2.playingState);
        RaceKit.RunUntil(() => Application.loadedLevelName == "test_scene_P", 60);
        Assert.True(PreferencesWrapper.loadBoolPropery("IntroPlayed", false));
        Assert.Null(Find<ComicSurvival>());
    }

    [Fact]
    public void RaceIntroCutscenePlaysItsCameraAnimationThenReportsReady()
    {
        GameManager game = StartGame();
        EngineHost.RunFrames(5);
        game.singlePlayer.singleRaceModel.loadLevel();
        EngineHost.RunFrames(10);
        var cutscene = Find<CutsceneManager>();
        CameraAnimation intro = cutscene.beforeQuickShopAnimations.animations[0];
        Assert.True(intro.camera.enabled && intro.animation.isPlaying);
        // During the intro camera animation the scene camera stays off and the player is held.
        Assert.False(RaceCamera.SceneMainCamera.enabled || RaceKit.Rules.Player.IsStarted);

        EngineHost.RunFrames(60);
        // Unity's overloaded equality makes a destroyed CutsceneManager compare equal to null.
        Assert.True(cutscene == null);
        Assert.False(intro.camera.enabled);
        Assert.True(RaceCamera.SceneMainCamera.enabled);
        RaceKit.RunUntil(() => RaceKit.Rules.Player.IsStarted, 120);
    }

    [Fact]
    public void DemoLockKeepsTheModesLockedUntilTheGameIsUnlocked()
    {
        GameManager game = StartAtMenu();
        MainMenu menu = OpenSinglePlayerMenu();
        Assert.True(menu.CareerBtn.LockedButtonRoot.activeSelf);
        Click(menu.TimeTrialBtn);
        // With no paid purchase prepared, accepting the popup must leave the game locked.
        Click(menu.PopupWindow.YesButton);
        Assert.True(game.DemoLockManager.IsGameLocked);

        // After a paid purchase and the info window's OK, a new MainMenu instance must show the
        // career button unlocked.
        GoogleIAB.SetNextPurchasePaid();
        Click(menu.TimeTrialBtn);
        Click(menu.PopupWindow.YesButton);
        Click(menu.InfoWindow.OkButton);
        RaceKit.RunUntil(() => Find<MainMenu>() != null && Find<MainMenu>() != menu, 30);
        EngineHost.RunFrames(2);
        Assert.False(Find<MainMenu>().CareerBtn.LockedButtonRoot.activeSelf);
    }
}
