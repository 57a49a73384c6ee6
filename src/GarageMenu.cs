/*
 * Drives the garage screen for the ship GameManager.Instance.player has selected. Refresh reads
 * that ship and updates its name, prices, buttons, six upgrade slots and four stat sliders; Start
 * runs it once, wires the buttons to actions that end in Refresh, and sets it as OnEnableAction.
 * Ship and upgrade purchases both go through PopupWindow, whose confirm callback buys, sends a GA
 * design event and refreshes; upgrade popups also turn the next and previous ship buttons off
 * until closed. Next and previous step through the player's ships, skipping profiles without a
 * ship object, and ask MainMenu to show the new model.
 */
using System.Linq;
using UnityEngine;

public class GarageMenu : RefreshAfterActivate
{
	public MainMenu MainMenu;
	public UpgradeSlot ArmorUpgradeSlot;
	public UpgradeSlot GunUpgradeSlot;
	public UpgradeSlot RocketUpgradeSlot;
	public UpgradeSlot MineUpgradeSlot;
	public SimpleUpgradeSlot PointsUpgradeSlot;
	public SimpleUpgradeSlot SpeedUpgradeSlot;
	public HUDButton SelectedBtn;
	public LockableButton BuyBtn;
	public UISlider SpeedSlider;
	public UISlider AccelerationsSlider;
	public UISlider ManouversSlider;
	public UISlider EnergySlider;
	public HUDButton NextShipBtn;
	public HUDButton PrevShipBtn;
	public UISprite SelectedCheckerSprite;
	public UILabel ShipNameLabel;
	public UILabel AdditionalName;
	public UISprite TopBarSprite;
	public float WindowWidth;
	public UILabel HardPrice;
	public UILabel SoftPrice;
    public GameObject PriceRoot;
    public PopupWindow PopupWindow;
	public InfoWindow InfoWindow;
	public string BuyMessage;
    public string BoughtMessage;
    public string OkText = "ok";
    public string FormatUpgradeMessage;
	public UIGrid UpgradesGrid;

	void Start()
	{
		Refresh();

		SelectedBtn.OnButtonUp += () =>
        {
			// Makes the shown ship the player's current one; Refresh then hides SelectedBtn and
			// shows the checker.
			GameManager.Instance.player.makeSelectedCurrent();

            Refresh();
        };

        BuyBtn.OnButtonUp += () =>
        {
            // The hard price wins whenever it is above zero: HardPrice 50 with SoftPrice 2000
            // gives 50 with "h", while HardPrice 0 gives 2000 with "s".
            int price = GameManager.Instance.player.Selected.HardPrice > 0 ? GameManager.Instance.player.Selected.HardPrice : GameManager.Instance.player.Selected.SoftPrice;
            string currency = GameManager.Instance.player.Selected.HardPrice > 0 ? "h" : "s";

            this.PopupWindow.ShowLocalizedPopup(
                () =>
                {
                    // Only a successful purchase shows the bought message, records the selected
                    // index in analytics and refreshes; nothing else happens here on a failed buy.
                    if (GameManager.Instance.player.buySelectedShip())
                    {
                        this.InfoWindow.ShowLocalizedPopup(() => { }, BoughtMessage, OkText);
                        GA.API.Design.NewEvent("Ship Bought", GameManager.Instance.player.SelectedIndex);
                        Refresh();
                    }
                }
                , () => { }
                , BuyMessage
                , 0
                , price
                , string.Empty
                , currency
                );
           
        };

		NextShipBtn.OnButtonUp += () =>
        {
			// The do-while steps at least once, then keeps stepping past profiles whose ship is
			// null, so the menu only lands on a ship that can be shown.
			do
			{
				GameManager.Instance.player.nextShip();
			} while (null == GameManager.Instance.player.Selected.getShipProfile().ship);

            Refresh();
			// ShowShip gets both the single-player and the multiplayer ship of the new profile,
			// after the labels are refreshed.
			MainMenu.ShowShip(GameManager.Instance.player.Selected.getShipProfile().ship, GameManager.Instance.player.Selected.getShipProfile().MultiplayerShip);
        };

		PrevShipBtn.OnButtonUp += () =>
        {
			do
			{
				GameManager.Instance.player.prevShip();
			} while (null == GameManager.Instance.player.Selected.getShipProfile().ship);

            Refresh();
			MainMenu.ShowShip(GameManager.Instance.player.Selected.getShipProfile().ship, GameManager.Instance.player.Selected.getShipProfile().MultiplayerShip);
        };

        ArmorUpgradeSlot.OnButtonUp += () =>
        {
			// Taps on upgrade slots are ignored while the selected ship is locked.
			if (GameManager.Instance.player.Selected.IsUnlocked)
	            BuyUpgrade("armor");
        };

        GunUpgradeSlot.OnButtonUp += () =>
        {
			if (GameManager.Instance.player.Selected.IsUnlocked)
	            BuyUpgrade("gundmg");
        };

        RocketUpgradeSlot.OnButtonUp += () =>
        {
			if (GameManager.Instance.player.Selected.IsUnlocked)
	            BuyUpgrade("rocketdmg");
        };

        MineUpgradeSlot.OnButtonUp += () =>
        {
			if (GameManager.Instance.player.Selected.IsUnlocked)
	            BuyUpgrade("minedmg");
        };

        PointsUpgradeSlot.OnButtonUp += () =>
        {
			// spoints is the one upgrade bought for every ship at once.
			if (GameManager.Instance.player.Selected.IsUnlocked)
	            BuyUpgradeForAllShips("spoints");
        };

        SpeedUpgradeSlot.OnButtonUp += () =>
        {
			if (GameManager.Instance.player.Selected.IsUnlocked)
	            BuyUpgrade("speed");
        };

		// All six slots share one handler that scrolls the upgrade grid to whichever slot gains
		// selection.
		ArmorUpgradeSlot.SelectionChanged += HandleSelectionChanged;
		GunUpgradeSlot.SelectionChanged += HandleSelectionChanged;
		RocketUpgradeSlot.SelectionChanged += HandleSelectionChanged;
		MineUpgradeSlot.SelectionChanged += HandleSelectionChanged;
		PointsUpgradeSlot.SelectionChanged += HandleSelectionChanged;
		SpeedUpgradeSlot.SelectionChanged += HandleSelectionChanged;

		// Set after Start's own Refresh, so later activations rebuild the view from current data.
		OnEnableAction = Refresh;
    }

	void HandleSelectionChanged(GameObject sender, bool isSelected)
	{
		if (isSelected)
		{
			RuntimeUtils.ScrollToObject(UpgradesGrid.gameObject, sender);
		}
	}

    private void Refresh()
    {
		var player = GameManager.Instance.player.Selected;

        // The checker shows when the selected ship's name equals the current ship's name.
        SelectedCheckerSprite.gameObject.SetActive(player.getShipProfile().shipName == GameManager.Instance.player.currentShipName());

        ShipNameLabel.SetLocalizedText(player.getShipProfile().shipName);
	    
		// The additional name is shown only in ChinaF2P builds; other builds hide its label.
		if(GameManager.Instance.GameDeployType == GameType.ChinaF2P)
			AdditionalName.SetLocalizedText(player.getShipProfile().shipAdditionalName);
		else
			AdditionalName.gameObject.SetActive(false);

		// The top bar fills the width left beside the ship name: WindowWidth 600, a label
		// relativeSize.x of 4 and a label x scale of 50 give an x scale of 400, with y kept and z
		// set to 0.
		TopBarSprite.cachedTransform.localScale = new Vector3(WindowWidth - ShipNameLabel.relativeSize.x * ShipNameLabel.transform.localScale.x, TopBarSprite.cachedTransform.localScale.y);

	    // An unlocked ship that is not current offers Select, a locked ship offers Buy and shows
	    // its price, and an unlocked current ship shows neither.
	    SelectedBtn.gameObject.SetActive(player.IsUnlocked && player.getShipProfile().shipName != GameManager.Instance.player.currentShipName());
	    BuyBtn.gameObject.SetActive(!player.IsUnlocked);
	    PriceRoot.SetActive(!player.IsUnlocked);

        SoftPrice.text = player.SoftPrice.ToString(GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Empty : "N0");
        HardPrice.text = player.HardPrice.ToString(GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Empty : "N0");

        var upgrades = GameManager.Instance.player.Selected.Upgrades;

		// Armor, gun, rocket and mine are cast to GradualUpgrade to read a level; a missing key
		// shows level 0 and leaves that slot's price as it was.
		if (upgrades.ContainsKey("armor"))
		{
        	ArmorUpgradeSlot.SetUpgradeLevel(((GradualUpgrade)upgrades["armor"]).UpgradeLevel);
        	ArmorUpgradeSlot.SetPrice(upgrades["armor"].getHardPrice(), upgrades["armor"].getSoftPrice());
		}
		else
		{
			ArmorUpgradeSlot.SetUpgradeLevel(0);
		}

		if (upgrades.ContainsKey("gundmg"))
		{
        	GunUpgradeSlot.SetUpgradeLevel(((GradualUpgrade)upgrades["gundmg"]).UpgradeLevel);
        	GunUpgradeSlot.SetPrice(upgrades["gundmg"].getHardPrice(), upgrades["gundmg"].getSoftPrice());
		}
		else
		{
			GunUpgradeSlot.SetUpgradeLevel(0);
		}

		
		if (upgrades.ContainsKey("rocketdmg"))
		{
        	RocketUpgradeSlot.SetUpgradeLevel(((GradualUpgrade)upgrades["rocketdmg"]).UpgradeLevel);
        	RocketUpgradeSlot.SetPrice(upgrades["rocketdmg"].getHardPrice(), upgrades["rocketdmg"].getSoftPrice());
		}
		else
		{
			RocketUpgradeSlot.SetUpgradeLevel(0);
		}

		if (upgrades.ContainsKey("minedmg"))
		{
        	MineUpgradeSlot.SetUpgradeLevel(((GradualUpgrade)upgrades["minedmg"]).UpgradeLevel);
        	MineUpgradeSlot.SetPrice(upgrades["minedmg"].getHardPrice(), upgrades["minedmg"].getSoftPrice());
		}
		else
		{
			MineUpgradeSlot.SetUpgradeLevel(0);
		}
		// Points and speed are on/off upgrades shown through SetUpgaded.
		if (upgrades.ContainsKey("spoints"))
		{
        	PointsUpgradeSlot.SetUpgaded(upgrades["spoints"].IsBought);
        	PointsUpgradeSlot.SetPrice(upgrades["spoints"].getHardPrice(), upgrades["spoints"].getSoftPrice());
		}
		else
		{
			PointsUpgradeSlot.SetUpgaded(false);
		}
		
		if (upgrades.ContainsKey("speed"))
		{
        	SpeedUpgradeSlot.SetUpgaded(upgrades["speed"].IsBought);
        	SpeedUpgradeSlot.SetPrice(upgrades["speed"].getHardPrice(), upgrades["speed"].getSoftPrice());
		}
		else
		{
			SpeedUpgradeSlot.SetUpgaded(false);
		}

		// A locked ship deactivates all six upgrade slots.
		if (!player.IsUnlocked)
		{
			ArmorUpgradeSlot.Activate(false);
			GunUpgradeSlot.Activate(false);
			RocketUpgradeSlot.Activate(false);
			MineUpgradeSlot.Activate(false);
			PointsUpgradeSlot.Activate(false);
			SpeedUpgradeSlot.Activate(false);
		}

        // Unlike the checks above, these lines index "speed" and "armor" directly, so both keys
        // must exist. The speed upgrade adds 0.1 to acceleration and speed, and each armor level
        // adds 0.1 to energy: EnergyParameter 0.5 with armor level 3 gives 0.8. Steering gets no
        // bonus.
        AccelerationsSlider.sliderValue = player.AccelerationParameter + (upgrades["speed"].IsBought ? .1f : 0f);
        EnergySlider.sliderValue = player.EnergyParameter + ((GradualUpgrade)upgrades["armor"]).UpgradeLevel * .1f;
        SpeedSlider.sliderValue = player.SpeedParameter + (upgrades["speed"].IsBought ? .1f : 0f);
        ManouversSlider.sliderValue = player.SteeringParameter;
    }

    private void BuyUpgrade(string upgradeId)
    {
        // An upgrade already reported as bought opens no popup.
        if (!GameManager.Instance.player.Selected.Upgrades[upgradeId].IsBought)
        {
            // The ship buttons' components are switched off while the popup is open and switched
            // back on by both the confirm and the cancel callback.
            NextShipBtn.enabled = false;
            PrevShipBtn.enabled = false;

            // The popup gets FormatUpgradeMessage, both prices as formatted strings (the ship
            // purchase passes an int instead), "h", and a last currency code that is "h" only for
            // ChinaF2P with multiplayer active, otherwise "s".
            PopupWindow.ShowLocalizedPopup(
                () =>
				{
                    // buy()'s result is not checked here, so the analytics event and Refresh
                    // follow either way.
                    GameManager.Instance.player.Selected.Upgrades[upgradeId].buy();

					// Simple upgrades log the event alone; gradual upgrades also send their level
					// as read after the buy.
					if (GameManager.Instance.player.Selected.Upgrades[upgradeId] is SimpleUpgrade)
					{
						GA.API.Design.NewEvent(string.Format("Ship Upgrade {0} Bought", upgradeId));
					}

					if (GameManager.Instance.player.Selected.Upgrades[upgradeId] is GradualUpgrade)
					{
						GA.API.Design.NewEvent(string.Format("Ship Upgrade {0} Bought", upgradeId), ((GradualUpgrade)GameManager.Instance.player.Selected.Upgrades[upgradeId]).UpgradeLevel);
					}

					Refresh();

                    NextShipBtn.enabled = true;
                    PrevShipBtn.enabled = true;
                }
                , () =>
                {
                    NextShipBtn.enabled = true;
                    PrevShipBtn.enabled = true;
                }
                , FormatUpgradeMessage
                , GameManager.Instance.player.Selected.Upgrades[upgradeId].getHardPrice().ToString(GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Empty : "N0")
                , GameManager.Instance.player.Selected.Upgrades[upgradeId].getSoftPrice().ToString(GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Empty : "N0")
                , "h"
                ,  GameManager.Instance.GameDeployType == GameType.ChinaF2P && GameManager.Instance.multiplayer.IsActive ? "h" : "s");
        }
    }

    private void BuyUpgradeForAllShips(string upgradeId)
    {
        if (!GameManager.Instance.player.Selected.Upgrades[upgradeId].IsBought)
        {
            NextShipBtn.enabled = false;
            PrevShipBtn.enabled = false;

            PopupWindow.ShowLocalizedPopup(
                () =>
                {
                    // Only when the selected ship's buy succeeds does every other ship in
                    // playerShips get the same upgrade through buyForFree.
                    if (GameManager.Instance.player.Selected.Upgrades[upgradeId].buy())
                    {
                        foreach (var localProfile in GameManager.Instance.player.playerShips.Where(sh => sh != GameManager.Instance.player.Selected))
                        {
                            localProfile.Upgrades[upgradeId].buyForFree();
                        }
                    }

					// This event is sent whether or not the buy succeeded.
					GA.API.Design.NewEvent(string.Format("Ship Upgrade {0} Bought", upgradeId));

                    Refresh();

                    NextShipBtn.enabled = true;
                    PrevShipBtn.enabled = true;
                }
                , () =>
                {
                    NextShipBtn.enabled = true;
                    PrevShipBtn.enabled = true;
                }
                , FormatUpgradeMessage
                , GameManager.Instance.player.Selected.Upgrades[upgradeId].getHardPrice().ToString(GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Empty : "N0")
                , GameManager.Instance.player.Selected.Upgrades[upgradeId].getSoftPrice().ToString(GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Empty : "N0")
                , "h"
                , GameManager.Instance.GameDeployType == GameType.ChinaF2P && GameManager.Instance.multiplayer.IsActive ? "h" : "s");
        }
    }
}
