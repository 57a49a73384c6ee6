/*
 * Shows a multi-level upgrade as a row of stars. SetUpgradeLevel lights the first lvl stars,
 * resets the name label, and marks the upgrade bought and darkened once every star is lit.
 * SetPrice hides the price when the upgrade is bought or free, so it must follow SetUpgradeLevel.
 */
using UnityEngine;

public class UpgradeSlot : HUDButton
{

    public string BaseName = "GUN DAMAGE";
    public UISprite[] StarSprites;
    public UILabel UpgradeNameLabel;
    public UILabel HardPriceLabel, SoftPriceLabel;
    public GameObject DarkerRoot;
    public GameObject PriceRoot;
    private bool isBought;
	
	public void SetUpgradeLevel(int lvl)
    {
        // With 5 stars and lvl 3, stars 0 to 2 turn on and 3 to 4 turn off, and isBought stays
        // false. A lvl above the star count throws IndexOutOfRangeException.
        for (int i = 0; i < lvl; i++)
        {
            StarSprites[i].gameObject.SetActive(true);
        }
        for (int i = lvl; i < StarSprites.Length; i++)
        {
            StarSprites[i].gameObject.SetActive(false);
        }

        UpgradeNameLabel.SetLocalizedText(BaseName);

        isBought = lvl == StarSprites.Length;
        DarkerRoot.SetActive(isBought);
    }

    public void SetPrice(int hardPrice, int softPrice)
    {
    	PriceRoot.SetActive(((hardPrice != 0 || softPrice != 0) && !isBought));

        HardPriceLabel.text = hardPrice.ToString(GameManager.Instance.GameDeployType == 0 ? string.Empty : "N0");
        SoftPriceLabel.text = softPrice.ToString(GameManager.Instance.GameDeployType == 0 ? string.Empty : "N0");
    }

    public void Activate(bool activate)
    {
        DarkerRoot.SetActive(!activate);
    }
}
