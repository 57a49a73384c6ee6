/*
 * Drives the multiplayer main menu scene: it wires every menu button, shows the player's ship
 * model and currency labels, and reacts to server disconnects, purchases and invitations.
 * _prevMenu is the central state. Button handlers set it when a sub-menu opens, and SwitchPrevMenu
 * uses it to hide or show that sub-menu whenever the garage, shop, music or settings panels take
 * over. Before the scene is left, UnsubscribeEvents detaches the GameManager event handlers. On
 * level loading, CreateMenuSurvival leaves a MultiplayerMenuSurvival object holding _prevMenu, and
 * Start reads LastMenu from any such object it finds, then destroys it. Start also grants the
 * welcome or daily prize and starts a once-per-second connection check.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
public class MultiplayerMainMenu : MonoBehaviour 
{
	/// <summary>
	/// Preference key read only in DailyPrize; while it loads as false, accepting the daily prize
	/// is followed by a tutorial suggestion.
	/// </summary>
	private const string KEY_WAS_GIVEN_ONE_TIME_BONUS = "OneTimeBonusGiven";
	// Label displaying the player total cash.
	public UILabel CashAmmountLabel;
	public UILabel HardCashAmmountLabel;
	public UILabel UsernameLabel;
	
	/// <summary>
	/// Text passed to InfoWindow.ShowLocalizedPopup by HandleDisconnected; accepting that popup
	/// logs out and loads the main menu scene.
	/// </summary>
	public string DisconnectedMessage = "disconnected";
	
	public HUDButton QuitBtn;
	public HUDButton FacebookBtn;
	public HUDButton WeldedexGamesBtn;
	public HUDButton MoreGamesBtn;
	public HUDButton GameCenterBtn;
	public UIGrid TopButtonsGrid;
	public UIGrid BottomButtonsGrid;
	
	public HUDButton GarageBtn;
	public HUDButton GarageBackBtn;
	
	public HUDButton FeedbackButton;
	public HUDButton ChinaRankingBtn;
	public GameObject MainMenuRoot;
	public GameObject GhostHierarchyRoot;
	public GameObject MultiplayerHierarchyRoot;
	public GameObject GameCenterMatchHierarchyRoot;
	public GameObject GooglePlayMatchHierarchyRoot;
	public GameObject GarageHierarchyRoot;
	public GameObject ShopHierarchyRoot;
	public GameObject BetHierarchyRoot;
	public GameObject SpeedMatchMenuHierarchyRoot;
	public GameObject KillMatchMenuHierarchyRoot;
	public GameObject MulitDestructionMenuHierarchyRoot;
	public GameObject TutorialMenuHierarchyRoot;

	public HUDButton GameCenterMatchModeBtn;
	public HUDButton GameCenterMatchModeBackBtn;

	public HUDButton GooglePlayMatchModeBtn;
	public HUDButton GooglePlayMatchModeBackBtn;
	
	public HUDButton ShopBtn;
	public HUDButton ShopBackBtn;
	public HUDButton GhostModeBtn;
	public HUDButton GhostModeBackBtn;
	public HUDButton BetModeBtn;
	public HUDButton BetModeBackBtn;
	public HUDButton MultiplayerModeBtn;
	public HUDButton MultiplayerModeBackBtn;
	public HUDButton MultDestructModeBtn;
	public HUDButton MultDestructModeBackBtn;
	public HUDButton BackToChoiceBtn;
	public HUDButton MainMenuBackBtn;
	public HUDButton MusicBtn;
	public HUDButton SettingsBtn;
	public HUDButton SettingsBackBtn;
	public HUDButton MusicBackBtn;
	public HUDButton TutorialBtn;
	public HUDButton TutorialBackBtn;

    public HUDButton[] SpeedMatchMenuBtn;
    public HUDButton SpeedMatchMenuBackBtn;

    public HUDButton[] KillMatchMenuBtn;
    public HUDButton KillMatchMenuBackBtn;

    /// <summary>
    /// Written only by SetToSpeedMatch and SetToKillMatch; nothing else here reads it.
    /// </summary>
    private bool isSpeedModeSelect = true;
	

	/// <summary>
	/// Filled in Start from the instantiated Garage prefab. ShowShip searches it by name, so it
	/// must be set before the first ShowShip call.
	/// </summary>
	protected GameObject[] ShipModels;
    public PopupWindow PopupWindow;
    public InfoWindow InfoWindow;
    // Menu residing as a gameobject child.
    public SettingsMenu SettingMenu;
    public GhostRaceMenu GhostRaceMenu;
    public MultiplayerRaceMenu MultiplayerRaceMenu;
    public GameCenterMatchMenu GameCenterMatchMenu;
    public GooglePlayMatchMenu GooglePlayMatchMenu;
    public SpeedMatchMenu SpeedMatchModeMenu;
    public KillMatchMenu KillMatchModeMenu;
    public MultiDestructionMenu MultiDestructModeMenu;
    public SpeedMatchRanking SpeedMatchRank;
    public KillMatchRanking KillMatchRank;

    public string QuitMessage;
	/// <summary>
	/// True while the garage panel is open. The garage, shop, music and settings handlers clear it
	/// and close the garage, so garage and shop are never both flagged open by these handlers.
	/// </summary>
	private bool _isGarageOpen;
	/// <summary>
	/// True while the shop panel is open; cleared by the garage, shop back, music and settings
	/// handlers and set by ShopBtn and OpenShop.
	/// </summary>
	private bool _isShopOpen;
	/// <summary>
	/// Sub-menu currently shown over the main menu, or None when the main menu itself is visible.
	/// Garage, shop, music and settings pass it to SwitchPrevMenu to hide that sub-menu and to
	/// restore it on their back buttons.
	/// </summary>
	private MultiplayerMenuSurvival.SubMenuType _prevMenu;
	public CameraRotator CameraRotator;
	
	public GameObject GaragePrefab;
    public ShopMenu ShopMenu;
    public PlaylistMenu PlaylistMenu;
	public string welcomePrizeMsg = "welcomeYouHaveBeenRewarded";
	public string welcomePrizeChinaMsg = "welcomeYouHaveBeenRewardedChina";
    public string TutorialMessage;
    public string DailyPrizeMsg = "congratulationsYouHaveBeenRewarded";

	/// <summary>
	/// Picks the prize text by deploy type, so ChinaF2P builds get their own welcome message key
	/// while every other deploy type shares the default one.
	/// </summary>
	public string WelcomePrizeMsg {
		get {
			if(GameManager.Instance.GameDeployType == GameType.ChinaF2P)
			{
				return welcomePrizeChinaMsg;
			}
			else
			{
				return welcomePrizeMsg;
			}
		}
	}


	/// <summary>
	/// Instance created from GaragePrefab in Start; its Garage component supplies ShipModels and
	/// the transform that CameraRotator turns.
	/// </summary>
	protected GameObject GarageSceneHierarchy;
	/// <summary>
	/// False only the first time this menu is entered on the device, because Start reads the
	/// preference before saving it as true. GivePlayerPrizes uses it to choose the welcome prize
	/// over the daily prize.
	/// </summary>
	private bool _nextRun;
	/// <summary>
	/// The single ship model ShowShip has turned on, so the next call can deactivate it before
	/// activating another.
	/// </summary>
	private GameObject _currentSelectedShip;
	
	public string InsufficientFoundsMessage;
	public string ExchangeDiamondsMessage;

	/// <summary>
	/// Read-only view of _prevMenu for other components.
	/// </summary>
	public MultiplayerMenuSurvival.SubMenuType PreviousMenu {
		get { return _prevMenu; }
	}

	public string OkText = "ok";

	public string UnlockGameMsg = "unlockGame";
	public string GameUnlockedMsg = "unlockCongratulations";

    private bool reactOnDisconect = true;
    /// <summary>
    /// Assigning true does more than store the flag. It immediately checks the server, and if it is
    /// not connected or the user is not logged in, it runs HandleDisconnected. Start,
    /// CheckConnection and the focus and pause callbacks rely on this to trigger a re-check.
    /// </summary>
    public bool ReactOnDisconect { 
        get {
            return reactOnDisconect;
        }
        set {
            reactOnDisconect = value;
            if (reactOnDisconect) {
                if (!GameManager.Instance.server.IsConnected || !GameManager.Instance.server.User.IsLoggedIn) HandleDisconnected(this, EventArgs.Empty);
            }
        }
    }

	/// <summary>
	/// Runs on every scene load. It logs the current deploy setup's tags, then clears the temporary
	/// sound mute and reapplies the saved volume.
	/// </summary>
	void OnLevelWasLoaded(int index)
	{
		string deployTags = "";
		// Each tag is followed by ", ", so tags A and B log as "A, B, ", and an empty tag list
		// logs an empty string.
		foreach(string tag in DeployManager.Settings.Setups[DeployManager.Settings.CurrentDeployIndex].Tags)
		{
			deployTags += tag + ", ";
		}
		
		Debug.Log(string.Format("Deploy tags {0}.", deployTags));
		// Restore sound.
		GameManager.Instance.settings.IsSoundTemporaryMuted = false;
		// MusicPlayer may not exist in this scene, so the volume is only reapplied when an
		// instance is present.
		if (null != MusicPlayer.Instance)
		{
			MusicPlayer.Instance.soundVolume(GameManager.Instance.settings.soundVolume);
		}
    }

    /// <summary>
    /// Asks whether to accept a Game Center invitation; declining does nothing. Accepting sets
    /// _prevMenu first so that later back and garage logic returns to the Game Center sub-menu,
    /// hides the main menu, shows that sub-menu, flags the invitation and starts the connection.
    /// </summary>
    private void HandleGameCenterInvitation() {
        PopupWindow.ShowLocalizedPopup(() => {
            _prevMenu = MultiplayerMenuSurvival.SubMenuType.GameCenter;
            SwitchPrevMenu(MultiplayerMenuSurvival.SubMenuType.None, false);
            SwitchPrevMenu(MultiplayerMenuSurvival.SubMenuType.GameCenter, true);
            GameManager.Instance.multiplayer.GameCenter.WasInvited = true;
            GameCenterMatchMenu.ConnectToGameCenterGame();
        }, () => { }, "acceptInvitation");

    }


    /// <summary>
    /// Google Play counterpart of HandleGameCenterInvitation, subscribed in Start only when Google
    /// Play is in use. The invitation string argument is ignored.
    /// </summary>
    private void HandleGooglePlayInvitation(string obj) {
        PopupWindow.ShowLocalizedPopup(() => {
            _prevMenu = MultiplayerMenuSurvival.SubMenuType.GooglePlay;
            SwitchPrevMenu(MultiplayerMenuSurvival.SubMenuType.None, false);
            SwitchPrevMenu(MultiplayerMenuSurvival.SubMenuType.GooglePlay, true);
            GameManager.Instance.multiplayer.GooglePlayModel.WasInvited = true;
            GooglePlayMatchMenu.ConnectToGooglePlayGame();
        }, () => { }, "acceptInvitation");

    }

	// Use this for initialization
	void Start () {
        // Event dispatch is resumed only while multiplayer is active. The ReactOnDisconect
        // assignment below runs the disconnect check at once, so a dropped connection shows its
        // popup as soon as the scene starts.
        if (GameManager.Instance.multiplayer.IsActive) GameManager.Instance.server.ResumeEventsDispatch();
        if (GameManager.Instance.GooglePlay != null && GameManager.Instance.GooglePlay.UseGooglePlay) GameManager.Instance.GooglePlay.InvitationReceived += HandleGooglePlayInvitation;	
        ReactOnDisconect = true;

		// Scene is loaded to play.
		_nextRun = PreferencesWrapper.loadBoolPropery("FIRST_TIME_IN_MULTI_MENU");
		
		// Saving true here means that the next entry reads true, so only the very first entry gets
		// the welcome prize.
		PreferencesWrapper.savePropery("FIRST_TIME_IN_MULTI_MENU", true);
		
		_prevMenu = MultiplayerMenuSurvival.SubMenuType.None;

		// Instantiates the garage first because ShowShip below and every later ShowShip call
		// search the ShipModels taken from it. A ship profile without a single-player ship is
		// passed as an empty name, so only the multiplayer name can match.
		GarageSceneHierarchy 		= 	(GameObject) Instantiate(GaragePrefab);
		Garage garage 				= 	GarageSceneHierarchy.GetComponent<Garage>();
		ShipModels 					= 	garage.ShipModels;
		CameraRotator.TransformToRotate = garage.TransformToRotate;
		// Show ships.
		ShowShip(
			GameManager.Instance.player.Current.getShipProfile().ship != null ? GameManager.Instance.player.Current.getShipProfile().ship.name : string.Empty, 
			GameManager.Instance.player.Current.getShipProfile().MultiplayerShip.name
		);
		
		// Event listeners
		GameManager.Instance.LevelLoadingEvent += 		HandleLevelLoadingEvent;
		// Every subscription in this block is removed in UnsubscribeEvents. Adding one here means
		// adding its removal there, or GameManager keeps calling into this component after the
		// scene is gone.
		GameManager.Instance.player.BigPointsChanged += HandleBigPointsChanged;
		GameManager.Instance.player.InsufficientFounds += HandleInsufficientFounds;
		GameManager.Instance.server.Disconnected += HandleDisconnected;
		GameManager.Instance.player.SmallPointsChanged 	+= HandleSmallPointsChanged;
		GameManager.Instance.DemoLockManager.GameUnlocked += HandleGameUnlocked;

		// Feedback button
		if(GameManager.Instance.GameDeployType == GameType.ChinaF2P)
		{
			// ChinaF2P builds hide the external-link and Game Center buttons and reposition the
			// top grid to close the gaps. The feedback button only shows a message. Both ranking
			// panels are initialised, and any pending race result is sent before the rest of the
			// menu is wired.
			FacebookBtn.gameObject.SetActive(false);
			WeldedexGamesBtn.gameObject.SetActive(false);
			MoreGamesBtn.gameObject.SetActive(false);
			GameCenterBtn.gameObject.SetActive(false);

			TopButtonsGrid.Reposition();
			FeedbackButton.OnButtonUp += () => {
                InfoWindow.ShowLocalizedPopup(() => { }, "feedbackMsg", "ok");
			};

		    if (SpeedMatchRank != null) SpeedMatchRank.init();
		    if (KillMatchRank != null) KillMatchRank.init();

	        TryAddRaceResultToDB_China();
	    } else {
			FacebookBtn.OnButtonUp += () => {
				Application.OpenURL(GameManager.Instance.FacebookUrl);
				GameManager.Instance.AchievementManager.WeldedexFan.Liked = true;
			};
			
			WeldedexGamesBtn.OnButtonUp += () => {
				Application.OpenURL(GameManager.Instance.WeldedexGamesUrl);
			};
			
			MoreGamesBtn.OnButtonUp += () => {
				if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
				{
					Application.OpenURL(GameManager.Instance.MoreGamesAppleUrl);
				}
				else
				{
					Application.OpenURL(GameManager.Instance.MoreGamesGoogleUrl);
				}
			};
			
			TopButtonsGrid.Reposition();
		}

		// Menu buttons
		QuitBtn.OnButtonUp += () => {
			// Quit asks for confirmation. Application.Quit runs only when the player accepts, and
			// declining does nothing.
			PopupWindow.ShowLocalizedPopup(
				Application.Quit,
				() => {},
				QuitMessage
			);
		};
		
		// Opens the garage: it hides the current sub-menu, enables garage input, and moves key
		// binding to the garage back button, away from the shop back button. It closes the shop if
		// that is open. It previews the player's Selected ship rather than the Current one.
		GarageBtn.OnButtonUp += () => {
			// Open up the GarageAs Tween
			_isGarageOpen = true;
			
			SwitchPrevMenu(_prevMenu, false);
			
			ChangeInputOnHierarchy(GarageHierarchyRoot, true);
			ChangeUIButtonKeyBindingEnabled(GarageBackBtn.gameObject, true);
			ChangeUIButtonKeyBindingEnabled(ShopBackBtn.gameObject, false);
			if(_isShopOpen)
			{
				_isShopOpen = false;
				TweenHierarchy(ShopHierarchyRoot, false);
				ChangeInputOnHierarchy(ShopHierarchyRoot, false);
			}
			// Show Selected ship.
			ShowShip(
				GameManager.Instance.player.Selected.getShipProfile().ship != null ? GameManager.Instance.player.Selected.getShipProfile().ship.name : string.Empty,
				GameManager.Instance.player.Selected.getShipProfile().MultiplayerShip.name
			);
			ChangeBackToChoiceEnabled(false);
		};
		
		// Restores the sub-menu hidden when the garage opened. If the player browsed to a
		// different ship without making it current, the displayed model is switched back to the
		// Current ship.
		GarageBackBtn.OnButtonUp += () => {
			// Close up the GarageAs Tween
			_isGarageOpen = false;
			
			SwitchPrevMenu(_prevMenu, true);
			
			if(GameManager.Instance.player.SelectedIndex != GameManager.Instance.player.CurrentIndex)
			{
				// Revert to current ship.
				ShowShip(
					GameManager.Instance.player.Current.getShipProfile().ship != null ? GameManager.Instance.player.Current.getShipProfile().ship.name : string.Empty,
					GameManager.Instance.player.Current.getShipProfile().MultiplayerShip.name
				);
			}
			ChangeBackToChoiceEnabled(true);
		};
        
		// Mirror of the garage handler for the shop. Because the shop never previews ships, any
		// ship left previewed by the garage is reverted to the Current one here.
		ShopBtn.OnButtonUp += () => {
			// Open up the ShopAs Tween
			_isShopOpen = true;
			
			SwitchPrevMenu(_prevMenu, false);
			
			ChangeInputOnHierarchy(ShopHierarchyRoot, true);
			ChangeUIButtonKeyBindingEnabled(ShopBackBtn.gameObject, true);
			ChangeUIButtonKeyBindingEnabled(GarageBackBtn.gameObject, false);
			if(_isGarageOpen)
			{
				_isGarageOpen = false;
				TweenHierarchy(GarageHierarchyRoot, false);
				ChangeInputOnHierarchy(GarageHierarchyRoot, false);
			}
			if(GameManager.Instance.player.SelectedIndex != GameManager.Instance.player.CurrentIndex)
			{
				// Revert to current ship.
				ShowShip(
					GameManager.Instance.player.Current.getShipProfile().ship != null ? GameManager.Instance.player.Current.getShipProfile().ship.name : string.Empty,
					GameManager.Instance.player.Current.getShipProfile().MultiplayerShip.name
				);
			}
			ChangeBackToChoiceEnabled(false);
		};
		
		// After closing the shop, focus goes to the button last registered through
		// SetTopToBottomReturnButton, so keyboard or gamepad navigation resumes on the bottom row.
		ShopBackBtn.OnButtonUp += () => {
			// Close up the ShopAs Tween
			_isShopOpen = false;
			
			SwitchPrevMenu(_prevMenu, true);
			
			UICamera.selectedObject = _selectAfterShopBack;
			ChangeBackToChoiceEnabled(true);
		};
		
		// Every mode back button follows the same pattern. It resets _prevMenu to None, re-enables
		// the main menu colliders and restores the down-navigation target of the top row. The
		// speed, kill and tutorial back buttons skip that last step.
		GhostModeBackBtn.OnButtonUp += () => {
			_prevMenu = MultiplayerMenuSurvival.SubMenuType.None;
			ChangeInputOnHierarchy(MainMenuRoot, true);
			SetTopToBottomReturnButton(GooglePlayMatchModeBtn.gameObject);
			ChangeBackToChoiceEnabled(true);
		};
		

        // Mode buttons only record which sub-menu is now open and disable main menu input. The
        // _prevMenu value set here decides what the garage, shop, music and settings panels hide
        // and later restore.
        GhostModeBtn.OnButtonUp += () => {
            _prevMenu = MultiplayerMenuSurvival.SubMenuType.Ghost;
            ChangeInputOnHierarchy(MainMenuRoot, false);
            ChangeBackToChoiceEnabled(false);
        };

		GameCenterMatchModeBackBtn.OnButtonUp += () => {
			_prevMenu = MultiplayerMenuSurvival.SubMenuType.None;
			ChangeInputOnHierarchy(MainMenuRoot, true);
			SetTopToBottomReturnButton(GooglePlayMatchModeBtn.gameObject);
			ChangeBackToChoiceEnabled(true);
		};
		
		GameCenterMatchModeBtn.OnButtonUp += () => {
			_prevMenu = MultiplayerMenuSurvival.SubMenuType.GameCenter;
			ChangeInputOnHierarchy(MainMenuRoot, false);
			ChangeBackToChoiceEnabled(false);
		};

		GooglePlayMatchModeBackBtn.OnButtonUp += () => {
			_prevMenu = MultiplayerMenuSurvival.SubMenuType.None;
			ChangeInputOnHierarchy(MainMenuRoot, true);
			SetTopToBottomReturnButton(GooglePlayMatchModeBtn.gameObject);
			ChangeBackToChoiceEnabled(true);
		};
		
		GooglePlayMatchModeBtn.OnButtonUp += () => {
			_prevMenu = MultiplayerMenuSurvival.SubMenuType.GooglePlay;
			ChangeInputOnHierarchy(MainMenuRoot, false);
			ChangeBackToChoiceEnabled(false);
		};
		
		BetModeBtn.OnButtonUp += () => {
			_prevMenu = MultiplayerMenuSurvival.SubMenuType.Bet;
			ChangeInputOnHierarchy(MainMenuRoot, false);
			ChangeBackToChoiceEnabled(false);
		};

		BetModeBackBtn.OnButtonUp += () => {
			_prevMenu = MultiplayerMenuSurvival.SubMenuType.None;
			ChangeInputOnHierarchy(MainMenuRoot, true);
			SetTopToBottomReturnButton(GooglePlayMatchModeBtn.gameObject);
			ChangeBackToChoiceEnabled(true);
		};
		
		MultiplayerModeBtn.OnButtonUp += () => {
			_prevMenu = MultiplayerMenuSurvival.SubMenuType.Multiplayer;
			ChangeInputOnHierarchy(MainMenuRoot, false);
			ChangeBackToChoiceEnabled(false);
		};

		MultiplayerModeBackBtn.OnButtonUp += () => {
			_prevMenu = MultiplayerMenuSurvival.SubMenuType.None;
			ChangeInputOnHierarchy(MainMenuRoot, true);
			SetTopToBottomReturnButton(GooglePlayMatchModeBtn.gameObject);
			ChangeBackToChoiceEnabled(true);
		};
		
		MultDestructModeBtn.OnButtonUp += () => {
			_prevMenu = MultiplayerMenuSurvival.SubMenuType.Destrucion;
			ChangeInputOnHierarchy(MainMenuRoot, false);
			ChangeBackToChoiceEnabled(false);
		};
		
		MultDestructModeBackBtn.OnButtonUp += () => {
			_prevMenu = MultiplayerMenuSurvival.SubMenuType.None;
			ChangeInputOnHierarchy(MainMenuRoot, true);
			SetTopToBottomReturnButton(GooglePlayMatchModeBtn.gameObject);
			ChangeBackToChoiceEnabled(true);
		};

        // Every button in the array gets the same handler. These buttons record ChinaBet, which
        // SwitchPrevMenu maps to the speed match hierarchy.
        foreach(HUDButton btn in SpeedMatchMenuBtn)
        {
            btn.OnButtonUp += () =>
            {
                _prevMenu = MultiplayerMenuSurvival.SubMenuType.ChinaBet;
                ChangeInputOnHierarchy(MainMenuRoot, false);
                ChangeBackToChoiceEnabled(false);
            };
        }

        SpeedMatchMenuBackBtn.OnButtonUp += () =>
        {
            _prevMenu = MultiplayerMenuSurvival.SubMenuType.None;
            ChangeInputOnHierarchy(MainMenuRoot, true);
            ChangeBackToChoiceEnabled(true);
        };

        foreach (HUDButton btn in KillMatchMenuBtn)
        {
            btn.OnButtonUp += () =>
            {
                _prevMenu = MultiplayerMenuSurvival.SubMenuType.ChinaKill;
                ChangeInputOnHierarchy(MainMenuRoot, false);
                ChangeBackToChoiceEnabled(false);
            };
        }

        KillMatchMenuBackBtn.OnButtonUp += () =>
        {
            _prevMenu = MultiplayerMenuSurvival.SubMenuType.None;
            ChangeInputOnHierarchy(MainMenuRoot, true);
            ChangeBackToChoiceEnabled(true);
        };

        // Shows the ranking that matches whichever of the speed or kill match menus is active,
        // using tween group 2 so that only the ranking's own tweens play. SendMessage calls
        // ShowNow on the ranking's components. Nothing happens when neither menu is active.
        ChinaRankingBtn.OnButtonUp += () =>
        {
            if (SpeedMatchMenuHierarchyRoot != null)
            {
                if (SpeedMatchMenuHierarchyRoot.activeSelf)
                {
                    TweenHierarchy(SpeedMatchRank.gameObject, true, 2);
                    SpeedMatchRank.gameObject.SendMessage("ShowNow");

                }
                else if (KillMatchMenuHierarchyRoot.activeSelf)
                {
                    TweenHierarchy(KillMatchRank.gameObject, true, 2);                   
                    KillMatchRank.gameObject.SendMessage("ShowNow");                  
                    
                }
            }
        };


		// Tutorial buttons are wired only outside ChinaF2P, matching SugestTutorial, which is also
		// skipped for ChinaF2P.
		if (GameManager.Instance.GameDeployType != GameType.ChinaF2P) {
			TutorialBtn.OnButtonUp += () => {
				_prevMenu = MultiplayerMenuSurvival.SubMenuType.Tutorial;
				ChangeInputOnHierarchy(MainMenuRoot, false);
				ChangeBackToChoiceEnabled(false);
			};
			TutorialBackBtn.OnButtonUp += () => {
				_prevMenu = MultiplayerMenuSurvival.SubMenuType.None;
				ChangeInputOnHierarchy(MainMenuRoot, true);
				ChangeBackToChoiceEnabled(true);
			};
		}

		bool isGoogleBuild = false;
		bool isWorldPaid = (GameManager.Instance.GameDeployType == GameType.WorldPaid); 

		// Depending on the two flags, the back-to-choice button is either hidden or wired to
		// BackToLoginScreen.
		if (isGoogleBuild && isWorldPaid)
		{
             BackToChoiceBtn.gameObject.SetActive(false);
		} else {
			BackToChoiceBtn.OnButtonUp += () => BackToLoginScreen();
		}
	
		
		// The main menu back button leaves multiplayer entirely through BackToSelect, which logs
		// out, disconnects and loads the main menu scene.
		MainMenuBackBtn.OnButtonUp 	+= BackToSelect;
		
		// Closing shop and garage here mirrors the settings handler. The previewed ship is
		// reverted when the garage was open, and the playlist then takes focus.
		MusicBtn.OnButtonUp += () => {
			SwitchPrevMenu(_prevMenu, false);
			
			if(_isShopOpen)
			{
				_isShopOpen = false;
				TweenHierarchy(ShopHierarchyRoot, false);
				ChangeInputOnHierarchy(ShopHierarchyRoot, false);
			}
			
			if(_isGarageOpen)
			{
				_isGarageOpen = false;
				TweenHierarchy(GarageHierarchyRoot, false);
				ChangeInputOnHierarchy(GarageHierarchyRoot, false);
				if(GameManager.Instance.player.SelectedIndex != GameManager.Instance.player.CurrentIndex)
				{
					// Revert to current ship.
					ShowShip(
						GameManager.Instance.player.Current.getShipProfile().ship != null ? GameManager.Instance.player.Current.getShipProfile().ship.name : string.Empty,
						GameManager.Instance.player.Current.getShipProfile().MultiplayerShip.name
					);
				}
			}

			PlaylistMenu.FocusOnSelected();
			ChangeBackToChoiceEnabled(false);
		};
		
		
		
		// While settings are open, the settings button's UIButtonKeys is disabled so that
		// directional input stays inside the settings panel. Focus is moved to the music switch.
		SettingsBtn.OnButtonUp += () => {
			SwitchPrevMenu(_prevMenu, false);
			
			if(_isShopOpen)
			{
				_isShopOpen = false;
				TweenHierarchy(ShopHierarchyRoot, false);
				ChangeInputOnHierarchy(ShopHierarchyRoot, false);
			}
			
			if(_isGarageOpen)
			{
				_isGarageOpen = false;
				TweenHierarchy(GarageHierarchyRoot, false);
				ChangeInputOnHierarchy(GarageHierarchyRoot, false);
				
				if(GameManager.Instance.player.SelectedIndex != GameManager.Instance.player.CurrentIndex)
				{
					// Revert to current ship.
					ShowShip(
						GameManager.Instance.player.Current.getShipProfile().ship != null ? GameManager.Instance.player.Current.getShipProfile().ship.name : string.Empty,
						GameManager.Instance.player.Current.getShipProfile().MultiplayerShip.name
					);
				}
			}
			ChangeBackToChoiceEnabled(false);
			
			// GetComponent returns null when the button has no UIButtonKeys, so the enable and
			// disable calls here and in the back handler are guarded.
			UIButtonKeys keys = SettingsBtn.GetComponent<UIButtonKeys>();
			
			if(keys != null)
			{
				keys.enabled = false;
			}
			
			UICamera.selectedObject = SettingMenu.MusicSwitch.gameObject;
		};
		
		// Re-enables the settings button's key navigation and selects it again, so focus returns
		// to where the player left.
		SettingsBackBtn.OnButtonUp += () => {
			SwitchPrevMenu(_prevMenu, true);
			ChangeBackToChoiceEnabled(true);
			UIButtonKeys keys = SettingsBtn.GetComponent<UIButtonKeys>();
			
			if(keys != null)
			{
				keys.enabled = true;
			}
			
			UICamera.selectedObject = SettingsBtn.gameObject;
		};
		
		MusicBackBtn.OnButtonUp += () => {
			SwitchPrevMenu(_prevMenu, true);
			ChangeBackToChoiceEnabled(true);
		};
		
		// Update UI values.
		HardCashAmmountLabel.text = GameManager.Instance.player.BigPoints.ToString(GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Empty : "N0");
		// Non-ChinaF2P builds format amounts with "N0", which adds group separators and no
		// decimals, so 5000 shows as "5,000" in an English culture. ChinaF2P uses the default
		// format and shows "5000".
		CashAmmountLabel.text = GameManager.Instance.player.SmallPoints.ToString(GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Empty : "N0");
		// Falls back to "Player" when the normalised username is null or empty.
		string username = RuntimeUtils.Normalize(GameManager.Instance.server.User.Username);
		UsernameLabel.text = string.IsNullOrEmpty(username) ? "Player" : username;
		
		// A MultiplayerMenuSurvival object is present when CreateMenuSurvival ran before a level
		// load. Its LastMenu reopens the sub-menu the player was in by hiding the main menu and
		// showing that sub-menu. The object is then destroyed so it is not picked up again.
		MultiplayerMenuSurvival oldMenu = (MultiplayerMenuSurvival) FindObjectOfType(typeof(MultiplayerMenuSurvival));
		if (oldMenu != null) {
			_prevMenu = oldMenu.LastMenu;
			SwitchPrevMenu(MultiplayerMenuSurvival.SubMenuType.None, false);
			SwitchPrevMenu(oldMenu.LastMenu, true);
			
			Destroy(oldMenu.gameObject);
		}

        // Prepare close and open limitations
        PreparePopups();


        // Move to bottom row
        GooglePlayMatchModeBtn.SelectionChanged += HandleSelectionChanged;
        // Each bottom-row mode button scrolls the bottom grid to itself when selected, through
        // HandleSelectionChanged.
        GameCenterMatchModeBtn.SelectionChanged += HandleSelectionChanged;
        MultiplayerModeBtn.SelectionChanged += HandleSelectionChanged;
        GhostModeBtn.SelectionChanged += HandleSelectionChanged;
        BetModeBtn.SelectionChanged += HandleSelectionChanged;
		TutorialBtn.SelectionChanged += HandleSelectionChanged;
		
		SetTopToBottomReturnButton(GooglePlayMatchModeBtn.gameObject);
		// Links left from MultiplayerModeBtn and right from TutorialBtn to GooglePlayMatchModeBtn.
		// Both buttons must carry a UIButtonKeys component, or GetComponent returns null here.
		MultiplayerModeBtn.GetComponent<UIButtonKeys>().selectOnLeft = GooglePlayMatchModeBtn.GetComponent<UIButtonKeys>();
		TutorialBtn.GetComponent<UIButtonKeys>().selectOnRight = GooglePlayMatchModeBtn.GetComponent<UIButtonKeys>();

        // ObjectsToTurnOffForGooglePlay is hidden only for WorldPaid builds that use Google Play;
        // by default the array is empty and the loop does nothing.
        if (GameManager.Instance.GameDeployType == GameType.WorldPaid && GameManager.Instance.GooglePlay != null && GameManager.Instance.GooglePlay.UseGooglePlay)
        {
            foreach (GameObject go in ObjectsToTurnOffForGooglePlay)
            {
                go.SetActive(false);
            }
        }

        // Prizes come after all handlers and popup key-binding guards are in place, so the prize
        // popup disables the menu's key bindings while it shows.
        GivePlayerPrizes();

        // Started last. The coroutine repeats the ReactOnDisconect check every second for the
        // lifetime of this component unless a disconnect is found.
        StartCoroutine(CheckConnection());
	}

    public void SetToSpeedMatch()
    {
        isSpeedModeSelect = true;
    }

    public void SetToKillMatch()
    {
        isSpeedModeSelect = false;
    }


    /// <summary>
    /// Re-checks the connection every second, through the ReactOnDisconect setter, until a
    /// disconnect has been reported once.
    /// </summary>
    IEnumerator CheckConnection()
    {
        // The setter runs the check and may show the disconnect popup. The yield break after that
        // keeps the popup from being shown again every second.
        while (true)
        {
            ReactOnDisconect = true;
            if (!GameManager.Instance.server.IsConnected || !GameManager.Instance.server.User.IsLoggedIn) yield break;
            yield return new WaitForSeconds(1);
        }
    }

	/// <summary>
	/// Toggles every UIButtonKeyBinding on MainMenuBackBtn. Sub-menus and panels disable them so
	/// that a bound key cannot fire the main menu back action while they are open.
	/// </summary>
	private void ChangeBackToChoiceEnabled(bool isEnabled)
	{
		UIButtonKeyBinding[] bindings = MainMenuBackBtn.GetComponents<UIButtonKeyBinding>();
		foreach(UIButtonKeyBinding binding in bindings)
		{
			binding.enabled = isEnabled;
		}
	}
	
	/// <summary>
	/// Same as ChangeBackToChoiceEnabled for any object; the garage and shop handlers use it so
	/// only the open panel's back button answers its bound key.
	/// </summary>
	private void ChangeUIButtonKeyBindingEnabled(GameObject go, bool isEnabled)
	{
		UIButtonKeyBinding[] bindings = go.GetComponents<UIButtonKeyBinding>();
		foreach(UIButtonKeyBinding binding in bindings)
		{
			binding.enabled = isEnabled;
		}
	}

	/// <summary>
	/// After the demo lock is lifted, acknowledging the popup runs BackToSelect, which logs out,
	/// disconnects and returns to the main menu scene.
	/// </summary>
	void HandleGameUnlocked(object sender, EventArgs e)
	{
		this.InfoWindow.ShowLocalizedPopup(
			() => {
				BackToSelect();
			},
			GameUnlockedMsg,
			OkText
		);
	}

	/// <summary>
	/// Does nothing while reactOnDisconect is false. Otherwise, the popup's OK leads back to the
	/// main menu scene through BackToSelect.
	/// </summary>
	void HandleDisconnected (object sender, EventArgs e)
	{
        if (reactOnDisconect) this.InfoWindow.ShowLocalizedPopup(
            () =>
            {
                BackToSelect();
            },
            DisconnectedMessage,
            OkText
        );
	}
	
	/// <summary>
	/// Buys currency to cover a shortfall and, after each successful purchase, calls itself again
	/// with the amount still missing until no further pack is needed. Each pending purchase adds a
	/// one-shot OnBuyEvent handler. The handler removes itself only when the matching item id
	/// reports back, and it recurses only on success.
	/// </summary>
	void HandleInsufficientFounds (object sender, InsuficientFoundsEventArgs e)
	{
        if (GameManager.Instance.GameDeployType == GameType.ChinaF2P) {

			// ChinaF2P with missing soft currency first asks to convert hard currency. The
			// exchange is measured by the change in SmallPoints, so missing 300 with an exchange
			// yielding 200 leaves requiredSoft at 100.
			if(e.MissingSoftFounds > 0)
			{
				this.PopupWindow.ShowLocalizedPopup(() => {
					// Calls for every instance, no way to know which one is the instance we are waiting for.
					// Buys from what ever soft ammout we have :(
					int prevSmallPoints = GameManager.Instance.player.SmallPoints;
					// ExchangeDiamondsToCoins returns the id of a pack to buy. An empty id means
					// no pack was found, and the exchange is retried for only the remaining
					// requiredSoft amount.
					string packId = GameManager.Instance.shop.ExchangeDiamondsToCoins(e.MissingSoftFounds, e.MissingHardFounds);
					int requiredSoft = e.MissingSoftFounds - (GameManager.Instance.player.SmallPoints - prevSmallPoints);
					// When the exchange alone covered the shortfall, requiredSoft is zero or below
					// and nothing is bought.
					if(requiredSoft > 0)
					{
						// Exist only our event.
						// Now Subscribe for event to remove at correct time.
						// Subscribe.
						ShopWrapper.BuyHandler handler = null;
						// Declared as null first so the lambda can refer to itself when
						// unsubscribing. After a successful buy, it recurses with the remaining
						// soft amount and no hard amount.
						handler = (string id, bool success) => {
							if(id == packId)
							{
								// Unsubscribe.
								GameManager.Instance.shop.OnBuyEvent -= handler;
								if(success)
								{
									HandleInsufficientFounds(sender, new InsuficientFoundsEventArgs(requiredSoft, 0));
								}
							}
						};
						
						MoneyItem foo = null;
						if(packId.Length == 0)
						{
							// No pack found for change.
							// Buy whatever we have.
							packId = GameManager.Instance.shop.ExchangeDiamondsToCoins(requiredSoft, e.MissingHardFounds);
						}
						foo = GameManager.Instance.shop.moneys.FirstOrDefault(i => i.getID().Equals(packId));
						
						// The handler is attached before buyItem so a purchase that completes
						// during the call is still observed.
						GameManager.Instance.shop.OnBuyEvent += handler;
						GameManager.Instance.shop.buyItem(packId);
					}
				}, () => {}, ExchangeDiamondsMessage);
			}
			else
			{
				// Covers ChinaF2P hard-currency shortfalls: the shop's optimal pack is bought. A
				// follow-up purchase is arranged only when that pack holds less hard currency than
				// is missing.
				string moneyPackId = GameManager.Instance.shop.GetOptimalMoneyId(e.MissingSoftFounds, e.MissingHardFounds);
				MoneyItem moneyPack = GameManager.Instance.shop.moneys.FirstOrDefault(i => i.getID().Equals(moneyPackId));
				
				if(moneyPack != null && moneyPack.hardMoney < e.MissingHardFounds)
				{
					// Need to buy additional pack for soft money.
					// Find id (optimal).
					
					// Subscribe.
					ShopWrapper.BuyHandler handler = null;
					// Recurses with the shortfall minus what the pack provided, so missing hard
					// 100 with a 60 hard pack asks for 40 more after a successful buy.
					handler = (string id, bool success) => {
						if(id == moneyPackId)
						{
							// Unsubscribe.
							GameManager.Instance.shop.OnBuyEvent -= handler;
							if(success)
							{
								HandleInsufficientFounds(sender, new InsuficientFoundsEventArgs(e.MissingSoftFounds - moneyPack.softMoney, e.MissingHardFounds - moneyPack.hardMoney));
							}
						}
					};
					
					GameManager.Instance.shop.OnBuyEvent += handler;
				}

				// Bought even when no follow-up is needed or moneyPack was not found in
				// shop.moneys.
				GameManager.Instance.shop.buyItem(moneyPackId);
			}
		}
		else
		{
			// All other deploy types: the optimal pack is bought. If its soft amount is below the
			// missing soft amount, another round follows its successful purchase. For example,
			// missing 1000 soft with a 600 soft pack asks for the remaining 400.
			string moneyPackId = GameManager.Instance.shop.GetOptimalMoneyId(e.MissingSoftFounds, e.MissingHardFounds);
			MoneyItem moneyPack = GameManager.Instance.shop.moneys.FirstOrDefault(i => i.getID().Equals(moneyPackId));
			
			if(moneyPack != null && moneyPack.softMoney < e.MissingSoftFounds) // Need more soft coins.
			{
				// Need to buy additional pack for hard money.
				// Subscribe.
				ShopWrapper.BuyHandler handler = null;
				handler = (string id, bool success) => {
					if(id == moneyPackId)
					{
						// Unsubscribe.
						GameManager.Instance.shop.OnBuyEvent -= handler;
						if(success)
						{
							HandleInsufficientFounds(sender, new InsuficientFoundsEventArgs(
								e.MissingSoftFounds - moneyPack.softMoney, 
								e.MissingHardFounds - moneyPack.hardMoney
							));
						}
					}
				};
				
				GameManager.Instance.shop.OnBuyEvent += handler;
			}
			GameManager.Instance.shop.buyItem(moneyPackId);
		}
	}
	
	/// <summary>
	/// Shows or hides one sub-menu by type. Showing tweens its hierarchy forward and enables its
	/// colliders; hiding plays the tweens back and disables them. Refresh is called on the matching
	/// menu in either direction. Unlisted types do nothing.
	/// </summary>
	private void SwitchPrevMenu(MultiplayerMenuSurvival.SubMenuType prevMenu, bool show)
	{
		switch(prevMenu)
		{
		// None stands for the main menu itself. Showing it also restores the top row's
		// down-navigation target, and its back key bindings follow the same show flag.
		case MultiplayerMenuSurvival.SubMenuType.None:
			TweenHierarchy(MainMenuRoot, show);
			ChangeInputOnHierarchy(MainMenuRoot, show);
			if(show)
			{
				SetTopToBottomReturnButton(GooglePlayMatchModeBtn.gameObject);
			}
			ChangeBackToChoiceEnabled(show);
			break;

            case MultiplayerMenuSurvival.SubMenuType.Multiplayer:
                MultiplayerRaceMenu.Refresh();
                TweenHierarchy(MultiplayerHierarchyRoot, show);
                ChangeInputOnHierarchy(MultiplayerHierarchyRoot, show);
                break;
            case MultiplayerMenuSurvival.SubMenuType.Ghost:
                ChangeInputOnHierarchy(GhostHierarchyRoot, show);
                TweenHierarchy(GhostHierarchyRoot, show);
                GhostRaceMenu.Refresh();
                break;
            case MultiplayerMenuSurvival.SubMenuType.Bet:
                ChangeInputOnHierarchy(BetHierarchyRoot, show);
                TweenHierarchy(BetHierarchyRoot, show);
                break;

            case MultiplayerMenuSurvival.SubMenuType.GameCenter:
                ChangeInputOnHierarchy(GameCenterMatchHierarchyRoot, show);
                TweenHierarchy(GameCenterMatchHierarchyRoot, show);
                GameCenterMatchMenu.Refresh();
                break;
            case MultiplayerMenuSurvival.SubMenuType.GooglePlay:
                ChangeInputOnHierarchy(GooglePlayMatchHierarchyRoot, show);
                TweenHierarchy(GooglePlayMatchHierarchyRoot, show);
                GooglePlayMatchMenu.Refresh();
                break;
            
            // The destruction sub-menu refreshes MultiplayerRaceMenu, the same menu used by the
            // Multiplayer case.
            case MultiplayerMenuSurvival.SubMenuType.Destrucion:
                MultiplayerRaceMenu.Refresh();
                TweenHierarchy(MulitDestructionMenuHierarchyRoot, show);
                ChangeInputOnHierarchy(MulitDestructionMenuHierarchyRoot, show);
                break;
            case MultiplayerMenuSurvival.SubMenuType.ChinaBet:
                ChangeInputOnHierarchy(SpeedMatchMenuHierarchyRoot, show);
                TweenHierarchy(SpeedMatchMenuHierarchyRoot, show);
                break;
            case MultiplayerMenuSurvival.SubMenuType.ChinaKill:
                ChangeInputOnHierarchy(KillMatchMenuHierarchyRoot, show);
                TweenHierarchy(KillMatchMenuHierarchyRoot, show);
                break;
            case MultiplayerMenuSurvival.SubMenuType.Tutorial:
                ChangeInputOnHierarchy(TutorialMenuHierarchyRoot, show);
                TweenHierarchy(TutorialMenuHierarchyRoot, show);
                break;
            default:
                break;
            }
		}
		
	/// <summary>
	/// Opens the shop from code. Unlike ShopBtn, it tweens the shop hierarchy itself and refreshes
	/// ShopMenu. Collider and key-binding states are not changed.
	/// </summary>
	private void OpenShop()
	{
		// Open up the ShopAs Tween
		_isShopOpen = true;
		
		// Tween singleplayer in
		SwitchPrevMenu(_prevMenu, false);
        // The shop is tweened in after the current sub-menu is tweened out, and the garage is
        // closed afterwards.
        TweenHierarchy(ShopHierarchyRoot, true);
        ShopMenu.Refresh();

		// Close garage if opened.
		if(_isGarageOpen) 
		{
			_isGarageOpen = false;
			TweenHierarchy(GarageHierarchyRoot, false);

			if(GameManager.Instance.player.SelectedIndex != GameManager.Instance.player.CurrentIndex)
			{
				// Revert to current ship.
				ShowShip(
                    GameManager.Instance.player.Current.getShipProfile().ship != null ? GameManager.Instance.player.Current.getShipProfile().ship.name : string.Empty,
                    GameManager.Instance.player.Current.getShipProfile().MultiplayerShip.name
                );
            }
        }
    }

    /// <summary>
    /// Keeps the soft currency label in step with SmallPoints using the same deploy-specific format
    /// as Start.
    /// </summary>
    private void HandleSmallPointsChanged(object sender, EventArgs e) {
        CashAmmountLabel.text = GameManager.Instance.player.SmallPoints.ToString(GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Empty : "N0");
    }

    /// <summary>
    /// Hard currency counterpart of HandleSmallPointsChanged.
    /// </summary>
    private void HandleBigPointsChanged(object sender, EventArgs e) {
        HardCashAmmountLabel.text = "" + GameManager.Instance.player.BigPoints.ToString(GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Empty : "N0");
	}
	
	/// <summary>
	/// Removes the handlers Start attached to GameManager objects. BackToSelect, BackToLoginScreen
	/// and HandleLevelLoadingEvent each call it before changing scene.
	/// </summary>
	private void UnsubscribeEvents()
	{
		// Event listeners
		GameManager.Instance.player.InsufficientFounds -= HandleInsufficientFounds;
		GameManager.Instance.LevelLoadingEvent 			-= HandleLevelLoadingEvent;
		GameManager.Instance.player.BigPointsChanged 	-= HandleBigPointsChanged;
		GameManager.Instance.player.SmallPointsChanged 	-= HandleSmallPointsChanged;
		GameManager.Instance.server.Disconnected -= HandleDisconnected;
		GameManager.Instance.DemoLockManager.GameUnlocked -= HandleGameUnlocked;
        if (GameManager.Instance.GooglePlay != null && GameManager.Instance.GooglePlay.UseGooglePlay) GameManager.Instance.GooglePlay.InvitationReceived -= HandleGooglePlayInvitation;
	}
	
	/// <summary>
	/// When a level starts loading, the current sub-menu is stored in a new MultiplayerMenuSurvival
	/// object for Start to restore on a later entry.
	/// </summary>
	private void HandleLevelLoadingEvent (object sender, System.EventArgs e)
	{
		UnsubscribeEvents();
		CreateMenuSurvival();
	}
	
	/// <summary>
	/// Logs out before disconnecting and only then loads the main menu scene. The disconnect
	/// therefore happens after UnsubscribeEvents, so HandleDisconnected is not called for it.
	/// </summary>
	private void BackToSelect()
	{
		UnsubscribeEvents();
		GameManager.Instance.server.User.Logout();
		GameManager.Instance.server.Disconnect();
		// Load Main Menu scene.
		GameManager.Instance.LoadScene(GameManager.Instance.MainMenuSceneName);
	}

	/// <summary>
	/// Unlike BackToSelect, the server connection is left open here. BlockAutologin is set before
	/// logging out, and the login scene is loaded.
	/// </summary>
	private void BackToLoginScreen()
	{
		UnsubscribeEvents();
		GameManager.Instance.server.User.BlockAutologin = true;
		GameManager.Instance.server.User.Logout();
		GameManager.Instance.LoadScene(GameManager.Instance.MultiplayerLoginMenuSceneName);
	}
	
	/// <summary>
	/// Plays all UITweener components under the target whose tweenGroup matches. Forward opens and
	/// false plays in reverse to close. Group 0 is the default for menus, and the ranking panels
	/// use group 2.
	/// </summary>
	private void TweenHierarchy(GameObject tweenTarget, bool forward, int tweenGroup = 0)
	{
		// A null target falls back to this component's own GameObject.
		GameObject go = tweenTarget == null ? gameObject : tweenTarget;
		
		UITweener[] tweeners = go.GetComponentsInChildren<UITweener>();
		// The target is activated before any tween plays, even when no tweener matches.
		go.SetActive(true);
		
		if (tweeners.Length > 0)
		{
			bool triggerdActive = false; // Indicates if we matched any tweeners.
			for (int i = 0, imax = tweeners.Length; i < imax; ++i)
			{
				UITweener tween = tweeners[i];
				// Only tweeners of the requested group play, so group 2 ranking tweens do not fire
				// when a group 0 menu is shown.
				if(tween.tweenGroup == tweenGroup)
				{
					if(!triggerdActive && !(NGUITools.GetActive(go)))
					{
						triggerdActive = true;
						NGUITools.SetActive(go, true);
					}
					tween.Play(forward);
				}
			}
		}
	}
	
	/// <summary>
	/// The new object's only job is to carry _prevMenu across the level load; Start reads its
	/// LastMenu and destroys it.
	/// </summary>
	private void CreateMenuSurvival()
	{
		GameObject menuSurvival = new GameObject("_multiplayerMenuSurvival", typeof(MultiplayerMenuSurvival));
		
		MultiplayerMenuSurvival menuScript = menuSurvival.GetComponent<MultiplayerMenuSurvival>();
		menuScript.LastMenu = _prevMenu;
	}
	
	// Shows a ship for a given model name. Name should also be of the decorator already applied to it.
	// Plus all other ships should be disabled. Only one can be on.
	public void ShowShip(string shipName, string multuplayerShipName)
	{
		// Only one model is active at a time: the previous one is turned off before the lookup
		// below.
		if(_currentSelectedShip != null) 
		{
			_currentSelectedShip.SetActive(false);
		}
	
		// With Chinese models enabled, both names get "_CHN" appended if any model matches either
		// name plus that suffix, ignoring case. For example, "Falcon" becomes "Falcon_CHN" when a
		// "falcon_chn" model exists; otherwise the plain names are kept.
		if (GameManager.Instance.ChineseShipsModel) {
			foreach(GameObject ship in ShipModels) {
				if (ship.name.Equals(shipName + "_CHN", StringComparison.OrdinalIgnoreCase) ||
				    ship.name.Equals(multuplayerShipName + "_CHN", StringComparison.OrdinalIgnoreCase)) {
					shipName += "_CHN";
					multuplayerShipName += "_CHN";
					break;
				}
			}
		}

		// Matches either name ignoring case. Linq First throws InvalidOperationException when no
		// model matches, so the names passed in must exist in ShipModels.
		GameObject foundShip = ShipModels.First((GameObject s) => {
			return s.name.Equals(shipName, StringComparison.OrdinalIgnoreCase) ||
				   s.name.Equals(multuplayerShipName, StringComparison.OrdinalIgnoreCase);
		});
		_currentSelectedShip = foundShip;
		_currentSelectedShip.SetActive(true);
	}
	
	/// <summary>
	/// ChinaF2P buys the unlock item directly. Other builds confirm first, with the text chosen by
	/// whether the shop is a TelecomMenuShop.
	/// </summary>
	public void TryToUnlockGame()
	{
		if (GameManager.Instance.GameDeployType == GameType.ChinaF2P) {
			GameManager.Instance.shop.buyItem(GameManager.Instance.shop.unlockGame.getID());
		} else {
			PopupWindow.ShowLocalizedPopup(
				() => {
					GameManager.Instance.shop.buyItem(GameManager.Instance.shop.unlockGame.getID());
				},
				() => {},
                GameManager.Instance.shop is TelecomMenuShop ? "unlockGame2" : UnlockGameMsg
			);
		}
	}
	
	/// <summary>
	/// The stored date is written by MarkTodayPlayed with ToShortDateString and read back with
	/// TryParse, both in the current culture. A missing or unparseable value counts as not played
	/// today.
	/// </summary>
	private bool WasLoggedToday()
	{
		String lastPlayedSTR = PreferencesWrapper.loadStringPropery("LAST_PLAYED_MULTIPLAYER_DATE");
		DateTime lastPlayedTime;
		if(DateTime.TryParse(lastPlayedSTR, out lastPlayedTime))
		{
			// Days is the whole-day difference from today: a date stored yesterday gives 1, so the
			// result is false and the daily prize is due, while today's date gives 0.
			return (DateTime.Today.Subtract(lastPlayedTime).Days) < 1;
		}
		return false;
	}
	
	
	/// <summary>
	/// The 500 small points are granted only when the player acknowledges the popup. The same 500
	/// is passed, formatted like the currency labels, for the popup to display.
	/// </summary>
	private void DailyPrize()
	{
		this.InfoWindow.ShowLocalizedPopup(
			() => {
				GameManager.Instance.player.SmallPoints += 500;
				// The tutorial suggestion follows the daily prize only while the one-time bonus
				// flag is unset.
				if(!PreferencesWrapper.loadBoolPropery(KEY_WAS_GIVEN_ONE_TIME_BONUS))
				{
					SugestTutorial();
				}
			},
			DailyPrizeMsg,
			OkText, 
			0,
            500.ToString(GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Empty : "N0"),
            "h",
            GameManager.Instance.GameDeployType == GameType.ChinaF2P ? "s" : "s"
		);
	}
	
	/// <summary>
	/// Stored as a short date string in the current culture so WasLoggedToday can parse it back.
	/// </summary>
	private void MarkTodayPlayed()
	{
		PreferencesWrapper.savePropery("LAST_PLAYED_MULTIPLAYER_DATE", DateTime.Today.ToShortDateString());
	}
	
	/// <summary>
	/// Runs at Start and whenever the application regains focus, so it must be safe to repeat. The
	/// date is marked at the end of every call, so only the first call on a given day can pass the
	/// WasLoggedToday check.
	/// </summary>
	private void GivePlayerPrizes()
	{
		// The first entry on a device gets the 5000-point welcome prize instead of the daily
		// prize. _nextRun is set right away so a focus change in the same session does not show it
		// again.
		if(!_nextRun) 
		{
			this.InfoWindow.ShowLocalizedPopup(
				() => {
					GameManager.Instance.player.SmallPoints += 5000;
				},
				WelcomePrizeMsg,
				OkText, 
				0,
                5000.ToString(GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Empty : "N0"),
                "h",
                GameManager.Instance.GameDeployType == GameType.ChinaF2P ? "s" : "s"
			);
			_nextRun = true;
		} else {
			// Later entries get the daily prize at most once per calendar day, because
			// MarkTodayPlayed below records today.
			if(!WasLoggedToday())
			{
				DailyPrize();
			}
		}
		MarkTodayPlayed();
	}
	
	/// <summary>
	/// Includes inactive children, so colliders on hidden objects are also switched. Turning
	/// colliders off prevents NGUI clicks from reaching the hierarchy while it is in the
	/// background.
	/// </summary>
	private void ChangeInputOnHierarchy(GameObject go, bool enable) {
		Collider[] colliders = go.GetComponentsInChildren<Collider>(true);
		foreach(Collider collider in colliders) {
			collider.enabled = enable;
		}
	}
	
	/// <summary>
	/// Bottom-row button that receives focus after the shop closes; set on each
	/// SetTopToBottomReturnButton call.
	/// </summary>
	private GameObject _selectAfterShopBack;
	// Call after hierachy is changed.
	public void SetTopToBottomReturnButton(GameObject go) {
		// Makes down from every top-row button land on go. Each listed button must carry a
		// UIButtonKeys component, since the result of GetComponent is used without a null check.
		UIButtonKeys keys = go.GetComponent<UIButtonKeys>();
		FacebookBtn.GetComponent<UIButtonKeys>().selectOnDown = keys;
		WeldedexGamesBtn.GetComponent<UIButtonKeys>().selectOnDown = keys;
		MoreGamesBtn.GetComponent<UIButtonKeys>().selectOnDown = keys;
		GameCenterBtn.GetComponent<UIButtonKeys>().selectOnDown = keys;
		MusicBtn.GetComponent<UIButtonKeys>().selectOnDown = keys;
		FeedbackButton.GetComponent<UIButtonKeys>().selectOnDown = keys;
		GarageBtn.GetComponent<UIButtonKeys>().selectOnDown = keys;
		_selectAfterShopBack = go;
	}

	/// <summary>
	/// Disables the menu's active key bindings while a popup or info window is open, so that keys
	/// only act on the popup. The bindings are restored when it closes.
	/// </summary>
	void PreparePopups()
	{
		List<UIButtonKeyBinding> ListOfActiveBtns = new List<UIButtonKeyBinding>() {
		};

		// On show, it captures the bindings that are currently enabled on the listed buttons and
		// inside the garage and bet hierarchies, then disables them. On hide, it re-enables that
		// same captured list. Bindings that were already off stay off.
		Action<bool> actionToDisableBtn = (bool isShowing) => {
			if (isShowing) {
				// The list is shared by both windows' handlers through this closure, and each show
				// rebuilds it from scratch.
				ListOfActiveBtns.Clear();
				ListOfActiveBtns.AddRange(GarageBackBtn.GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
				ListOfActiveBtns.AddRange(ShopBackBtn.GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
				ListOfActiveBtns.AddRange(BackToChoiceBtn.GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
				ListOfActiveBtns.AddRange(ShopBtn.GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
				ListOfActiveBtns.AddRange(GooglePlayMatchModeBackBtn.GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
				ListOfActiveBtns.AddRange(GameCenterMatchModeBackBtn.GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
				ListOfActiveBtns.AddRange(BetModeBackBtn.GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
				ListOfActiveBtns.AddRange(GhostModeBackBtn.GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
				ListOfActiveBtns.AddRange(MainMenuBackBtn.GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
				ListOfActiveBtns.AddRange(MultiplayerModeBackBtn.GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
				ListOfActiveBtns.AddRange(GarageHierarchyRoot.GetComponentsInChildren<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
				ListOfActiveBtns.AddRange(BetHierarchyRoot.GetComponentsInChildren<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
			}
			foreach(UIButtonKeyBinding binding in ListOfActiveBtns) {
				binding.enabled = !isShowing;
			}
		};

		// Both windows raise PopupShowChanged with true on show and false on hide, driving the
		// same action.
		this.PopupWindow.PopupShowChanged += actionToDisableBtn;
		this.InfoWindow.PopupShowChanged += actionToDisableBtn;
	}

	
	/// <summary>
	/// Offers the tutorial outside ChinaF2P. Accepting hides whatever sub-menu is open and shows
	/// the tutorial, with _prevMenu updated between the two calls so that the later back button
	/// hides the tutorial.
	/// </summary>
	private void SugestTutorial() {
		if (GameManager.Instance.GameDeployType != GameType.ChinaF2P) {
			this.PopupWindow.ShowLocalizedPopup(
				() => {
					SwitchPrevMenu(_prevMenu, false);
					_prevMenu = MultiplayerMenuSurvival.SubMenuType.Tutorial;
					SwitchPrevMenu(_prevMenu, true);
				},
				() => {},
				TutorialMessage
			);
		}
    }

    /// <summary>
    /// Sends the last unsent race result to the ranking server, checking speed match first. One
    /// call sends at most one result. Setting wasSend keeps the same result from being sent again
    /// on the next menu entry.
    /// </summary>
    private void TryAddRaceResultToDB_China() {
        ChinaSpeedMatchModel speedModel = GameManager.Instance.multiplayer.speedMatch;
        ChinaKillMatchModel killModel = GameManager.Instance.multiplayer.killMatch;
        if (!speedModel.wasSend)
        {
            // Speed results are sent with mode 0 and the total time; kill results below use mode 1
            // and the frag count.
            RankingPosition model = new RankingPosition(speedModel.lastRaceTrackId, 0, speedModel.playerResults.totalTime, 0);
            GameManager.Instance.server.RankingServer.SendRaceResults(model);
            speedModel.wasSend = true;
            SpeedMatchRank.RaceResultFill();
            TweenHierarchy(SpeedMatchRank.gameObject, true, 2);
            SpeedMatchRank.gameObject.SendMessage("ShowNow");
        }
        else if (!killModel.wasSend)
        {
            RankingPosition model = new RankingPosition(killModel.lastRaceTrackId, 1, 0, killModel.playerResults.frags);
            GameManager.Instance.server.RankingServer.SendRaceResults(model);
            killModel.wasSend = true;
            KillMatchRank.RaceResultFill();
            TweenHierarchy(KillMatchRank.gameObject, true, 2);
            KillMatchRank.gameObject.SendMessage("ShowNow");
        }

    }

    /// <summary>
    /// Scrolls the bottom grid so the newly selected mode button is visible; losing selection does
    /// nothing.
    /// </summary>
    void HandleSelectionChanged(GameObject sender, bool isSelected) {
		if (isSelected) RuntimeUtils.ScrollToObject(BottomButtonsGrid.gameObject, sender);
	}

    /// <summary>
    /// Both branches re-run the disconnect check through the setter. Regaining focus also re-runs
    /// GivePlayerPrizes, which can grant a daily prize once the date has changed while the app
    /// stayed open.
    /// </summary>
    void OnApplicationFocus( bool _focus )
    {
        if (_focus)
        {
            ReactOnDisconect = true;
            GivePlayerPrizes();
        }
        else
        {
            ReactOnDisconect = true;
        }
    }
    /// <summary>
    /// Same as regaining application focus: re-check the connection and re-run the prize logic.
    /// </summary>
    void OnFocus()
    {
        ReactOnDisconect = true;
        GivePlayerPrizes();
    }
    /// <summary>
    /// Only re-runs the connection check through ReactOnDisconect.
    /// </summary>
    void OnFocusLost()
    {
        ReactOnDisconect = true;
    }
    /// <summary>
    /// Both pausing and resuming re-run the connection check, whatever the paused value.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        ReactOnDisconect = true;
    }
    /// <summary>
    /// Defaults to an empty array so the Google Play loop in Start does nothing when no objects are
    /// assigned.
    /// </summary>
    public GameObject[] ObjectsToTurnOffForGooglePlay = new GameObject[] {};
}
