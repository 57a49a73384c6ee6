/*
 * Keeps one persistent game object that boots the game and routes scene changes. On enable, the
 * first instance sets up achievements, tracks, player ships, the tutorial, shop wrappers and the
 * mode models, and switches to single-player mode. It then picks the first scene: language
 * selection, demo, intro movie, pre-splash, benchmark or menu. Most scene changes go through
 * LoadScene, which resets time scale, raises LevelLoadingEvent, holds server event dispatch in
 * multiplayer, and shows a loading screen. Other classes reach the object through the static
 * Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    #region Menu Scene Names

    /// <summary>
    /// Name of the scene for main menu.
    /// </summary>
    public string MainMenuSceneName = "main";
    /// <summary>
    /// Name of the scene for single player menu.
    /// </summary>
    public string SingleplayerMenuSceneName = "test_scene_P";
    /// <summary>
    /// Name of the scene for multi player menu.
    /// </summary>
    public string MultiplayerMenuSceneName = "test_multiplayer";
    /// <summary>
    /// Name of the scene for multi player login.
    /// </summary>
    public string MultiplayerLoginMenuSceneName = "test_multiplayer_login";
    /// <summary>
    /// Name of the scene for pre splash menu.
    /// </summary>
    public string PreSplashSceneName = "pre_splash";
    /// <summary>
    /// Path to intro movie with our logo.
    /// </summary>
    public string MoviePath = "movies/LOGO_WELDEDEX2.mp4";

    /// <summary>
    /// Name of the scene for Moga splash.
    /// </summary>
    public string MogaSplashSceneName = "moga_splash";

    /// <summary>
    /// Name of the scene for language select.
    /// </summary>
    public string LanguageSelectionSceneName = "language";
	#endregion

	/// <summary>
	/// Preferences key read in initGameObjects: while it reads false and allowLanguageSelection is
	/// set, startup stops at the language selection scene.
	/// </summary>
	public const string LANGUAGE_SELECTED_KEY = "WasLanguageSelected";

	public bool VeryHighQualityEnabled;

	public bool Debug = false;

	public bool AutomaticallyShowLoginMenu;

	public GameType GameDeployType;

	public bool allowLanguageSelection = true;

	public float playerCorrectionMultiplier = 30f;
	public float aiCorrectionMultiplier = 30f;

	[Range(0.0f, 1.0f)]
	public float EnergyDamageLevel = 0.25f;

	public bool IsSimpleVersion = false;

	public AchievementManager AchievementManager;
	public PlayerProfile player;
	public Track[] tracks;
	public ShipProfile[] ships;
	public SingleplayerMode singlePlayer;
	public MultiplayerMode multiplayer;
	public GooglePlayManager GooglePlay;

	// micropayment menu wrappers
	[HideInInspector]
	public MenuShop shop;
	[HideInInspector]
	public QuickShopModel quickShop;

	public Settings settings;
    public MusicPlaylist playlist;

	private AModeModel currentModel;

	public GhostContainer interpolationsTest;

	public DemoLockManager DemoLockManager;

	public AServer server;

    private TutorialManager _tutorialManager;

	#region Leaderboards

	public string GameCenterLeaderboardId = "someTemporarySetAritaryID";

    /// <summary>
    /// Diagonal in inches above which a handheld device counts as a tablet in DeviceIsATabled.
    /// </summary>
    public float maxPhoneScreenSize = 6f;
    #endregion

	/// <summary>
	/// True only when the deploy type is ChinaF2P.
	/// </summary>
	public bool ChineseShipsModel {
		get { 
			return (GameType.ChinaF2P == GameDeployType);
		}
	}

    public TutorialManager TutorialManager
    {
        get
        {
            return _tutorialManager;
        }
    }

	#region Singleton implementation

	/// <summary>
	/// Set by the first Awake and read through Instance by other classes.
	/// </summary>
	private static GameManager instance;

	public static GameManager Instance
	{
		get
		{
			return instance;
		}
	}

    private bool loadingLevel;
    /// <summary>
    /// Set by LoadBenchmark and cleared by the next loading screen, so only that one load skips the
    /// ChinaF2P tutorial panel.
    /// </summary>
    private bool benchmarking;
    /// <summary>
    /// Null until DeviceIsATabled first runs, then caches its answer for the rest of the session.
    /// </summary>
    private bool? _deviceIsATablet;
	#endregion

	#region events

	#region Level loading event.

	public event EventHandler LevelLoadingEvent;

	protected virtual void OnLevelLoadingEvent(EventArgs e)
	{
		// Copying the delegate to a local keeps the null check and the call on the same value if a
		// subscriber detaches in between.
		var handler = LevelLoadingEvent;
		if (handler != null)
		{
			handler(this, e);
		}
	}
	#endregion
    #endregion

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			Destroy(gameObject);
		}
		// Keeps the object alive across scene loads.
		DontDestroyOnLoad(gameObject);
	}
	
	/// <summary>
	/// Startup runs from OnEnable, so disabling and re-enabling the object runs it again, scene
	/// choice included. A duplicate, which Awake destroys, runs none of it.
	/// </summary>
	void OnEnable()
	{
        if (instance == this) initGameObjects();
    }
	
	void Init()
	{
       initGameObjects();
	}

	public void initGameObjects() {
        Application.runInBackground = true;

        JustStarted = true;
		
		// nextRun reads the stored flag before this run writes it, so FirstRun is true when the
		// read gives false.
		nextRun = PreferencesWrapper.loadBoolPropery("FIRSTRUNEVER");
		PreferencesWrapper.savePropery("FIRSTRUNEVER", true);
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Application.targetFrameRate = 60;

		AchievementManager = new AchievementManager();
		AchievementManager.CreateAchievements();

		foreach (var track in tracks) {
			track.init();
		}

		foreach (var playerShip in player.playerShips) {
			playerShip.init();
		}

        // Requires at least one entry in TutorialManagers; the first is the default until
        // SwitchTutorial picks another.
        _tutorialManager = TutorialManagers[0];

        DemoLockManager.Init();

		// The shop wrappers must be fetched before quickShop.init and shop.init below, and both
		// are null when no micropayment plugin is selected. shop.init runs last, so the money items
		// both shops init are consumed through the store's menu shop.
		shop = MicropaymentsManager.MenuShop;
		quickShop = MicropaymentsManager.QuickShop;

		settings.init ();
		singlePlayer.init();
		BenchmarkModel.init();
		quickShop.init();
		shop.init();
		multiplayer.init();

		// Runs before any scene is chosen so multiplayer.IsActive is false and LoadScene does not
		// hold server dispatch during startup.
		setSinglePlayerMode();

		// Scene choice is ordered: language selection, Moga splash, demo, then movie or
		// pre-splash; the first match returns and skips the rest.
		if (!PreferencesWrapper.loadBoolPropery(LANGUAGE_SELECTED_KEY) && allowLanguageSelection)
		{
			LoadScene(LanguageSelectionSceneName);
			return;
		}

		if (
			(GameType.WorldPaid == GameDeployType) &&
			ShowMogaSplash()
		)
		{
			LoadScene(MogaSplashSceneName);
			return;
		}

        if (singlePlayer.RunInDemo)
        {
            LoadDemoScene();
            return;
        }

        // With a Pro license the intro movie plays and StartGame follows; without one the
        // pre-splash scene loads instead.
        if (!IsSimpleVersion) {
            if (Application.HasProLicense()) {
                Handheld.PlayFullScreenMovie(MoviePath, Color.black, FullScreenMovieControlMode.CancelOnInput);
				StartGame();
            } else {
                LoadScene(PreSplashSceneName);
            }

		} else {
			StartGame();
		}
	}

	/// <summary>
	/// The IsActive flag set here decides whether LoadScene holds server event dispatch.
	/// </summary>
	public void setSinglePlayerMode() {
		multiplayer.IsActive = false;
		singlePlayer.setMode ();
	}

	public void setMultiPlayerMode() {
		multiplayer.IsActive = true;
		multiplayer.setMode ();
	}

	public AModeModel CurrentModel {
		get { return currentModel; }
		set { currentModel = value; }
	}

	/// <summary>
	/// Loads the scene named after the current model's track, so CurrentModel and its CurrentTrack
	/// must be set.
	/// </summary>
	public void load() {
		LoadScene(CurrentModel.CurrentTrack.name);
	}

	/// <summary>
	/// Picks the menu by which menu component exists in the current scene. For example, with a
	/// multiplayer menu present, no server connection and AutomaticallyShowLoginMenu set, the login
	/// scene loads. Dispatch is resumed after LoadScene has held it.
	/// </summary>
	public void loadMenu() {

		// A forced quality level replaces the current one before the menu loads.
		if (settings.QualityManager.ForceQuality) {
			settings.QualityManager.CurrentQualityLevel = settings.QualityManager.ForcedQualityLevel;
		}
		MenuSurvival survivalMenu = (MenuSurvival)FindObjectOfType (typeof(MenuSurvival));
		MultiplayerMenuSurvival multiplayerMenu = (MultiplayerMenuSurvival)FindObjectOfType (typeof(MultiplayerMenuSurvival));
		if (survivalMenu != null) {
			LoadScene (SingleplayerMenuSceneName);
		} else if (multiplayerMenu != null) {
			if (server.IsConnected && server.User.IsLoggedIn) {
				LoadScene (MultiplayerMenuSceneName);
			} else if (AutomaticallyShowLoginMenu) {
				LoadScene (MultiplayerLoginMenuSceneName);
			} else {
				LoadScene (MultiplayerMenuSceneName);
			}
			server.ResumeEventsDispatch ();
		} else {
			LoadScene (MainMenuSceneName);
		}
	}

	public void LoadScene(string sceneName)
	{
        // Resets time scale so a paused scene does not leave the next one frozen.
        Time.timeScale = 1.0f;

		OnLevelLoadingEvent(EventArgs.Empty);
		
		if (multiplayer.IsActive) {
			server.HoldEventsDispatch();
		}

		// With a Pro license the scene loads asynchronously with a live progress bar; otherwise
		// the bar is set to zero and the load blocks.
		if (Application.HasProLicense())
		{
             StartCoroutine(Load(sceneName));
		}
		else
		{
			var panel = ((GameObject)Instantiate(LoadingScreenPrefab)).GetComponent<LoadingScreen>();

			if (!benchmarking && GameType.ChinaF2P == GameDeployType)
			{
				panel.ShowChinesseTutorial();
			}

			benchmarking = false;
			panel.LoadingBar.sliderValue = 0;
			Application.LoadLevel(sceneName);
		}
    }
    
    /// <summary>
    /// Prefab for loading screen.
    /// </summary>
    public GameObject LoadingScreenPrefab;
	
	bool nextRun = false;

	public bool JustStarted;
	public bool FirstRun { get { return !nextRun; } }

    public MicropaymentsManager MicropaymentsManager;
	
	/// <summary>
	/// Additional coroutine on load level.
	/// </summary>
	/// <param name="sceneName">Scene name.</param>
    private IEnumerator Load(string sceneName)
    {
        // Starts the async load before creating the panel, then copies progress into the bar once
        // per frame until done and refreshes texture quality last.
        var loader = Application.LoadLevelAsync(sceneName);
		var panel = ((GameObject)Instantiate(LoadingScreenPrefab)).GetComponent<LoadingScreen>();
		if (!benchmarking && GameType.ChinaF2P == GameDeployType) {
			panel.ShowChinesseTutorial();
		}
		benchmarking = false;
        while (!loader.isDone)
        {
            panel.LoadingBar.sliderValue = loader.progress;
            yield return null;
        }
        settings.QualityManager.RefreshTextureQuality();
    }
    
    /// <summary>
    /// Mutes sound and vibration for the benchmark. StartGame's menu path later calls
    /// ResetTemporaryMute.
    /// </summary>
    private void LoadBenchmark()
    {
        Instance.settings.IsSoundTemporaryMuted = true;
        Instance.settings.IsVibrationTeporaryOff = true;
        if (null != RaceSfxPlayer.Instance)
        {
            RaceSfxPlayer.Instance.StopPlaying();
        }

        singlePlayer.setMode();

        benchmarking = true;
        BenchmarkModel.loadLevel();
    }

    /// <summary>
    /// Uses the same two load paths as LoadScene, but without the time-scale reset, the event or
    /// the server hold.
    /// </summary>
    public void LoadDemoScene()
    {
        if (Application.HasProLicense()){
            StartCoroutine (Load(singlePlayer.DemoModel.DemoSceneName));
        } else {
            var panel = ((GameObject)Instantiate(LoadingScreenPrefab)).GetComponent<LoadingScreen>();
            panel.LoadingBar.sliderValue = 0;
            Application.LoadLevel(singlePlayer.DemoModel.DemoSceneName);
        }


    }

	#region World edition

	/// <summary>
	/// Pixels divided by dpi give inches. For example, 1080 by 1920 at 480 dpi gives 2.25 and 4, a
	/// diagonal of about 4.59, which is below 6, so the device counts as a phone. Devices that are
	/// not handheld always count as tablets.
	/// </summary>
	public bool DeviceIsATabled {
		get {
			if (!_deviceIsATablet.HasValue) {
				if (SystemInfo.deviceType == DeviceType.Handheld) {
					var y = Screen.currentResolution.height/Screen.dpi;
					var x = Screen.currentResolution.width/Screen.dpi;
					var size = Mathf.Sqrt(x*x + y*y);
					UnityEngine.Debug.Log(string.Format("Current resolution is {0} by {1}. Current dpi is {2}.", Screen.currentResolution.height, Screen.currentResolution.width, Screen.dpi));
					UnityEngine.Debug.Log(string.Format("Computed screen size is {0}, with height of {1} nad width of {2}", size, y, x));
					_deviceIsATablet = (size > maxPhoneScreenSize);  
				} else
					_deviceIsATablet = true;
			}
			return _deviceIsATablet.Value;
		}
	}

    public string MoreGamesAppleUrl;
    public string MoreGamesGoogleUrl;
    #endregion

    public string FacebookUrl;
    public String WeldedexGamesUrl;

    /// <summary>
    /// An unknown name leaves the current tutorial; with duplicate names the first match wins.
    /// </summary>
    public void SwitchTutorial(string tutorialName)
    {
        if(TutorialManagers.Any(tm => tm.TutorialName.Equals(tutorialName)))
        {
            _tutorialManager = TutorialManagers.First(tm => tm.TutorialName.Equals(tutorialName));
        }
    }

	public TutorialManager[] TutorialManagers;

    public BenchmarkRaceModel BenchmarkModel;

    /// <summary>
    /// On a first run the benchmark loads instead of the menu.
    /// </summary>
    public void StartGame()
    {
        if (FirstRun)
            LoadBenchmark();
        else
        {
            settings.ResetTemporaryMute();
            loadMenu();
        }
    }

	private bool ShowMogaSplash() {
		var showSplush = false;
		return showSplush;
	}

	/// <summary>
	/// Forces a garbage collection after every level load.
	/// </summary>
	private void OnLevelWasLoaded(int level) {
		System.GC.Collect();
	}
}
