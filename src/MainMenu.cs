/*
 * Runs the single-player main menu scene. Start spawns the garage prefab to show the player's
 * current ship, wires each HUD button to hide or reveal sub-menu hierarchies, and restores the
 * sub-menu the player left through a MenuSurvival object found in the scene. Navigation state is
 * shared in _prevMenu, _leagueIndex, _isShopOpen and _isGarageOpen. SwitchPrevMenu reads a menu
 * type and plays that hierarchy's tweens and toggles its colliders. Player currency events refresh
 * the cash labels, insufficient-funds events start shop purchases, and a delayed coroutine grants
 * a one-time welcome bonus or a daily prize. Before the scene is left, UnsubscribeEvents detaches
 * handlers from GameManager objects and CreateMenuSurvival records where to return.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;




public class MainMenu : MonoBehaviour
{
	/// <summary>
	/// Preference keys used through PreferencesWrapper. The bonus key makes the welcome prize a
	/// one-time grant, and the rating keys record whether the rating window was answered and the
	/// date it was last skipped.
	/// </summary>
	private const string KEY_WAS_GIVEN_ONE_TIME_BONUS = "OneTimeBonusGiven";
    private const string KEY_USER_WAS_RATING_GAME = "UserWasRatingGame";
    private const string KEY_LAST_RATING_SKIP_DATE = "LastRatingSkipTime";
    private const string KEY_LAST_RATING_SKIP_USE = "LastRatingSkipUse";


	public UILabel CashAmmountLabel;
	public UILabel HardCashAmmountLabel;
	public HUDButton QuitBtn;
	public HUDButton FacebookBtn, WeldedexGamesBtn, MoreGamesBtn, GameCenterBtn;
    public HUDButton MusicBtn;
    public HUDButton SettingsBtn, SettingsBackBtn;
    public HUDButton MusicBackBtn;
    public HUDButton FeedbackButton;
    public UIGrid TopButtonsGrid;
    public UIGrid BottomButtonsGrid;

	public HUDButton SingleRaceBtn;
	public LockableButton DestructionRaceBtn;
	public LockableButton EliminationRaceBtn;
	public LockableButton CareerBtn;
	public LockableButton TimeTrialBtn;
	public HUDButton TutorialBtn;
	public HUDButton TutorialBackBtn;
	public HUDButton GarageBtn;
	public HUDButton GarageBackBtn;
    public HUDButton[] LeagueBtn;
    public HUDButton[] LeagueBackBtn;
    
	public HUDButton SingleRaceBackBtn;
	public HUDButton DestructionRaceBackBtn;
	public HUDButton EliminationRaceBackBtn;
	public HUDButton CareerBackBtn;
	public HUDButton TimeTrialBackBtn;

    public GameObject[] LeagueHierarhyRoots;
	public GameObject MainMenuRoot;
	public GameObject SingleRaceHierarchyRoot;
	public GameObject DestructionRaceHierarchyRoot;
	public GameObject EliminationRaceHierarchyRoot;
	public GameObject CareerHierarchyRoot;
	public GameObject TimeTrialHierarchyRoot;
	public GameObject ShopHierarchyRoot;
	public GameObject GarageHierarchyRoot;
	public GameObject RaceTypeWindowHierarchyRoot;
	public GameObject RankingHierarchyRoot;
	public GameObject LeagueRankingHierarchyRoot;
	public GameObject CareerRankingHierarchyRoot;
	public GameObject TutorialHierarchyRoot;

	public HUDButton ShopBtn;
	public HUDButton ShopBackBtn;
    public HUDButton BackToChoiceBtn;

    /// <summary>
    /// Filled in Start from the instantiated garage's Garage component. ShowShip searches this
    /// array by name, so it must be set before any ShowShip call.
    /// </summary>
    protected GameObject[] ShipModels;

    public PopupWindow PopupWindow;
	public InfoWindow InfoWindow;
	public RatingWindow RatingWindow;

	public CareerMenu CareerMenu;
    public SettingsMenu SettingMenu;
    public SingleRaceMenu SingleRaceMenu;

	public string TutorialMessage;
	public string QuitMessage;
	public string LeagueFinishedMessage;
	public string CareerFinishedMessage;
	public string CareerFailedMessage;
	public string InsufficientFoundsMessage;
	public string ExchangeDiamondsMessage;

	public GameObject RankingWindowOffset;
	/// <summary>
	/// Local X positions that RankingWindowOffset slides to, in 0.1 seconds, in
	/// ShowRankingforCareer and ShowRankingForLeague.
	/// </summary>
	public float CareerRankingXOffset = -950f;
	public float LeagueRankingXOffset = -550f;
    public string OkText = "ok";
	public CameraRotator CameraRotator;

    protected GameObject GarageSceneHierarchy;
    /// <summary>
    /// The single ship model ShowShip left active. It is deactivated before the next match is
    /// activated, so at most one model from this menu shows at a time.
    /// </summary>
    private GameObject _currentSelectedShip;
    /// <summary>
    /// League number handed to SwitchPrevMenu and stored in MenuSurvival. It is incremented when
    /// the player accepts moving on after winning a league.
    /// </summary>
    private int _leagueIndex;
    /// <summary>
    /// Together with _isShopOpen, this lets the Garage, Shop, Music and Settings handlers close
    /// whichever overlay is open before showing their own.
    /// </summary>
    private bool _isGarageOpen;
    private bool _isShopOpen;
    /// <summary>
    /// Holds the FIRST_TIME_IN_SINGLE_MENU preference as read in Start, before Start saves it as
    /// true. It is forced to true for ChinaF2P.
    /// </summary>
    private bool _nextRun;
    /// <summary>
    /// Set by SettingsBtn and cleared by SettingsBackBtn, so the back handler does its work only
    /// once per opening of Settings.
    /// </summary>
    private bool allowSettingsBack;
    public GameObject GaragePrefab;
	public ShopMenu ShopMenu;
	public PlaylistMenu PlaylistMenu;

	public string urlForRatinGame;
	public bool doAskForRating;
	
	/// <summary>
	/// Which sub-menu is on screen; None stands for the main menu root. Handlers set it when
	/// entering or leaving a sub-menu, SwitchPrevMenu uses it to decide what to hide or reveal, and
	/// CreateMenuSurvival saves it for the next load.
	/// </summary>
	private MenuSurvival.SubMenuType _prevMenu;
	 
	public ComicDefinition Intro;


	public string UnlockGameMsg = "unlockGame";
	public string GameUnlockedMsg = "unlockCongratulations";
	public string welcomePrizeMsg ="welcomeYouHaveBeenRewarded";
	public string welcomePrizeChinaMsg ="welcomeYouHaveBeenRewardedChina";
	public string WelcomePrizeMsg {
		get {
			// ChinaF2P builds use a separate localization key for the welcome popup; every other
			// deploy type uses welcomePrizeMsg.
			if(GameManager.Instance.GameDeployType == GameType.ChinaF2P){
				return welcomePrizeChinaMsg;
			}else{
				return welcomePrizeMsg;
			}
		}
	}
	public string DailyPrizeMsg = "congratulationsYouHaveBeenRewarded";

    public string WorldLeagueFinishedMsg = "worldLeagueFinished";

    public string ForBetterResults = "forBetterResults";

	#region MonoBehaviour's methods
    

    public MenuSurvival.SubMenuType PrevMenu {
        get { return _prevMenu; }
        set { _prevMenu = value; }
    }

    public int LeagueIndex {
        get { return _leagueIndex; }
        set { _leagueIndex = value; }
    }

	/// <summary>
	/// Reapplies the stored sound volume each time the menu is enabled. The null check lets this
	/// run when no MusicPlayer instance exists yet.
	/// </summary>
	void OnEnable ()
	{
		if(null != MusicPlayer.Instance) {
			MusicPlayer.Instance.soundVolume (GameManager.Instance.settings.soundVolume);
		}
	}

	/// <summary>
	/// Regaining focus re-runs the prize check, so a player who returns on a later day gets the
	/// daily prize without the scene being reloaded.
	/// </summary>
	void OnApplicationFocus (bool _focus)
	{
		if (_focus) {
			GivePlayerPrizes ();
		}
	}

	void OnFocus ()
	{
		GivePlayerPrizes ();
	}

	void OnLevelWasLoaded (int index)
	{
		// Clears any temporary mute left over from the previous scene before the saved volume is
		// applied again.
		GameManager.Instance.settings.IsSoundTemporaryMuted = false;
		if(null != MusicPlayer.Instance) {
			MusicPlayer.Instance.soundVolume(GameManager.Instance.settings.soundVolume);
		}
	}

	void Start ()
	{
        // Subscribes to Google Play invitations only under the same condition UnsubscribeEvents
        // checks, so adding and removing stay paired.
        if(GameManager.Instance.GooglePlay != null && GameManager.Instance.GooglePlay.UseGooglePlay) {
            GameManager.Instance.GooglePlay.InvitationReceived += HandleGooglePlayInvitation;
        }

		// The garage is instantiated fresh on every Start. ShipModels and the camera rotator's
		// target both come from its Garage component, so this must run before ShowShip.
		GarageSceneHierarchy =  (GameObject)Instantiate(GaragePrefab);
        Garage garage = GarageSceneHierarchy.GetComponent<Garage>();
        ShipModels = garage.ShipModels;
        CameraRotator.TransformToRotate = garage.TransformToRotate;

        _nextRun = PreferencesWrapper.loadBoolPropery("FIRST_TIME_IN_SINGLE_MENU");

		if(GameManager.Instance.GameDeployType == GameType.ChinaF2P){
			_nextRun = true;
		}

        PreferencesWrapper.savePropery("FIRST_TIME_IN_SINGLE_MENU", true);
        
		GameManager.Instance.setSinglePlayerMode ();
        _prevMenu = MenuSurvival.SubMenuType.None;
		GameManager.Instance.LevelLoadingEvent += HandleLevelLoadingEvent;
		GameManager.Instance.player.BigPointsChanged += HandleBigPointsChanged;
		GameManager.Instance.DemoLockManager.GameUnlocked += HandleGameUnlocked;
		GameManager.Instance.player.selectCurrentShip ();

		// Steps backward through the ship list, making each step current, until the current
		// profile has a ship object and is unlocked. The garage therefore opens on a usable ship.
		while (GameManager.Instance.player.Current.getShipProfile().ship == null || !GameManager.Instance.player.Current.IsUnlocked) {
			GameManager.Instance.player.prevShip ();
			GameManager.Instance.player.makeSelectedCurrent ();
		}
		ShowShip ( GameManager.Instance.player.Current.getShipProfile().ship,   GameManager.Instance.player.Current.getShipProfile().MultiplayerShip);

		GameManager.Instance.player.SmallPointsChanged += HandleSmallPointsChanged;
        GameManager.Instance.player.InsufficientFounds += HandleInsufficientFounds;
		GameManager.Instance.settings.QualityManager.SetQualityOfHierarchy (GarageSceneHierarchy);

        // ChinaF2P hides the social buttons and keeps only More Games visible. Reposition re-lays
        // the grid so the hidden buttons leave no gaps.
        if (GameManager.Instance.GameDeployType == GameType.ChinaF2P)
        {
            FacebookBtn.gameObject.SetActive(false);
            WeldedexGamesBtn.gameObject.SetActive(false);
            MoreGamesBtn.gameObject.SetActive(true);
            GameCenterBtn.gameObject.SetActive(false);
            TopButtonsGrid.Reposition();
        }
        else
        {
            // Opening the Facebook link also sets the Liked flag on an AchievementManager object.
            FacebookBtn.OnButtonUp += delegate { Application.OpenURL(GameManager.Instance.FacebookUrl); GameManager.Instance.AchievementManager.WeldedexFan.Liked = true; };
            WeldedexGamesBtn.OnButtonUp += delegate { Application.OpenURL(GameManager.Instance.WeldedexGamesUrl); };
            MoreGamesBtn.OnButtonUp += delegate
            {
                // iPhone and macOS players open the Apple link; every other platform opens the
                // Google link.
                if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {
                    Application.OpenURL(GameManager.Instance.MoreGamesAppleUrl);
                } else {
                    Application.OpenURL(GameManager.Instance.MoreGamesGoogleUrl);
                }
            };
            TopButtonsGrid.Reposition();
        }

		QuitBtn.OnButtonUp += delegate {
			// Quit waits for the player to confirm in a popup; the cancel callback does nothing.
			PopupWindow.ShowLocalizedPopup (()=>{Application.Quit();},()=>{} , QuitMessage);
		};


	
		// The race buttons do not switch views themselves. They record the chosen sub-menu in
		// _prevMenu, disable the main menu's colliders so it ignores clicks, and turn off the
		// back-to-choice key bindings.
		SingleRaceBtn.OnButtonUp += delegate {
			_prevMenu = MenuSurvival.SubMenuType.SingleRace;
			
			ChangeInputOnHierarchy(MainMenuRoot, false);
            ChangeBackToChoiceEnabled(false);
		};

		DestructionRaceBtn.OnButtonUp += delegate {
			// In a demo-locked game the unlock offer appears and the handler returns before
			// _prevMenu changes, so navigation state stays on the main menu.
			if (GameManager.Instance.DemoLockManager.IsGameLocked) {
				TryToUnlockGame ();
				return;
			}
			_prevMenu = MenuSurvival.SubMenuType.DestructionRace;
			
			ChangeInputOnHierarchy(MainMenuRoot, false);
            ChangeBackToChoiceEnabled(false);
		};

		EliminationRaceBtn.OnButtonUp += delegate {
			if (GameManager.Instance.DemoLockManager.IsGameLocked) {
				TryToUnlockGame ();
				return;
			}
			_prevMenu = MenuSurvival.SubMenuType.EliminationRace;

			ChangeInputOnHierarchy(MainMenuRoot, false);
            ChangeBackToChoiceEnabled(false);
		};

		CareerBtn.OnButtonUp += delegate {
			// Forces a full garbage collection, generation 2, before the career view is built.
			// This runs even when the game is locked.
			GC.Collect (2);
			if (GameManager.Instance.DemoLockManager.IsGameLocked) {
				TryToUnlockGame ();
				return;
			}
			_prevMenu = MenuSurvival.SubMenuType.CareerRace;
			ShowRankingforCareer ();

			ChangeInputOnHierarchy(MainMenuRoot, false);


			// On the first career visit, if the comic is enabled, the menu state is saved and the
			// comic scene is loaded. The comic's callback reloads the menu and sets IntroPlayed,
			// so the comic plays only once.
			if(Intro.UseComic && !PreferencesWrapper.loadBoolPropery( "IntroPlayed", false)){
				CreateMenuSurvival();
				GameObject comicGo = new GameObject("_ComicSurvival");
				ComicSurvival com = comicGo.AddComponent<ComicSurvival>();
				com.Callback = delegate {
					GameManager.Instance.loadMenu();
					PreferencesWrapper.savePropery( "IntroPlayed",true);
				};
				GameManager.Instance.LoadScene(Intro.ComicScene);
			}
            ChangeBackToChoiceEnabled(false);
		};

		TimeTrialBtn.OnButtonUp += delegate {
			if (GameManager.Instance.DemoLockManager.IsGameLocked) {
				TryToUnlockGame ();
				return;
			}
			_prevMenu = MenuSurvival.SubMenuType.TimeTrial;
			
			ChangeInputOnHierarchy(MainMenuRoot, false);
            ChangeBackToChoiceEnabled(false);
		};
		
		GarageBtn.OnButtonUp += delegate {
			// Opens the garage over the current sub-menu. Garage back key bindings are enabled and
			// shop back ones disabled so a key press leaves the overlay that is showing. The
			// Selected ship is shown, rather than Current, so browsing previews each ship.
			_isGarageOpen = true;
			SwitchPrevMenu(_prevMenu, _leagueIndex, false);
			ChangeUIButtonKeyBindingEnabled(GarageBackBtn.gameObject, true);
			ChangeUIButtonKeyBindingEnabled(ShopBackBtn.gameObject, false);

            // When the garage is opened straight from the shop, the shop is tweened out and loses
            // input first, so the two overlays never take clicks together.
            if (_isShopOpen)
            {
                _isShopOpen = false;
			    TweenHierarchy(ShopHierarchyRoot, false);
                ChangeInputOnHierarchy(ShopHierarchyRoot, false);
            }
			
			ChangeInputOnHierarchy(GarageHierarchyRoot, true);

			ShowShip(GameManager.Instance.player.Selected.getShipProfile().ship, GameManager.Instance.player.Selected.getShipProfile().MultiplayerShip);
            ChangeBackToChoiceEnabled(false);
		};

		TutorialBtn.OnButtonUp += delegate {
			_prevMenu = MenuSurvival.SubMenuType.Tutorial;
			
			ChangeInputOnHierarchy(MainMenuRoot, false);
            ChangeBackToChoiceEnabled(false);
		};


        // In the simple version the tutorial back button does nothing. Otherwise the main menu
        // root gets input back and key navigation is pointed at the Career button.
        TutorialBackBtn.OnButtonUp += delegate
        {
            if (GameManager.Instance.IsSimpleVersion)
            {
                return;
            }
            _prevMenu = MenuSurvival.SubMenuType.None;
		
			ChangeInputOnHierarchy(MainMenuRoot, true);
            SetTopToBottomReturnButton(CareerBtn.gameObject);
            ChangeBackToChoiceEnabled(true);
        };

        SingleRaceBackBtn.OnButtonUp += delegate
        {
            // The simple version has no main menu to return to, so this back button detaches the
            // handlers and reloads the main menu scene instead.
            if (GameManager.Instance.IsSimpleVersion)
            {
                UnsubscribeEvents();
                GameManager.Instance.LoadScene(GameManager.Instance.MainMenuSceneName);
                return;
            }
            _prevMenu = MenuSurvival.SubMenuType.None;
			
			ChangeInputOnHierarchy(MainMenuRoot, true);
            SetTopToBottomReturnButton(CareerBtn.gameObject);
            ChangeBackToChoiceEnabled(true);
            // Releases the single race button's kept highlight so it no longer looks pressed after
            // returning.
            SingleRaceBtn.GetComponent<UIButtonColorEx>().KeepState = (false);

        };
	
		DestructionRaceBackBtn.OnButtonUp += delegate {
            if (GameManager.Instance.IsSimpleVersion)
            {
                return;
            }
            _prevMenu = MenuSurvival.SubMenuType.None;
			
			ChangeInputOnHierarchy(MainMenuRoot, true);
            SetTopToBottomReturnButton(CareerBtn.gameObject);
            ChangeBackToChoiceEnabled(true);
		};
	
		EliminationRaceBackBtn.OnButtonUp += delegate {
            if (GameManager.Instance.IsSimpleVersion)
            {
                return;
            }
            _prevMenu = MenuSurvival.SubMenuType.None;
			
			ChangeInputOnHierarchy(MainMenuRoot, true);
            SetTopToBottomReturnButton(CareerBtn.gameObject);
            ChangeBackToChoiceEnabled(true);
		};
	
		CareerBackBtn.OnButtonUp += delegate {
            if (GameManager.Instance.IsSimpleVersion)
            {
                return;
            }
            _prevMenu = MenuSurvival.SubMenuType.None;
			
			ChangeInputOnHierarchy(MainMenuRoot, true);
            SetTopToBottomReturnButton(CareerBtn.gameObject);
            ChangeBackToChoiceEnabled(true);
		};
	
		TimeTrialBackBtn.OnButtonUp += delegate {
            if (GameManager.Instance.IsSimpleVersion)
            {
                return;
            }
            _prevMenu = MenuSurvival.SubMenuType.None;
			
			ChangeInputOnHierarchy(MainMenuRoot, true);
            SetTopToBottomReturnButton(CareerBtn.gameObject);
            ChangeBackToChoiceEnabled(true);
		};
	
		GarageBackBtn.OnButtonUp += delegate {
			 // Restores the sub-menu that was hidden when the garage opened. If the player browsed
			 // to a ship other than the current one, the current ship's model is shown again.
			 _isGarageOpen = false;
			SwitchPrevMenu(_prevMenu, _leagueIndex, true);
            if (GameManager.Instance.player.SelectedIndex != GameManager.Instance.player.CurrentIndex)
            {
                ShowShip(GameManager.Instance.player.Current.getShipProfile().ship, GameManager.Instance.player.Current.getShipProfile().MultiplayerShip);
            }
            ChangeBackToChoiceEnabled(true);
		};

		ShopBtn.OnButtonUp += delegate {
			// Hides the current sub-menu and gives keyboard back control to the shop before
			// OpenShop tweens it in.
			SwitchPrevMenu(_prevMenu, _leagueIndex, false);
			ChangeUIButtonKeyBindingEnabled(ShopBackBtn.gameObject, true);
			ChangeUIButtonKeyBindingEnabled(GarageBackBtn.gameObject, false);
			OpenShop();
			ChangeInputOnHierarchy(ShopHierarchyRoot, true);
            ChangeBackToChoiceEnabled(false);
		};

        ShopBackBtn.OnButtonUp += delegate
        {
			_isShopOpen =  false;
			SwitchPrevMenu(_prevMenu,  _leagueIndex,  true);
			ChangeInputOnHierarchy(ShopHierarchyRoot, false);
			// Selection returns to the object SetTopToBottomReturnButton last recorded. That
			// method records it only in WorldPaid builds.
			UICamera.selectedObject = _selectAfterShopBack;
            ChangeBackToChoiceEnabled(true);
		};



        MusicBtn.OnButtonUp += delegate
        {
			// Hides the current sub-menu. League and career views also hide the ranking panel,
			// then any open shop or garage is closed before the playlist takes focus.
			SwitchPrevMenu(_prevMenu,  _leagueIndex,  false); 
			if( !_isShopOpen && !_isGarageOpen){		
				if(_prevMenu == MenuSurvival.SubMenuType.League || _prevMenu == MenuSurvival.SubMenuType.CareerRace){
					SwitchPrevMenu(_prevMenu,  _leagueIndex,  false); 
					TweenHierarchy(RankingHierarchyRoot, false);  
				}
			}    
			if(_isShopOpen){
				_isShopOpen =  false;
				TweenHierarchy(ShopHierarchyRoot, false);  		
				ChangeInputOnHierarchy(ShopHierarchyRoot, false);			 
			}
			if(_isGarageOpen){
				_isGarageOpen =  false;
				TweenHierarchy(GarageHierarchyRoot, false); 		
				ChangeInputOnHierarchy(GarageHierarchyRoot, false);
                // The garage may have been left on a browsed ship, so the player's current ship is
                // shown again when the two indexes differ.
                if (GameManager.Instance.player.SelectedIndex != GameManager.Instance.player.CurrentIndex)
                {
                    ShowShip(GameManager.Instance.player.Current.getShipProfile().ship, GameManager.Instance.player.Current.getShipProfile().MultiplayerShip);
                }
			}   
			
			PlaylistMenu.FocusOnSelected();
             
            ChangeBackToChoiceEnabled(false);
        };

		
        SettingsBtn.OnButtonUp += delegate
        {
			// Marks that Settings is open so SettingsBackBtn will act. The current sub-menu,
			// ranking panel and any open overlay are hidden in the same way as in the music
			// handler.
			allowSettingsBack =  true;
			SwitchPrevMenu(_prevMenu,  _leagueIndex,  false);
			if( !_isShopOpen && !_isGarageOpen){			
				if(_prevMenu == MenuSurvival.SubMenuType.League || _prevMenu == MenuSurvival.SubMenuType.CareerRace){
					TweenHierarchy(RankingHierarchyRoot, false);  
				}
			}   
			if(_isShopOpen){
				_isShopOpen =  false;
				TweenHierarchy(ShopHierarchyRoot, false);  		
				ChangeInputOnHierarchy(ShopHierarchyRoot, false);			 
			}
			
			if(_isGarageOpen){
				_isGarageOpen =  false;
				TweenHierarchy(GarageHierarchyRoot, false);  
				ChangeInputOnHierarchy(GarageHierarchyRoot, false);
                if (GameManager.Instance.player.SelectedIndex != GameManager.Instance.player.CurrentIndex)
                {
                    ShowShip(GameManager.Instance.player.Current.getShipProfile().ship, GameManager.Instance.player.Current.getShipProfile().MultiplayerShip);
                }
			}   
             
            
            ChangeBackToChoiceEnabled(false);
			
			// Turning off the Settings button's key navigation keeps directional input inside the
			// settings panel. Focus moves to the music switch when that exists.
			var keys = SettingsBtn.GetComponent<UIButtonKeys>();
			if(keys != null){
				keys.enabled = false;
			}
            if (SettingMenu != null && SettingMenu.MusicSwitch != null)
            {
                UICamera.selectedObject = SettingMenu.MusicSwitch.gameObject;
            }
        };

		
        SettingsBackBtn.OnButtonUp += delegate
        {
			// Ignores presses when Settings was not opened through SettingsBtn, so the previous
			// menu is not shown twice.
			if(!allowSettingsBack){
				return;
			}
			allowSettingsBack =  false;
			
            SwitchPrevMenu(_prevMenu,  _leagueIndex,  true); 
			
			// Undoes the key-navigation change made when Settings opened and puts selection back
			// on the Settings button.
			var keys = SettingsBtn.GetComponent<UIButtonKeys>();
			if(keys != null){
				keys.enabled = true;
			}
            UICamera.selectedObject = SettingsBtn.gameObject;
        };
		
		
		MusicBackBtn.OnButtonUp += delegate {
			
			SwitchPrevMenu(_prevMenu, _leagueIndex, true);
            
		}; 
		
		// Only the first league back button is wired. It returns from a league to the career view,
		// makes the career back button visible again and slides the ranking panel to its career
		// position.
		LeagueBackBtn[0].OnButtonUp += delegate
        {
            _prevMenu = MenuSurvival.SubMenuType.CareerRace;
			ChangeInputOnHierarchy(CareerHierarchyRoot, true);
            
            CareerBackBtn.gameObject.SetActive(true);
            ShowRankingforCareer();
        };

        BackToChoiceBtn.OnButtonUp += delegate
        {
            if (GameManager.Instance.IsSimpleVersion)
            {
                return;
            }
            // Leaving for the choice scene detaches the handlers first so GameManager's events do
            // not call into this menu after it is unloaded.
            UnsubscribeEvents();
            ChangeInputOnHierarchy(MainMenuRoot, true);
            GameManager.Instance.LoadScene(GameManager.Instance.MainMenuSceneName);
            
        };
		
		
		// The soft-currency label uses no format for deploy type value 0 and "N0" otherwise. For
		// example, 12345 becomes "12345" or "12,345" in an English culture. Here the hard currency
		// uses plain ToString, while HandleBigPointsChanged applies the same conditional format.
		HardCashAmmountLabel.text = GameManager.Instance.player.BigPoints.ToString();
        CashAmmountLabel.text = GameManager.Instance.player.SmallPoints.ToString(((int) GameManager.Instance.GameDeployType == 0 ? string.Empty : "N0"));

        // While the demo lock is on, the locked buttons' UIButtonTween components are disabled so
        // a press cannot tween a sub-menu in. Their handlers show the unlock offer instead.
        if (GameManager.Instance.DemoLockManager.IsGameLocked)
        {

            foreach(var tween in CareerBtn.GetComponents<UIButtonTween>()){
                tween.enabled = false;
            }
            foreach(var tween in TimeTrialBtn.GetComponents<UIButtonTween>()){
                tween.enabled = false;
            }
            foreach(var tween in DestructionRaceBtn.GetComponents<UIButtonTween>()){
                tween.enabled = false;
            }
            foreach(var tween in EliminationRaceBtn.GetComponents<UIButtonTween>()){
                tween.enabled = false;
            }

        }


        CareerBtn.Lock(GameManager.Instance.DemoLockManager.IsGameLocked);
		EliminationRaceBtn.Lock(GameManager.Instance.DemoLockManager.IsGameLocked);
		DestructionRaceBtn.Lock(GameManager.Instance.DemoLockManager.IsGameLocked);
		TimeTrialBtn.Lock(GameManager.Instance.DemoLockManager.IsGameLocked);
		
		PreparePopups ();
		
		
		// A MenuSurvival left in the scene carries the last sub-menu and league. The branches
		// below decide which popup, if any, to show before that menu is restored.
		MenuSurvival _menuSurvival = (MenuSurvival)FindObjectOfType(typeof(MenuSurvival));
		if (_menuSurvival != null) {
			 
			_prevMenu = _menuSurvival.LastMenu;
            _leagueIndex = _menuSurvival.LeagueIndex;
            // The player came back from a league and won the current cup's versus. If any cup is
            // still unfinished it is a league win; otherwise the whole career is complete.
            if (GameManager.Instance.singlePlayer.career.CurrentCup != null && _prevMenu == MenuSurvival.SubMenuType.League && GameManager.Instance.singlePlayer.career.CurrentCup.versus.IsPlayerWinner)
            {

                if (GameManager.Instance.singlePlayer.career.Cups.Count(cup => !cup.WasFinished)>0)
                {
                    // WorldPaid offers a choice. Accepting advances _leagueIndex and starts that
                    // league; declining stays on the career view. Both paths hide the main root,
                    // show the career view and then may ask for a rating.
                    if(GameManager.Instance.GameDeployType == GameType.WorldPaid){
                        PopupWindow.ShowLocalizedPopup(() =>
                        {
                            _prevMenu = MenuSurvival.SubMenuType.CareerRace;

                            _leagueIndex++;

                            // Hides the main menu root, which is the None case, then shows the
                            // career view. This hide-then-show pair recurs in every branch.
                            SwitchPrevMenu(MenuSurvival.SubMenuType.None,  _leagueIndex,  false);
                            SwitchPrevMenu(_prevMenu,  _leagueIndex,  true);

                            CareerMenu.StartLeague(_leagueIndex);

                            AskForRatting();
                        }, () =>
                        {
                            _prevMenu = MenuSurvival.SubMenuType.CareerRace;
                            SwitchPrevMenu(MenuSurvival.SubMenuType.None, _leagueIndex, false);
                            SwitchPrevMenu(_prevMenu, _leagueIndex, true);

                            AskForRatting();
                            
                        }, WorldLeagueFinishedMsg);

                    }else{
                        InfoWindow.ShowLocalizedPopup(() =>
                        {
                            _prevMenu = MenuSurvival.SubMenuType.CareerRace;
                            SwitchPrevMenu(MenuSurvival.SubMenuType.None, _leagueIndex, false);
                            SwitchPrevMenu(_prevMenu, _leagueIndex, true);
                            
                        }, LeagueFinishedMessage, OkText);
                    }

                }
                else
                {
                    // Set before the popup too, so the career view is recorded even if the scene
                    // is left before OK is pressed.
                    _prevMenu = MenuSurvival.SubMenuType.CareerRace;
                    InfoWindow.ShowLocalizedPopup(() =>
                    {
                        _prevMenu = MenuSurvival.SubMenuType.CareerRace;
                        
                        SwitchPrevMenu(MenuSurvival.SubMenuType.None, _leagueIndex, false);
                        SwitchPrevMenu(_prevMenu, _leagueIndex, true);
                    }, CareerFinishedMessage, OkText);
                }
            }
            else if (GameManager.Instance.singlePlayer.career.CurrentCup != null && _prevMenu == MenuSurvival.SubMenuType.League && GameManager.Instance.singlePlayer.career.CurrentCup.league.isLeagueEnded() && !GameManager.Instance.singlePlayer.career.CurrentCup.league.isPlayerReadyForVersus())
            {
                _prevMenu = MenuSurvival.SubMenuType.CareerRace;
                InfoWindow.ShowLocalizedPopup(() =>
                {
                    GameManager.Instance.singlePlayer.career.CurrentCup.TimesLeagueWasFailed++;
                    if(GameManager.Instance.singlePlayer.career.CurrentCup.WasFailedRepeatedly()){
                        InfoWindow.ShowLocalizedPopup(()=>{
                            _prevMenu = MenuSurvival.SubMenuType.CareerRace;
                            
                            SwitchPrevMenu(MenuSurvival.SubMenuType.None, _leagueIndex, false);
                            SwitchPrevMenu(_prevMenu, _leagueIndex, true);
                        }, ForBetterResults, OkText);
                    }else{
                        _prevMenu = MenuSurvival.SubMenuType.CareerRace;
                        SwitchPrevMenu(MenuSurvival.SubMenuType.None, _leagueIndex, false);
                        SwitchPrevMenu(_prevMenu, _leagueIndex, true);
                    }
                    
                }, CareerFailedMessage, OkText);
            }
            else
            {
                // No special outcome: the main root is hidden and the saved sub-menu is shown. A
                // restored shop then resets _prevMenu to None, so leaving the shop later shows the
                // main menu.
                SwitchPrevMenu(MenuSurvival.SubMenuType.None, _leagueIndex, false);
                SwitchPrevMenu(_prevMenu, _leagueIndex, true);

                if(_prevMenu == MenuSurvival.SubMenuType.Shop){
                    _prevMenu = MenuSurvival.SubMenuType.None;
                }
            }
            // The carrier object is destroyed once it has been read, so its state is applied only
            // once.
            Destroy(_menuSurvival.gameObject);
        } 

        // The simple version skips the main menu and opens the single race menu directly, playing
        // only tween group 1 on that hierarchy.
        if (GameManager.Instance.IsSimpleVersion)
        {
            SingleRaceMenu.CurrentRaceType = global::SingleRaceMenu.SingleRaceType.SingleRace;
            _prevMenu = MenuSurvival.SubMenuType.SingleRace;

            TweenHierarchy(SingleRaceHierarchyRoot, true, 1);
            MainMenuRoot.gameObject.SetActive(false);
			
			ChangeInputOnHierarchy(MainMenuRoot, false);
            ChangeBackToChoiceEnabled(false);
        }

        // Selecting any mode button scrolls the bottom grid so the selected button comes into
        // view.
        CareerBtn.SelectionChanged += HandleSelectionChanged;
        SingleRaceBtn.SelectionChanged += HandleSelectionChanged;
        DestructionRaceBtn.SelectionChanged += HandleSelectionChanged;
        EliminationRaceBtn.SelectionChanged += HandleSelectionChanged;
        TimeTrialBtn.SelectionChanged += HandleSelectionChanged;
        TutorialBtn.SelectionChanged += HandleSelectionChanged;

        SetTopToBottomReturnButton(CareerBtn.gameObject);

		// Runs the prize check once per Start; the focus callbacks repeat it later.
		GivePlayerPrizes ();
    }


    /// <summary>
    /// Turns on or off every key binding on the back-to-choice button, so its shortcut works only
    /// while the main menu itself is showing.
    /// </summary>
    private void ChangeBackToChoiceEnabled(bool isEnabled)
    {
        foreach (var binding in BackToChoiceBtn.GetComponents<UIButtonKeyBinding>())
        {
            binding.enabled = isEnabled;
        }
    }

    /// <summary>
    /// Stops key shortcuts from acting behind a popup. When a popup appears, the back-style key
    /// bindings that are currently enabled, plus those inside the garage, are saved in a shared
    /// list and disabled. When it closes, exactly that list is re-enabled, and bindings that were
    /// already off stay off. Both popup windows share the one list through this closure.
    /// </summary>
    private void PreparePopups()
    {
        List<UIButtonKeyBinding> ListOfActiveBtns = new List<UIButtonKeyBinding>();
        Action<bool> OnPopupShow = (bool isShowing) =>
        {
            if (isShowing)
            {
                ListOfActiveBtns.Clear();
                ListOfActiveBtns.AddRange(CareerBackBtn.GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
                ListOfActiveBtns.AddRange(DestructionRaceBackBtn.GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
                ListOfActiveBtns.AddRange(EliminationRaceBackBtn.GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
                ListOfActiveBtns.AddRange(GarageBackBtn.GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
				ListOfActiveBtns.AddRange(LeagueBackBtn[0].GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
                ListOfActiveBtns.AddRange(ShopBackBtn.GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
                ListOfActiveBtns.AddRange(SingleRaceBackBtn.GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
                ListOfActiveBtns.AddRange(TimeTrialBackBtn.GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
                ListOfActiveBtns.AddRange(TutorialBackBtn.GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
                ListOfActiveBtns.AddRange(BackToChoiceBtn.GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
                ListOfActiveBtns.AddRange(ShopBtn.GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
                ListOfActiveBtns.AddRange(GarageHierarchyRoot.GetComponentsInChildren<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
            }

            foreach (var button in ListOfActiveBtns)
            {
                button.enabled = !isShowing;
                
            }   
        };

        PopupWindow.PopupShowChanged += OnPopupShow;
        InfoWindow.PopupShowChanged += OnPopupShow;
    }

    /// <summary>
    /// Only gaining selection scrolls the grid; losing it does nothing.
    /// </summary>
    private void HandleSelectionChanged(GameObject sender, bool isSelected)
    {
        if (isSelected)
        {
            RuntimeUtils.ScrollToObject(BottomButtonsGrid.gameObject, sender);
        }
    }

    private void ChangeUIButtonKeyBindingEnabled(GameObject go, bool isEnabled) {
		foreach (var binding in go.GetComponents<UIButtonKeyBinding>()) {
			binding.enabled = isEnabled;
		}
	}

    /// <summary>
    /// Accepting an invitation leaves a MultiplayerMenuSurvival that names Game Center as the
    /// sub-menu to open. It sets the autostart and invited flags, then detaches the handlers and
    /// reloads the main menu scene.
    /// </summary>
    void HandleGameCenterInvitation()
    {
        PopupWindow.ShowLocalizedPopup(() =>
        {

            var multiMenu = new GameObject("_multiplayerMenuSurvival", typeof(MultiplayerMenuSurvival));
            var mms = multiMenu.GetComponent<MultiplayerMenuSurvival>();
            mms.LastMenu = MultiplayerMenuSurvival.SubMenuType.GameCenter;
            
            GameManager.Instance.multiplayer.GameCenter.AutostartGame = true;
            GameManager.Instance.multiplayer.GameCenter.WasInvited = true;

            UnsubscribeEvents();
            ChangeInputOnHierarchy(MainMenuRoot, true);
            GameManager.Instance.LoadScene(GameManager.Instance.MainMenuSceneName);
        }, () =>
        {

        }, "acceptInvitation");
    }

    /// <summary>
    /// Same flow as the Game Center handler but for Google Play. The invitation string passed in is
    /// not used.
    /// </summary>
    void HandleGooglePlayInvitation(string obj)
    {
        PopupWindow.ShowLocalizedPopup(() =>
        {

            var multiMenu = new GameObject("_multiplayerMenuSurvival", typeof(MultiplayerMenuSurvival));
            var mms = multiMenu.GetComponent<MultiplayerMenuSurvival>();
            mms.LastMenu = MultiplayerMenuSurvival.SubMenuType.GooglePlay;

            GameManager.Instance.multiplayer.GooglePlayModel.AutostartGame = true;
            GameManager.Instance.multiplayer.GooglePlayModel.WasInvited = true;

            UnsubscribeEvents();
            ChangeInputOnHierarchy(MainMenuRoot, true);
            GameManager.Instance.LoadScene(GameManager.Instance.MainMenuSceneName);
        }, () =>
        {

        }, "acceptInvitation");
    }

    /// <summary>
    /// After the unlock popup is confirmed, the mode buttons are unlocked and their tweens
    /// disabled. The current menu state is then saved and the menu is reloaded, so the next Start
    /// rebuilds it unlocked.
    /// </summary>
    void HandleGameUnlocked(object sender, EventArgs e)
    {
        InfoWindow.ShowLocalizedPopup(() =>
        {
            CareerBtn.Lock(false);
            TimeTrialBtn.Lock(false);
            DestructionRaceBtn.Lock(false);
            EliminationRaceBtn.Lock(false);

            foreach(var tween in CareerBtn.GetComponents<UIButtonTween>()){
                tween.enabled = false;
            }
            foreach(var tween in TimeTrialBtn.GetComponents<UIButtonTween>()){
                tween.enabled = false;
            }
            foreach(var tween in DestructionRaceBtn.GetComponents<UIButtonTween>()){
                tween.enabled = false;
            }
            foreach(var tween in EliminationRaceBtn.GetComponents<UIButtonTween>()){
                tween.enabled = false;
            }

            CreateMenuSurvival();
            GameManager.Instance.loadMenu();

        }, GameUnlockedMsg, OkText);
    }

    /// <summary>
    /// Shows the shop over the current sub-menu and refreshes its contents. A garage open at the
    /// time is tweened out, and the player's current ship model is restored if a different one was
    /// being browsed.
    /// </summary>
    public void OpenShop(){
        _isShopOpen = true;
		SwitchPrevMenu(_prevMenu,  _leagueIndex,  false);
        TweenHierarchy(ShopHierarchyRoot, true);        
        ChangeInputOnHierarchy(ShopHierarchyRoot, true);
        ShopMenu.Refresh();

        if (_isGarageOpen)
        {
            _isGarageOpen = false;
            TweenHierarchy(GarageHierarchyRoot, false);
            if (GameManager.Instance.player.SelectedIndex != GameManager.Instance.player.CurrentIndex)
            {
                ShowShip(GameManager.Instance.player.Current.getShipProfile().ship, GameManager.Instance.player.Current.getShipProfile().MultiplayerShip);
            }
        }
    }

    /// <summary>
    /// Turns a shortfall into shop purchases. Each handler removes itself when the matching pack id
    /// reports back, so it runs once per purchase and ignores other purchases. On success it calls
    /// this method again with what is still missing, so several packs can be bought in a chain.
    /// </summary>
    void HandleInsufficientFounds(object sender, InsuficientFoundsEventArgs e)
    {
        if (GameManager.Instance.GameDeployType == GameType.ChinaF2P)
        {
            if (e.MissingSoftFounds > 0)
            {
                // ChinaF2P with missing coins: after confirmation, diamonds are exchanged first.
                // The coins actually gained are measured from the balance, e.g. missing 3000,
                // gained 2000, requiredSoft 1000.
                PopupWindow.ShowLocalizedPopup(() =>
                {
                    var startSoft = GameManager.Instance.player.SmallPoints;
                    // Exchanges diamonds for the missing coins. The coins actually gained are then
                    // measured from the balance change rather than taken from the request.
                    var packId = GameManager.Instance.shop.ExchangeDiamondsToCoins(e.MissingSoftFounds, e.MissingHardFounds);
                    var requiredSoft = e.MissingSoftFounds - (GameManager.Instance.player.SmallPoints - startSoft);
                    if (requiredSoft > 0)
                    {
                        MoneyItem moneyPack = null;
                        // An empty id means the exchange returned no pack, so a second exchange is
                        // asked for just the remaining amount before buying.
                        if (packId.Length == 0)
                        {
                            packId = GameManager.Instance.shop.ExchangeDiamondsToCoins(requiredSoft, e.MissingHardFounds);
                        }
                        moneyPack = GameManager.Instance.shop.moneys.FirstOrDefault(i => i.getID().Equals(packId));

                        ShopWrapper.BuyHandler handler = null;
                        handler = (id, success) =>
                        {
                            if (id == packId)
                            {
                                GameManager.Instance.shop.OnBuyEvent -= handler;
                                if (success)
                                {
                                    // The follow-up call asks only for the coins still short and
                                    // no hard currency.
                                    HandleInsufficientFounds(sender, new InsuficientFoundsEventArgs(requiredSoft, 0));
                                }
                            }
                        };
                        GameManager.Instance.shop.OnBuyEvent += handler;
                        GameManager.Instance.shop.buyItem(packId);
                    }
                }, () => { }, ExchangeDiamondsMessage);
            }
            else
            {
                // The ChinaF2P shortfall here is hard currency only. If the best pack gives less
                // hard money than is missing, the handler chains another purchase. For example,
                // 100 missing and a 60-diamond pack leaves 40 for the next call.
                var moneyPackId = GameManager.Instance.shop.GetOptimalMoneyId(e.MissingSoftFounds, e.MissingHardFounds);
                var moneyPack = GameManager.Instance.shop.moneys.FirstOrDefault(i => i.getID().Equals(moneyPackId));
                if (moneyPack != null && moneyPack.hardMoney < e.MissingHardFounds)
                {
                    ShopWrapper.BuyHandler handler = null;
                    handler = (id, success) =>
                    {
                        if (id == moneyPackId)
                        {
                            GameManager.Instance.shop.OnBuyEvent -= handler;
                            if (success) HandleInsufficientFounds(sender, new InsuficientFoundsEventArgs(e.MissingSoftFounds - moneyPack.softMoney, e.MissingHardFounds - moneyPack.hardMoney));
                        }
                    };
                    GameManager.Instance.shop.OnBuyEvent += handler;
                }
                GameManager.Instance.shop.buyItem(moneyPackId);
            }
        }
        else
        {
            // Other deploy types compare soft money instead. For example, 8000 coins missing and a
            // 5000-coin pack leads to a follow-up call for 3000 coins and the hard amount minus
            // the pack's hard money.
            var moneyPackId = GameManager.Instance.shop.GetOptimalMoneyId(e.MissingSoftFounds, e.MissingHardFounds);
            var moneyPack = GameManager.Instance.shop.moneys.FirstOrDefault(i => i.getID().Equals(moneyPackId));
            if (moneyPack != null && moneyPack.softMoney < e.MissingSoftFounds)
            {
                ShopWrapper.BuyHandler handler = null;
                handler = (id, success) =>
                {
                    if (id == moneyPackId)
                    {
                        GameManager.Instance.shop.OnBuyEvent -= handler;
                        if (success)HandleInsufficientFounds(sender, new InsuficientFoundsEventArgs(e.MissingSoftFounds - moneyPack.softMoney, e.MissingHardFounds - moneyPack.hardMoney));
                    }
                };
                GameManager.Instance.shop.OnBuyEvent += handler;
            }
            GameManager.Instance.shop.buyItem(moneyPackId);
        }
    }

    /// <summary>
    /// Hides or reveals one sub-menu: plays its root's tweens forward or in reverse, toggles its
    /// colliders and shows or hides its back button. Career and league also drive the ranking
    /// panel, and League uses only LeagueHierarhyRoots[0]. For Shop, showing opens the shop, and
    /// both showing and hiding set the single race back button's visibility.
    /// </summary>
    private void SwitchPrevMenu(MenuSurvival.SubMenuType prevMenu, int leagueIndex, bool show)
    {
        switch (prevMenu)
        {
		case MenuSurvival.SubMenuType.None:
			TweenHierarchy(MainMenuRoot, show);			
			ChangeInputOnHierarchy(MainMenuRoot, show);
            // Key navigation is re-pointed only when the main menu becomes visible, not when it is
            // hidden.
            if (show) {
                SetTopToBottomReturnButton(CareerBtn.gameObject);
            }
			ChangeBackToChoiceEnabled(show);
			break;
        case MenuSurvival.SubMenuType.SingleRace:
			TweenHierarchy(SingleRaceHierarchyRoot, show);
			
			ChangeInputOnHierarchy(SingleRaceHierarchyRoot, show);
            SingleRaceBackBtn.gameObject.SetActive(show);
            
            break;
        case MenuSurvival.SubMenuType.TimeTrial:
			TweenHierarchy(TimeTrialHierarchyRoot, show);
			
			ChangeInputOnHierarchy(TimeTrialHierarchyRoot, show);
            TimeTrialBackBtn.gameObject.SetActive(show);
			
			break;
        case MenuSurvival.SubMenuType.CareerRace:
			TweenHierarchy(CareerHierarchyRoot, show);
			
			ChangeInputOnHierarchy(CareerHierarchyRoot, show);
			TweenHierarchy(RankingHierarchyRoot, show);
            CareerBackBtn.gameObject.SetActive(show);
            if (show) ShowRankingforCareer();

            break;
        case MenuSurvival.SubMenuType.League:
			TweenHierarchy(LeagueHierarhyRoots[0], show);
			
			
			ChangeInputOnHierarchy(LeagueHierarhyRoots[0], show);
			TweenHierarchy(RankingHierarchyRoot, show);
            if (show) ShowRankingForLeague();

            // The race type window is toggled without a tween, together with the league view.
            RaceTypeWindowHierarchyRoot.SetActive(show);
            break; 
        case MenuSurvival.SubMenuType.Tutorial:
			TweenHierarchy(TutorialHierarchyRoot, show);
			
			ChangeInputOnHierarchy(TutorialHierarchyRoot, show);
            TutorialBackBtn.gameObject.SetActive(show);
			
			break; 
        case MenuSurvival.SubMenuType.Shop:
            if (show)
            {
                OpenShop();

            }
            SingleRaceBackBtn.gameObject.SetActive(show);

			break; 
        case MenuSurvival.SubMenuType.DestructionRace:
			TweenHierarchy(DestructionRaceHierarchyRoot, show);
			
			ChangeInputOnHierarchy(DestructionRaceHierarchyRoot, show);
            DestructionRaceBackBtn.gameObject.SetActive(show);
			
			break; 
        case MenuSurvival.SubMenuType.EliminationRace:
			TweenHierarchy(EliminationRaceHierarchyRoot, show);
            EliminationRaceBackBtn.gameObject.SetActive(show);
			
			ChangeInputOnHierarchy(EliminationRaceHierarchyRoot, show);
	
			break; 
        } 
		
		// Showing any menu other than the shop tweens out a shop that is still open. Its colliders
		// are left as they are.
		if(prevMenu != MenuSurvival.SubMenuType.Shop && show) {
			if(_isShopOpen) {
				_isShopOpen = false;
				TweenHierarchy(ShopHierarchyRoot, false);
			}
		}
    }	 
	
	/// <summary>
	/// Uses the same deploy-type format rule as Start, so labels stay consistent after every
	/// change.
	/// </summary>
	void HandleSmallPointsChanged (object sender, EventArgs e)
	{
        CashAmmountLabel.text = GameManager.Instance.player.SmallPoints.ToString((int)GameManager.Instance.GameDeployType == 0 ? string.Empty : "N0");
	}
	
	void HandleBigPointsChanged (object sender, EventArgs e)
	{
        HardCashAmmountLabel.text = GameManager.Instance.player.BigPoints.ToString((int)GameManager.Instance.GameDeployType == 0 ? string.Empty : "N0"); ;
	}
	
	/// <summary>
	/// GameManager, the player and the lock manager live on past this scene. Every handler added in
	/// Start, except the button delegates, is removed here so these events stop reaching this menu
	/// once the scene is gone.
	/// </summary>
	void UnsubscribeEvents()
	{
		GameManager.Instance.LevelLoadingEvent -= HandleLevelLoadingEvent; 
		GameManager.Instance.player.BigPointsChanged -= HandleBigPointsChanged;
		GameManager.Instance.player.SmallPointsChanged -= HandleSmallPointsChanged;
        GameManager.Instance.player.InsufficientFounds -= HandleInsufficientFounds;
		GameManager.Instance.DemoLockManager.GameUnlocked -= HandleGameUnlocked;
		
        if(GameManager.Instance.GooglePlay != null && GameManager.Instance.GooglePlay.UseGooglePlay) {
            GameManager.Instance.GooglePlay.InvitationReceived -= HandleGooglePlayInvitation;
        }
	}

	/// <summary>
	/// Any level load detaches the handlers and leaves a MenuSurvival, so the next menu load can
	/// return to the current sub-menu and league.
	/// </summary>
	void HandleLevelLoadingEvent (object sender, EventArgs e)
	{
		UnsubscribeEvents();
		CreateMenuSurvival ();
	}



    /// <summary>
    /// Plays the panel's group 5 tweens in reverse, sets the globe to full scale and the cup to
    /// zero X scale, activates both and slides the panel to the career X position. The children
    /// tween_globe and tween_cup must exist under RankingWindowOffset, because their transforms are
    /// used without a null check.
    /// </summary>
    public void ShowRankingforCareer()
    {
		TweenHierarchy(RankingWindowOffset, false, 5);
		Transform tGlobe = HandyUtilities.FindChildRecursively(RankingWindowOffset.transform, "tween_globe");
		Transform tCup = HandyUtilities.FindChildRecursively(RankingWindowOffset.transform, "tween_cup");
		Debug.Log(string.Format("globe {0}, cup {1}  ", tGlobe, tCup));
		tGlobe.localScale = new Vector3(1,1,1);
		tCup.localScale = new Vector3(0,1,1);
        tCup.gameObject.SetActive(true);
		tGlobe.gameObject.SetActive(true);
		

		TweenPosition.Begin(RankingWindowOffset, 0.1f, new Vector3(CareerRankingXOffset, RankingWindowOffset.transform.localPosition.y, RankingWindowOffset.transform.localPosition.z));
    }

    /// <summary>
    /// Plays group 5 forward and sends OnClick to the globe's ranking button so that button's own
    /// handler runs, then slides the panel to the league X position. The globe must contain
    /// globe_ranking_button.
    /// </summary>
    public void ShowRankingForLeague()
    {
		TweenHierarchy(RankingWindowOffset, true, 5);
		Transform tGlobe = HandyUtilities.FindChildRecursively(RankingWindowOffset.transform, "tween_globe");
		Transform tCup = HandyUtilities.FindChildRecursively(RankingWindowOffset.transform, "tween_cup");
		Transform tGlobeRankingButton = HandyUtilities.FindChildRecursively(tGlobe, "globe_ranking_button");
		Debug.Log(string.Format("globe {0}, cup {1}  ", tGlobe, tCup));
		tGlobe.gameObject.SetActive(true);
		tCup.gameObject.SetActive(true);
		tGlobeRankingButton.SendMessage("OnClick",SendMessageOptions.DontRequireReceiver);
		TweenPosition.Begin(RankingWindowOffset, 0.1f, new Vector3(LeagueRankingXOffset, RankingWindowOffset.transform.localPosition.y, RankingWindowOffset.transform.localPosition.z));
    }

    /// <summary>
    /// A null target means this menu's own object. Only tweens in tweenGroup play, forward or in
    /// reverse. The tween list is gathered after the target is activated.
    /// </summary>
    private void TweenHierarchy(GameObject tweenTarget, bool forward, int tweenGroup = 0)
    {
        GameObject go = tweenTarget == null ? gameObject : tweenTarget;
        NGUITools.SetActive(go, true);
        UITweener[] tweens = go.GetComponentsInChildren<UITweener>();

        if (tweens.Length != 0)
        {
            {
                bool activeFlag = false;
                for (int i = 0, imax = tweens.Length; i < imax; ++i)
                {
                    UITweener tween = tweens[i];

                    // A tween whose group differs is skipped. For example, the simple-version
                    // start passes group 1, so group 0 tweens on the single race root do not play.
                    if (tween.tweenGroup == tweenGroup)
                    {
                        if (!activeFlag && !NGUITools.GetActive(go))
                        {
                            activeFlag = true;
                            NGUITools.SetActive(go, true);
                        }

                        tween.Play(forward);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Creates a fresh MenuSurvival that stores the current league and sub-menu. Start later finds
    /// it with FindObjectOfType, reads it and destroys it. The simple version always records
    /// SingleRace.
    /// </summary>
    private void CreateMenuSurvival()
    {
        var _menuSurvival = new GameObject("_menuSurvival", typeof(MenuSurvival));
        MenuSurvival _menu = _menuSurvival.GetComponent<MenuSurvival>();
        _menu.LeagueIndex = _leagueIndex;
        _menu.LastMenu = _prevMenu;
        if (GameManager.Instance.IsSimpleVersion)
        {
            _menu.LastMenu = MenuSurvival.SubMenuType.SingleRace;
        }
    }

    /// <summary>
    /// Picks a model by the single-player or multiplayer ship name, ignoring case. When Chinese
    /// models are enabled and a model named either name plus "_CHN" exists, both names get that
    /// suffix. For example, ship "Viper" with a model "viper_chn" activates that model. First
    /// throws InvalidOperationException when no model matches.
    /// </summary>
    public void ShowShip(GameObject singleShip, GameObject multiShip)
    {
        var shipName = singleShip != null ? singleShip.name : string.Empty;
        var multuplayerShipName = multiShip != null ? multiShip.name : string.Empty;

        if (_currentSelectedShip != null)
        {
            _currentSelectedShip.SetActive(false);
        }

        if (GameManager.Instance.ChineseShipsModel) 
        {
            foreach (var s in ShipModels)
            {
                if (s.name.Equals(shipName + "_CHN", StringComparison.InvariantCultureIgnoreCase) ||
                    s.name.Equals(multuplayerShipName + "_CHN", StringComparison.InvariantCultureIgnoreCase))
                {
                    shipName = shipName + "_CHN";
                    multuplayerShipName = multuplayerShipName + "_CHN";
                    
                    break;
                }
            }
        }

        _currentSelectedShip = ShipModels.First(s => s.name.Equals(shipName, StringComparison.InvariantCultureIgnoreCase) || s.name.Equals(multuplayerShipName, StringComparison.InvariantCultureIgnoreCase));
        _currentSelectedShip.SetActive(true);
    }

    /// <summary>
    /// Confirming buys the shop's unlock item. The popup text key depends on whether the shop is a
    /// TelecomMenuShop.
    /// </summary>
    public void TryToUnlockGame()
    {
        PopupWindow.ShowLocalizedPopup(() =>
        {

            GameManager.Instance.shop.buyItem(GameManager.Instance.shop.unlockGame.getID());
        }, () =>
        {

        }, GameManager.Instance.shop is TelecomMenuShop ? "unlockGame2" : UnlockGameMsg);
    }

    /// <summary>
    /// For deploy type value 0, confirming clicks the HUDButton named "08help/tut_button" through
    /// SendMessage. Other types switch directly from the current sub-menu to the tutorial view with
    /// league 0.
    /// </summary>
    private void SugestTutorial()
    {
        if((int) GameManager.Instance.GameDeployType == 0)
		{
	        PopupWindow.ShowLocalizedPopup(() =>
	        {
	            var buttons = FindObjectsOfType<HUDButton>();
	            foreach (var button in buttons)
	            {
					if ("08help/tut_button".Equals(button.name))
	                {
	                    button.SendMessage("OnClick");
	                    break;
	                }
	            }
		  	}, ()=>{ }, TutorialMessage);
        }
		else
		{
			PopupWindow.ShowLocalizedPopup(() => 
	        {
				SwitchPrevMenu(_prevMenu, 0, false);
	            _prevMenu = MenuSurvival.SubMenuType.Tutorial;
				SwitchPrevMenu(_prevMenu, 0, true);
		  	}, ()=>{ }, TutorialMessage);
        }
    }

    /// <summary>
    /// A stored string shorter than two characters, including an empty one, counts as never played.
    /// Otherwise the gap in whole days is compared with 2 for deploy type value 0 and 1 for the
    /// others. For example, a visit yesterday gives 1 day, so type 0 returns true and the other
    /// types return false.
    /// </summary>
    private bool WasLoggedToday()
    {

        DateTime now = DateTime.Today;
        string itemLoaded = PreferencesWrapper.loadStringPropery("LAST_PLAYED_SINGLEPLAYER_DATE");

        if( itemLoaded.Length < 2 ){
            return false;
        }

        // Parsed with the current culture, the same culture MarkTodayPlayed uses to write the
        // short date.
        DateTime lastPlayed = DateTime.Parse(itemLoaded);
        int maxPeriod = (int) GameManager.Instance.GameDeployType == 0 ? 2 : 1;

        return now.Subtract(lastPlayed).Days < maxPeriod;
    }

    /// <summary>
    /// The 500 coins are added before the popup shows; the popup only reports them and its callback
    /// is empty.
    /// </summary>
    private void DailyPrize()
    {
        GameManager.Instance.player.SmallPoints += 500;
        InfoWindow.ShowLocalizedPopup(() =>
        {
            
        }, DailyPrizeMsg, OkText, 0, 500.ToString((int) GameManager.Instance.GameDeployType == 0 ? string.Empty : "N0"), "s", "s");
    }

	private void AskForRatting()
	{
		// Shown only until the player has rated or declined once. Skipping saves today's date
		// rather than the rated flag, so the window can appear again.
		if(!PreferencesWrapper.loadBoolPropery(KEY_USER_WAS_RATING_GAME))
		{
		RatingWindow.ShowPopup(() =>
        	{
				PreferencesWrapper.savePropery(KEY_USER_WAS_RATING_GAME, true);
				Application.OpenURL( urlForRatinGame );
			
		  	}, ()=>{
				PreferencesWrapper.savePropery(KEY_USER_WAS_RATING_GAME, true);
		  	},()=>{
            	PreferencesWrapper.savePropery(KEY_LAST_RATING_SKIP_DATE, DateTime.Today.ToShortDateString());
		  	}, "If you enjoy playing Flashout2, would you taking a moment to rate it? Thanks for your support!");
		}
	}

    /// <summary>
    /// Stores today's date as a short date string for WasLoggedToday to compare against.
    /// </summary>
    private void MarkTodayPlayed(){
        DateTime now = DateTime.Today;
        PreferencesWrapper.savePropery("LAST_PLAYED_SINGLEPLAYER_DATE", now.ToShortDateString() );
    }

	/// <summary>
	/// Called from Start, OnFocus and OnApplicationFocus. Each call starts its own delayed
	/// coroutine.
	/// </summary>
	private void GivePlayerPrizes ()
	{
		StartCoroutine(GivePrizesCoroutine(0.15f));
	}

	/// <summary>
	/// The first grant is 5000 coins, or 4000 coins and 90 hard currency for deploy type value 0.
	/// The points are added only when the popup is confirmed, but the flag, the played date and the
	/// rating skip date are saved at once. Later runs that were not played recently get the daily
	/// prize instead.
	/// </summary>
	private IEnumerator GivePrizesCoroutine (float delay)
	{
		yield return new WaitForSeconds(delay);
		bool wasGivenOneTimeBonus = PreferencesWrapper.loadBoolPropery(KEY_WAS_GIVEN_ONE_TIME_BONUS);
		if (!wasGivenOneTimeBonus) {
			int smallBonus = 5000;
			int bigBonus = 0;
			if((int)GameManager.Instance.GameDeployType == 0) {
				smallBonus = 4000;
				bigBonus = 90;
			}
			InfoWindow.ShowLocalizedPopup (() => {
				GameManager.Instance.player.SmallPoints += smallBonus;
				GameManager.Instance.player.BigPoints += bigBonus;
				SugestTutorial ();
			}, WelcomePrizeMsg, OkText, 
			                                       bigBonus.ToString ((int)GameManager.Instance.GameDeployType == 0 ? string.Empty : "N0"), 
			                                       smallBonus.ToString ((int)GameManager.Instance.GameDeployType == 0 ? string.Empty : "N0"), "h", "s"
			);
			MarkTodayPlayed ();
            PreferencesWrapper.savePropery(KEY_LAST_RATING_SKIP_DATE, DateTime.Today.ToShortDateString());
			PreferencesWrapper.savePropery (KEY_WAS_GIVEN_ONE_TIME_BONUS, true);
		} else if (!WasLoggedToday()) {
			DailyPrize ();
			MarkTodayPlayed ();
        }
	}

	/// <summary>
	/// The true argument includes inactive children, so colliders on hidden objects are switched
	/// too and already match when those objects are shown.
	/// </summary>
	private void ChangeInputOnHierarchy(GameObject go, bool enable) {
	    var colliders = go.GetComponentsInChildren<Collider>(true);
	    foreach (var c in colliders) {
	        c.enabled = enable;
	    }
	}

    /// <summary>
    /// Only WorldPaid builds run this. It points the down navigation of each top-row button to go's
    /// UIButtonKeys and records go as the selection target after leaving the shop. In other builds
    /// nothing is recorded.
    /// </summary>
    public void SetTopToBottomReturnButton(GameObject go)
    {
        if (GameManager.Instance.GameDeployType != GameType.WorldPaid) return;

        var bottomKeys = go.GetComponent<UIButtonKeys>();
        if (null != FacebookBtn && null != FacebookBtn.GetComponent<UIButtonKeys>())  FacebookBtn.GetComponent<UIButtonKeys>().selectOnDown = bottomKeys;
        if (null != WeldedexGamesBtn && null != WeldedexGamesBtn.GetComponent<UIButtonKeys>())  WeldedexGamesBtn.GetComponent<UIButtonKeys>().selectOnDown = bottomKeys;
        if (null != MoreGamesBtn && null != MoreGamesBtn.GetComponent<UIButtonKeys>())  MoreGamesBtn.GetComponent<UIButtonKeys>().selectOnDown = bottomKeys;
        if (null != GameCenterBtn && null != GameCenterBtn.GetComponent<UIButtonKeys>())  GameCenterBtn.GetComponent<UIButtonKeys>().selectOnDown = bottomKeys;
        if (null != MusicBtn && null != MusicBtn.GetComponent<UIButtonKeys>())  MusicBtn.GetComponent<UIButtonKeys>().selectOnDown = bottomKeys;
        if (null != SettingsBtn && null != SettingsBtn.GetComponent<UIButtonKeys>())  SettingsBtn.GetComponent<UIButtonKeys>().selectOnDown = bottomKeys;
        if (null != FeedbackButton && null != FeedbackButton.GetComponent<UIButtonKeys>())  FeedbackButton.GetComponent<UIButtonKeys>().selectOnDown = bottomKeys;
        if (null != GarageBtn && null != GarageBtn.GetComponent<UIButtonKeys>())  GarageBtn.GetComponent<UIButtonKeys>().selectOnDown = bottomKeys;


        _selectAfterShopBack = go;
    }

    private GameObject _selectAfterShopBack;
    /// <summary>
    /// Finds every descendant named "Back_button" and invokes its HUDButton's OnButtonUp delegate
    /// directly, as if each had been pressed.
    /// </summary>
    private void PressAllActiveBackButtons()
    {
        var backButtons = HandyUtilities.FindChildsRecursively(this.transform, "Back_button");
        foreach (var bb in backButtons)
        {
            var hb = bb.GetComponent<HUDButton>();
            if (null != hb)
            {
                hb.OnButtonUp();
            }
        }
    }

	/// <summary>
	/// Waits on the given yield instruction, for example a WaitForSeconds, and then runs
	/// TweenHierarchy with the same arguments.
	/// </summary>
	private IEnumerator TweenHierarchyCoroutine (YieldInstruction yieldInstruction, GameObject tweenTarget, bool forward, int tweenGroup = 0)
	{
		yield return yieldInstruction;
		TweenHierarchy (tweenTarget, forward, tweenGroup);
	}
    #endregion
}
