/*
 * Sets the single race to two laps, starts a later run and starts track slot 1 from the single
 * race panel. Duke finishes first and the player, collecting a points bonus on the way, finishes
 * second with +25 shown. After Continue, a fresh start must hold 25 points, two stars on that
 * track and best rank 2.
 */
using UnityEngine;
using Xunit;

// Job 8: a single race against AI, from the single race panel (a track slot other than the current one, then Start)
// to the paid result, read back on the next start.
public class SingleRaceTest : GameTest
{
    [Fact]
    public void RaceAgainstAiPaysPlaceMoneyAndStars()
    {
        // The lap count is stored before the start so the race can read it; LapPerRace must then
        // be 2.
        PreferencesWrapper.savePropery("SingleRaceLaps", 2);
        GameManager game = StartLaterRun();
        Click(Loads<ChoseMenu>("main").SinglePlayerButton);
        MainMenu menu = Loads<MainMenu>(game.SingleplayerMenuSceneName);
        Click(menu.SingleRaceBtn);
        Click(menu.SingleRaceMenu.TracksGrid.GetComponentsInChildren<TrackSlot>()[1].Button);
        Click(menu.SingleRaceMenu.StartGameBtn);
        RaceKit.RunUntil(() => RaceKit.Rules.Player != null && RaceKit.Rules.Player.IsStarted, 600);
        ARace race = RaceKit.Rules;
        Assert.Equal("harbour", Application.loadedLevelName);
        Assert.Equal(2, race.LapPerRace);

        // Duke completes both laps before the player leaves the grid, so the player can place no
        // better than second.
        RaceKit.Laps(RaceKit.Ship("Duke"), 2);
        RaceKit.Next(race.Player);
        RaceKit.Touch(Object.FindObjectOfType<SmallPointsBonus>(), race.Player);
        RaceKit.Laps(race.Player, 2);
        SingleRaceSummaryWindow summary = race.Player.Hud.SingleRaceSummary;
        RaceKit.RunUntil(() => summary.gameObject.activeInHierarchy, 300);
        Assert.Equal(2, race.Player.Stats.Place);
        Assert.Equal("+25", summary.AddedSoft.text);
        UICamera.HostClick(summary.ContinueBtn.gameObject);
        EngineHost.RunFrames(2);
        Assert.Equal(game.SingleplayerMenuSceneName, Application.loadedLevelName);

        game = StartGame();
        // The +25 from the summary must be the whole saved balance.
        Assert.Equal(25, game.player.SmallPoints);
        Assert.Equal(2, game.singlePlayer.singleRaceModel.TrackComponents[1].RaceStars);
        Assert.Equal(2, game.player.BestRank);
    }
}
