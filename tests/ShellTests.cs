/*
 * Exercises the shell around the races. StartAtChoice runs a later start for 120 frames and
 * asserts the main menu scene. OpenMainMenu then clicks the single player button and asserts that
 * scene. Tests covered: language choice and its later skip, the welcome and daily bonuses,
 * settings kept across starts, playlist selection, quit confirmation, link buttons, feedback mail,
 * and remote versus local saves. A repeated start inside one test reads back what the previous
 * start stored.
 */
using System;
using System.Linq;
using System.Net.Mail;
using UnityEngine;
using Xunit;

// Jobs 2-7: language, main menu, settings, music, popups and links, saving; each from the start.
public class ShellTests : GameTest
{
    // A later start (language chosen, benchmark run) through the splash to the choice of single or multiplayer.
    static GameManager StartAtChoice()
    {
        GameManager game = StartLaterRun();
        EngineHost.RunFrames(120);
        Assert.Equal(game.MainMenuSceneName, Application.loadedLevelName);
        return game;
    }

    static GameManager OpenMainMenu()
    {
        GameManager game = StartAtChoice();
        Click(Find<ChoseMenu>().SinglePlayerButton);
        EngineHost.RunFrames(10);
        Assert.Equal(game.SingleplayerMenuSceneName, Application.loadedLevelName);
        return game;
    }

    [Fact]
    public void ChosenLanguageIsSavedWithItsDeployAndLaterStartsSkipTheChoice()
    {
        // A first start shows the language choice; two frames pass before the button named pl is
        // clicked and confirmed in the popup.
        StartGame();
        EngineHost.RunFrames(2);
        Click(GameObject.Find("pl").transform);
        Click(GameObject.Find("LanguageConfirmedButton").transform);
        Click(Find<PopupWindow>().YesButton);
        EngineHost.RunFrame();
        // The choice is stored under both the language and deploy keys, and confirming loads the
        // canyon scene.
        Assert.Equal(6, PlayerPrefs.GetInt(LanguageManager.LANGUAGE_INDEX_KEY));
        Assert.Equal(4, PlayerPrefs.GetInt(LanguageManager.DEPLOY_INDEX_KEY));
        Assert.Equal("Anuluj", LanguageManager.Instance.getValue("cancel"));
        Assert.Equal("canyon", Application.loadedLevelName);

        // The second start must go to pre_splash instead of the choice and keep the saved
        // language.
        StartGame();
        EngineHost.RunFrame();
        Assert.Equal("pre_splash", Application.loadedLevelName);
        Assert.Equal("Anuluj", LanguageManager.Instance.getValue("cancel"));

        // The settings panel's language button switches the language and reloads the menu in it.
        OpenMainMenu();
        // The settings language button resets the language index to 0 and reloads test_scene_P
        // within three frames.
        Click(Find<ChangeLanguageButton>().Button);
        EngineHost.RunFrames(3);
        Assert.Equal("test_scene_P", Application.loadedLevelName);
        Assert.Equal(0, PlayerPrefs.GetInt(LanguageManager.LANGUAGE_INDEX_KEY));
        Assert.Equal("Cancel", LanguageManager.Instance.getValue("cancel"));
    }

    [Fact]
    public void MenuGivesTheWelcomeBonusOnceTheDailyBonusOnceADayAndReopensThePanelAfterARace()
    {
        GameManager game = OpenMainMenu();
        var menu = Find<MainMenu>();
        // The amount is formatted with N0, so the separator follows the current culture.
        Assert.Equal("Welcome! You get " + 5000.ToString("N0") + " coins.", menu.InfoWindow.Text.text);
        Click(menu.InfoWindow.OkButton);
        Assert.Equal(5000, game.player.SmallPoints);
        // The popup that follows the welcome info is dismissed with No before the single race
        // panel opens.
        Click(menu.PopupWindow.NoButton);
        Click(menu.SingleRaceBtn);

        Click(menu.SingleRaceMenu.StartGameBtn);
        Assert.Equal(game.tracks[0].name, Application.loadedLevelName);
        // Returning by loadMenu must reopen the single race panel through PrevMenu and must not
        // pay the welcome bonus again.
        game.loadMenu();
        EngineHost.RunFrames(10);
        menu = Find<MainMenu>();
        Assert.Equal(game.SingleplayerMenuSceneName, Application.loadedLevelName);
        Assert.Equal(MenuSurvival.SubMenuType.SingleRace, menu.PrevMenu);
        Assert.Equal(5000, game.player.SmallPoints);

        // Backdating LAST_PLAYED_SINGLEPLAYER_DATE by one day makes a focus event pay the daily
        // bonus. Two focus events must pay it only once: 5000 + 500 = 5500, not 6000.
        PreferencesWrapper.savePropery("LAST_PLAYED_SINGLEPLAYER_DATE", DateTime.Today.AddDays(-1).ToShortDateString());
        for (int i = 0; i < 2; i++)
        {
            menu.SendMessage("OnApplicationFocus", true);
            EngineHost.RunFrames(10);
        }
        Assert.Equal(5500, game.player.SmallPoints);
    }

    [Fact]
    public void SettingsAreSavedAndReadBackOnTheNextStart()
    {
        GameManager game = OpenMainMenu();
        var settings = Find<SettingsMenu>();
        // Each setting is changed once; the next OpenMainMenu is a new start that must read them
        // all back.
        Click(settings.MusicSwitch);
        Click(settings.EqualizerSwitch);
        settings.SoundVolumeSlider.sliderValue = 0.75f;
        var controls = Find<ControllMenu>();
        Click(controls.ControllBtn);
        controls.SensitivitySlider.sliderValue = 1f;
        game.settings.QualityManager.DecreaseQuality();

        game = OpenMainMenu();
        // A checked music switch must go with muted music after the restart.
        Assert.True(Find<SettingsMenu>().MusicSwitch.isChecked);
        Assert.True(MusicPlayer.Instance.audio.mute);
        Assert.False(game.settings.IsEqualizer);
        Assert.Equal(0.25f, game.settings.SoundVolume, 3);
        Assert.Equal(1, game.settings.CurrentControl);
        Assert.Equal(LanguageManager.Instance.getValue(game.settings.CurrentControlScheme.Name), Find<ControllMenu>().ControllLabel.text);
        Assert.Equal(1f, game.settings.CurrentControlScheme.Sensitivity, 3);
        Assert.Equal(QualityManager.QualityLevel.Medium, game.settings.QualityManager.CurrentQualityLevel);
    }

    [Fact]
    public void MusicPlaysFromThePlaylistAndThePlaylistMenuPicksATrack()
    {
        GameManager game = OpenMainMenu();
        AudioSource music = MusicPlayer.Instance.audio;
        Assert.True(music.isPlaying);
        Assert.Equal(game.playlist.getCurrentTrack().title, music.clip.name);

        // When Index is 0 or 1, 1 - Index picks the other of the first two tracks; e.g. Index 0
        // selects Tracks[1].
        MusicTrack other = game.playlist.Tracks[1 - game.playlist.Index];
        Click(Find<PlaylistMenu>().GetComponentsInChildren<PlaylistTrackHighlight>().Single(t => t.TrackNameLabel.text == other.title));
        // Picking a track by hand turns random play off.
        Assert.False(game.playlist.IsRandom);
        Assert.Equal(other.title, music.clip.name);
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void QuitAsksFirstAndLinkButtonsOpenTheirAddress()
    {
        GameManager game = OpenMainMenu();
        var menu = Find<MainMenu>();
        // The welcome info and its popup are dismissed first, as in the bonus test.
        Click(menu.InfoWindow.OkButton);
        Click(menu.PopupWindow.NoButton);

        Click(menu.QuitBtn);
        Assert.Equal("Quit the game?", menu.PopupWindow.Text.text);
        Click(menu.PopupWindow.NoButton);
        Assert.False(menu.PopupWindow.Root.activeSelf);
        Assert.False(EngineHost.QuitRequested);

        Click(GameObject.Find("LinkBtn").transform);
        Assert.Equal(MenuScenes.LinkUrl, EngineHost.LastOpenedUrl);
        // All three addresses must be non-empty, or the equality checks below could match an empty
        // value.
        Assert.DoesNotContain(new[] { game.FacebookUrl, game.WeldedexGamesUrl, game.MoreGamesGoogleUrl }, string.IsNullOrEmpty);
        Click(menu.FacebookBtn);
        Assert.Equal(game.FacebookUrl, EngineHost.LastOpenedUrl);
        Click(menu.WeldedexGamesBtn);
        Assert.Equal(game.WeldedexGamesUrl, EngineHost.LastOpenedUrl);
        Click(menu.MoreGamesBtn);
        Assert.Equal(game.MoreGamesGoogleUrl, EngineHost.LastOpenedUrl);

        Click(menu.QuitBtn);
        Click(menu.PopupWindow.YesButton);
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void FeedbackIsMailedFromItsSenderToItsRecipientAndTheWebsiteButtonOpensTheSite()
    {
        OpenMainMenu();
        Click(Find<MainMenu>().FeedbackButton);
        var window = Find<FeedBackWindow>();
        window.InputText.text = "Great game";
        Click(window.SendBtn);
        // The last message collected by mail must carry the window's sender, its single recipient
        // and the typed text, and sending clears the input.
        MailMessage sent = mail.Received.Last();
        Assert.Equal(window.FromMail, sent.From.Address);
        Assert.Equal(window.ToMail, sent.To.Single().Address);
        Assert.Equal("Great game", sent.Body);
        Assert.Equal("", window.InputText.text);

        Click(Find<WebsiteButton>());
        Assert.Equal(Find<WebsiteButton>().websiteURL, EngineHost.LastOpenedUrl);
    }

    // The debug menu alone: the debug tools' ServerTest has Login and Register buttons of its own.
    [Fact]
    public void RemoteSavesGoToTheServerAccountAndLocalOnesStayOnTheDevice()
    {
        // A six-hex-digit suffix from a new Guid gives each run its own account name for Register.
        string name = "saver" + Guid.NewGuid().ToString("N").Substring(0, 6);
        // The first start registers and moves to the next ship. The second logs in to the same
        // account and must get SelectedIndex 1 back.
        for (int start = 0; start < 2; start++)
        {
            GameManager game = StartAtChoice();
            // TestMenu is added by hand to reach the MULTIPLAYER GUI button and its login form.
            Scenes.Add<TestMenu>(null, "TestMenu");
            EngineHost.ClickGUI("MULTIPLAYER");
            RunUntil(() => EngineHost.GUITexts.Contains("Username"));
            if (start == 0)
            {
                // On the first start Register is clicked once before typing and once after; the
                // second start uses Login.
                EngineHost.ClickGUI("Register");
                EngineHost.RunFrame();
            }
            EngineHost.TypeGUI(name, "secret");
            EngineHost.ClickGUI(start == 0 ? "Register" : "Login");
            RunUntil(() => game.server.User.IsLoggedIn);
            EngineHost.RunFrame();
            if (start == 0)
            {
                game.player.nextShip();
                // Frames keep running for 200 ms of wall time after the ship change, before the
                // next start begins.
                DateTime sent = DateTime.Now.AddMilliseconds(200);
                RunUntil(() => DateTime.Now > sent);
            }
            else Assert.Equal(1, game.player.SelectedIndex);
        }
        // The local saver must still hold index 0, since the ship change was saved only to the
        // server account.
        Assert.Equal(0, new LocalDataSaver().loadIntPropery("selectedIndex"));
    }
}
