using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ExitGames.Client.Photon;
using Gp6;
using UnityEngine;
using Xunit;

// Job 28: Google Play sign-in, a match the player is invited to, raced through the game server stand-in, and an
// achievement unlocked on Google Play.
public class GooglePlayTests : GameTest
{
    // The inviting player's client on its own Photon peer, speaking the server's protocol as PhotonMultiplayerGame does.
    sealed class Host : IPhotonPeerListener, IDisposable
    {
        readonly PhotonPeer peer;
        readonly List<EventData> events = new List<EventData>();

        public Host(AServer like)
        {
            peer = new PhotonPeer(this, ConnectionProtocol.Udp);
            peer.Connect(((PhotonServer)like).ServerAdress, ((PhotonServer)like).ApplicationName);
        }

        public void Send(OperationCode code, params object[] values)
        {
            var parameters = new Dictionary<byte, object>();
            for (int i = 0; i < values.Length; i++) parameters.Add((byte)i, values[i]);
            peer.OpCustom((byte)code, parameters, true);
        }

        public void Service() { peer.Service(); }

        public object[] Got(OperationCode code)
        {
            lock (events) return events.Where(e => e.Code == (byte)code).Select(e => e.Parameters.OrderBy(p => p.Key).Select(p => p.Value).ToArray()).FirstOrDefault();
        }

        public void OnEvent(EventData e) { lock (events) events.Add(e); }
        public void DebugReturn(DebugLevel level, string message) { }
        public void OnOperationResponse(OperationResponse response) { }
        public void OnStatusChanged(StatusCode status) { }
        public void Dispose() { peer.Disconnect(); }
    }

    static Host host;

    // Photon's service threads run in real time, the engine's clock per frame.
    static void RunUntil(Func<bool> done)
    {
        for (var end = DateTime.Now.AddSeconds(10); !done() && DateTime.Now < end; Thread.Sleep(2))
        {
            if (host != null) host.Service();
            EngineHost.RunFrame();
        }
        Assert.True(done());
    }

    static T Loads<T>(string scene) where T : Component
    {
        RunUntil(() => Application.loadedLevelName == scene && UnityEngine.Object.FindObjectOfType(typeof(T)) != null);
        EngineHost.RunFrame();
        return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
    }

    [Fact]
    public void SignedInPlayerAcceptsAnInvitationRacesTheHostAndUnlocksAnAchievement()
    {
        GPGSUnityPlugin.UnlockedAchievements.Clear();
        PreferencesWrapper.savePropery(GameManager.LANGUAGE_SELECTED_KEY, true);
        PreferencesWrapper.savePropery("FIRSTRUNEVER", true);
        GameManager game = StartGame();
        UICamera.HostClick(Loads<ChoseMenu>("main").MultipplayerButton.gameObject);
        MultiplayerMainMenu menu = Loads<MultiplayerMainMenu>("test_multiplayer");
        GooglePlayModel model = game.multiplayer.GooglePlayModel;
        Assert.True(model.IsPlayerAuthenticated);

        using (host = new Host(game.server))
        {
            game.GooglePlay.SendMessage("OnInvitationReceived", "invitation_1");
            EngineHost.RunFrame();
            UICamera.HostClick(menu.PopupWindow.YesButton.gameObject);
            RunUntil(() => model.UserNames != null);
            host.Send(OperationCode.CreateNewGameCenterGame, model.UserNames.ToArray(), 1);
            RunUntil(() => game.CurrentModel == model && RaceKit.Rules.Player != null && host.Got(OperationCode.GameCreated) != null);
            Assert.Equal(1, model.CurentTrackIndex);
            int id = (int)host.Got(OperationCode.GameCreated)[0];
            host.Send(OperationCode.InstantiateObject, 0, "MultiplayerShip");
            host.Send(OperationCode.RPC, id, 0, "CreateShip", new object[] { 1, 0, false });
            host.Send(OperationCode.RPC, id, 0, "InitUpgrades", new object[] { 0f, 0f, 0f, 0, 0f });
            host.Send(OperationCode.RPC, id, 0, "AddShipToGameOnPosition", new object[] { id });
            host.Send(OperationCode.RPC, id, 0, "InitShip", new object[0]);
            host.Send(OperationCode.Start);
            RunUntil(() => RaceKit.Rules.Player.IsStarted);
            RaceKit.Laps(RaceKit.Rules.Player, 3);
            RunUntil(() => GPGSUnityPlugin.UnlockedAchievements.Contains(game.AchievementManager.NeverAlone.GetGooglePlayId()));
        }
    }
}
