using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 9, 10, 11 and 14: time trial, elimination and destruction races, the in-race quick shop and quick respawn.
public class RaceModesTests : GameTest
{
    [Fact]
    public void TimeTrialGivesMedalAndSavesBestTimes()
    {
        GameManager game = StartGame(g =>
        {
            TimeTrialTrackComponent canyon = g.singlePlayer.timeTrialModel.trackComponents[0];
            canyon.goldTime = 20f;
            canyon.silverTime = 60f;
            canyon.bronzeTime = 90f;
        });
        ARace race = RaceKit.Start(game.singlePlayer.timeTrialModel);
        RaceKit.Next(race.Player);
        for (int lap = 1; lap <= 3; lap++)
        {
            EngineHost.RunFrames(lap * 150);
            RaceKit.Laps(race.Player, 1);
        }
        TimeTrialRaceSummaryWindow summary = race.Player.Hud.TimeTrialRaceSummary;
        RaceKit.RunUntil(() => summary.gameObject.activeInHierarchy, 300);
        UICamera.HostClick(summary.ContinueBtn.gameObject);
        EngineHost.RunFrames(2);
        Assert.Equal(game.MainMenuSceneName, Application.loadedLevelName);

        TimeTrialTrackComponent saved = StartGame().singlePlayer.timeTrialModel.trackComponents[0];
        Assert.Equal(2, saved.RaceStars);
        Assert.InRange(saved.BestLapTime, 5f, 5.5f);
        Assert.InRange(saved.BestTotalTime, 30f, 32f);
    }

    [Fact]
    public void EliminationRaceDropsTheLastShipEachLap()
    {
        GameManager game = StartGame();
        ARace race = RaceKit.Start(game.singlePlayer.eliminationRaceModel);
        Assert.Equal(2, race.LapPerRace);
        Ship duke = RaceKit.Ship("Duke"), vex = RaceKit.Ship("Vex");
        RaceKit.Laps(race.Player, 1);
        RaceKit.Laps(duke, 1);
        EngineHost.RunFrames(10);
        Assert.False(vex.CanRespawn);
        Assert.True(duke.CanRespawn);
        RaceKit.Laps(race.Player, 1);
        Assert.False(duke.CanRespawn);
        SingleRaceSummaryWindow summary = race.Player.Hud.SingleRaceSummary;
        RaceKit.RunUntil(() => summary.gameObject.activeInHierarchy, 300);
        Assert.Equal(1, race.Player.Stats.Place);
        UICamera.HostClick(summary.ContinueBtn.gameObject);
        EngineHost.RunFrames(2);

        game = StartGame();
        Assert.Equal(3, game.singlePlayer.eliminationRaceModel.TrackComponents[0].RaceStars);
        Assert.Equal(1, game.player.BestRank);
    }

    [Fact]
    public void DestructionRaceRanksByFragsAndKeepsItsOwnDifficulty()
    {
        GameManager game = StartGame();
        DestructionRaceModel model = game.singlePlayer.destructionRaceModel;
        model.NextDiffLevel();
        ARace race = RaceKit.Start(model);
        Ship duke = RaceKit.Ship("Duke");
        RaceKit.Next(duke);
        RaceKit.Next(race.Player);
        RaceKit.ShootDown(race.Player, duke);
        RaceKit.Laps(duke, 3);
        RaceKit.Next(duke);
        RaceKit.Laps(race.Player, 3);
        SingleRaceSummaryWindow summary = race.Player.Hud.SingleRaceSummary;
        RaceKit.RunUntil(() => summary.gameObject.activeInHierarchy, 300);
        Assert.Equal(1, race.Player.Stats.Frag);
        Assert.Equal(1, race.Player.Stats.Place);
        UICamera.HostClick(summary.ContinueBtn.gameObject);
        EngineHost.RunFrames(2);

        game = StartGame();
        Assert.Equal(3, game.singlePlayer.destructionRaceModel.TrackComponents[0].RaceStars);
        Assert.Equal(game.player.smallPointsPerKill, game.player.SmallPoints);
        Assert.Equal("normal", game.singlePlayer.destructionRaceModel.CurrentDiffLevel.name);
        Assert.Equal("easy", game.singlePlayer.singleRaceModel.CurrentDiffLevel.name);
    }

    [Fact]
    public void QuickShopSellsAmmoAndQuickRespawnForRaceMoney()
    {
        GameManager game = StartGame();
        game.player.SmallPoints = 1000;
        ARace race = RaceKit.Start(game.singlePlayer.singleRaceModel);
        HUD hud = race.Player.Hud;
        int gun = race.Player.ShipFight.gun.Ammo;
        UICamera.HostClick(hud.QuickShopButton.gameObject);
        Assert.True(race.IsPaused);
        UICamera.HostClick(hud.QuickShop.Buttons.First(b => b.ItemName == "ammo").gameObject);
        UICamera.HostClick(hud.QuickShop.BuyButton.gameObject);
        UICamera.HostClick(hud.QuickShop.CloseButton.gameObject);
        Assert.False(race.IsPaused);
        Assert.Equal(gun + 50, race.Player.ShipFight.gun.Ammo);

        Ship duke = RaceKit.Ship("Duke");
        RaceKit.Touch(Object.FindObjectOfType<RocketsBonus>(), duke);
        RaceKit.ShootDown(duke, race.Player);
        QuickRespawnPanel panel = hud.QuickRespawnPanel.GetComponent<QuickRespawnPanel>();
        UICamera.HostClick(panel.BuyButton.gameObject);
        Assert.False(race.Player.ShipEnergy.respawns.IsDestroyed);
        Assert.Equal(1000 - 50 - 300, StartGame().player.SmallPoints);
    }
}
