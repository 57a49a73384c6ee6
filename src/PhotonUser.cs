/*
 * Handles account operations over the PhotonServer peer. Login, FastLogin, Register, Logout and
 * SaveProperty each send one custom operation, with parameter 0 holding the name or key and
 * parameter 1 the password, device identifier or value. Answers come back later as events through
 * the server's EventRecived, which HandleEventRecived turns into the IsLoggedIn flag, the
 * Properties map and the four result events. The remaining handlers form a chain that, after a
 * failed login, registers the same name with an empty password and logs in again.
 */
using UnityEngine;
using ExitGames.Client.Photon;
using System;
using System.Collections.Generic;
using Gp6;

public class PhotonUser: IMultiplayerUser
{
    public Dictionary<string, string> Properties;
    public string UniquieIdentifier;
    public string DeviceName;

    public PhotonUser(PhotonServer parent)
    {
        IsLoggedIn = false;
        Parent = parent;
        parent.EventRecived += HandleEventRecived;

        // The device identifier becomes the FastLogin credential, and the device name its default
        // username.
        UniquieIdentifier = SystemInfo.deviceUniqueIdentifier;
        DeviceName = SystemInfo.deviceName;
        // Example: a name containing "Unknown" in any letter case is replaced by the device model.
        if(string.IsNullOrEmpty(DeviceName) || DeviceName.ToLower().Contains("unknown"))
        {
            DeviceName = SystemInfo.deviceModel;
        }
    }

    public event EventHandler LoginSuccessful;

    public event EventHandler LoginUnsuccessful;

    public event EventHandler RegisterSuccessful;

    public event EventHandler RegisterUnsuccessful;

    public void Login(string username, string password)
    {
        Debug.Log(string.Format("PhotonUser.Login. Username = {0}.", username));
        Debug.Log(StackTraceUtility.ExtractStackTrace());
        // Returns silently when not connected, so no result event follows.
        if (!Parent.IsConnected) return;

        // Username is set before the server answers and stays set even if the login fails.
        Username = username;

        // Sent reliably on channel 0 with encryption requested, as are all account operations
        // except SaveProperty.
        var _parameters = new Dictionary<byte, object>();
        _parameters.Add(0, Username);
        _parameters.Add(1, password);

        (Parent as PhotonServer).Peer.OpCustom((byte)OperationCode.Login, _parameters, true, 0, true);
    }

    public void AutoLogin()
    {
        Login(GameManager.Instance.settings.SavedLogin, GameManager.Instance.settings.SavedPassword);
    }

	public void FastLogin()
	{
		Debug.Log(string.Format("PhotonUser.FastLogin." + (GameManager.Instance.multiplayer.UseGameCenter ? " Using GameCenter" : " Using device name = " + DeviceName)));
		Debug.Log(StackTraceUtility.ExtractStackTrace());
		if (!Parent.IsConnected) return;

		// Uses the Game Center alias only when Game Center is enabled, present and authenticated;
		// otherwise it uses the device name.
		Username = GameManager.Instance.multiplayer.UseGameCenter && GameManager.Instance.multiplayer.GameCenter != null && GameManager.Instance.multiplayer.GameCenter.PlayerAuthenticated ? GameManager.Instance.multiplayer.GameCenter.GetGameCenterAlias() : DeviceName;

		var _parameters = new Dictionary<byte, object>();
		_parameters.Add(0, Username);
		_parameters.Add(1, UniquieIdentifier);

		(Parent as PhotonServer).Peer.OpCustom((byte)OperationCode.FastLogin, _parameters, true, 0, true);
	}

    public void Register(string username, string password)
    {
        Debug.Log(RuntimeUtils.Normalize(username));
        // Ignored when disconnected or already logged in; registering does not change Username.
        if (!Parent.IsConnected || IsLoggedIn) return;

        var _parameters = new Dictionary<byte, object>();
        _parameters.Add(0, username);
        _parameters.Add(1, password);

        (Parent as PhotonServer).Peer.OpCustom((byte)OperationCode.Register, _parameters, true, 0, true);
    }

    public void Logout()
    {
        // Cleared locally first, so the user counts as logged out even when nothing is sent.
        IsLoggedIn = false;
        
        if ((Parent as PhotonServer).IsConnected)
        {
            (Parent as PhotonServer).Peer.OpCustom((byte)OperationCode.Logout, new Dictionary<byte, object>(), true, 0, true);
        }
    }

    public void SaveProperty(string key, string value)
    {
        // Updates the local copy, then sends the pair reliably without the encryption flag;
        // Properties must already hold the map received at login.
        if (Properties.ContainsKey(key))
        {
            Properties[key] = value;
        }
        else
        {
            Properties.Add(key, value);
        }

        var _parameters = new Dictionary<byte, object>();
        _parameters.Add(0, key);
        _parameters.Add(1, value);

        (Parent as PhotonServer).Peer.OpCustom((byte)OperationCode.SetProperty, _parameters, true);
    }

    public string GetProperty(string key)
    {
        // A missing key gives an empty string rather than an exception.
        return Properties.ContainsKey(key) ? Properties[key] : string.Empty;
    }

    public AServer Parent
    {
        get;
        set;
    }

    public bool IsLoggedIn
    {
        get;
        set;
    }

    public bool BlockAutologin
    {
        get;
        set;
    }

    public string Username
    {
        get;
        private set;
    }

    protected virtual void OnLoginSuccessful(EventArgs e)
    {
        if (LoginSuccessful != null)
            LoginSuccessful(this, e);
    }

    protected virtual void OnLoginUnsuccessful(EventArgs e)
    {
        if (LoginUnsuccessful != null)
            LoginUnsuccessful(this, e);
    }

    protected virtual void OnRegisterSuccessful(EventArgs e)
    {
        if (RegisterSuccessful != null)
            RegisterSuccessful(this, e);
    }

    protected virtual void OnRegisterUnsuccessful(EventArgs e)
    {
        if (RegisterUnsuccessful != null)
            RegisterUnsuccessful(this, e);
    }

    void HandleEventRecived(object sender, PhotonEventArgs e)
    {
        // Event codes reuse OperationCode values, and the server's reply code decides which result
        // event fires.
        switch (e.EventData.Code)
        {
			case (byte)OperationCode.Login:
				IsLoggedIn = true;
				// Parameter 0 of the login event carries the user's property map, replacing any
				// earlier one.
				Properties = (Dictionary<string, string>)(e.EventData.Parameters[0]);
				OnLoginSuccessful(new EventArgs());
				break;
			case (byte)OperationCode.LoginUnsuccessful:
				IsLoggedIn = false;
				OnLoginUnsuccessful(new EventArgs());
				break;
			case (byte)OperationCode.Register:
				// A Register code reports a failed registration; success arrives as
				// RegisterSuccessful.
				OnRegisterUnsuccessful(new EventArgs());
				break;
			case (byte)OperationCode.RegisterSuccessful:
				OnRegisterSuccessful(new EventArgs());
				break;

			default:

                break;
        }
    }

    void HandleLoginSuccessful(object sender, EventArgs e)
    {
        // Each handler in the chain unsubscribes itself and its pair before acting, so a later
        // result does not trigger it again.
        GameManager.Instance.server.User.LoginSuccessful -= HandleLoginSuccessful;
        GameManager.Instance.server.User.LoginUnsuccessful -= HandleLoginUnsuccessful;
    }

    void HandleLoginUnsuccessful(object sender, EventArgs e)
    {
        GameManager.Instance.server.User.LoginSuccessful -= HandleLoginSuccessful;
        GameManager.Instance.server.User.LoginUnsuccessful -= HandleLoginUnsuccessful;

        // Subscribes for the register result, then registers the remembered Username with an empty
        // password.
        GameManager.Instance.server.User.RegisterSuccessful += HandleRegisterSuccessful;
        GameManager.Instance.server.User.RegisterUnsuccessful += HandleRegisterUnsuccessful;
        GameManager.Instance.server.User.Register(Username, string.Empty);
    }

    void HandleRegisterSuccessful(object sender, EventArgs e)
    {
        GameManager.Instance.server.User.RegisterSuccessful -= HandleRegisterSuccessful;
        GameManager.Instance.server.User.RegisterUnsuccessful -= HandleRegisterUnsuccessful;

        // Registration succeeded, so the same name is logged in with the same empty password.
        GameManager.Instance.server.User.Login(Username, string.Empty);
    }

    void HandleRegisterUnsuccessful(object sender, EventArgs e)
    {
        GameManager.Instance.server.User.RegisterSuccessful -= HandleRegisterSuccessful;
        GameManager.Instance.server.User.RegisterUnsuccessful -= HandleRegisterUnsuccessful;

        // The chain ends here with only a log message.
        Debug.Log("Nie powiodlo sie ani zalogowanie, ani utworzenie konta");
    }
}
