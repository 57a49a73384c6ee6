/*
 * Sends money packs to ChinaIAPController unless they appear in the manager's exchangeable packs;
 * those packs and all other items go through the base quick shop.
 */
using System.Linq;
using UnityEngine;


[System.Serializable]
public class MMBillingQuickShop : QuickShopModel
{
    private const string PAYCODE = "Paycode";

    public override void init()
    {
        base.init();
        
    }
    

    public override void buyItem(string itemId)
    {
        // An unknown id is ignored.
        IBuyable item = this.items.FirstOrDefault((i) => i.getID().Equals(itemId));
        if (item == null)
        {
            return;
        }

        if (item is MoneyItem && !GameManager.Instance.MicropaymentsManager.exchangeablePacks.Contains(item))
        {
            ChinaIAPController.Instance.Order(itemId);
        }
        else
        {
            base.buyItem(itemId);
        }
    }


}
