using System;
using UnityEngine;
using Xunit;

// Job 23: accounts on the game server stand-in, from the start menu through the Photon client.
public class AccountsTests : GameTest
{
    // The popup that answers a refusal has an OK button, where the wait popup had a cancel one.
    static void Refused(InfoWindow info)
    {
        // The label turning to the localised OK marks the refusal; the extra 30 frames and the
        // asserts show the popup stays up and no scene change follows.
        RunUntil(() => info.OkButton.label.text == LanguageManager.Instance.getValue("ok"));
        EngineHost.RunFrames(30);
        Assert.True(info.Root.activeSelf);
        Assert.Equal("test_multiplayer_login", Application.loadedLevelName);
    }

    [Fact]
    public void AccountIsCreatedRefusedAWrongPasswordAndGetsItsPropertyBackAtTheNextLogin()
    {
        GameManager game = StartLaterRun();
        Click(Loads<ChoseMenu>("main").MultipplayerButton);
        Click(Loads<MultiplayerMainMenu>("test_multiplayer").BackToChoiceBtn);
        Assert.False(game.server.User.IsLoggedIn);

        string name = "pilot" + Guid.NewGuid().ToString("N").Substring(0, 8);
        LoginMenu login = Loads<LoginMenu>("test_multiplayer_login");
        Click(login.CreateAccountButton);
        login.CreateAccountMenu.LoginInput.text = name;
        login.CreateAccountMenu.PasswordInput.text = "secret";
        Click(login.CreateAccountMenu.CreateBtn);
        Loads<MultiplayerMainMenu>("test_multiplayer");
        game.player.setDataSaver(new RemoteDataSaver());
        game.player.nextShip();
        Click(Find<MultiplayerMainMenu>().BackToChoiceBtn);

        login = Loads<LoginMenu>("test_multiplayer_login");
        Click(login.CreateAccountButton);
        login.CreateAccountMenu.LoginInput.text = name;
        login.CreateAccountMenu.PasswordInput.text = "other";
        Click(login.CreateAccountMenu.CreateBtn);
        Refused(login.Info);
        Click(login.Info.OkButton);

        login.LoginInput.text = name;
        login.PasswordInput.text = "wrong";
        Click(login.LoginButton);
        Refused(login.Info);
        Click(login.Info.OkButton);

        // Ticking auto-login is what stores the name under savedLogin.
        Click(login.LoginAutoCheckbox);
        login.PasswordInput.text = "secret";
        Click(login.LoginButton);
        Loads<MultiplayerMainMenu>("test_multiplayer");
        Assert.Equal(name, PreferencesWrapper.loadStringPropery("savedLogin"));
        // Single player mode drops the selection back to index 0, and setting RemoteDataSaver
        // again restores the index 1 that nextShip stored for the account.
        game.setSinglePlayerMode();
        Assert.Equal(0, game.player.SelectedIndex);
        game.player.setDataSaver(new RemoteDataSaver());
        Assert.Equal(1, game.player.SelectedIndex);
    }
}
