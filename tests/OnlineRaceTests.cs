using System;
using System.Linq;
using Gp6;
using UnityEngine;
using Xunit;

// Jobs 24 and 25: online races between the test's game and a rival client, through the game server stand-in.
public class OnlineRaceTests : GameTest
{
    /// <summary>
    /// Assigned by each test's using block and read by RivalShip and RivalAt; after the block it
    /// still refers to the disposed, disconnected rival.
    /// </summary>
    static Rival rival;

    /// <summary>
    /// StartLaterRun skips language choice and the benchmark, so the first scene is "main"; build
    /// goes through to change the boot prefab, as the kill match test does with
    /// OnlineScenes.ChinaBuild.
    /// </summary>
    static GameManager ToOnlineMenu(out MultiplayerMainMenu menu, Action<GameManager> build = null)
    {
        GameManager game = StartLaterRun(build);
        Click(Loads<ChoseMenu>("main").MultipplayerButton);
        menu = Loads<MultiplayerMainMenu>("test_multiplayer");
        return game;
    }

    // The rival's ship, as MultiplayerProfile would announce it: instantiated, then set up by remote calls on it.
    static void RivalShip(int id, string name)
    {
        // The instantiate comes first so the RPCs that follow have an object to run on; id, the
        // GameCreated value, serves both as the RPC target and as the grid position.
        rival.Send(OperationCode.InstantiateObject, 0, "MultiplayerShip");
        rival.Send(OperationCode.RPC, id, 0, "CreateShip", new object[] { 1, 0, false });
        rival.Send(OperationCode.RPC, id, 0, "InitUpgrades", new object[] { 0f, 0f, 0f, 0, 0f });
        rival.Send(OperationCode.RPC, id, 0, "AddShipToGameOnPosition", new object[] { id });
        rival.Send(OperationCode.RPC, id, 0, "InitShip", new object[0]);
        rival.Send(OperationCode.RPC, id, 0, "SetShipName", new object[] { name });
    }

    static void RivalAt(float z)
    {
        // The third value is the z the game applies to the remote ship, as the first test's check
        // of transform.position.z == 150 shows; the other values are sent as they stand.
        rival.Send(OperationCode.SynchObject, 0, new object[] { 0f, 0f, z, 0f, 0f, 0f, 1, 1, 100, 5f, 0f, 0f, 0f, 0f, false, false, 0 });
    }

    // Job 24: lobby, quick join, ready states and countdown, the game; each client sees the other's ship made and
    // moved; the finish time shared, the prize, back to the online menu.
    [Fact]
    public void TwoPlayersMeetInTheLobbyAndRaceEachOtherThroughTheServer()
    {
        MultiplayerMainMenu menu;
        GameManager game = ToOnlineMenu(out menu);
        // With a 2-second lobby the countdown label reaches "1" well inside RunUntil's 20-second
        // limit.
        server.Matchmaker.LobbySeconds = 2;
        ConnectingPlayersMenu lobby = menu.MultiplayerRaceMenu.ConnectingPlayersMenu;
        using (rival = new Rival(game.server))
        {
            // The rival waits on the second track; the player looks on the first, and quick-joins the rival.
            rival.Send(OperationCode.FindNewGame, (int)game.multiplayer.multiplayer.MultiplayerDifficulty, 1, 0);
            Click(menu.MultiplayerModeBtn);
            EngineHost.RunFrame();
            Click(menu.MultiplayerRaceMenu.StartGameBtn);
            RunUntil(() => lobby.QuickJoinBtn.gameObject.activeSelf);
            Click(lobby.QuickJoinBtn);
            // The label is players in the lobby over its capacity; "2/5" means quick join put the
            // player into the rival's waiting game.
            RunUntil(() => lobby.ConnectedPlayersLabel.text == "2/5");
            Click(lobby.MultiplayerReady);
            // The rival joined first, so the first flag is its own (not ready) and the second is
            // the player's, set by the click.
            RunUntil(() => rival.Got(OperationCode.UserStatesChanged).Any(p => ((bool[])p[1]).SequenceEqual(new[] { false, true })));
            RunUntil(() => lobby.TimeLeftLabel.text == "1");
            RunUntil(() => game.CurrentModel != null && RaceKit.Rules.Player != null && rival.Got(OperationCode.GameCreated).Any());
            Assert.Equal("harbour", Application.loadedLevelName);
            // Single() also asserts the rival received exactly one GameCreated; its parameter 0 is
            // the id RivalShip uses.
            RivalShip((int)rival.Got(OperationCode.GameCreated).Single()[0], "Rival");
            rival.Send(OperationCode.Start);
            RunUntil(() => RaceKit.Rules.Player.IsStarted);

            ARace race = RaceKit.Rules;
            Ship other = race.Ships.Single(s => s != race.Player);
            Assert.True(other is RemoteShip && other.name == "Rival");
            RivalAt(150f);
            // The exact float comparison holds because the synched z is applied as sent, not
            // interpolated.
            RunUntil(() => other.transform.position.z == 150f);
            int me = game.server.MultiplayerGame.PlayerId;
            // me and mine identify the player's own ship as the rival sees it: sender id and
            // object id in each relayed event.
            int mine = game.server.MultiplayerGame.MultiplayerObjects.OfType<MultiplayerShip>().Single(m => m.Ship == race.Player).ObjectId;
            RaceKit.Next(race.Player);
            RaceKit.Next(race.Player);
            // The first Next goes to checkpoint 0 and the second to checkpoint 1, so the synched z
            // (array index 2) must be that checkpoint's 100.
            RunUntil(() => rival.Got(OperationCode.SynchObject).Any(p => (int)p[0] == me && (int)p[1] == mine && (float)((object[])p[2])[2] == 100f));
            Assert.Contains(rival.Got(OperationCode.InstantiateObject), p => (int)p[0] == me && (int)p[1] == mine && (string)p[2] == "MultiplayerShip");

            // First place on the easy ship pays the boot's 10 diamonds and 1000 coins.
            long hard = game.player.BigPoints, soft = game.player.SmallPoints;
            // LastCheckpoint is already set, so Laps runs exactly 3 × CheckpointCount Next calls
            // and the player finishes.
            RaceKit.Laps(race.Player, 3);
            SingleRaceSummaryWindow summary = race.Player.Hud.SingleRaceSummary;
            RunUntil(() => summary.gameObject.activeInHierarchy);
            Assert.Equal(1, race.Player.Stats.Place);
            Assert.Equal(hard + 10, game.player.BigPoints);
            Assert.Equal(soft + 1000, game.player.SmallPoints);
            // Read before Continue, which leaves the race scene.
            float time = race.Player.Stats.TotalTime;
            Click(summary.ContinueBtn);
            Loads<MultiplayerMainMenu>("test_multiplayer");
            RunUntil(() => rival.Got(OperationCode.ExitGame).Any(p => (int)p[0] == me));
            // The shared time is argument 2 of the RPC's argument array in parameter 3; Single()
            // also asserts it was sent once.
            object[] shared = rival.Got(OperationCode.RPC).Single(p => (string)p[2] == "TimeShared");
            Assert.Equal(time, (float)((object[])shared[3])[2]);
            Assert.Contains(rival.Got(OperationCode.RPC), p => (string)p[2] == "PositionConfirmed");
        }
    }

    // Job 24, the online destruction race: a rival who drops out leaves its ship to the game, which takes it over.
    [Fact]
    public void RivalLeavingTheDestructionRaceLeavesItsShipToTheMaster()
    {
        MultiplayerMainMenu menu;
        GameManager game = ToOnlineMenu(out menu);
        Click(menu.MultDestructModeBtn);
        EngineHost.RunFrame();
        Click(menu.MultiDestructModeMenu.StartGameBtn);
        ConnectingPlayersMenu lobby = menu.MultiDestructModeMenu.ConnectingPlayersMenu;
        using (rival = new Rival(game.server))
        {
            // "1/5" means the player alone is waiting before the rival joins.
            RunUntil(() => lobby.ConnectedPlayersLabel.text == "1/5");
            rival.Send(OperationCode.FindNewGame, (int)game.multiplayer.destructionM.MultiplayerDifficulty, 0, 1);
            // The rival is ready before it is counted, so the player's click is the last ready
            // state needed.
            rival.Send(OperationCode.ChangeReadyState, true);
            RunUntil(() => lobby.ConnectedPlayersLabel.text == "2/5");
            Click(lobby.MultiplayerReady);
            RunUntil(() => game.CurrentModel != null && RaceKit.Rules.Player != null && rival.Got(OperationCode.GameCreated).Any());
            Assert.IsType<MultiplayerDestructionRace>(RaceKit.Rules);
            RivalShip((int)rival.Got(OperationCode.GameCreated).Single()[0], "Rival");
            rival.Send(OperationCode.Start);
            RunUntil(() => RaceKit.Rules.Player.IsStarted);
        }
        // Leaving the using block disposed the rival, which disconnects its peer; its ship keeps
        // the name RivalShip gave it.
        MultiplayerShip left = game.server.MultiplayerGame.MultiplayerObjects.OfType<MultiplayerShip>().Single(m => m.Ship.name == "Rival");
        // Taking over means the game owns the object and drives it as AI rather than as a
        // RemoteShip.
        RunUntil(() => left.IsMyObject && left.IsAi);
        Assert.False(left.Ship is RemoteShip);
        Assert.True(left.Ship.Stats.WasPlayerDisconnected);
        Assert.Contains(left.Ship, RaceKit.Rules.Ships);

        // The ship left behind finishes first, then the player; the summary lists it as disconnected.
        RaceKit.Laps(left.Ship, 3);
        RaceKit.Laps(RaceKit.Rules.Player, 3);
        SingleRaceSummaryWindow summary = RaceKit.Rules.Player.Hud.SingleRaceSummary;
        RunUntil(() => summary.gameObject.activeInHierarchy);
        SingleRaceSummaryPlace first = summary.NamesGrid.GetComponentsInChildren<SingleRaceSummaryPlace>().First();
        // The left ship finished first, so the top row shows place "1." and, instead of "Rival",
        // "Disconnected".
        Assert.Equal(new[] { "1.", "Disconnected" }, new[] { first.PlaceLabel.text, first.NameLabel.text });

        // The connection drops: the online menu opens and tells of it.
        ((PhotonServer)game.server).Peer.Disconnect();
        // Both the menu scene and its InfoWindow are awaited, since the scene loads before the
        // window opens.
        RunUntil(() => Find<MultiplayerMainMenu>() != null && Find<MultiplayerMainMenu>().InfoWindow.gameObject.activeInHierarchy);
    }

    // The texts of a ranking column, top down.
    static string[] Rows(GameObject root) { return root.GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray(); }

    // Job 25: entry in diamonds, a kill, the prize; the result sent from the online menu and the rankings filled,
    // kills descending (weekly or total), times ascending.
    [Fact]
    public void KillMatchChargesItsEntryAndItsResultJoinsTheRankingsSortedByKillsOrTime()
    {
        MultiplayerMainMenu menu;
        GameManager game = ToOnlineMenu(out menu, OnlineScenes.ChinaBuild);
        // 25 diamonds, minus the 10 entry, gives the 15 checked after the game starts; the 30
        // prize then makes 45.
        game.player.BigPoints = 25;
        Click(menu.KillMatchMenuBtn[0]);
        EngineHost.RunFrame();
        Click(menu.KillMatchModeMenu.StartGameBtn);
        ConnectingPlayersMenu lobby = menu.KillMatchModeMenu.ConnectingPlayersMenu;
        // Random suffixes keep these accounts apart from any registered earlier on the shared
        // server, so the ranking rows checked below are this test's own.
        string name = "rival" + Guid.NewGuid().ToString("N").Substring(0, 6), other = "third" + Guid.NewGuid().ToString("N").Substring(0, 6);
        using (rival = new Rival(game.server, name))
        using (var third = new Rival(game.server, other))
        {
            RunUntil(() => lobby.ConnectedPlayersLabel.text == "1/5");
            rival.Send(OperationCode.FindNewGame, 0, 0, 1);
            rival.Send(OperationCode.ChangeReadyState, true);
            RunUntil(() => lobby.ConnectedPlayersLabel.text == "2/5");
            Click(lobby.MultiplayerReady);
            RunUntil(() => game.CurrentModel != null && RaceKit.Rules.Player != null && rival.Got(OperationCode.GameCreated).Any());
            // The easy kill match costs 10 diamonds to enter; first place pays 30.
            Assert.Equal(15, game.player.BigPoints);
            RivalShip((int)rival.Got(OperationCode.GameCreated).Single()[0], name);
            rival.Send(OperationCode.Start);
            QuickShop shop = RaceKit.Rules.Player.Hud.QuickShop;
            // The quick shop opens before the start; it is closed so the race can begin.
            RunUntil(() => shop.Show);
            Click(shop.CloseButton);
            RunUntil(() => RaceKit.Rules.Player.IsStarted);

            ARace race = RaceKit.Rules;
            Ship duke = RaceKit.Ship("Duke");
            RaceKit.Touch(race.Player.ShipFight.aiming, duke);
            EngineHost.RunFrames(160);
            // At most three rockets, each a press and release of the HUD button followed by a hit
            // on Duke; the loop ends early once Duke is destroyed.
            for (int shot = 0; shot < 3 && !duke.ShipEnergy.respawns.IsDestroyed; shot++)
            {
                UICamera.HostPress(race.Player.Hud.rocketsButton.gameObject, true);
                EngineHost.RunFrame();
                UICamera.HostPress(race.Player.Hud.rocketsButton.gameObject, false);
                RaceKit.Collide(UnityEngine.Object.FindObjectOfType<Rocket>(), duke);
                EngineHost.RunFrames(31);
            }
            Assert.Equal(1, race.Player.Stats.Frag);
            RaceKit.Laps(race.Player, 3);
            SingleRaceSummaryWindow summary = race.Player.Hud.SingleRaceSummary;
            RunUntil(() => summary.gameObject.activeInHierarchy);
            Assert.Equal("+30", summary.AddedHard.text);
            Assert.Equal(45, game.player.BigPoints);
            Click(summary.ContinueBtn);
            menu = Loads<MultiplayerMainMenu>("test_multiplayer");
            string me = game.server.User.Username;
            KillMatchRanking kills = menu.KillMatchRank;
            // Rankings load after the menu opens, so the test waits until the player's result tops
            // the total column.
            RunUntil(() => Rows(kills.totalRaceNamesRoot)[0] == me);
            Assert.Equal(new[] { me, "1" }, new[] { Rows(kills.lastRaceNamesRoot)[0], Rows(kills.lastRaceTimesRoot)[0] });

            // The rival's kills: 5 in a race ten days ago, 3 this week; the others' best times.
            server.Rankings.Clock = () => DateTime.UtcNow.AddDays(-10);
            // Service sends the queued result while the clock is still ten days back.
            rival.Send(OperationCode.SendRaceResults, 0, 1, 0f, 5);
            rival.Service();
            server.Rankings.Clock = () => DateTime.UtcNow;
            rival.Send(OperationCode.SendRaceResults, 0, 1, 0f, 3);
            rival.Send(OperationCode.SendRaceResults, 0, 0, 95.5f, 0);
            third.Send(OperationCode.SendRaceResults, 0, 0, 80.25f, 0);
            Click(kills.totalBtn);
            // Total keeps the rival's best, 5, not the sum 5+3; the third rival sent only a time,
            // so the last kill row stays empty.
            RunUntil(() => Rows(kills.totalRaceTimesRoot).SequenceEqual(new[] { "5", "1", "" }));
            Assert.Equal(new[] { name, me, "" }, Rows(kills.totalRaceNamesRoot));
            Click(kills.weaklyBtn);
            // The weekly column drops the ten-day-old 5 and keeps this week's 3.
            RunUntil(() => Rows(kills.weaklyRaceTimesRoot).SequenceEqual(new[] { "3", "1", "" }));

            Click(menu.SpeedMatchMenuBtn[0]);
            Click(menu.ChinaRankingBtn);
            // Times ascend: 80.25 before 95.5; the player sent no time, so only the two rivals are
            // listed.
            RunUntil(() => Rows(menu.SpeedMatchRank.totalRaceNamesRoot).SequenceEqual(new[] { other, name, "" }));
        }
    }
}
