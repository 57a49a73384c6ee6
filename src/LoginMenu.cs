/*
 * Runs the multiplayer login screen. Start resumes server event dispatch, watches for
 * disconnection, wires the buttons and checkboxes to settings, and starts an automatic login when
 * that is allowed. Each login path subscribes both result handlers, shows a waiting popup whose
 * button detaches them, and sends the request; the handler that fires detaches both again. Success
 * switches to multiplayer mode, saves credentials according to the settings and loads the
 * multiplayer menu scene. Failure shows an error popup.
 */
using UnityEngine;
using System;

public class LoginMenu : MonoBehaviour {
	public UIInput LoginInput;
	public UIInput PasswordInput;
	public UICheckbox RememberPasswordCheckbox;
	public UICheckbox LoginAutoCheckbox;
	public HUDButton RestorePasswordButton;
	public HUDButton LoginButton;
    public HUDButton QuickLoginButton;
	public HUDButton CreateAccountButton;
	public HUDButton BackButton;
	public PopupWindow Popup;
	public InfoWindow Info;

	public CreateAccountMenu CreateAccountMenu;
	public string OkText = "ok";
	public string Cancel = "cancel";
	public string UnsuccessfulLoginMessage;
	public string LoginWaitMessage;
	public string DisconnectedMessage = "disconnected";
	public string MultiplayerMenuSceneName;
	public string GameTypeSelectSceneName;

	private void Start() {
		// A load from the online menu held the server events; this menu consumes the login answers.
		GameManager.Instance.server.ResumeEventsDispatch();
		GameManager.Instance.server.Disconnected += HandleDisconnected;

		LoginButton.OnButtonUp += () => {
			Login();
		};

		BackButton.OnButtonUp += () => {
			// The disconnection handler is removed before disconnecting, so this deliberate
			// disconnect does not raise the disconnection popup.
			GameManager.Instance.server.Disconnected -= HandleDisconnected;
			GameManager.Instance.server.Disconnect();
			GameManager.Instance.LoadScene(GameTypeSelectSceneName);
		};

		CreateAccountButton.OnButtonUp += () => {
			CreateAccountMenu.Show();
		};

        QuickLoginButton.OnButtonUp += () => {
            FastLogin();
        };

        // Each checkbox shows the inverse of its setting and writes the inverse back, so checked
        // means the setting is off.
        LoginAutoCheckbox.isChecked = !GameManager.Instance.settings.AutoLogin;
        LoginAutoCheckbox.onStateChange += delegate(bool state) {
            GameManager.Instance.settings.AutoLogin = !state;
        };

		RememberPasswordCheckbox.isChecked = !GameManager.Instance.settings.RememberPassword;
		RememberPasswordCheckbox.onStateChange += delegate(bool state) {
			GameManager.Instance.settings.RememberPassword = !state;
		};

        // The saved password is filled when remembering is on, or when the automatic login below
        // will run.
        if (GameManager.Instance.settings.RememberPassword || (!GameManager.Instance.server.User.BlockAutologin && GameManager.Instance.settings.AutoLogin)) {
			PasswordInput.text = GameManager.Instance.settings.SavedPassword;
		}

		if (!GameManager.Instance.server.User.BlockAutologin && GameManager.Instance.settings.AutoLogin) {
			LoginInput.text = GameManager.Instance.settings.SavedLogin;
            GameManager.Instance.server.User.LoginSuccessful += HandleLoginSuccessful;
            GameManager.Instance.server.User.LoginUnsuccessful += HandleLoginUnsuccessful;
            Info.ShowLocalizedPopup(() => {
					GameManager.Instance.server.User.LoginSuccessful -= HandleLoginSuccessful;
					GameManager.Instance.server.User.LoginUnsuccessful -= HandleLoginUnsuccessful;
				}, LoginWaitMessage, Cancel);
			GameManager.Instance.server.User.AutoLogin();
		}

        // BlockAutologin suppresses the automatic login for this one Start only and is cleared
        // afterwards.
        GameManager.Instance.server.User.BlockAutologin = false;
	}

	private void UnsubscribeEvents() {
		GameManager.Instance.server.Disconnected -= HandleDisconnected;
	}

	private void HandleDisconnected(object sender, EventArgs e) {
		// Acknowledging the disconnection logs out and returns to the main menu scene.
		Info.ShowLocalizedPopup(() => BackToSelect(), DisconnectedMessage, "ok");
	}

	private void BackToSelect() {
		UnsubscribeEvents();
		GameManager.Instance.server.User.Logout();
		GameManager.Instance.LoadScene(GameManager.Instance.MainMenuSceneName);
	}

	public void Login() {
		GameManager.Instance.server.User.LoginSuccessful += HandleLoginSuccessful;
		GameManager.Instance.server.User.LoginUnsuccessful += HandleLoginUnsuccessful;
		Info.ShowLocalizedPopup(() => {
			GameManager.Instance.server.User.LoginSuccessful -= HandleLoginSuccessful;
			GameManager.Instance.server.User.LoginUnsuccessful -= HandleLoginUnsuccessful;
		}, LoginWaitMessage, Cancel);
		GameManager.Instance.server.User.Login(LoginInput.text, PasswordInput.text);
	}

	private void HandleLoginUnsuccessful(object sender, EventArgs e) {
		GameManager.Instance.server.User.LoginSuccessful -= HandleLoginSuccessful;
		GameManager.Instance.server.User.LoginUnsuccessful -= HandleLoginUnsuccessful;
		Info.Hide();
		Info.ShowLocalizedPopup(() => { }, UnsuccessfulLoginMessage, OkText);
	}

	private void HandleLoginSuccessful(object sender, EventArgs e) {
		GameManager.Instance.server.User.LoginSuccessful -= HandleLoginSuccessful;
		GameManager.Instance.server.User.LoginUnsuccessful -= HandleLoginUnsuccessful;
		GameManager.Instance.setMultiPlayerMode();
		// The password is stored if either remember or autologin is on, and the login name only
		// with autologin. These match the conditions under which Start refills them.
		if (GameManager.Instance.settings.RememberPassword || GameManager.Instance.settings.AutoLogin) {
			GameManager.Instance.settings.SavedPassword = PasswordInput.text;
		}

		if (GameManager.Instance.settings.AutoLogin) {
			GameManager.Instance.settings.SavedLogin = LoginInput.text;
		}

		// Disconnected is unhooked before the scene changes, so a later disconnection does not
		// reach this menu's popup.
		UnsubscribeEvents();
		GameManager.Instance.LoadScene(MultiplayerMenuSceneName);
	}

    private void FastLogin() {
        // Stores a preference making the quick login the default.
        PreferencesWrapper.savePropery("FastLoginAsDefault", true);
        GameManager.Instance.server.User.LoginSuccessful += HandleLoginSuccessful;
        GameManager.Instance.server.User.LoginUnsuccessful += HandleLoginUnsuccessful;
        Info.ShowLocalizedPopup(() => {
            GameManager.Instance.server.User.LoginSuccessful -= HandleLoginSuccessful;
            GameManager.Instance.server.User.LoginUnsuccessful -= HandleLoginUnsuccessful;
        }, LoginWaitMessage, Cancel);
        GameManager.Instance.server.User.FastLogin();
        // Only the disconnection handler is removed here. The result handlers stay attached until
        // one of them fires or the popup's button is used.
        UnsubscribeEvents();
    }
}
