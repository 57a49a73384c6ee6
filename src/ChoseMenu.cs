/*
 * Main choice menu that wires the single-player, multiplayer and quit buttons, shows the splash
 * once per launch, and drives the way into multiplayer. GoToMultiplayer subscribes to the server's
 * Connected and Disconnected events, shows a cancellable connecting popup and then connects.
 * HandleConnected either starts a fast login or loads the login scene. Each handler removes the
 * subscriptions it no longer needs, so a later connect, disconnect or login result does not
 * re-enter this menu. UnsubscribeEvents removes the level-loading, unlock and invitation
 * subscriptions when a level starts loading.
 */
using UnityEngine;
using System;

public class ChoseMenu : MonoBehaviour
{
    public HUDButton SinglePlayerButton;
    public HUDButton QuitBtn;
    public LockableButton MultipplayerButton;
    public string SingleplayerMenuSceneName;
    public string MultiplayerLoginMenuscene;
    public LoadingScreen LoadingScreenPrefab;
    public InfoWindow InfoPopup;
    public PopupWindow PopupWindow;

    public HUDButton SinglePlayerButtonChina;
    public HUDButton MultipplayerButtonChina;
    
    public string ServerConnectionText = "CONNECTING TO SERVER\nPLEASE WAIT...";
    public string ServerNoConnectionText = "UNABLE TO CONNECT TO SERVER";
    public string CancelText = "cancel";
    public string OkText = "ok";
    public string UnlockGameMsg = "unlockGame";
    public string QuitMessage = "doQuitGame";

    // Use this for initialization
    void Start()
    {
       GameManager.Instance.server.ResumeEventsDispatch();
       // Gives the single-player button the initial UI selection.
       UICamera.selectedObject = SinglePlayerButton.gameObject;
	  
        SinglePlayerButton.OnButtonUp += () => {
            GameManager.Instance.setSinglePlayerMode();
            GameManager.Instance.LoadScene(SingleplayerMenuSceneName);
        };

        SinglePlayerButtonChina.OnButtonUp += () => {

            GameManager.Instance.setSinglePlayerMode();
            GameManager.Instance.LoadScene(SingleplayerMenuSceneName);
        };

        MultipplayerButton.OnButtonUp += () => {
            GoToMultiplayer();
        };
        
        MultipplayerButtonChina.OnButtonUp += () => {
            
            GoToMultiplayer();
        };

        QuitBtn.OnButtonUp += ()=> {
            // The confirm action quits the application; the cancel action does nothing.
            PopupWindow.ShowLocalizedPopup(()=>Application.Quit(), () => {}, QuitMessage);
        };
        
        // show game logo
        if (GameManager.Instance.JustStarted) {
            // JustStarted is cleared at once, so the splash is shown only on the first Start after
            // launch and not when this scene is loaded again.
            GameManager.Instance.JustStarted = false;
            var loadingSplash = (LoadingScreen)Instantiate(LoadingScreenPrefab);
            loadingSplash.ShowAsSplash();
            
        }
        
        // The multiplayer button starts unlocked here; HandleGameUnlocked applies the same call
        // when the unlock event fires.
        MultipplayerButton.Lock(false);

        GameManager.Instance.LevelLoadingEvent += HandleLevelLoadingEvent;
        GameManager.Instance.DemoLockManager.GameUnlocked += HandleGameUnlocked;
        
        
        Debug.Log(string.Format("use GC: {0}", GameManager.Instance.multiplayer.UseGameCenter));
        Debug.Log(string.Format("GC available: {0}", GameManager.Instance.multiplayer.GameCenter != null));
        
        // Google Play service subscribing
        if (GameManager.Instance.GooglePlay != null && GameManager.Instance.GooglePlay.UseGooglePlay)
        {
            // This subscription is made only when Google Play is present and enabled, and
            // UnsubscribeEvents checks the same condition before removing it.
            GameManager.Instance.GooglePlay.InvitationReceived += HandleGooglePlayInvitation;
            GameManager.Instance.GooglePlay.Authenticate();
        }
    }

    /// <summary>
    /// Asks the player to accept an invitation. On accept, it creates a MultiplayerMenuSurvival
    /// object set to return to the GameCenter submenu, sets autostart and invited on the GameCenter
    /// model, and starts the connection sequence.
    /// </summary>
    void HandleGameCenterInvitation()
    {
        PopupWindow.ShowLocalizedPopup(() => {
            var go = new GameObject("_multiplayerMenuSurvival", typeof(MultiplayerMenuSurvival));
            var mms = go.GetComponent<MultiplayerMenuSurvival>();
            mms.LastMenu = MultiplayerMenuSurvival.SubMenuType.GameCenter;
            GameManager.Instance.multiplayer.GameCenter.AutostartGame = true;
            GameManager.Instance.multiplayer.GameCenter.WasInvited = true;
            GoToMultiplayer();
        }, () => {}, "acceptInvitation");
    }
    
    /// <summary>
    /// Same flow as the GameCenter handler, but it targets the Google Play submenu and model; the
    /// string argument is not read.
    /// </summary>
    void HandleGooglePlayInvitation(string obj)
    {
        PopupWindow.ShowLocalizedPopup(() => {
            var go = new GameObject("_multiplayerMenuSurvival", typeof(MultiplayerMenuSurvival));
            var mms = go.GetComponent<MultiplayerMenuSurvival>();
            mms.LastMenu = MultiplayerMenuSurvival.SubMenuType.GooglePlay;
            GameManager.Instance.multiplayer.GooglePlayModel.AutostartGame = true;
            GameManager.Instance.multiplayer.GooglePlayModel.WasInvited = true;
            GoToMultiplayer();
        }, () => {}, "acceptInvitation");
    }
    
    void GoToMultiplayer()
    {
        // The handlers are subscribed before Connect is called, so a result raised during Connect
        // is still caught. The popup's cancel action removes both handlers and disconnects.
        GameManager.Instance.server.Connected += HandleConnected;
        GameManager.Instance.server.Disconnected += HandleDisconnected;
        
        InfoPopup.ShowLocalizedPopup(
            () => {
            GameManager.Instance.server.Connected -= HandleConnected;
            GameManager.Instance.server.Disconnected -= HandleDisconnected;
            GameManager.Instance.server.Disconnect();
        }, ServerConnectionText, CancelText);
            
        GameManager.Instance.server.Connect();
    }
    
    void HandleGameUnlocked (object sender, EventArgs e)
    {
        MultipplayerButton.Lock(false);
    }
    
    void UnsubscribeEvents()
    {  
        GameManager.Instance.DemoLockManager.GameUnlocked -= HandleGameUnlocked;
        GameManager.Instance.LevelLoadingEvent -= HandleLevelLoadingEvent;
        if (GameManager.Instance.GooglePlay != null && GameManager.Instance.GooglePlay.UseGooglePlay) 
        {
            GameManager.Instance.GooglePlay.InvitationReceived -= HandleGooglePlayInvitation;
        }
    }
    /// <summary>
    /// Runs when any level starts loading, so this menu's handlers are detached from the
    /// GameManager objects before the scene changes.
    /// </summary>
    void HandleLevelLoadingEvent (object sender, EventArgs e)
    {
        UnsubscribeEvents();
    }

    private void HandleDisconnected(object sender, EventArgs e)
    {
        // The connection failed or dropped. Both handlers are removed, and the connecting popup is
        // replaced by an error popup whose OK does nothing.
        GameManager.Instance.server.Connected -= HandleConnected;
        GameManager.Instance.server.Disconnected -= HandleDisconnected;
        InfoPopup.Hide();
        InfoPopup.ShowLocalizedPopup(()=>{ return; }, ServerNoConnectionText, OkText);
    }
    
    
    void HandleConnected(object sender, EventArgs e)
    {
        // Only Connected is removed here. Disconnected stays subscribed during a fast login, so a
        // drop still shows the error popup.
        GameManager.Instance.server.Connected -= HandleConnected;
        
        // The FastLoginAsDefault preference reads as true when it was never saved.
        bool isFastLogin = PreferencesWrapper.loadBoolPropery("FastLoginAsDefault", true);
        if (isFastLogin)
        {
            InfoPopup.Hide();
            // Reopens the popup as a connecting notice during login; its OK action drops the
            // disconnect handler and disconnects.
            InfoPopup.ShowLocalizedPopup(() => {
                GameManager.Instance.server.Disconnected -= HandleDisconnected;
                GameManager.Instance.server.Disconnect();
            }, ServerConnectionText, OkText);
            FastLogin();
        }
        else
        {
            // Without fast login, the disconnect handler is removed before the login scene is
            // loaded.
            GameManager.Instance.server.Disconnected -= HandleDisconnected;
            GameManager.Instance.LoadScene(MultiplayerLoginMenuscene);
        }
    }
    

    
    void FastLogin()
    {
        GameManager.Instance.server.User.LoginSuccessful += HandleLoginSuccessful;
        GameManager.Instance.server.User.LoginUnsuccessful += HandleLoginUnsuccessful;
        
        GameManager.Instance.server.User.FastLogin();
    }
    
    void HandleLoginSuccessful(object sender, EventArgs e)
    {
        // All three remaining subscriptions are removed, and multiplayer mode is set before the
        // multiplayer menu scene named by GameManager is loaded.
        GameManager.Instance.server.Disconnected -= HandleDisconnected;
        GameManager.Instance.server.User.LoginSuccessful -= HandleLoginSuccessful;
        GameManager.Instance.server.User.LoginUnsuccessful -= HandleLoginUnsuccessful;
        GameManager.Instance.setMultiPlayerMode();
        GameManager.Instance.LoadScene(GameManager.Instance.MultiplayerMenuSceneName);
    }
    
    /// <summary>
    /// The login handlers and the disconnect handler are removed before switching to the login
    /// scene.
    /// </summary>
    void HandleLoginUnsuccessful(object sender, EventArgs e)
    {
        GameManager.Instance.server.Disconnected -= HandleDisconnected;
        GameManager.Instance.server.User.LoginSuccessful -= HandleLoginSuccessful;
        GameManager.Instance.server.User.LoginUnsuccessful -= HandleLoginUnsuccessful;
        GameManager.Instance.LoadScene(MultiplayerLoginMenuscene);
    }
    
    public void TryToUnlockGame()
    {
        // Requests a purchase of the shop's unlockGame item by its ID; the result is not checked
        // here.
        GameManager.Instance.shop.buyItem(GameManager.Instance.shop.unlockGame.getID());
    }
}
