/*
 * Plays one single race through its in-race events: the countdown from 3 to GO, a lap that puts
 * the player first, and three rocket hits that destroy Duke before it respawns. It ends with a
 * pause and an exit to the main menu through the quick menu and its confirmation popup.
 */
using UnityEngine;
using Xunit;

// Job 13: in-race play: countdown, laps and places, a rocket kill and the respawn, the pause menu.
public class InRacePlayTest : GameTest
{
    [Fact]
    public void CountdownLapsRocketKillRespawnAndPauseMenu()
    {
        GameManager game = StartGame();
        game.singlePlayer.singleRaceModel.loadLevel();
        // RaceKit.RunUntil throws a TimeoutException if loading and the countdown have not shown 3
        // within 300 frames.
        RaceKit.RunUntil(() => RaceKit.Rules.Player != null && RaceKit.Rules.Player.Hud.counting.Label.text == "3", 300);
        ARace race = RaceKit.Rules;
        HUD hud = race.Player.Hud;
        Assert.False(race.Player.IsStarted);
        RaceKit.RunUntil(() => race.Player.IsStarted, 100);
        Assert.Equal("GO", hud.counting.Label.text);

        Ship duke = RaceKit.Ship("Duke");
        // Duke moves from the grid onto checkpoint 0 and one more, while the player passes
        // checkpoint 0 and a full lap, so the player leads and Duke is second.
        RaceKit.Next(duke);
        RaceKit.Next(duke);
        RaceKit.Laps(race.Player, 1);
        EngineHost.RunFrames(150);
        Assert.Equal("2", hud.currentLapLabel.Label.text);
        Assert.Equal("1", hud.currentPositionLabel.Label.text);
        Assert.Equal(2, duke.Stats.Place);

        RaceKit.Touch(race.Player.ShipFight.aiming, duke);
        EngineHost.RunFrames(10);
        // Each shot presses and releases the rockets button one frame apart, then reports the
        // fired rocket hitting Duke. The first hit must leave 66 HP, and after the third Duke must
        // be destroyed.
        for (int shot = 0; shot < 3; shot++)
        {
            UICamera.HostPress(hud.rocketsButton.gameObject, true);
            EngineHost.RunFrame();
            UICamera.HostPress(hud.rocketsButton.gameObject, false);
            RaceKit.Collide(Object.FindObjectOfType<Rocket>(), duke);
            if (shot == 0) Assert.Equal(66, duke.ShipEnergy.HP);
            EngineHost.RunFrames(31);
        }
        Assert.True(duke.ShipEnergy.respawns.IsDestroyed);
        Assert.Equal(game.player.smallPointsPerKill, race.Player.SmallPoints);
        // Thirty more frames must bring Duke back at its maximum health.
        EngineHost.RunFrames(30);
        Assert.False(duke.ShipEnergy.respawns.IsDestroyed);
        Assert.Equal(duke.ShipEnergy.maxHealth, duke.ShipEnergy.HP);

        UICamera.HostClick(hud.pauseButton.gameObject);
        EngineHost.RunFrame();
        Assert.Equal(0f, Time.timeScale);
        Assert.True(hud.QuickMenu.gameObject.activeInHierarchy);
        UICamera.HostClick(hud.QuickMenu.ExitToMenu.gameObject);
        UICamera.HostClick(hud.QuickMenu.Popup.YesButton.gameObject);
        EngineHost.RunFrames(2);
        Assert.Equal(game.MainMenuSceneName, Application.loadedLevelName);
    }
}
