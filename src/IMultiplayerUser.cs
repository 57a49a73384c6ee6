using System;
using UnityEngine;

public interface IMultiplayerUser
{
    /// <summary>
    /// Login and Register return void, so success or failure only reaches callers through these
    /// four events.
    /// </summary>
    event System.EventHandler LoginSuccessful;
    event System.EventHandler LoginUnsuccessful;
    event System.EventHandler RegisterSuccessful;
    event System.EventHandler RegisterUnsuccessful;
    /// <summary>
    /// Gets or sets the parent.
    /// </summary>
    /// <value>The parent.</value>
    AServer Parent { get; set; }

    bool IsLoggedIn { get; set; }
    String Username { get; }

    void Login(String Username, String password);

    void AutoLogin();

    void Register(String username, String password);

    void SaveProperty(String key, String value);

    String GetProperty(String key);

    void Logout();

    /// <summary>
    /// A settable flag; this interface leaves its effect on AutoLogin to the implementer.
    /// </summary>
    bool BlockAutologin { get; set; }

    /// <summary>
    /// Login silently without showing login mask.
    /// </summary>
    void FastLogin();
}
