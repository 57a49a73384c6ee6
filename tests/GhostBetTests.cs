using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 26 and 27: the ghost race and the bet race, from the online menu through the game server stand-in.
public class GhostBetTests : GameTest
{
    // A player who has unlocked the full game goes online from the start menu.
    static GameManager StartOnline()
    {
        PreferencesWrapper.savePropery("DemoVersionContentLock", false);
        GameManager game = StartLaterRun();
        Click(Loads<ChoseMenu>("main").MultipplayerButton);
        return game;
    }

    // Another player's account, signed in on this device after the last one signs out.
    static void LogIn(GameManager game, string name)
    {
        lock (server) server.Accounts.ByName[name] = new Account { Name = name, Password = "pw" };
        game.server.User.Logout();
        game.server.User.Login(name, "pw");
        RunUntil(() => game.server.User.IsLoggedIn);
    }

    static ARace Started<T>() where T : ARace
    {
        RunUntil(() => GameManager.Instance.CurrentModel != null && RaceKit.Rules is T && RaceKit.Rules.Player != null && RaceKit.Rules.Player.IsStarted);
        return RaceKit.Rules;
    }

    static SingleRaceSummaryWindow Finish(ARace race)
    {
        SingleRaceSummaryWindow summary = race.Player.Hud.SingleRaceSummary;
        RaceKit.RunUntil(() => summary.gameObject.activeInHierarchy, 300);
        return summary;
    }

    [Fact]
    public void GhostUploadedByOnePlayerIsRacedByTheNext()
    {
        GameManager game = StartOnline();
        MultiplayerMainMenu menu = Loads<MultiplayerMainMenu>("test_multiplayer");
        LogIn(game, "Ace");
        Click(menu.GhostModeBtn);
        Click(menu.GhostRaceMenu.StartGameBtn);
        ARace race = Started<GhostRace>();
        Assert.Equal(5, race.Ships.Length);
        // checkpoint runs from 0 to 3 × CheckpointCount, so Next is called 3 × CheckpointCount + 1
        // times, ten frames apart, before the summary is awaited.
        for (int checkpoint = 0; checkpoint <= 3 * RaceScenes.CheckpointCount; checkpoint++)
        {
            EngineHost.RunFrames(10);
            RaceKit.Next(race.Player);
        }
        Click(Finish(race).ContinueBtn);
        GhostData ghost;
        // Single demands exactly one ghost stored under Ace.
        lock (server) ghost = server.Ghosts.Ghosts.Single(g => g.Username == "Ace");
        Assert.Equal(new[] { 0, 0 }, new[] { ghost.Track, ghost.Ship });
        Assert.Equal(race.Player.Stats.TotalTime, ghost.Time);

        menu = Loads<MultiplayerMainMenu>("test_multiplayer");
        LogIn(game, "Bea");
        Click(menu.GhostModeBtn);
        Click(menu.GhostRaceMenu.StartGameBtn);
        race = Started<GhostRace>();
        Assert.Equal(5, race.Ships.Length);
        var ace = (GhostShip)RaceKit.Ship("Ace");
        // The ghost ship carries one interpolation per recorded time.
        Assert.Equal(ghost.Times.Length, ace.Interpolations.Length);
        RaceKit.RunUntil(() => ace.Stats.IsRaceCompleted, 300);
        // Positions hold x, y, z triples end to end, so the last one starts three from the end:
        // with 30 floats it is 27, 28 and 29.
        int last = ghost.Positions.Length - 3;
        Assert.Equal(new Vector3(ghost.Positions[last], ghost.Positions[last + 1], ghost.Positions[last + 2]), ace.transform.position);
    }

    [Fact]
    public void BetRaceTakesTheFeeRacesServerNamesAndPaysThePlace()
    {
        GameManager game = StartOnline();
        // These two ghosts give the bet race its named rivals Kit and Rex; the remaining seats
        // show as Anonymous Player.
        lock (server)
            foreach (string name in new[] { "Kit", "Rex" })
                server.Ghosts.Ghosts.Add(new GhostData(name, server.Ghosts.Ghosts.Count, 1, 0, 40f, new float[0], new float[0], new float[0],
                    new float[0], new int[0], new int[0], new bool[0], new bool[0], new bool[0]));
        game.player.SmallPoints = 300;
        MultiplayerMainMenu menu = Loads<MultiplayerMainMenu>("test_multiplayer");
        Click(menu.BetModeBtn);
        BetRaceMenu bets = menu.BetHierarchyRoot.GetComponentInChildren<BetRaceMenu>();
        Click(bets.TracksGrid.transform.FindChild("01"));
        // With 300 coins, the bet in slot 2 starts nothing and shows no popup; slot 1 is then
        // accepted through the popup.
        Click(bets.BetSlots[2]);
        Click(bets.StartGameBtn);
        Assert.False(menu.PopupWindow.Root.activeSelf);
        Click(bets.BetSlots[1]);
        Click(bets.StartGameBtn);
        Click(menu.PopupWindow.YesButton);
        ARace race = Started<BetRace>();
        Assert.Equal("harbour", Application.loadedLevelName);
        // The fee left 50 of the 300 coins, so it was 250.
        Assert.Equal(50, game.player.SmallPoints);
        Assert.Equal(new[] { "Kit", "Rex", "Anonymous Player", "Anonymous Player" }, race.Ships.Skip(1).Select(s => s.name));

        RaceKit.Laps(RaceKit.Ship("Kit"), 3);
        RaceKit.Laps(race.Player, 3);
        Finish(race);
        Assert.Equal(2, race.Player.Stats.Place);
        // Second place behind Kit, who lapped first, pays 500: 50 becomes 550.
        Assert.Equal(550, game.player.SmallPoints);
    }
}
