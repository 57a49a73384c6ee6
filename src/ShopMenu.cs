/*
 * Runs the shop screen: each money slot buys its ItemId through the quick shop for exchange slots,
 * or through the main shop otherwise. In the WorldPaid deployment, a handler for the player's
 * InsufficientFounds event is attached only around each buy call and can lead to a follow-up
 * offer. Start also shows store prices when the active shop is a GoogleMenuShop, shows the restore
 * button on iPhone only, and picks the first active slot by name as the initial UI selection.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShopItemSlot : HUDButton
{
    public string ItemId;
    public UILabel PriceLabel;
    public bool isExchange;
}
public class ShopMenu : MonoBehaviour
{
    public ShopItemSlot[] MoneySlots;
    public PopupWindow Popup;
    public HUDButton RestoreTransactionsBtn;
    private GameObject _selectAfterShow;

    public string moenyPackMsg = "additionalMoney";

    public string ExchangeDiamondsMessage = "doYouWantToExchangeDiamonds";
	
	void Start ()
	{
        RestoreTransactionsBtn.gameObject.SetActive(Application.platform == RuntimePlatform.IPhonePlayer);
	    RestoreTransactionsBtn.OnButtonUp += () =>
	    {
            GameManager.Instance.shop.RestoreTransactions();
	    };

        var childItems = new List<GameObject>();

	    for (var j=0; j < MoneySlots.Length; j++)
	    {
	        var slot = MoneySlots[j];
            // Prices are fetched only for a GoogleMenuShop and a slot that has a label; otherwise
            // the label keeps its preset text.
            if (GameManager.Instance.shop is GoogleMenuShop && slot.PriceLabel != null)
            slot.PriceLabel.text = ((GoogleMenuShop) GameManager.Instance.shop).GetProductPrice(slot.ItemId);
            
            // The lambda captures slot, declared inside the loop, so each button buys its own
            // ItemId.
            slot.OnButtonUp += () =>
	        {
                Debug.Log("Button pressed");
                if (GameManager.Instance.GameDeployType == GameType.WorldPaid)
                {
                    // Subscribing only for the buy call limits the handler to shortfalls reported
                    // before buyItem returns.
                    GameManager.Instance.player.InsufficientFounds += HandleInsufficientFounds;
                }

                if (slot.isExchange)
                {
                    GameManager.Instance.quickShop.buyItem(slot.ItemId);
                }
                else
                {
                    GameManager.Instance.shop.buyItem(slot.ItemId);
                }
                if (GameManager.Instance.GameDeployType == GameType.WorldPaid)
                {
                    GameManager.Instance.player.InsufficientFounds -= HandleInsufficientFounds;
                }
	        };
	        slot.SelectionChanged += HandleSelectionChanged;               

            // Only slots active in the hierarchy at Start can become the initial selection.
            if (slot.gameObject.activeInHierarchy)
	            childItems.Add(slot.gameObject);
	    }
	    if (childItems.Count > 0)
	    {
	        // Sorting by name and taking the first gives the alphabetically first active slot;
	        // with none active, _selectAfterShow stays null.
	        var sortedSlots = childItems.OrderBy(s => s.gameObject.name);
	        _selectAfterShow = sortedSlots.ElementAt(0);
	    }

        Refresh();
	}

    public void Refresh()
    {
        // Reapplies the initial selection, which is null when no slot was active at Start.
        UICamera.selectedObject = _selectAfterShow;
    }

    void HandleSelectionChanged(GameObject sender, bool isSelected)
    {
        // Scrolls the slot's parent container to bring the newly selected slot into view.
        if (isSelected)
        RuntimeUtils.ScrollToObject(sender.transform.parent.gameObject, sender);
    }

    void HandleInsufficientFounds(object sender, InsuficientFoundsEventArgs e)
    {
        // A coin shortfall in WorldPaid asks whether to exchange diamonds. On Yes, the shop
        // returns an in-app id for the exchange, which is bought only when non-empty; No does
        // nothing. Any other shortfall buys the pack GetOptimalMoneyId picks for the missing
        // amounts.
        if (e.MissingSoftFounds > 0 && GameManager.Instance.GameDeployType == GameType.WorldPaid)
            {
                GameManager.Instance.CurrentModel.RaceRules.Player.Hud.WindowPopup.ShowLocalizedPopup(()=>{
                                                                                        var InAppId = GameManager.Instance.shop.ExchangeDiamondsToCoins(e.MissingSoftFounds, e.MissingHardFounds);
                                                                                        if (InAppId.Length>0)
                                                                                            GameManager.Instance.shop.buyItem(InAppId);
                },
                                                                        ()=>{return;}, ExchangeDiamondsMessage);
            }
            else
            {
                var InAppId = GameManager.Instance.shop.GetOptimalMoneyId(e.MissingSoftFounds, e.MissingHardFounds);
                GameManager.Instance.shop.buyItem(InAppId);
            }
   }
}
