/*
 * Buys through ChinaIAPController: buyItem forwards the id to Order, and a billing-finished
 * handler maps the returned pay code back to an item and raises OnBuyEvent with success.
 */
using System.Linq;
using UnityEngine;

[System.Serializable]
public class MMBillingMenuShop : MenuShop
{
    private const string PAYCODE = "Paycode";

    public override void init()
    {
        base.init();

        var mmbilling = ChinaIAPController.Instance;

        mmbilling.OnBillingFinishedEvent += (sender, e) =>
        {
            if (e.Dictionary.ContainsKey(PAYCODE))
            {
                var paycode = e.Dictionary[PAYCODE];

                // The pay code is matched against the itemCodes values, and the key of that entry
                // is used as the item id.
                var item = this.items.FirstOrDefault((i) => i.getID().Equals(mmbilling.itemCodes.First((pair) => pair.Value.Equals(paycode)).Key));
                if (item != null && this.OnBuyEvent != null)
                {
                    this.OnBuyEvent(item.getID(), true);
                }
            }
        };

        // The controller starts only after the handler is attached, using appID and appKey from
        // AdditionalData.
        mmbilling.InitController(AdditionalData["appID"], AdditionalData["appKey"]);

    }

    public override void buyItem(string itemId)
    {
        ChinaIAPController.Instance.Order(itemId);
    }


}
