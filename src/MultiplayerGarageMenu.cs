/*
 * Runs the multiplayer garage, where the player browses ships, picks the current one, and buys
 * ships and upgrades. Every view draws from GameManager.Instance.player.Selected. Refresh redraws
 * the labels, buttons, prices, upgrade slots and stat sliders for that ship. Every purchase first
 * opens PopupWindow, and its confirm callback does the buying and then calls Refresh. The next and
 * previous buttons step through ships that have a MultiplayerShip and ask MainMenu to show the
 * models.
 */
using System.Linq;
using UnityEngine;

public class MultiplayerGarageMenu : RefreshAfterActivate
{
	public MultiplayerMainMenu MainMenu;
    public string OkText = "ok";
	public UpgradeSlot ArmorUpgradeSlot;
	public UpgradeSlot GunUpgradeSlot;
	public UpgradeSlot RocketUpgradeSlot;
	public UpgradeSlot MineUpgradeSlot;
    public SimpleUpgradeSlot PointsUpgradeSlot;
    public SimpleUpgradeSlot SpeedUpgradeSlot;

	public HUDButton SelectedBtn, BuyBtn;
	public UISlider SpeedSlider, AccelerationsSlider, ManouversSlider, EnergySlider;
	public HUDButton NextShipBtn, PrevShipBtn;
	public UISprite SelectedCheckerSprite;
	public UILabel ShipNameLabel;
	public UILabel AdditionalName;
	public UISprite TopBarSprite;
	public float WindowWidth;
	public UILabel HardPrice;
	public UILabel SoftPrice;

	public UILabel ShipDifficultyLevelLabel;
	public GameObject PriceRoot;
	public PopupWindow PopupWindow;
    public InfoWindow InfoWindow;

    public string BuyMessage;
    public string BoughtMessage;
	public string FormatUpgradeMessage;

    //background grid component
    public UIGrid UpgradesGrid;

	void Start ()
	{
		// Refresh runs before the handlers are wired, so the first frame already shows the
		// selected ship.
		Refresh();

		SelectedBtn.OnButtonUp += () =>
        {
            // After the browsed ship becomes current, Refresh hides SelectedBtn and shows the
            // checker, because the names now match.
            GameManager.Instance.player.makeSelectedCurrent();
            
			Refresh();
                    };

        BuyBtn.OnButtonUp += () =>
        {

            // The hard price wins when it is above zero. With a hard price of 0 and a soft price
            // of 5000, the popup shows 5000 in currency "s".
            int price = GameManager.Instance.player.Selected.HardPrice > 0 ? GameManager.Instance.player.Selected.HardPrice : GameManager.Instance.player.Selected.SoftPrice;
            string currency = GameManager.Instance.player.Selected.HardPrice > 0 ? "h" : "s";

            // The confirm callback buys the ship. On success it shows BoughtMessage, logs the
            // purchase with the selected index and redraws. On failure nothing changes. The cancel
            // callback is empty.
            PopupWindow.ShowLocalizedPopup(()=>
                                               {
                                                  if(GameManager.Instance.player.buySelectedShip())
                                                  {
                                                      InfoWindow.ShowLocalizedPopup(()=>{    }, BoughtMessage, OkText);
                                                      GA.API.Design.NewEvent(string.Format("Multiplayer Ship Bought"), GameManager.Instance.player.SelectedIndex);
										              Refresh();
                                                  }
                                               },()=>{}, BuyMessage, 0, price, string.Empty, currency);						

		};
		NextShipBtn.OnButtonUp += () =>
		{	
			
			// do-while advances at least once, then keeps stepping past ships whose profile has no
			// MultiplayerShip.
			do
            { GameManager.Instance.player.nextShip(); }
            while (GameManager.Instance.player.Selected.getShipProfile().MultiplayerShip == null);

			Refresh();
			// The ship name passed is empty when the profile has no ship; the MultiplayerShip name
			// always exists at this point because of the loop.
			MainMenu.ShowShip(null != GameManager.Instance.player.Selected.getShipProfile().ship ? GameManager.Instance.player.Selected.getShipProfile().ship.name : string.Empty, GameManager.Instance.player.Selected.getShipProfile().MultiplayerShip.name);
		};

		
		PrevShipBtn.OnButtonUp += () =>
		{			
			do
            { GameManager.Instance.player.prevShip(); }
            while (GameManager.Instance.player.Selected.getShipProfile().MultiplayerShip == null);

			Refresh();
			MainMenu.ShowShip(null != GameManager.Instance.player.Selected.getShipProfile().ship ? GameManager.Instance.player.Selected.getShipProfile().ship.name : string.Empty , GameManager.Instance.player.Selected.getShipProfile().MultiplayerShip.name);
		};

		//Upgrades

		ArmorUpgradeSlot.OnButtonUp += () =>
		{
			// Upgrade presses are ignored while the selected ship is locked. The id strings must
			// match the keys that Refresh looks up in Upgrades.
			if(GameManager.Instance.player.Selected.IsUnlocked)
				BuyUpgrade("armor");
		};
		GunUpgradeSlot.OnButtonUp += () =>
		{
			if(GameManager.Instance.player.Selected.IsUnlocked)
				BuyUpgrade("gundmg");
		};
		RocketUpgradeSlot.OnButtonUp += () =>
		{
			if(GameManager.Instance.player.Selected.IsUnlocked)
				BuyUpgrade("rocketdmg");
		};
		MineUpgradeSlot.OnButtonUp += () =>
		{
			if(GameManager.Instance.player.Selected.IsUnlocked)
				BuyUpgrade("minedmg");
		};
		PointsUpgradeSlot.OnButtonUp += () =>
		{
			// Unlike the other slots, the points upgrade is bought for every ship the player owns.
			if(GameManager.Instance.player.Selected.IsUnlocked)
				BuyUpgradeForAllShips("spoints");
		};

        SpeedUpgradeSlot.OnButtonUp += () =>
        {
			if(GameManager.Instance.player.Selected.IsUnlocked)
				BuyUpgrade("speed");
        };

        ArmorUpgradeSlot.SelectionChanged += HandleSelectionChanged;
        GunUpgradeSlot.SelectionChanged += HandleSelectionChanged;
        RocketUpgradeSlot.SelectionChanged += HandleSelectionChanged;
        MineUpgradeSlot.SelectionChanged += HandleSelectionChanged;
        PointsUpgradeSlot.SelectionChanged += HandleSelectionChanged;
        SpeedUpgradeSlot.SelectionChanged += HandleSelectionChanged;

		OnEnableAction = Refresh;
	}

    /// <summary>
    /// Only gaining selection scrolls the upgrades grid to the sender.
    /// </summary>
    private void HandleSelectionChanged(GameObject sender, bool isSelected)
    {
        if(isSelected)
        {
            RuntimeUtils.ScrollToObject(UpgradesGrid.gameObject, sender);
        }
    }

	void Refresh()
	{
		var selectedProfile = GameManager.Instance.player.Selected;

		// The selected ship and the current ship are compared by name.
		SelectedCheckerSprite.gameObject.SetActive(selectedProfile.getShipProfile().shipName == GameManager.Instance.player.currentShipName());
		ShipNameLabel.SetLocalizedText(selectedProfile.getShipProfile().shipName);
		if(GameManager.Instance.GameDeployType == 0)
			AdditionalName.SetLocalizedText(selectedProfile.getShipProfile().shipAdditionalName);
		else
			AdditionalName.gameObject.SetActive(false);
		// The top bar fills the width the ship name leaves free. With WindowWidth 800,
		// relativeSize.x 5 and scale x 40, the bar width is 800 - 200 = 600.
		TopBarSprite.cachedTransform.localScale = new Vector3(WindowWidth - ShipNameLabel.relativeSize.x* ShipNameLabel.transform.localScale.x, TopBarSprite.cachedTransform.localScale.y);

		// SelectedBtn appears only for an unlocked ship that is not current. BuyBtn and the prices
		// appear only for a locked ship.
		SelectedBtn.gameObject.SetActive(selectedProfile.IsUnlocked && selectedProfile.getShipProfile().shipName != GameManager.Instance.player.currentShipName());
		BuyBtn.gameObject.SetActive(!selectedProfile.IsUnlocked);

		PriceRoot.SetActive(!selectedProfile.IsUnlocked);
		SoftPrice.text = selectedProfile.SoftPrice.ToString(GameManager.Instance.GameDeployType == 0 ? string.Empty : "N0");
		HardPrice.text = selectedProfile.HardPrice.ToString(GameManager.Instance.GameDeployType == 0 ? string.Empty : "N0");

		var selectedUpgrades = GameManager.Instance.player.Selected.Upgrades;

		// A missing key shows zero stars and leaves the slot's price unchanged. SetUpgradeLevel
		// runs before SetPrice because SetPrice reads the bought state it sets.
		if(selectedUpgrades.ContainsKey("armor"))
		{
			ArmorUpgradeSlot.SetUpgradeLevel(((GradualUpgrade)selectedUpgrades["armor"]).UpgradeLevel);
			ArmorUpgradeSlot.SetPrice(selectedUpgrades["armor"].getHardPrice(), selectedUpgrades["armor"].getSoftPrice());
		}
		else
			ArmorUpgradeSlot.SetUpgradeLevel(0);
		if(selectedUpgrades.ContainsKey("gundmg"))
		{
            GunUpgradeSlot.SetUpgradeLevel(((GradualUpgrade)selectedUpgrades["gundmg"]).UpgradeLevel);
			GunUpgradeSlot.SetPrice(selectedUpgrades["gundmg"].getHardPrice(), selectedUpgrades["gundmg"].getSoftPrice());
		}
		else
			GunUpgradeSlot.SetUpgradeLevel(0);
		if(selectedUpgrades.ContainsKey("rocketdmg"))
		{
			RocketUpgradeSlot.SetUpgradeLevel(((GradualUpgrade)selectedUpgrades["rocketdmg"]).UpgradeLevel);
			RocketUpgradeSlot.SetPrice(selectedUpgrades["rocketdmg"].getHardPrice(), selectedUpgrades["rocketdmg"].getSoftPrice());
		}
		else
			RocketUpgradeSlot.SetUpgradeLevel(0);
		if(selectedUpgrades.ContainsKey("minedmg"))
		{
			MineUpgradeSlot.SetUpgradeLevel(((GradualUpgrade)selectedUpgrades["minedmg"]).UpgradeLevel);
			MineUpgradeSlot.SetPrice(selectedUpgrades["minedmg"].getHardPrice(), selectedUpgrades["minedmg"].getSoftPrice());
		}
		else
			MineUpgradeSlot.SetUpgradeLevel(0);

		// SetUpgaded runs before SetPrice because SetPrice hides the price using the upgraded flag
		// that SetUpgaded stores.
		if(selectedUpgrades.ContainsKey("spoints"))
		{
			PointsUpgradeSlot.SetUpgaded(selectedUpgrades["spoints"].IsBought);
			PointsUpgradeSlot.SetPrice(selectedUpgrades["spoints"].getHardPrice(), selectedUpgrades["spoints"].getSoftPrice());
		}
		else
			PointsUpgradeSlot.SetUpgaded(false);

        if(selectedUpgrades.ContainsKey("speed"))
        {
            SpeedUpgradeSlot.SetUpgaded(selectedUpgrades["speed"].IsBought);
            SpeedUpgradeSlot.SetPrice(selectedUpgrades["speed"].getHardPrice(), selectedUpgrades["speed"].getSoftPrice());
        }
        else
            SpeedUpgradeSlot.SetUpgaded(false);

		// Activate(false) turns on the same darkening overlay that marks an upgrade as bought.
		// Running it after the slot setup lets a locked ship darken every slot.
		if(!selectedProfile.IsUnlocked)
		{			
			ArmorUpgradeSlot.Activate(false);
			GunUpgradeSlot.Activate(false);
			RocketUpgradeSlot.Activate(false);
			MineUpgradeSlot.Activate(false);
			PointsUpgradeSlot.Activate(false);
            SpeedUpgradeSlot.Activate(false);
		}

		ShipDifficultyLevelLabel.SetLocalizedText(selectedProfile.getShipProfile().multiplayerDiffCategory.ToString());

        // The sliders include upgrade bonuses: a bought speed upgrade adds 0.1 to acceleration and
        // speed, and each armor level adds 0.1 to energy. EnergyParameter 0.5 with armor level 3
        // gives 0.8. The "speed" and "armor" keys are indexed directly, so they must exist.
        AccelerationsSlider.sliderValue = selectedProfile.AccelerationParameter +(selectedUpgrades["speed"].IsBought ? 0.1f : 0f);
        EnergySlider.sliderValue = selectedProfile.EnergyParameter + (((GradualUpgrade)selectedUpgrades["armor"]).UpgradeLevel *0.1f);
		SpeedSlider.sliderValue = selectedProfile.SpeedParameter + (selectedUpgrades["speed"].IsBought ? 0.1f : 0f);
		ManouversSlider.sliderValue = selectedProfile.SteeringParameter;
	}

	private void BuyUpgrade(string upgradeId)
	{
		// The popup is offered only while the upgrade is not IsBought.
		if(!GameManager.Instance.player.Selected.Upgrades[upgradeId].IsBought)
		{
			PopupWindow.ShowLocalizedPopup(()=>
											   {
												   // After buying, the analytics event records the new
												   // level for a GradualUpgrade and no value for a
												   // SimpleUpgrade. Refresh then redraws from the
												   // stored upgrade state.
												   GameManager.Instance.player.Selected.Upgrades[upgradeId].buy();
                                                    if( GameManager.Instance.player.Selected.Upgrades[upgradeId] is SimpleUpgrade )
                                                    {
                                                        GA.API.Design.NewEvent(string.Format("Ship Multiplayer Upgrade {0} Bought", upgradeId));
                                                    }
                                                    if( GameManager.Instance.player.Selected.Upgrades[upgradeId] is GradualUpgrade )
                                                    {
                                                        GA.API.Design.NewEvent(string.Format("Ship Multiplayer Upgrade {0} Bought", upgradeId), ((GradualUpgrade)GameManager.Instance.player.Selected.Upgrades[upgradeId] ).UpgradeLevel );
                                                    }
												   Refresh();
											   },()=>{},  FormatUpgradeMessage, GameManager.Instance.player.Selected.Upgrades[upgradeId].getHardPrice().ToString(GameManager.Instance.GameDeployType == 0 ? string.Empty : "N0"), 
			                                                                       GameManager.Instance.player.Selected.Upgrades[upgradeId].getSoftPrice().ToString(GameManager.Instance.GameDeployType == 0 ? string.Empty : "N0")
			                                                                       , "h", (int)GameManager.Instance.GameDeployType == 0 && GameManager.Instance.multiplayer.IsActive ? "h" : "s");
		}
	}

    private void BuyUpgradeForAllShips(string upgradeId)
    {
        // Both prices are formatted for the popup. The last argument is "h" only when the deploy
        // type is 0 and multiplayer is active, otherwise "s".
        if(!GameManager.Instance.player.Selected.Upgrades[upgradeId].IsBought)
        {
            PopupWindow.ShowLocalizedPopup(()=>
                                               {
                                                 // Other ships get the upgrade free only when the
                                                 // selected ship's purchase succeeds. The if has no
                                                 // braces, so the event log and Refresh below run
                                                 // either way.
                                                 if(GameManager.Instance.player.Selected.Upgrades[upgradeId].buy())
                                                    foreach(var ship in GameManager.Instance.player.playerShips.Where(sh=>sh!= GameManager.Instance.player.Selected))
                                                       ship.Upgrades[upgradeId].buyForFree();
                                                    GA.API.Design.NewEvent(string.Format("Ship Multiplayer Upgrade {0} Bought", upgradeId));
                                                    Refresh();
                                               },()=>{},  FormatUpgradeMessage, GameManager.Instance.player.Selected.Upgrades[upgradeId].getHardPrice().ToString(GameManager.Instance.GameDeployType == 0 ? string.Empty : "N0"), 
                                                GameManager.Instance.player.Selected.Upgrades[upgradeId].getSoftPrice().ToString(GameManager.Instance.GameDeployType == 0 ? string.Empty : "N0")
                                                , "h", (int)GameManager.Instance.GameDeployType == 0 && GameManager.Instance.multiplayer.IsActive ? "h" : "s");
        }
    }
}
