/*
 * Store shop that replaces the base product list with a fixed set chosen by deploy type, and
 * otherwise passes restore, buy and consume straight to the base shop. It also holds a
 * pending-transaction flag that the quick shop reads and sets.
 */
using System;
using UnityEngine;

[Serializable]
public class AppleStoreMenuShop : MenuShop 
{
	private bool	transactionPending = false;

	public bool TransactionPending
	{
		get
		{
			return this.transactionPending;
		}
		set
		{
			this.transactionPending = value;
		}
	}

	public override void init ()
	{
		base.init ();
		Debug.Log ("AppleStoreMenuShop.init");
		// Clearing after base.init discards whatever list the base set up, so only the IDs added
		// below remain.
		AllowedMoneys.Clear ();
		// The ChinaF2P build gets its own product IDs, and every other deploy type gets the "world"
		// set.
		if (GameManager.Instance.GameDeployType == GameType.ChinaF2P) 
		{
					AllowedMoneys.Add ("ios1");
					AllowedMoneys.Add ("ios2");
					AllowedMoneys.Add ("ios3");
					AllowedMoneys.Add ("ios4");
		} 
		else 
		{
					AllowedMoneys.Add ("world1");
					AllowedMoneys.Add ("world2");
					AllowedMoneys.Add ("world3");
					AllowedMoneys.Add ("world4");
					AllowedMoneys.Add ("world5");
					AllowedMoneys.Add ("world6");
					AllowedMoneys.Add ("world7");
		}
	}

	public override void RestoreTransactions ()
	{
		base.RestoreTransactions ();
	}

	public override void buyItem (string itemId)
	{
		base.buyItem (itemId);
	}

	public override void consumeItem (string itemId)
	{
		base.consumeItem (itemId);
	}

	public string	GetProductPrice(string itemId)
	{
		Debug.Log ("AppleStoreMenuShop.GetProductPrice");
		return string.Empty;
	}
}
