/*
 * Drives the account-registration panel. The create button subscribes to the server user's
 * register-success and register-failure events, sends the typed login and password, shows a
 * waiting popup and tweens the panel out. The popup's button action drops both subscriptions.
 * Whichever result handler fires also removes both, so a later attempt does not run the handlers
 * twice. Success hands the credentials to LoginMenu and logs in; failure shows an error popup.
 */
using UnityEngine;

public class CreateAccountMenu : MonoBehaviour {
	public LoginMenu LoginMenu;

	public HUDButton CancelBtn;
	public HUDButton CreateBtn;

	public InfoWindow Info;

	public GameObject Root;

	public UIInput LoginInput;
	public UIInput PasswordInput;

	public string RegisterWaitMessage;
	public string UnsuccessfulRegisterMessage;
	public string OK = "ok";
	public string Cancel = "cancel";

	private void Start() {
		CancelBtn.OnButtonUp += () => {
			Hide();
		};

		CreateBtn.OnButtonUp += () => {
			// Both handlers are attached before the request goes out, and only one of the two
			// events is expected per attempt.
			GameManager.Instance.server.User.RegisterUnsuccessful += HandleRegisterUnsuccessful;
			GameManager.Instance.server.User.RegisterSuccessful += HandleRegisterSuccessful;
			GameManager.Instance.server.User.Register(LoginInput.text, PasswordInput.text);
			// The first argument is the action for the popup's button, labelled with Cancel; it
			// detaches the handlers so a reply after cancelling is ignored.
			Info.ShowLocalizedPopup(()=> {
				                        GameManager.Instance.server.User.RegisterUnsuccessful -= HandleRegisterUnsuccessful;
				                        GameManager.Instance.server.User.RegisterSuccessful -= HandleRegisterSuccessful;
			                        }, RegisterWaitMessage, Cancel);
			Hide();
		};
	}

	private void HandleRegisterSuccessful(object sender, System.EventArgs e) {
		GameManager.Instance.server.User.RegisterUnsuccessful -= HandleRegisterUnsuccessful;
		GameManager.Instance.server.User.RegisterSuccessful -= HandleRegisterSuccessful;

		GA.API.Design.NewEvent("Multiplayer Account Created");
		// The new credentials go into the login menu's fields, and its Login reuses that menu's
		// own success and failure handling.
		LoginMenu.LoginInput.text = LoginInput.text;
		LoginMenu.PasswordInput.text = PasswordInput.text;
		Info.Hide();
		LoginMenu.Login();
	}

	private void HandleRegisterUnsuccessful(object sender, System.EventArgs e) {
		GameManager.Instance.server.User.RegisterUnsuccessful -= HandleRegisterUnsuccessful;
		GameManager.Instance.server.User.RegisterSuccessful -= HandleRegisterSuccessful;
		Info.Hide();
		// The waiting popup is closed first; the failure popup's button does nothing beyond
		// closing it.
		Info.ShowLocalizedPopup(() => { }, UnsuccessfulRegisterMessage, OK);
	}

	public void Show() {
		TweenHierarchy(Root, true);
	}

	public void Hide() {
		TweenHierarchy(Root, false);
	}

	/// <summary>
	/// A null target falls back to this component's object. Only tweeners whose tweenGroup equals
	/// the argument (default 0) are played, forward for Show and reversed for Hide. An inactive
	/// object is activated once, before its first matching tween, since tweens on an inactive
	/// hierarchy would not run. With no tweener found, nothing happens, not even activation.
	/// </summary>
	private void TweenHierarchy(GameObject tweenTarget, bool forward, int tweenGroup = 0) {
		GameObject go = tweenTarget == null ? gameObject : tweenTarget;
		UITweener[] tweens = go.GetComponentsInChildren<UITweener>();

		// If there is a valid object, process it
		if (tweens.Length > 0) {
			bool activated = false;

			for (int i = 0, imax = tweens.Length; i < imax; ++i) {
				UITweener tween = tweens[i];

				// If the tweener's group matches, we can work with it
				if (tween.tweenGroup == tweenGroup) {
					if (!activated && !NGUITools.GetActive(go)) {
						// Ensure that the game object is active
						activated = true;
						NGUITools.SetActive(go, true);
					}

					// Play the tweener
					tween.Play(forward);
				}
			}
		}
	}
}
