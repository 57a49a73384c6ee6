/*
 * A store item whose bought flag is saved in preferences under its id followed by "bought". init
 * loads the flag and subscribes to the wrapper's events. A successful buy of a non-consumable sets
 * Bought directly. A consumable instead asks the wrapper to consume it, and its consumeEvent then
 * sets Bought.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ShopItem : IBuyable
{
    public string id;
    public bool isConsumable;
    protected ShopWrapper shopManager;
    protected bool bought = false;

	public void init(ShopWrapper shopManager) {
        bought = PreferencesWrapper.loadBoolPropery(id + "bought");
        this.shopManager = shopManager;
        this.shopManager.OnBuyEvent += buyEvent;
        if (isConsumable) {
            this.shopManager.OnConsumeEvent += consumeEvent;
        }
    }
    #region IBuyable implementation

    public bool Bought {
        get { return bought; }
        // Every assignment is written to preferences, so the flag survives restarts.
        protected set { bought = value;
            PreferencesWrapper.savePropery(id + "bought", value);
        }
    }

    /// <summary>
    /// Already-bought items are skipped; this also covers consumables, whose flag is set on
    /// consume.
    /// </summary>
    public virtual void buy() {
        if (!Bought) {
            shopManager.buyItem(id);
        }
    }

    protected void buyEvent(string id, bool success) {
        if (this.id == id && success) {
            // Non-consumables skip the consume round trip by calling the handler directly.
            if (!isConsumable) {
                consumeEvent(id, success);
            } else {
                shopManager.consumeItem(id);
            }
        }
    }

    protected virtual void consumeEvent(string id, bool success) {
        if (this.id == id && success) {
            Bought = true;
        }
    }

    public virtual string getName() {
        return id;
    }

    public string getID () {
        return id;
    }
    #endregion
}
