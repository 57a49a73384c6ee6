/*
 * Shows a single bought-or-not upgrade. SetUpgaded stores the bought flag and toggles the
 * indicator and darkening overlay; SetPrice reads that flag, so it must come after. Activate
 * drives the same overlay.
 */
using UnityEngine;

public class SimpleUpgradeSlot : HUDButton
{
    public GameObject UpgradeBoughtIndicator;
    public GameObject DarkerRoot;

    public UILabel HardPriceLabel, SoftPriceLabel;
    public GameObject PriceRoot;

    private bool upgraded;
	
	public void SetUpgaded(bool isUpgraded)
    {
        if (null != UpgradeBoughtIndicator)
            UpgradeBoughtIndicator.SetActive(isUpgraded);

        upgraded = isUpgraded;

        DarkerRoot.SetActive(isUpgraded);
    }

    public void SetPrice(int hardPrice, int softPrice)
    {
		// A price of 0,0 or a bought upgrade hides the price. A price of 100,0 that is not bought
		// shows it.
		PriceRoot.SetActive(((hardPrice != 0 || softPrice != 0) && !upgraded) ); //jeœli cena to 0,0 albo zosta³ kupiony to wy³¹cz
		    
		HardPriceLabel.text = hardPrice.ToString(GameManager.Instance.GameDeployType == 0 ? string.Empty : "N0");
        SoftPriceLabel.text = softPrice.ToString(GameManager.Instance.GameDeployType == 0 ? string.Empty : "N0");
    }

    public void Activate(bool activate)
    {
        DarkerRoot.SetActive(!activate);
    }
}
