/*
 * Sends money packs to Google Play billing and leaves all other quick-shop items to the base
 * purchase path. It finds the GoogleMenuShop through GameManager and reuses that shop's state
 * flags and failure handler. A purchase started here is therefore guarded and completed by that
 * shop's GoogleIAB event handlers.
 */
using System.Linq;
using UnityEngine;

public class GoogleQuickShop : QuickShopModel
{
    private GoogleMenuShop googleShop;
    public override void init()
    {
        // The as-cast yields null unless the configured menu shop is a GoogleMenuShop.
        googleShop = GameManager.Instance.MicropaymentsManager.MenuShop as GoogleMenuShop;
        base.init();
    }

    public override void buyItem(string itemId)
    {
        // An unknown id returns without raising any event.
        IBuyable item = this.items.FirstOrDefault((i) => i.getID().Equals(itemId));
        if (item == null)
        {
            return;
        }
        // Only money packs are store products; ammo, weapons and respawns are paid with game money.
        if (!(item is MoneyItem))
        {
            base.buyItem(itemId);
            return;
        }

        // These are the same two guards as in GoogleMenuShop.buyItem, read through ShopState; that
        // shop's purchase handlers clear the pending flag set below.
        if ((googleShop.ShopState & GoogleMenuShop.State.InventoryQueried) != GoogleMenuShop.State.InventoryQueried)
        {
            string message = string.Format("Google Shop is not prepared for buying. Google Shop state = " + googleShop.ShopState.ToString());
            Debug.Log(message);
            googleShop.WhenFAILEDToPurchase(itemId);
            return;
        }
        if ((googleShop.ShopState & GoogleMenuShop.State.WaitingForPurchaseReply) == GoogleMenuShop.State.WaitingForPurchaseReply)
        {
            string message = string.Format("Some purchase already pending.");
            Debug.Log(message);
            googleShop.WhenFAILEDToPurchase(itemId);
            return;
        }

        googleShop.ShopState |= GoogleMenuShop.State.WaitingForPurchaseReply;
        GoogleIAB.purchaseProduct(itemId);
    }
}
