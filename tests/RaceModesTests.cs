/*
 * Runs each race mode from its single player panel and checks what it saves. FromPanel clears the
 * demo lock, starts a later run and opens the single player menu. PanelRace then clicks the mode
 * button, picks a track slot, taps any extra buttons and Start, checks the loaded track and waits
 * for the release. Continue leaves a summary, and results are read back after a fresh StartGame.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 9, 10, 11 and 14: time trial, elimination and destruction races, the in-race quick shop and quick respawn.
public class RaceModesTests : GameTest
{
    // A later start of the unlocked game through the single player menu: the mode's button opens its panel, where a
    // track slot and Start load the race.
    static ARace FromPanel(System.Func<MainMenu, HUDButton> mode, int track = 0, params string[] taps)
    {
        // The same key that DemoLockKeepsTheModesLocked shows closing the modes is cleared here,
        // so the mode button opens its panel.
        PreferencesWrapper.savePropery("DemoVersionContentLock", false);
        StartLaterRun();
        Click(Loads<ChoseMenu>("main").SinglePlayerButton);
        return PanelRace(mode(Loads<MainMenu>("test_scene_P")), track, taps);
    }

    static ARace PanelRace(HUDButton mode, int track = 0, params string[] taps)
    {
        Click(mode);
        // The panel is the tween target of the mode button's UIButtonTween, so only that panel's
        // slots and buttons are searched.
        GameObject panel = mode.GetComponent<UIButtonTween>().tweenTarget;
        Click(panel.GetComponentsInChildren<TrackSlot>()[track].Button);
        // Extra taps come before StartGameBtn, e.g. the destruction test taps DifficultyBtn, then
        // StartGameBtn.
        foreach (string tap in taps.Concat(new[] { "StartGameBtn" }))
            Click(panel.GetComponentsInChildren<HUDButton>().First(b => b.name == tap));
        Assert.Equal(GameManager.Instance.tracks[track].name, Application.loadedLevelName);
        return RaceKit.Started();
    }

    static void Continue(HUDButton button)
    {
        // Up to 300 frames for the summary button to show, then up to 30 for a MainMenu to exist
        // again.
        RaceKit.RunUntil(() => button.gameObject.activeInHierarchy, 300);
        Click(button);
        RaceKit.RunUntil(() => Find<MainMenu>() != null, 30);
    }

    [Fact]
    public void TimeTrialGivesMedalsByTimeAndSavesBestTimes()
    {
        ARace race = FromPanel(m => m.TimeTrialBtn, 1);
        // Next moves the player from the grid onto checkpoint 0, the finish line, so each later
        // Laps call covers whole laps.
        RaceKit.Next(race.Player);
        for (int lap = 1; lap <= 3; lap++)
        {
            // Before lap n the loop idles n*150 frames: 150, 300 and 450. At the 1/30 s frame time
            // the benchmark test restores, that is 5, 10 and 15 s, which fits a best lap of 5 to
            // 5.5 s and a total of 30 to 32 s.
            EngineHost.RunFrames(lap * 150);
            RaceKit.Laps(race.Player, 1);
        }
        Continue(race.Player.Hud.TimeTrialRaceSummary.ContinueBtn);
        TimeTrialTrackComponent harbour = GameManager.Instance.singlePlayer.timeTrialModel.trackComponents[1];
        Assert.Equal(2, harbour.RaceStars);
        Assert.InRange(harbour.BestLapTime, 5f, 5.5f);
        Assert.InRange(harbour.BestTotalTime, 30f, 32f);

        // A second run on the same track laps without idling, so its much shorter total must earn
        // three stars and replace the best total.
        race = PanelRace(Find<MainMenu>().TimeTrialBtn, 1);
        RaceKit.Laps(race.Player, 3);
        Continue(race.Player.Hud.TimeTrialRaceSummary.ContinueBtn);
        harbour = StartGame().singlePlayer.timeTrialModel.trackComponents[1];
        Assert.Equal(3, harbour.RaceStars);
        Assert.InRange(harbour.BestTotalTime, 0.1f, 20f);
    }

    [Fact]
    public void EliminationRaceDropsTheLastShipEachLap()
    {
        ARace race = FromPanel(m => m.EliminationRaceBtn);
        Assert.Equal(2, race.LapPerRace);
        Ship duke = RaceKit.Ship("Duke"), vex = RaceKit.Ship("Vex");
        RaceKit.Laps(race.Player, 1);
        // Vex never leaves the grid, so after the first laps it is last and may no longer respawn,
        // while Duke still may.
        RaceKit.Laps(duke, 1);
        EngineHost.RunFrames(10);
        Assert.False(vex.CanRespawn);
        Assert.True(duke.CanRespawn);
        // Duke stops after one lap, so the player's second lap drops Duke too and wins.
        RaceKit.Laps(race.Player, 1);
        Assert.False(duke.CanRespawn);
        Assert.Equal(1, race.Player.Stats.Place);
        Continue(race.Player.Hud.SingleRaceSummary.ContinueBtn);

        GameManager game = StartGame();
        Assert.Equal(3, game.singlePlayer.eliminationRaceModel.TrackComponents[0].RaceStars);
        Assert.Equal(1, game.player.BestRank);
    }

    [Fact]
    public void DestructionRaceRanksByFragsAndKeepsItsOwnDifficulty()
    {
        // The DifficultyBtn tap is expected to leave the destruction race on normal while the
        // single race keeps easy.
        ARace race = FromPanel(m => m.DestructionRaceBtn, 0, "DifficultyBtn");
        Ship duke = RaceKit.Ship("Duke");
        RaceKit.Next(duke);
        RaceKit.Next(race.Player);
        // Shooting Duke down is the player's one frag. Duke then finishes three laps and one more
        // checkpoint before the player laps, yet the player must place first.
        RaceKit.ShootDown(race.Player, duke);
        RaceKit.Laps(duke, 3);
        RaceKit.Next(duke);
        RaceKit.Laps(race.Player, 3);
        RaceKit.RunUntil(() => race.Player.Hud.SingleRaceSummary.gameObject.activeInHierarchy, 300);
        Assert.Equal(1, race.Player.Stats.Frag);
        Assert.Equal(1, race.Player.Stats.Place);
        Continue(race.Player.Hud.SingleRaceSummary.ContinueBtn);

        GameManager game = StartGame();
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
        // 1000 less 50 for the ammo and 300 for the quick respawn gives the expected 650, read
        // back after a fresh start.
        Assert.Equal(1000 - 50 - 300, StartGame().player.SmallPoints);
    }
}
