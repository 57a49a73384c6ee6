/*
 * A HUDButton that shows the hard and soft prices of the quick-shop item whose ID equals ItemName
 * and can force its colour and scale effects into hover. Start caches those effect components, so
 * Activate must run after it.
 */
using System.Linq;
using UnityEngine;

public class QuickShopButton : HUDButton 
{
    public UILabel PriceLabel;
    public UILabel HardMoneyCostLabel;
    public UILabel SoftMoneyCostLabel;

    private UIButtonColorEx[] _buttonColors;
    private UIButtonScaleEx[] _buttonScales;

    public string ItemName;
   
    void Start()
    {
        _buttonColors = GetComponents<UIButtonColorEx>();
        _buttonScales = GetComponents<UIButtonScaleEx>();
        if(GameManager.Instance.quickShop.Items.Any(bItem => bItem.getID().Equals(ItemName)))
        {
            var item = GameManager.Instance.quickShop.Items.Find(bItem => bItem.getID().Equals(ItemName));
            // Prices are written only when the match is a QuickShopItem; otherwise the labels keep
            // their content.
            if (item is QuickShopItem)
            {
                HardMoneyCostLabel.text = ((QuickShopItem) item).HardPrice.ToString();
                SoftMoneyCostLabel.text = ((QuickShopItem) item).SoftPrice.ToString();
            }
        }
    }

    public void Activate(bool active)
    {
        foreach (var scale in _buttonScales)
        {
            scale.KeepState = active;
            scale.ForceHover(active);
        }
        foreach (var color in _buttonColors)
        {
            color.KeepState = active;
            color.ForceHover(active);
        }
    }
}
