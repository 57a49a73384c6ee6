using UnityEngine;
using Xunit;

// Job 8: a single race against AI, from SingleRaceModel.loadLevel to the paid result, read back on the next start.
public class SingleRaceTest : GameTest
{
    [Fact]
    public void RaceAgainstAiPaysPlaceMoneyAndStars()
    {
        PreferencesWrapper.savePropery("SingleRaceLaps", 2);
        GameManager game = StartGame();
        ARace race = RaceKit.Start(game.singlePlayer.singleRaceModel);
        Assert.Equal("canyon", Application.loadedLevelName);
        Assert.Equal(2, race.LapPerRace);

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
        Assert.Equal(game.MainMenuSceneName, Application.loadedLevelName);

        game = StartGame();
        Assert.Equal(25, game.player.SmallPoints);
        Assert.Equal(2, game.singlePlayer.singleRaceModel.TrackComponents[0].RaceStars);
        Assert.Equal(2, game.player.BestRank);
    }
}
