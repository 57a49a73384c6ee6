/*
 * Base shop wrapper that holds the purchasable items and broadcasts purchase and consume results
 * to whoever subscribed. The default buyItem and consumeItem report success at once without
 * charging anything; item handlers listening on the events do the charging.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public abstract class ShopWrapper
{
	public delegate void CancelHandler ();
	public delegate void BuyHandler (string id, bool success);
	public delegate void ConsumeHandler (string id, bool success);

	public CancelHandler OnCancelEvent;
	public BuyHandler OnBuyEvent;
	public ConsumeHandler OnConsumeEvent;

	public abstract void init ();

	/// <summary>
	/// Filled by subclasses in init.
	/// </summary>
	protected List<IBuyable> items = new List<IBuyable> ();

	public virtual void buyItem (string itemId)
	{	if(OnBuyEvent != null)
		OnBuyEvent.Invoke(itemId, true);}

	public virtual void consumeItem (string itemId)
	{
		if(OnConsumeEvent != null)
			OnConsumeEvent.Invoke(itemId, true);
	}

	public List<IBuyable> Items {
		get {
			return items;
		}
	}

	/// <summary>
	/// Keeps items in their list order. The break adds each matching item at most once, even if a
	/// filter id is repeated.
	/// </summary>
	public List<IBuyable> filteredItems (string[] filters)
	{
		List<IBuyable> filteredItems = new List<IBuyable> ();

		foreach (var item in Items) {
			foreach (var filter in filters) {
				if (item.getID () == filter) {
					filteredItems.Add (item);
					break;
				}
			}
		}
		return filteredItems;
	}
}
