/*
 * Runs the in-race quick shop panel. Awake wires the close, item and buy buttons. Start adds the
 * starting consumables to the player's ship and keeps the count labels in step through the model's
 * change events. The Show property plays the panel's tweens forward or back. Selecting an item
 * stores currentItemId, which the buy button and DeactivateBuyButtonIfNecessary both read. Every
 * purchase goes through GameManager.Instance.quickShop, with HandleInsufficientFounds attached
 * only for the length of each buyItem call. In multiplayer WorldPaid games, showing the panel
 * starts a countdown that closes it when time runs out.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections;

public class QuickShop : MonoBehaviour
{
	public delegate void ShowChangeHandler (bool show);

	public ShowChangeHandler OnShowChangeEvent;

	public HUDButton CloseButton;

	public HUDButton BuyButton;

	public QuickShopButton[] Buttons;

	public UILabel GunAmmountLabel, RocketsAmmountLabel, NitrosAmmountLabel, ShieldsAmmountLabel, MinesAmmountLabel;

	public UILabel HardMoney, SoftMoney;

	public InfoWindow InfoPopup;

	public string InsufficientFoundsMessage;
	public string ExchangeDiamondsMessage;

	private string currentItemId;
	private QuickShopButton activeItem;

	private string[] filters;

	private bool show;

	public int MaxShields, MaxNitros, MaxMines, MaxRockets, MaxGun;

	public int StartShields, StartNitros, StartMines, StartRockets, StartGun;

	public string OkText = "ok";

	public UIButtonKeyBinding backKeyBinding, buyKeyBinding;

	public UILabel raceDescription;

	bool isTimeLimitOn = false;
	public UILabel TimeLeftLabel;
	public int MultiplayerShoppingTimeLimit = 30;

    public AudioClip showSound;
    private QuickShopButton defaultItem = null;

	/// <summary>
	/// Last amounts received from the model's change events, compared with the Max fields to hide
	/// the buy button. They stay zero until the first event for each kind arrives.
	/// </summary>
	private int Shields;
	private int Nitros;
	private int Mines;
	private int Rockets;
	private int Gun;

	void Awake ()
	{
		// Key bindings stay blocked while the panel is hidden; DoShow unblocks them and DoHide
		// blocks them again.
		backKeyBinding.Block();
		buyKeyBinding.Block();
		TimeLeftLabel.text = String.Empty;
		raceDescription.SetLocalizedText(GameManager.Instance.CurrentModel.CurrentTrackComponent.Name());

		CloseButton.OnButtonUp += delegate {

			Show = false;
		};

		foreach (QuickShopButton b in Buttons) {
			// A copy of the loop variable, so each handler captures its own button; in older C#
			// compilers the foreach variable was shared across iterations.
			QuickShopButton button = b;
			button.OnButtonUp += delegate {
				// Deselects the previous button, so at most one button is active.
				if (activeItem != null) {
					activeItem.Activate (false);
				}
				activeItem = button;
				activeItem.Activate (true);
				currentItemId = activeItem.ItemName;
				DeactivateBuyButtonIfNecessary();

				// Outside WorldPaid, tapping a money pack buys it at once, without the buy button.
				if(GameManager.Instance.GameDeployType != GameType.WorldPaid)
				{
					QuickShopModel quickShop = GameManager.Instance.quickShop;
					IBuyable item = quickShop.GetItem(currentItemId);
					if(quickShop.moneys.Contains(item))
					{
						// Attached only around the synchronous buyItem call, so only
						// insufficient-funds events raised during that call reach this panel.
						GameManager.Instance.player.InsufficientFounds += HandleInsufficientFounds;
						quickShop.buyItem(currentItemId);
						GameManager.Instance.player.InsufficientFounds -= HandleInsufficientFounds;
					}
					
					// On Apple and Google shops, the price label shows the store's price string
					// for the selected id.
					if(GameManager.Instance.shop is AppleStoreMenuShop)
					{
						button.PriceLabel.text = ((AppleStoreMenuShop)GameManager.Instance.shop).GetProductPrice(currentItemId);
					}
					else if(GameManager.Instance.shop is GoogleMenuShop)
					{
						button.PriceLabel.text = ((GoogleMenuShop)GameManager.Instance.shop).GetProductPrice(currentItemId);
					}

				}

			};
		}

		// Buys whatever item was last selected, through the same insufficient-funds hookup as
		// above.
		BuyButton.OnButtonUp += delegate {
			QuickShopModel quickShop = GameManager.Instance.quickShop;
			GameManager.Instance.player.InsufficientFounds += HandleInsufficientFounds;
			quickShop.buyItem (currentItemId);
			GameManager.Instance.player.InsufficientFounds -= HandleInsufficientFounds;
				
		};
	}

	public void SetDefaultItem(QuickShopButton item)
	{
		defaultItem = item;
	}
	
	void Start ()
	{
		// HandleLevelLoadingEvent removes these three subscriptions; the model event handlers
		// added below are not removed there.
		GameManager.Instance.player.BigPointsChanged += UpdateBigPoints;
		GameManager.Instance.player.SmallPointsChanged += UpdateSmallPoints;

		GameManager.Instance.LevelLoadingEvent += HandleLevelLoadingEvent;

		// ChinaF2P uses default formatting; other builds use "N0", so 12345 shows as "12,345"
		// under a culture that groups with commas.
		HardMoney.text = GameManager.Instance.player.BigPoints.ToString(GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Empty : "N0");
		SoftMoney.text = GameManager.Instance.player.SmallPoints.ToString(GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Empty : "N0");
		// Start amounts are added to what the ship already holds, not assigned.
		GameManager.Instance.CurrentModel.RaceRules.Player.ShipEnergy.Shields += StartShields;
		GameManager.Instance.CurrentModel.RaceRules.Player.ShipMovement.mode.Nitros += StartNitros;
		GameManager.Instance.CurrentModel.RaceRules.Player.ShipFight.gun.Ammo += StartGun;
		GameManager.Instance.CurrentModel.RaceRules.Player.ShipFight.rockets.Ammo += StartRockets;
		GameManager.Instance.CurrentModel.RaceRules.Player.ShipFight.mines.Ammo += StartMines;

		GameManager.Instance.CurrentModel.RaceRules.Player.ShipEnergy.ShieldAmountEvent += delegate(int amount) {
			Shields = amount;
			// With amount 2 and MaxShields 5 the label reads "(2)/5"; ChinaF2P shows only "(2)".
			ShieldsAmmountLabel.text = GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Format ("({0})", amount.ToString ()) : string.Format ("({0})/{1}", amount.ToString (), MaxShields.ToString ());
			DeactivateBuyButtonIfNecessary();
		};

		GameManager.Instance.CurrentModel.RaceRules.Player.ShipMovement.mode.NitroAmountEvent += delegate(int amount) {
			Nitros = amount;
			NitrosAmmountLabel.text = GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Format ("({0})", amount.ToString ()) : string.Format ("({0})/{1}", amount.ToString (), MaxNitros.ToString ());
			DeactivateBuyButtonIfNecessary();
		};

		GameManager.Instance.CurrentModel.RaceRules.Player.ShipFight.rockets.AmmoChangeEvent += delegate(int amount) {
			Rockets = amount;
			RocketsAmmountLabel.text = GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Format ("({0})", amount.ToString ()) : string.Format ("({0})/{1}", amount.ToString (), MaxRockets.ToString ());
			DeactivateBuyButtonIfNecessary();
		};

		GameManager.Instance.CurrentModel.RaceRules.Player.ShipFight.gun.AmmoChangeEvent += delegate(int amount) {
			Gun = amount;
			GunAmmountLabel.text = GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Format ("({0})", amount.ToString ()) : string.Format ("({0})/{1}", amount.ToString (), MaxGun.ToString ());
			DeactivateBuyButtonIfNecessary();
		};

		GameManager.Instance.CurrentModel.RaceRules.Player.ShipFight.mines.AmmoChangeEvent += delegate(int amount) {
			Mines = amount;
			MinesAmmountLabel.text = GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Format ("({0})", amount.ToString ()) : string.Format ("({0})/{1}", amount.ToString (), MaxMines.ToString ());
			DeactivateBuyButtonIfNecessary();
		};

		// Labels are filled once here from the model's current values, because the handlers above
		// run only when the model raises its events.
		ShieldsAmmountLabel.text = GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Format ("({0})", GameManager.Instance.CurrentModel.RaceRules.Player.ShipEnergy.Shields.ToString ()) : string.Format ("({0})/{1}", GameManager.Instance.CurrentModel.RaceRules.Player.ShipEnergy.Shields.ToString (), MaxShields.ToString ());
		NitrosAmmountLabel.text = GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Format ("({0})", GameManager.Instance.CurrentModel.RaceRules.Player.ShipMovement.mode.Nitros.ToString ()) : string.Format ("({0})/{1}", GameManager.Instance.CurrentModel.RaceRules.Player.ShipMovement.mode.Nitros.ToString (), MaxNitros.ToString ());
		RocketsAmmountLabel.text = GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Format ("({0})", GameManager.Instance.CurrentModel.RaceRules.Player.ShipFight.rockets.Ammo.ToString ()) : string.Format ("({0})/{1}", GameManager.Instance.CurrentModel.RaceRules.Player.ShipFight.rockets.Ammo.ToString (), MaxRockets.ToString ());
		GunAmmountLabel.text = GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Format ("({0})", GameManager.Instance.CurrentModel.RaceRules.Player.ShipFight.gun.Ammo.ToString ()) : string.Format ("({0})/{1}", GameManager.Instance.CurrentModel.RaceRules.Player.ShipFight.gun.Ammo.ToString (), MaxGun.ToString ());
		MinesAmmountLabel.text = GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Format ("({0})", GameManager.Instance.CurrentModel.RaceRules.Player.ShipFight.mines.Ammo.ToString ()) : string.Format ("({0})/{1}", GameManager.Instance.CurrentModel.RaceRules.Player.ShipFight.mines.Ammo.ToString (), MaxMines.ToString ());
	}

	/// <summary>
	/// In WorldPaid, hides the buy button when the selected item's counter has reached its cap. For
	/// example, with MaxRockets 10 and Rockets 10 it is hidden. Respawns have no cap check. Any
	/// other case falls through to the ChinaF2P rule below.
	/// </summary>
	void DeactivateBuyButtonIfNecessary()
	{
		QuickShopModel quickshop = GameManager.Instance.quickShop;
		IBuyable item = quickshop.GetItem (currentItemId);

		if(GameManager.Instance.GameDeployType == GameType.WorldPaid)
		{
			// With nothing selected, the button is left as it is.
			if(item == null) return;
			
			if(item == quickshop.shields && Shields >= MaxShields)
			{
				BuyButton.gameObject.SetActive(false);
				return;
			}
			else if(item == quickshop.gun && Gun >= MaxGun)
			{
				BuyButton.gameObject.SetActive(false);
				return;
			}
			else if(item == quickshop.rockets && Rockets >= MaxRockets)
			{
				BuyButton.gameObject.SetActive(false);
				return;
			}
			else if(item == quickshop.mines && Mines >= MaxMines)
			{
				BuyButton.gameObject.SetActive(false);
				return;
			}
			else if(item == quickshop.nitros && Nitros >= MaxNitros)
			{
				BuyButton.gameObject.SetActive(false);
				return;
			}
		}

		// In ChinaF2P, money packs are bought on tap in Awake, so the buy button is hidden for
		// them; every other case shows it.
		if( GameManager.Instance.GameDeployType == GameType.ChinaF2P && quickshop.moneys.Contains(item) )
		{
			BuyButton.gameObject.SetActive(false);
		}
		else
		{
			BuyButton.gameObject.SetActive(true);
		}
	}

	#region Event Listeners

	private void UpdateBigPoints (object sender, EventArgs e)
	{
		HardMoney.text = GameManager.Instance.player.BigPoints.ToString(GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Empty : "N0");
	}

	/// <summary>
	/// In ChinaF2P, a soft-currency shortfall opens a popup that offers to exchange diamonds.
	/// Confirming buys the exchange item returned by the shop, if its id is non-empty; cancelling
	/// does nothing. Every other case buys the shop's optimal money pack for the shortfall at once,
	/// with no prompt.
	/// </summary>
	void HandleInsufficientFounds (object sender, InsuficientFoundsEventArgs e)
	{
		if(e.MissingSoftFounds > 0 && GameManager.Instance.GameDeployType == GameType.ChinaF2P)
		{
			GameManager.Instance.CurrentModel.RaceRules.Player.Hud.WindowPopup.ShowLocalizedPopup( () => {
				
				string exchangeItemId = GameManager.Instance.shop.ExchangeDiamondsToCoins( e.MissingSoftFounds, e.MissingHardFounds );
				
				if (exchangeItemId.Length > 0) {
					GameManager.Instance.shop.buyItem( exchangeItemId );
				}
				
			}, () => {
				
			}, ExchangeDiamondsMessage );
		}
		else
		{
			GameManager.Instance.shop.buyItem (GameManager.Instance.shop.GetOptimalMoneyId(e.MissingSoftFounds, e.MissingHardFounds));
		}
	}

	private void UpdateSmallPoints (object sender, EventArgs e)
	{
		SoftMoney.text = GameManager.Instance.player.SmallPoints.ToString(GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Empty : "N0");
	}

	/// <summary>
	/// Also removes itself, so these handlers do not run again after the level changes.
	/// </summary>
	private void HandleLevelLoadingEvent (object sender, EventArgs e)
	{
		GameManager.Instance.player.BigPointsChanged -= UpdateBigPoints;
		GameManager.Instance.player.SmallPointsChanged -= UpdateSmallPoints;

		GameManager.Instance.LevelLoadingEvent -= HandleLevelLoadingEvent;
	}

    /// <summary>
    /// Repeats a button tap's selection steps, without the money-pack auto-buy. Clearing
    /// defaultItem means a default set by SetDefaultItem applies only to the next show.
    /// </summary>
    private void SelectDefaultItem()
    {
        if (defaultItem == null)
        {
            return;
        }

        if (activeItem != null)
        {
            activeItem.Activate(false);
        }
        activeItem = defaultItem;
        activeItem.Activate(true);
        currentItemId = activeItem.ItemName;
        DeactivateBuyButtonIfNecessary();
        defaultItem = null;
    }

    #endregion

    #region Public Methods

    public string[] Filters {
		get {
			return filters;
		}
		set {
			filters = value;
			RefreshFilters ();
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether to <see cref="QuickShop"/> should be shown.
	/// </summary>
	/// <value><c>true</c> to show; otherwise, <c>false</c>.</value>
	public bool Show {
		get {
			return show;
		}
		set {
			// Keeps the previous value, so OnShowChangeEvent fires only on a real change. DoShow
			// or DoHide still runs on every assignment.
			bool notify = show;
			show = value;
			if (notify != value && OnShowChangeEvent != null) {
				OnShowChangeEvent (value);
			}
			// The else-if test is always true when reached, so it acts as a plain else.
			if (show) {
				DoShow ();
			} else if (!show) {
				DoHide ();
			}
		}
	}

	private void DoShow ()
	{
		GameManager.Instance.settings.ResetTemporaryMute();
		SelectDefaultItem();
		TweenHierarchy (this.gameObject, true);
		backKeyBinding.Unblock();
		buyKeyBinding.Unblock();
        RaceSfxPlayer.Instance.playInterruptedSound(showSound, 1f, false);

		if (GameManager.Instance.multiplayer.IsActive && GameManager.Instance.GameDeployType == GameType.WorldPaid)
			StartTimeLimit ();
	}

	private void DoHide ()
	{
		TweenHierarchy (this.gameObject, false);
		backKeyBinding.Block();
		buyKeyBinding.Block();
		StopTimeLimit ();
	}

	/// <summary>
	/// Plays every child UITweener in the given group, forward to show and in reverse to hide. The
	/// target is activated once, before its first matching tween, if it is inactive; it is never
	/// deactivated here. A null target falls back to this object.
	/// </summary>
	private void TweenHierarchy (GameObject tweenTarget, bool forward, int tweenGroup = 0)
	{
		GameObject target = (tweenTarget == null) ? this.gameObject : tweenTarget;
		UITweener[] tweens = target.GetComponentsInChildren<UITweener> ();
		if (tweens.Length != 0) {
			bool activated = false;
			for (int i = 0, imax = tweens.Length; i < imax; ++i) {
				UITweener tween = tweens [i];
				if (tween.tweenGroup == tweenGroup) {
					if (!activated && !NGUITools.GetActive (target)) {
						activated = true;
						NGUITools.SetActive (target, true);
					}
					tween.Play (forward);
				}
			}
		}
	}

	/// <summary>
	/// Raises the hide notification without changing show or playing the hide tweens.
	/// </summary>
	public void ForceHideNotify ()
	{
		if (OnShowChangeEvent != null) {
			OnShowChangeEvent (false);
		}
	}

	/// <summary>
	/// Flips visibility without raising OnShowChangeEvent, unlike the Show setter.
	/// </summary>
	public void Toogle ()
	{
		if (show) {
			DoHide ();
		} else {
			DoShow ();
		}
		show = !show;
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// A button stays visible only if its ItemName is in Filters. Enumerable.Contains throws if
	/// Filters is null.
	/// </summary>
	private void RefreshFilters ()
	{
		foreach (QuickShopButton b in Buttons) {
			b.gameObject.SetActive (Filters.Contains (b.ItemName));
		}
	}

	#endregion

	#region MULTIPLAYER SHOPPING TIME

	void StartTimeLimit()
	{
		isTimeLimitOn = true;
		TimeLeftLabel.gameObject.SetActive(true);
		StartCoroutine(TimeLimitCounter());
	}
	
	void StopTimeLimit()
	{
		isTimeLimitOn = false;
	}
	
	/// <summary>
	/// Counts down from the limit, updating the label once per second; a limit of 30 shows 30
	/// through 1. It then shows "0" for half a second and closes the panel. Checking isTimeLimitOn
	/// before each step lets StopTimeLimit end the countdown between waits. The final check keeps a
	/// panel already hidden in that half second from being set hidden again and raising the event.
	/// </summary>
	IEnumerator TimeLimitCounter()
	{
		for(int i = 0; i < MultiplayerShoppingTimeLimit; i++)
		{
			if(isTimeLimitOn)
			{
				int timeLeft = MultiplayerShoppingTimeLimit-i;
				TimeLeftLabel.text = timeLeft.ToString ();
				yield return new WaitForSeconds(1);
			}
			else
			{
				yield break;
			}
		}
		if(isTimeLimitOn)
		{
			Debug.Log ("Count: 0");
			TimeLeftLabel.text = "0";
			yield return new WaitForSeconds(0.5f);
			//EXIT WITHOUT BUYING
			if(isTimeLimitOn)
			{
				Show = false;
			}
		}
		yield break;
	}
	#endregion
}
