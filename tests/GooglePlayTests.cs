/*
 * Plays one invited multiplayer match through to a Google Play achievement. After a later start,
 * the player is already authenticated. A Rival on the game's own server acts as the host: it
 * creates the game, sets up its ship by RPC and starts the race.
 */
using System;
using System.Linq;
using Gp6;
using UnityEngine;
using Xunit;

// Job 28: Google Play sign-in, a match the player is invited to, raced through the game server stand-in, and an
// achievement unlocked on Google Play.
public class GooglePlayTests : GameTest
{
    static Rival host;

    [Fact]
    public void SignedInPlayerAcceptsAnInvitationRacesTheHostAndUnlocksAnAchievement()
    {
        // The unlocked list is static, so ids left there by an earlier test would satisfy the
        // final wait at once.
        GPGSUnityPlugin.UnlockedAchievements.Clear();
        GameManager game = StartLaterRun();
        UICamera.HostClick(Loads<ChoseMenu>("main").MultipplayerButton.gameObject);
        MultiplayerMainMenu menu = Loads<MultiplayerMainMenu>("test_multiplayer");
        GooglePlayModel model = game.multiplayer.GooglePlayModel;
        Assert.True(model.IsPlayerAuthenticated);

        // Disposing the host at the end of the block removes it from Rival.All and disconnects its
        // peer.
        using (host = new Rival(game.server))
        {
            game.GooglePlay.SendMessage("OnInvitationReceived", "invitation_1");
            EngineHost.RunFrame();
            UICamera.HostClick(menu.PopupWindow.YesButton.gameObject);
            RunUntil(() => model.UserNames != null);
            // Send keys values by position, so the user names go as parameter 0 and the track
            // index 1 as parameter 1, which CurentTrackIndex must then show.
            host.Send(OperationCode.CreateNewGameCenterGame, model.UserNames.ToArray(), 1);
            RunUntil(() => game.CurrentModel == model && RaceKit.Rules.Player != null && host.Got(OperationCode.GameCreated).FirstOrDefault() != null);
            Assert.Equal(1, model.CurentTrackIndex);
            // Parameter 0 of the first GameCreated event is the game id that every following RPC
            // addresses.
            int id = (int)host.Got(OperationCode.GameCreated).FirstOrDefault()[0];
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
