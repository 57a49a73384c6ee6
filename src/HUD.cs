using System;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// The heads-up display (HUD).
/// </summary>
public class HUD : MonoBehaviour
{
	#region Constants
	
	/// <summary>
	/// How much the speed value in the HUD is multiplied by while rendering the HUD. It doesn't affect the actual speed of the ship.
	/// </summary>
	public float speedMultiplier = 3.45f;
	public float turnigSpeed = 3f;
	
	/// <summary>
	/// Occurs when the focus of the application changes.
	/// </summary>
	public event Action<bool> ApplicationFocusChanged;

    public DestructionRaceSumUp DestructionRaceSumUp;
	
	#endregion
	#region Properties

    public Joystick CurrentJoystick
    {
        get { return _currentJoystick; }
    }
	
	#endregion
	
	#region UI references
	
	public HUDButton shieldButton, nitroButton, brakeButton, gunButton, rocketsButton, minesButton, leftTurn, rightTurn;
	public HUDLabel
		currentLapLabel,
		allLapsLabel,
		lapTimeLabel,
		totalTimeLabel,
		currentPositionLabel,
		shipsAmountLabel,
		smallPointsLabel,
		speedLabel;
	public HUDBar
		speedBar;
	public HUDLabel energyLabel, counting, playerDestroyedShipLabel;
	public HUDButton pauseButton;
	public HUDButton QuickShopButton;
	public UIButtonTween QuickShopButtonTween;
	public UIPanel mainPanel;
	public HUDBar energyBar;
	public TweenAlpha flash;
	public UISprite icon, iconBackground;
    public HUDButton TutorialDescriptionButton;

    public QuickShop QuickShop;
    public QuickMenu QuickMenu;
	public SingleRaceSummaryWindow SingleRaceSummary;
	public TimeTrialRaceSummaryWindow TimeTrialRaceSummary;
	public VersusRaceSummaryWindow VesrusRaceSummary;
    public UIPanel QuickRespawnPanel;
	
	public UISprite[] WeaponSprites;
	public UISprite[] BreakSprites;
	
	public UISprite GunSprite;
	public UISprite RocketsSprite;
	public UISprite MinesSprite;
	public UISprite ShieldsSprite;
	public UISprite NitrosSprite;

	/// <summary>
	/// Reference to label saying how much left to the best score.
	/// </summary>
	public HUDLabel TargetTimeLabel;

    public UILabel waitingLabel;
	
	/// <summary>
	/// Root of mine placed hierarchy
	/// </summary>
	public GameObject MinePlacedHierarchyRoot;
	
    public GameObject[] RightButtons;
    public GameObject[] LeftButtons;

    public GameObject RightButtonsAnchor;
    public GameObject LeftButtonsAnchor;

    public Joystick FloatingJoyRight;
    public Joystick FloatingJoyLeft;

    public Joystick TabletFloatingJoyRight;
    public Joystick TabletFloatingJoyLeft;
	
	#endregion

    private Joystick _currentJoystick;
    private float turnigPos;

    #region Splash Screens

    public GameObject[] gunSplashes;
    public GameObject[] rocketSplashes;
	public InfoWindow InfoPopup;
    public PopupWindow WindowPopup;
    public FullScreenTimePopup FullScreenTimePopup;

    private GameObject CurrentSplash;

    private int _CurrentSplashIndex;
    private int _CurrentRocketSplashIndex;

	/// <summary>
	/// Controller for near enemy info
	/// </summary>
	public NearEnemyInfoController EnemyInfoController;

	#region Private Variables
	private bool _showingGunSplash;
	private bool _showingRocketSplash;
	private float _timeSplashEnd;
	
	#endregion
	
	#region Public Parameters
    public float GunSplashShowTime;
    public float RocketSplashShowTime;
	public float GunSplashFadeOutTime;
	public float RocketSplashFadeOutTime;
	
	#endregion

    #endregion
	
	private HUDButton.OnButtonDownHandler _openShopOnClick;
	
	#region Methods 
	#region Event Methods

    protected virtual void OnApplicationFocusChanged(bool focus)
    {
        Action<bool> changed = ApplicationFocusChanged;
        if (changed != null) changed(focus);
    }
	
	// Awake is called when the script instance is being loaded.
	private void Awake()
	{
		flash.onFinished += playReverse;
		hide();
        DisableTutorials();
		this.QuickShopButtonTween.tweenTarget = this.QuickShop.gameObject;

        // The handler is declared first and assigned afterwards so the lambda can unsubscribe
        // itself. Each open of the shop adds it once, and it removes itself after one close, which
        // keeps the race from pausing repeatedly.
        HUDButton.OnButtonUpHandler QuickShopClosed = null;
        QuickShopClosed = () =>
        {
            this.QuickShop.CloseButton.OnButtonUp -= QuickShopClosed;
            // pause() runs when the shop closes after being opened from the shop button or a
            // locked weapon button. It appears to toggle the pause back off, because
            // _openShopOnClick calls the same pause() when the shop opens.
            GameManager.Instance.CurrentModel.RaceRules.pause();
        };

        this.QuickShopButton.OnButtonUp += () =>
        {
            this.QuickShop.CloseButton.OnButtonUp += QuickShopClosed;
        };
        
        // This handler stays subscribed permanently. When the player's ship is destroyed, closing
        // the shop also taps the pause button.
        this.QuickShop.CloseButton.OnButtonUp += () =>
        {
            if (GameManager.Instance.CurrentModel.RaceRules.Player.ShipEnergy.respawns.IsDestroyed)
                this.pauseButton.OnButtonUp();
        };

        CheckQuality();

        // Shared by the weapon, nitro and shield buttons. Outside WorldPaid builds, a locked
        // button opens the quick shop instead of being hidden; the race is paused first.
        _openShopOnClick = delegate
        {
            GameManager.Instance.CurrentModel.RaceRules.pause();
            GameManager.Instance.CurrentModel.RaceRules.Player.Hud.QuickShop.Show = true;
            this.QuickShop.CloseButton.OnButtonUp += QuickShopClosed;
        };

        // In multiplayer the connection is polled every 3 seconds, and the race is quit as soon as
        // the server is disconnected or the user is logged out.
        if (GameManager.Instance.multiplayer.IsActive)
        {
            StartCoroutine(CheckConnection());
        }
	} // Awake()

    private void OnEnable()
    {
        GameManager.Instance.settings.QualityManager.QualityLevelChanged += HandleQualityLevelChanged;
        GameManager.Instance.CurrentModel.RaceRules.Player.ShipEnergy.WasHitByGun += HandleHitByGun;
        GameManager.Instance.CurrentModel.RaceRules.Player.ShipEnergy.WasHitByRocket += HandleHitByRocket;
        // Mine hits share the rocket handler and therefore the rocket splash set.
        GameManager.Instance.CurrentModel.RaceRules.Player.ShipEnergy.WasHitByMine += HandleHitByRocket;
    }

    /// <summary>
    /// Player may already be null when the HUD is disabled during teardown, so the hit handlers are
    /// only removed when it still exists. OnEnable has no such check and requires a Player.
    /// </summary>
    private void OnDisable()
    {
        GameManager.Instance.settings.QualityManager.QualityLevelChanged -= HandleQualityLevelChanged;
        if (null != GameManager.Instance.CurrentModel.RaceRules.Player)
        {
            GameManager.Instance.CurrentModel.RaceRules.Player.ShipEnergy.WasHitByGun -= HandleHitByGun;
            GameManager.Instance.CurrentModel.RaceRules.Player.ShipEnergy.WasHitByRocket -= HandleHitByRocket;
            GameManager.Instance.CurrentModel.RaceRules.Player.ShipEnergy.WasHitByMine -= HandleHitByRocket;
        }
    }

    private void HandleHitByGun(object sender, EventArgs e)
    {
        HitByGun();
    }

    private void HandleHitByRocket(object sender, EventArgs e)
    {
        HitByRocket();
    }

    private IEnumerator CheckConnection()
    {
        while (true)
        {
            if (!GameManager.Instance.server.IsConnected || !GameManager.Instance.server.User.IsLoggedIn)
            {
                GameManager.Instance.CurrentModel.quit();
                yield break;
            }
            yield return new WaitForSeconds(3f);
        }
    }
    #endregion

    #region Graphic quality

    private void HandleQualityLevelChanged(object sender, EventArgs e)
    {
        CheckQuality();
    }

    private void CheckQuality()
    {
        if (null != this.gameObject)
        {
            GameManager.Instance.settings.QualityManager.SetQualityOfHierarchy(gameObject);
        }
    }

    #endregion

    #region Displaying/Hiding
    public void show()
    {
		mainPanel.gameObject.SetActive(true);

		// Handling panel
		this.QuickMenu.InterceptorCloseButton.OnButtonUp += () => {
			if (Time.timeScale <= 0.01f || GameManager.Instance.CurrentModel.RaceRules.Player.ShipEnergy.respawns.IsDestroyed)
			{
				if (null != pauseButton)
				{
					pauseButton.OnButtonUp();
				}
				else Debug.Log(string.Format("PauseButton jest nullem!"));
			}
		};

		// Weapons start greyed out each time the HUD is shown; LockWeapons(false) restores them.
		LockWeapons(true);
		
		MinePlacedHierarchyRoot.SetActive(false);
	}

	public void ShowWaitingLabel(bool show)
	{
		waitingLabel.gameObject.SetActive(show);
	}

    public void hide()
    {
        mainPanel.gameObject.SetActive(false);
    } // hide()

	/// <summary>
	/// Displays or hides the left and right HUD turn buttons.
	/// </summary>
	/// <param name="show">If set to <c>true</c> the buttons will be shown, otherwise they'll be hidden.</param>
	public void buttonShow(bool show)
	{
		leftTurn.gameObject.SetActive(show);
		rightTurn.gameObject.SetActive(show);
	} // buttonShow()
    #endregion

    #region Buttons
	
	
	/// <summary>
	/// Indicates whether the brake button is pressed.
	/// </summary>
	/// <returns><c>true</c>, if the button is pressed, <c>false</c> otherwise.</returns>
	public bool braking()
	{
		return brakeButton.IsDown;
	}

	/// <summary>
	/// Indicates whether the nitro button is pressed.
	/// </summary>
	/// <returns><c>true</c>, if the button is pressed, <c>false</c> otherwise.</returns>
	public bool usingNitro()
	{
		return nitroButton.IsDown;
	}

	/// <summary>
	/// Indicates whether the shield button is pressed.
	/// </summary>
	/// <returns><c>true</c>, if the button is pressed, <c>false</c> otherwise.</returns>
	public bool shield()
	{
		return shieldButton.IsDown;
	}

    /// <summary>
    /// Indicates whether the quick respawn button is pressed.
    /// </summary>
    /// <returns><c>true</c>, if the button is pressed, <c>false</c> otherwise.</returns>
    public bool quickRespawn()
    {
        return Input.GetKeyDown(KeyCode.Return);
    }
	
	/// <summary>
	/// Indicates whether the mine button is pressed.
	/// </summary>
	/// <returns><c>true</c>, if the button is pressed, <c>false</c> otherwise.</returns>
	public bool usingMine()
	{
		return minesButton.IsDown;
	}

	/// <summary>
	/// Indicates whether the gun button is pressed.
	/// </summary>
	/// <returns><c>true</c>, if the button is pressed, <c>false</c> otherwise.</returns>
	public bool usingGun()
	{
		return gunButton.IsDown;
	}

	/// <summary>
	/// Indicates whether the rocket button is pressed.
	/// </summary>
	/// <returns><c>true</c>, if the button is pressed, <c>false</c> otherwise.</returns>
	public bool usingRockets()
	{
		return rocketsButton.IsDown;
	}

	/// <summary>
	/// Gets whether the ship is turning left or right.
	/// </summary>
	/// <returns>A negative value, if the ship is turning left, positive - if it's turning right, 0 - if it's not turning.</returns>
	public float turning()
	{
		// Right wins when both turn buttons are held.
		if(rightTurn.IsDown)
		{
			turnigPos = 1;
		}
		else if(leftTurn.IsDown)
		{
			turnigPos = -1;
		}
		else turnigPos = 0;
		
		return turnigPos;
	}

	/// <summary>
	/// Sets the energy label and bar according to the ship's energy value.
	/// </summary>
	/// <param name="energy">Energy.</param>
	public void setEnergy(int energy)
	{
		// The percentage assumes energyBar.MaxValue is a float. With a float MaxValue of 200 and
		// energy 50, this gives round(0.25 * 100) = 25.
		energyLabel.setText(Mathf.RoundToInt((energy / energyBar.MaxValue) * 100));
		energyBar.setBarValue(energy);
	}

	/// <summary>
	/// Sets the current speed.
	/// </summary>
	/// <param name="speed">Speed.</param>
	/// <param name="maxSpeed">Max speed.</param>
    public void setSpeed(int speed, int maxSpeed)
    {
        // Ustawianie wartosci paska szybkosci
        speedLabel.setText((int)(speed * speedMultiplier));
        speedBar.setBarValue((float)speed/(float)maxSpeed);
    }
	
    /// <summary>
    /// Displays a countdown.
    /// </summary>
    /// <param name="i">The value to display.</param>
    public void setCounting(int i)
    {
		counting.setText(i);
		counting.GetComponent<TweenAlpha>().Reset();
		counting.GetComponent<TweenAlpha>().Play();
    }

    /// <summary>
    /// Displays a msg for countdown.
    /// </summary>
    /// <param name="i">The msg to display.</param>
	public void setCounting(string i)
	{
		counting.setText(i);
		counting.GetComponent<TweenAlpha>().Reset();
		counting.GetComponent<TweenAlpha>().Play();
	}

    /// <summary>
    /// Shows the counting.
    /// </summary>
    /// <param name="i">The value to display</param>
    /// <param name="time">The time for play show</param>
    /// <param name="callback">The callback invoke after all</param>
    public void setCounting(string i, float time, Action callback)
    {
        this.setCounting(i);
        StartCoroutine(this.CallAfterSeconds(time, callback));
    }

    /// <summary>
    /// Displays which player destroyed enemy ship.
    /// </summary>
    /// <param name="msg">message to display.</param>
	public void ShowPlayerDestroyedEnemy(string msg)
	{
		playerDestroyedShipLabel.setText(msg);
		playerDestroyedShipLabel.GetComponent<TweenAlpha>().Reset();
		playerDestroyedShipLabel.GetComponent<TweenAlpha>().Play();
	}

    /// <summary>
    /// Shows the final lap message.
    /// </summary>
    public void showFinalLap()
    {
		if(null == counting)
			return;

        counting.setText(LanguageManager.Instance.getValue("finalLap"));
		if(null != counting.GetComponent<TweenAlpha>())
		{
        	counting.GetComponent<TweenAlpha>().Reset();
        	counting.GetComponent<TweenAlpha>().Play();
		}
    } // showFinalLap()

    #endregion

    #region Tutorial Manager

    public void EnableTutorials()
    {
        TutorialDescriptionButton.gameObject.SetActive(true);
    }

    public void DisableTutorials()
    {
        TutorialDescriptionButton.gameObject.SetActive(false);
    }

    #endregion

    #region Icons

    /// <summary>
    /// Shows an icon.
    /// </summary>
    /// <param name="iconName">The sprite name.</param>
    public void showIcon(string iconName)
    {
        // Skipped while the HUD object is inactive, because coroutines cannot be started on an
        // inactive object.
        if (!gameObject.activeSelf) return;
        flash.Reset();
        flash.Play();
        StartCoroutine(iconing(iconName));
    }

    /// <summary>
    /// Shows the specified icon for 1 second.
    /// </summary>
    /// <param name="iconName">The name of the icon to display.</param>
	private IEnumerator iconing(string iconName)
	{
        icon.spriteName = iconName;
        icon.alpha = 1;
        // MakePixelPerfect resets the scale to the sprite's native size, so the icon is then
        // rescaled uniformly to keep the height it had before and the sprite's own aspect ratio.
        float height = icon.transform.localScale.y;
        icon.MakePixelPerfect();
        icon.transform.localScale *= height / icon.transform.localScale.y;
        iconBackground.alpha = 1;
		yield return new WaitForSeconds(1.0f);
        icon.alpha = 0;
        iconBackground.alpha = 0;
	} // iconing()

    /// <summary>
    /// Wired to the flash tween in Awake, so every flash plays forward and then plays back out.
    /// </summary>
    private void playReverse(UITweener tween)
    {
        tween.Play(false);
    }

    #endregion

    #region Forcing pause state
    /// <summary>
    /// Same simulated tap on the pause button, and additionally gives NGUI selection to the quick
    /// menu's music switch.
    /// </summary>
    public void ForcePause()
    {
        UICamera.Notify(pauseButton.gameObject, "OnPress", true);
        UICamera.Notify(pauseButton.gameObject, "OnPress", false);
        UICamera.Notify(pauseButton.gameObject, "OnClick", true);
        UICamera.selectedObject = this.QuickMenu.MusicSwitch.gameObject;
    }

    #endregion

    #region Callback Helper
    private IEnumerator CallAfterSeconds(float waitTime, Action callback)
    {
        // The wait is scaled by timeScale, and WaitForSeconds itself runs on scaled time. With
        // timeScale 0 the wait never ends while the game stays paused; at timeScale 1 it equals
        // waitTime.
        yield return new WaitForSeconds(waitTime * Time.timeScale);
        if (callback != null) callback();
    }
    #endregion

    #region Race Summaries

    public void ShowMultiplayerRaceSummary(Action callback)
    {
		// Ignored while the summary is already open, so a second finish report does not restart
		// it. Unlike the other summaries, it opens immediately, without the WaitAfterFinish delay.
		if(!SingleRaceSummary.gameObject.activeSelf)
		{
	        // The race HUD is made invisible rather than deactivated before a summary window is
	        // shown over it.
	        mainPanel.SetAlphaRecursive(0f);
	       	SingleRaceSummary.gameObject.SetActive(true);
			TweenHierarchy(SingleRaceSummary.gameObject, true);
	        SingleRaceSummary.Show(GameManager.Instance.CurrentModel.RaceRules, callback);
		}
    }

    public void ShowSingleRaceSummary(Action callback)
    {
        StartCoroutine(CallAfterSeconds(GameManager.Instance.CurrentModel.WaitAfterFinish,
            () =>
            {
                mainPanel.SetAlphaRecursive(0f);
		        SingleRaceSummary.gameObject.SetActive(true);
				TweenHierarchy(SingleRaceSummary.gameObject, true);
                SingleRaceSummary.Show(GameManager.Instance.CurrentModel.RaceRules, callback);
            }));
    }

    public void ShowVesrusRaceSummary(Action callback)
    {
        StartCoroutine(CallAfterSeconds(GameManager.Instance.CurrentModel.WaitAfterFinish,
                                          () =>
                                          {
                                              mainPanel.SetAlphaRecursive(0f);
                                              VesrusRaceSummary.gameObject.SetActive(true);
											  TweenHierarchy(VesrusRaceSummary.gameObject, true);
                                              VesrusRaceSummary.Show(GameManager.Instance.CurrentModel.RaceRules,callback);
                                          }));
    }

    public void ShowTimeSummary(Action callback)
    {
		
        StartCoroutine(CallAfterSeconds(GameManager.Instance.CurrentModel.WaitAfterFinish,
                                               () =>
                                               {
                                                   mainPanel.SetAlphaRecursive(0f);
                                                   TimeTrialRaceSummary.gameObject.SetActive(true);
												   TweenHierarchy(TimeTrialRaceSummary.gameObject, true);
                                                   TimeTrialRaceSummary.Show(GameManager.Instance.CurrentModel.RaceRules, callback);
                                               }));
    }
    #endregion

    #region Race Destruction
    public void ShowRespawnPanel()
    {
        TweenHierarchy(this.QuickRespawnPanel.gameObject, true);
    }

    public void HideRespawnPanel()
    {
		// When KEEP_PAUSING is set, it is cleared here, and a slowed or paused timeScale below 0.5
		// is restored to normal speed before the panel tweens out.
		if(ARace.KEEP_PAUSING)
		{
			ARace.KEEP_PAUSING = false;
			if(Time.timeScale < 0.5)
				Time.timeScale = 1f;
		}
		
        TweenHierarchy(this.QuickRespawnPanel.gameObject, false);
    }
    #endregion

    /// <summary>
    /// Plays every tween in tweenGroup found under the target, or under the HUD itself when the
    /// target is null. The target is activated once, before its first matching tween plays, so
    /// inactive panels can tween in.
    /// </summary>
    private void TweenHierarchy(GameObject tweenTarget, bool forward, int tweenGroup = 0)
    {
			var target = (tweenTarget == null) ? this.gameObject : tweenTarget;

			UITweener[] tweens = target.GetComponentsInChildren<UITweener>();
			if (tweens.Length > 0)
			{
				bool activated = false;
				for (int i = 0, imax = tweens.Length; i < imax; ++i)
				{
					UITweener tw = tweens[i];

					if (tw.tweenGroup == tweenGroup)
					{
						if (!activated && !NGUITools.GetActive(target))
						{
							activated = true;
							NGUITools.SetActive(target, true);
						}

						tw.Play(forward);
					}
				}
			}
    }
	
	#region Weapon Locking
	/// <summary>
	/// Locks/unlocks weapons
	/// </summary>
	/// <param name="lockWeapons">Specifies whether to lock or unlock weapons</param>
	public void LockWeapons(bool lockWeapons)
	{
		foreach (UISprite s in WeaponSprites)
		{
			s.color = (lockWeapons ? Color.gray : Color.white);
		}
	}
	#endregion

	#region Scaling weapon sprite
	public void ScaleGun()
	{
		ScaleSprite(GunSprite);
	}

	public void ScaleRocket()
	{
		ScaleSprite(RocketsSprite);
	}

	public void ScaleMines()
	{
		ScaleSprite(MinesSprite);
	}

	public void ScaleNitros()
	{
		ScaleSprite(NitrosSprite);
	}

	public void ScaleShields()
	{
		ScaleSprite(ShieldsSprite);
	}

	#region EventHandlers
	/// <summary>
	/// Once the pop-up to 1.2x finishes, the tween is toggled to play back to the original scale,
	/// and the down handler then detaches itself so the handlers do not pile up.
	/// </summary>
	private void ScaleFinishedUp(UITweener tween)
	{
		tween.onFinished -= ScaleFinishedUp;
		tween.onFinished += ScaleFinishedDown;
		tween.Toggle();
	}
	private void ScaleFinishedDown(UITweener tween)
	{
		tween.onFinished -= ScaleFinishedDown;
	}
	#endregion

	private void ScaleSprite(UISprite sprite)
	{
		// Ignored while a previous pop of this sprite is still running.
		TweenScale running = sprite.GetComponent<TweenScale>();
		if (running != null && running.enabled)
			return;

		Vector3 scale = sprite.transform.localScale;
		// The target is 1.2x the current scale, which is the sprite's resting scale here.
		var tween = TweenScale.Begin(sprite.gameObject, 0.1f, scale * 1.2f);
		tween.style = UITweener.Style.Once;
		tween.onFinished += ScaleFinishedUp;
	}
	#endregion

    #region Flashing speed/energy bars
	/// <summary>
	/// Will make energy bar flash / stop flashing (the bar starts flashing when ship is low on energy)
	/// </summary>
	/// <param name="flash"></param>
	public void FlashEnergyBar(bool flash)
	{
		if (flash)
		{
			energyBar.StartFlashing();
		}
		else energyBar.StopFlashing();
	}

	public void FlashSpeedBar(bool flash)
	{
		if (flash)
		{
			speedBar.StartFlashing();
		}
		else speedBar.StopFlashing();
	}
    #endregion

    #region HidingButtons

	/// <summary>
	/// Shows or hides the brake button.
	/// </summary>
	public void HideBreakButton(bool hide)
	{
        brakeButton.gameObject.SetActive(!hide);
	}

	/// <summary>
	/// Disables gun button. This is done when Ship doesn't have gun equipped
	/// </summary>
	public void HideGunButton(bool hide)
	{
        // WorldPaid builds hide a missing weapon's button. Other builds leave it visible and
        // attach the shop opener; the same hide value must not be passed twice in a row, or the
        // opener is attached twice.
        if (GameManager.Instance.GameDeployType == GameType.WorldPaid)
        {
            gunButton.gameObject.SetActive(!hide);
        }
        else if (hide)
        {
            gunButton.OnButtonDown += _openShopOnClick;
        }
        else
        {
            gunButton.OnButtonDown -= _openShopOnClick;
        }
	}

	/// <summary>
	/// Disables rocket button. This is done when Ship doesn't have rocket equipped
	/// </summary>
    public void HideRocketButton(bool hide)
	{
        if (GameManager.Instance.GameDeployType == GameType.WorldPaid)
        {
            rocketsButton.gameObject.SetActive(!hide);
        }
        else if (hide)
        {
            rocketsButton.OnButtonDown += _openShopOnClick;
        }
        else
        {
            rocketsButton.OnButtonDown -= _openShopOnClick;
        }
	}

	/// <summary>
	/// Disables nitro button. This is done when Ship doesn't have nitro equipped
	/// </summary>
    public void HideNitroButton(bool hide)
	{
		if(GameManager.Instance.GameDeployType == GameType.WorldPaid)
        {
            nitroButton.gameObject.SetActive(!hide);
        }
        else if (hide)
        {
            nitroButton.OnButtonDown += _openShopOnClick;
        }
        else
        {
            nitroButton.OnButtonDown -= _openShopOnClick;
        }
	}

	/// <summary>
	/// Disables shield button. This is done when Ship doesn't have shield equipped
	/// </summary>
    public void HideShieldButton(bool hide)
	{
		if(GameManager.Instance.GameDeployType == GameType.WorldPaid)
        {
            shieldButton.gameObject.SetActive(!hide);
        }
        else if (hide)
        {
            shieldButton.OnButtonDown += _openShopOnClick;
        }
        else
        {
            shieldButton.OnButtonDown -= _openShopOnClick;
        }
	}

	/// <summary>
	/// Disables mine button. This is done when Ship doesn't have mine equipped
	/// </summary>
    public void HideMinesButton(bool hide)
	{
		if(GameManager.Instance.GameDeployType == GameType.WorldPaid)
        {
            minesButton.gameObject.SetActive(!hide);
        }
        else if (hide)
        {
            minesButton.OnButtonDown += _openShopOnClick;
        }
        else
        {
            minesButton.OnButtonDown -= _openShopOnClick;
        }
	}
    #endregion
	
	/// <summary>
	/// Shows that mine has been placed
	/// </summary>
	public void ShowMinePlaced()
	{
		// Ignored while the previous mine-placed animation is still running. The object is
		// deactivated again only after the shrink-back tween ends.
		if(MinePlacedHierarchyRoot.activeSelf)
			return;
		
		MinePlacedHierarchyRoot.SetActive(true);
		
		Vector3 scale = MinePlacedHierarchyRoot.transform.localScale;
		TweenScale ts = TweenScale.Begin(MinePlacedHierarchyRoot, 0.1f, scale * 1.2f);
		
		UITweener.OnFinished TweenFinished = null;
		TweenFinished = delegate(UITweener tween) {
			tween.onFinished -= TweenFinished;
			
			tween.Play(false);
			
			UITweener.OnFinished AllFinished = null;
			AllFinished = delegate(UITweener t) {
				t.onFinished -= AllFinished;
				MinePlacedHierarchyRoot.SetActive(false);
			};
			
			tween.onFinished += AllFinished;
		};
		
		ts.onFinished += TweenFinished;
	}

    /// <summary>
    /// Moves left turn button and rigth turn button on the left side of screen.
    /// </summary>
    public void ButtonsOnLeft()
    {
        leftTurn.transform.parent = LeftButtonsAnchor.transform;
        Vector3 tmp = leftTurn.transform.localPosition;
        // The x offsets are local to the chosen anchor. Positive values are used under the left
        // anchor and negative values under the right anchor, which keeps the buttons on screen.
        tmp.x = 75;
        leftTurn.transform.localPosition = tmp;
        rightTurn.transform.parent = LeftButtonsAnchor.transform;
        tmp = rightTurn.transform.localPosition;
        tmp.x = 230;
        rightTurn.transform.localPosition = tmp;

        foreach (GameObject go in RightButtons)
        {
            go.transform.parent = RightButtonsAnchor.transform;
            tmp = go.transform.transform.localPosition;
            tmp.x = -90;
            go.transform.transform.localPosition = tmp;
        }

        foreach (GameObject go in LeftButtons)
        {
            // In this layout, both button groups move under the right anchor, at -90 and -180, so
            // they stay clear of the turn buttons on the left.
            go.transform.parent = RightButtonsAnchor.transform;
            tmp = go.transform.transform.localPosition;
            tmp.x = -180;
            go.transform.transform.localPosition = tmp;
        }

    }

    /// <summary>
    /// Moves left buttons and turn right button on the right side of screen.
    /// </summary>
    public void ButtonsOnRight()
    {
        leftTurn.transform.parent = RightButtonsAnchor.transform;
        Vector3 tmp = leftTurn.transform.localPosition;
        tmp.x = -230;
        leftTurn.transform.localPosition = tmp;
        rightTurn.transform.parent = RightButtonsAnchor.transform;
        tmp = rightTurn.transform.localPosition;
        tmp.x = -75;
        rightTurn.transform.localPosition = tmp;

        foreach (GameObject go in RightButtons)
        {
            go.transform.parent = LeftButtonsAnchor.transform;
            tmp = go.transform.transform.localPosition;
            tmp.x = 180;
            go.transform.transform.localPosition = tmp;
        }

        foreach (GameObject go in LeftButtons)
        {
            go.transform.parent = LeftButtonsAnchor.transform;
            tmp = go.transform.transform.localPosition;
            tmp.x = 90;
            go.transform.transform.localPosition = tmp;
        }
    }

    /// <summary>
    /// Moves buttons group on the center of screen
    /// </summary>
    public void ButtonsOnCenter()
    {
        leftTurn.transform.parent = LeftButtonsAnchor.transform;
        Vector3 tmp = leftTurn.transform.localPosition;
        tmp.x = 210;
        leftTurn.transform.localPosition = tmp;
        rightTurn.transform.parent = RightButtonsAnchor.transform;
        tmp = rightTurn.transform.localPosition;
        tmp.x=-210;
        rightTurn.transform.localPosition = tmp;

        foreach (GameObject go in RightButtons)
        {
            go.transform.parent = RightButtonsAnchor.transform;
            tmp = go.transform.transform.localPosition;
            tmp.x = -90;
            go.transform.transform.localPosition = tmp;
        }

        foreach (GameObject go in LeftButtons)
        {
            go.transform.parent = LeftButtonsAnchor.transform;
            tmp = go.transform.transform.localPosition;
            tmp.x = 90;
            go.transform.transform.localPosition = tmp;
        }
    }

    #region Enabling/Disabling floating joystick
    public void EnableRightFloatingJoystick()
    {
        FloatingJoyLeft.gameObject.SetActive(false);
        TabletFloatingJoyLeft.gameObject.SetActive(false);
		
		// Tablets use a separate joystick object. Exactly one of the four joysticks stays active,
		// and CurrentJoystick points to it; DisableFloatingJoysticks leaves CurrentJoystick
		// unchanged.
		if(GameManager.Instance.DeviceIsATabled)
		{
			TabletFloatingJoyRight.gameObject.SetActive(true);
			FloatingJoyRight.gameObject.SetActive(false);
			_currentJoystick = TabletFloatingJoyRight;
		}
		else
		{
	        FloatingJoyRight.gameObject.SetActive(true);
			TabletFloatingJoyRight.gameObject.SetActive(false);
	        _currentJoystick = FloatingJoyRight;
		}
    }

    public void EnableLeftFloatingJoystick()
    {
        FloatingJoyRight.gameObject.SetActive(false);
        TabletFloatingJoyRight.gameObject.SetActive(false);
		
		if(GameManager.Instance.DeviceIsATabled)
		{
			TabletFloatingJoyLeft.gameObject.SetActive(true);
			FloatingJoyLeft.gameObject.SetActive(false);
        	_currentJoystick = TabletFloatingJoyLeft;
		}
		else
		{
			FloatingJoyLeft.gameObject.SetActive(true);
			TabletFloatingJoyLeft.gameObject.SetActive(false);
	        _currentJoystick = FloatingJoyLeft;
		}
    }

    public void DisableFloatingJoysticks()
    {
        FloatingJoyRight.gameObject.SetActive(false);
        FloatingJoyLeft.gameObject.SetActive(false);
        TabletFloatingJoyRight.gameObject.SetActive(false);
        TabletFloatingJoyLeft.gameObject.SetActive(false);
    }
    #endregion
	
	public void ShowTargetTimeToBeat(string targetLevel, float time)
	{
		// The NGUI colour tag [BF9A3D]...[-] colours only the localized caption, not the time
		// value.
		TargetTimeLabel.setText(string.Format("[BF9A3D]{0}:[-] {1}", LanguageManager.Instance.getValue(targetLevel), RuntimeUtils.FormatTime(time)));
		TargetTimeLabel.gameObject.SetActive(true);
		
		Vector3 scale = TargetTimeLabel.transform.localScale;
		TweenScale ts = TweenScale.Begin(TargetTimeLabel.gameObject, 0.1f, scale * 1.2f);
		
		UITweener.OnFinished TweenFinished = null;
		TweenFinished = delegate(UITweener tween) {
			tween.onFinished -= TweenFinished;
			
			tween.Play(false);
		};
		
		ts.onFinished += TweenFinished;
	}

	public void ShowBestTime()
	{
		StartCoroutine(FlashTimeLabel(LanguageManager.Instance.getValue("bestTime")));
	}

	public void ShowTimeToBestPlayer(float time)
	{
		StartCoroutine(FlashTimeLabel(string.Format("+{0}", RuntimeUtils.FormatTime(time))));
	}

	private IEnumerator FlashTimeLabel(string text)
	{
		TargetTimeLabel.gameObject.SetActive(true);
		TargetTimeLabel.setText(text);
		TargetTimeLabel.Label.alpha = 0;
		TweenAlpha.Begin(TargetTimeLabel.Label.gameObject, 0.1f, 1f);
		
		// Wait 2 secs
		yield return new WaitForSeconds(2.1f);
		
		TweenAlpha ta = TweenAlpha.Begin(TargetTimeLabel.Label.gameObject, 0.1f, 0f);
		// Assigning onFinished replaces any earlier handlers on this tween, rather than adding to
		// them.
		ta.onFinished = delegate(UITweener tween) {
			TargetTimeLabel.gameObject.SetActive(false);
		};
	}

	/// <summary>
	/// Unity calls this on focus change. The game is paused only when focus is lost in a
	/// single-player race that is not already paused and not yet completed; multiplayer keeps
	/// running.
	/// </summary>
	private void OnApplicationFocus(bool focus)
	{
		if(!focus && !GameManager.Instance.CurrentModel.RaceRules.IsPaused && !GameManager.Instance.multiplayer.IsActive && !GameManager.Instance.CurrentModel.RaceRules.Player.Stats.IsRaceCompleted)
		{
			Debug.Log("Game enter pause state!");
			// Forcing pause state.
            if (!GameManager.Instance.CurrentModel.RaceRules.Player.ShipEnergy.respawns.IsDestroyed)
            {
                // Simulates a full press, release and click on the pause button through NGUI so
                // that the button's own handlers run exactly as if the player had tapped it.
                UICamera.Notify(pauseButton.gameObject, "OnPress", true);
                UICamera.Notify(pauseButton.gameObject, "OnPress", false);
                UICamera.Notify(pauseButton.gameObject, "OnClick", true);
            }
            else
            {
                ForcePause();
            }
		}

        // Listeners are notified on every focus change, whether or not a pause was forced above.
        OnApplicationFocusChanged(focus);
	}

	#endregion
    #region Shows splashes on screen
	/// <summary>
	/// Shows the next gun hit splash on screen, then fades it.
	/// </summary>
    public void HitByGun()
    {
		// A running rocket or mine splash blocks gun splashes, and a running gun splash blocks
		// rocket splashes, so only one kind is ever on screen at once.
		if(_showingRocketSplash)
			return;
		
        // Show splash screen when ship is hit with gun shot
		if (!_showingGunSplash)
		{
			_timeSplashEnd = Time.timeSinceLevelLoad + GunSplashShowTime;
            _showingGunSplash = true;
            // The index is advanced before use, so the first hit shows element 1, or element 0
            // when the array holds a single splash. An empty gunSplashes array makes the indexing
            // below throw.
            _CurrentSplashIndex++;
		
			// Wraps the index back to 0 so repeated hits cycle through every splash in order.
			if(_CurrentSplashIndex >= gunSplashes.Length) 
				_CurrentSplashIndex = 0;

            // Disable current splash if any
            if (CurrentSplash != null) CurrentSplash.SetActive(false);

            // Stop coroutine if any
            StopCoroutine("ShowSplash");
            
            // Set new splash and enable it
            CurrentSplash = gunSplashes[_CurrentSplashIndex];
			CurrentSplash.SetActive(true);

            // Start coroutine
            StartCoroutine(ShowSplash(GunSplashFadeOutTime));
		}
    }

    /// <summary>
    /// Shows the next rocket or mine hit splash on screen, then fades it.
    /// </summary>
    public void HitByRocket()
    {
		if(_showingGunSplash)
			return;
		
        if (!_showingRocketSplash)
        {
            // Same cycling as the gun splash, with its own index, show time and fade time; mine
            // hits are routed here as well through WasHitByMine.
            _timeSplashEnd = Time.timeSinceLevelLoad + RocketSplashShowTime;
            _showingRocketSplash = true;
            _CurrentRocketSplashIndex++;
			
			if(_CurrentRocketSplashIndex >= rocketSplashes.Length) 
				_CurrentRocketSplashIndex = 0;
				
            // Disable current splash if any
            if (CurrentSplash != null) CurrentSplash.SetActive(false);

            // Stop coroutine if any
            StopCoroutine("ShowSplash");
            
            // Set new splash and enable it
            CurrentSplash = rocketSplashes[_CurrentRocketSplashIndex];
            CurrentSplash.SetActive(true);

            // Start coroutine
            StartCoroutine(ShowSplash(RocketSplashFadeOutTime));
        }
    }

    private IEnumerator ShowSplash(float FadeTime)
    {
        // Renderers and their shared materials are read once when the splash starts; "_Visibility"
        // is written on shared materials, so every other renderer using the same material fades
        // with the splash.
        var renderers = CurrentSplash.GetComponentsInChildren<Renderer>();

        // The Select is lazy and is enumerated again on each fade frame, so "mats" re-reads
        // sharedMaterial from the renderers captured above rather than holding a fixed list.
        var mats = renderers.Select(r => r.sharedMaterial);
        foreach (var mat in mats)
        {
            mat.SetFloat("_Visibility", 1);
        }

        // Sleeps for the remaining display time in a loop rather than once, because _timeSplashEnd
        // is a field and can be pushed later while this coroutine waits.
        while (_timeSplashEnd > Time.timeSinceLevelLoad)
        {
            yield return new WaitForSeconds(_timeSplashEnd - Time.timeSinceLevelLoad);
        }

        // Both flags are cleared when the full-visibility phase ends, not after the fade, so a new
        // hit of either kind can start a splash while this one is still fading out.
        _showingGunSplash = false;
        _showingRocketSplash = false;

        float TimeFadeStarted = Time.timeSinceLevelLoad;
        float TimeFadeShouldEnd = TimeFadeStarted + FadeTime;

        while (TimeFadeShouldEnd > Time.timeSinceLevelLoad)
        {
            foreach (var mat in mats)
            {
                // Visibility runs from 1 down toward 0 over FadeTime seconds of level time; with
                // FadeTime 0.5 and 0.25 s elapsed it is 1 - 0.25 / 0.5 = 0.5. A FadeTime of zero
                // skips this loop entirely.
                mat.SetFloat("_Visibility", 1 - (Time.timeSinceLevelLoad - TimeFadeStarted) / FadeTime);
            }
            yield return null;
        }

        // CurrentSplash is read again here, so if HitByGun or HitByRocket swapped it during the
        // fade, the newer splash is the one switched off.
        CurrentSplash.SetActive(false);
    }

    #endregion	
}
