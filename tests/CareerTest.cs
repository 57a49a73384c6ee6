/*
 * Plays the first career cup by clicks, with Menu and RaceOnce as the shared steps. Each race is
 * entered from the league's Start button, driven by RaceKit until its summary shows, and left
 * through that summary back to the main menu. The standings, stars and highlighted race slot are
 * read after each race, so the order of Start clicks matters. The second test leaves a league race
 * through the pause menu and checks the points that race hands out.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Job 12: a career cup from its league slot to its prize (comic, two league races, the versus race), the standings,
// the next cup unlocked and the rating prompt; then a track bought with the prize, all read back on the next start.
public class CareerTest : GameTest
{
    static MainMenu Menu()
    {
        // Waits for the menu to exist, then runs 5 more frames before looking it up again and
        // returning it.
        RaceKit.RunUntil(() => Find<MainMenu>() != null, 30);
        EngineHost.RunFrames(5);
        return Find<MainMenu>();
    }

    // The race the league's Start button loaded: the player alone laps the track, then continues from its summary.
    static MainMenu RaceOnce(string track, Func<HUD, HUDButton> continueBtn)
    {
        Assert.Equal(track, Application.loadedLevelName);
        RaceKit.RunUntil(() => RaceKit.Rules.Player != null && RaceKit.Rules.Player.IsStarted, 600);
        RaceKit.Laps(RaceKit.Rules.Player, 1);
        // The caller picks the continue button because single and versus races each show their own
        // summary window.
        RaceKit.RunUntil(() => continueBtn(Find<HUD>()).gameObject.activeInHierarchy, 300);
        Click(continueBtn(Find<HUD>()));
        return Menu();
    }

    [Fact]
    public void CupRunsFromItsSlotToItsPrizeAndUnlocksTheNextCup()
    {
        PreferencesWrapper.savePropery("DemoVersionContentLock", false);
        PreferencesWrapper.savePropery("IntroPlayed", true);
        GameManager game = StartLaterRun();
        CareerModel career = game.singlePlayer.career;
        EngineHost.RunFrames(120);
        Click(Find<ChoseMenu>().SinglePlayerButton);
        MainMenu menu = Menu();
        Click(menu.CareerBtn);
        // FindObjectsOfType gives no set order; sorting by name makes slots[0] the first league
        // and slots[1] the next.
        LeagueSlot[] slots = Object.FindObjectsOfType<LeagueSlot>().OrderBy(s => s.name).ToArray();
        Click(slots[0].Button);
        Assert.Same(career.cups[0], career.CurrentCup);
        Assert.True(slots[1].LockedSprite.gameObject.activeSelf && slots[1].SoftMoneyCostLabel.gameObject.activeSelf);

        Click(menu.CareerMenu.LeagueMenu.StartBtn);
        Assert.Equal(CareerScenes.ComicPrefix + "1_start", Application.loadedLevelName);
        // Holding Space runs the comic on; the key is released once the scene changes so later
        // frames don't see it held.
        EngineHost.SetKey(KeyCode.Space, true);
        RaceKit.RunUntil(() => Application.loadedLevelName != CareerScenes.ComicPrefix + "1_start", 300);
        EngineHost.SetKey(KeyCode.Space, false);
        menu = RaceOnce("canyon", h => h.SingleRaceSummary.ContinueBtn);
        CupRanking ranking = menu.CareerMenu.Ranking;
        // Alone on the track the player wins: first row and 10 points, inside the label's colour
        // tags.
        Assert.Equal("[23DF13]You[-]", ranking.NameLabels[0].text);
        Assert.Equal("[23DF13]10[-]", ranking.PointsLabels[0].text);
        Assert.Equal(3, career.CurrentCup.league.TrackComponents[0].RaceStars);
        // Exactly one race slot is highlighted, and it moves from 001 to 002 as the cup goes on.
        Assert.Equal("001", Object.FindObjectsOfType<CupRaceHighlihtSlot>().Single(s => s.Highlight.gameObject.activeSelf).name);

        Click(menu.CareerMenu.LeagueMenu.StartBtn);
        menu = RaceOnce("harbour", h => h.SingleRaceSummary.ContinueBtn);
        Assert.Equal("[23DF13]20[-]", menu.CareerMenu.Ranking.PointsLabels[0].text);
        Assert.Equal("002", Object.FindObjectsOfType<CupRaceHighlihtSlot>().Single(s => s.Highlight.gameObject.activeSelf).name);
        Click(menu.CareerMenu.LeagueMenu.StartBtn);
        // The third Start gives the versus race, which is why its continue button comes from the
        // versus summary.
        Assert.IsType<VersusRace>(RaceKit.Rules);
        menu = RaceOnce("canyon", h => h.VesrusRaceSummary.ContinueBtn);
        Assert.Equal(2500, game.player.SmallPoints);
        Assert.Equal(5, game.player.BigPoints);
        Assert.Equal(3, career.cups[0].CupStars);
        Assert.Equal("[23DF13]You[-]", Find<GlobalRanking>().NameLabels[9].text);

        // Accepting the popup moves the current cup on to the second one.
        Click(menu.PopupWindow.YesButton);
        Assert.Same(career.cups[1], career.CurrentCup);
        // Yes on the rating window opens the rating URL through the engine host and is remembered
        // in PlayerPrefs.
        Click(menu.RatingWindow.YesButton);
        Assert.StartsWith("https://", menu.urlForRatinGame);
        Assert.Equal(menu.urlForRatinGame, EngineHost.LastOpenedUrl);
        Assert.True(PreferencesWrapper.loadBoolPropery("UserWasRatingGame"));
        Assert.True(game.tracks[2].buy());

        // A new boot reads back what was saved: the 500 coins are 2000 under the 2500 asserted
        // after the prize, the amount that went with the track purchase.
        game = StartGame();
        Assert.True(game.singlePlayer.career.cups[0].WasFinished && game.singlePlayer.career.cups[1].IsUnlocked);
        Assert.True(game.tracks[2].IsUnlocked);
        Assert.Equal(500, game.player.SmallPoints);
    }

    // Quitting a league race is a walkover: the player takes last place and the ship that held it the player's place,
    // so the race still hands out each place's points once.
    [Fact]
    public void QuitLeagueRaceGivesThePlayersPlaceToTheLastShip()
    {
        PreferencesWrapper.savePropery("DemoVersionContentLock", false);
        PreferencesWrapper.savePropery("IntroPlayed", true);
        GameManager game = StartLaterRun();
        EngineHost.RunFrames(120);
        Click(Find<ChoseMenu>().SinglePlayerButton);
        MainMenu menu = Menu();
        Click(menu.CareerBtn);
        Click(Object.FindObjectsOfType<LeagueSlot>().OrderBy(s => s.name).First().Button);
        Click(menu.CareerMenu.LeagueMenu.StartBtn);
        EngineHost.SetKey(KeyCode.Space, true);
        RaceKit.RunUntil(() => Application.loadedLevelName == "canyon", 300);
        EngineHost.SetKey(KeyCode.Space, false);
        RaceKit.Started();
        HUD hud = Find<HUD>();
        Click(hud.pauseButton);
        Click(hud.QuickMenu.ExitToMenu);
        Click(hud.QuickMenu.Popup.YesButton);
        Menu();
        // Five ships share 10, 7, 3, 1 and 0 points with none repeated, and the player's own entry
        // holds the 0 of last place.
        Assert.Equal(new[] { 0, 1, 3, 7, 10 }, game.singlePlayer.career.cups[0].league.Scoreboard.Select(p => p.LeaguePoints).OrderBy(p => p));
        Assert.Equal(0, game.singlePlayer.career.cups[0].league.Scoreboard.Single(p => p.getProfileName() == game.player.name).LeaguePoints);
    }
}
