/*
 * Base for consumable quick-shop items. Each item keeps a price list keyed by deploy type and,
 * after init, hears every purchase broadcast by its ShopWrapper. The base buyEvent only logs
 * analytics for a successful buy of its own id; subclasses apply the effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public abstract class QuickShopItem : IBuyable
{
	[System.Serializable]
	public class QuickShopPrice
	{
		public GameType PriceForGameType;
		
		public int HardPrice;
		
		public int SoftPrice;
	}
	
	public string id;
	
	protected ShopWrapper shopManager;
	
	public List<QuickShopPrice> Prices = new List<QuickShopPrice>();
	
	protected QuickShopItem () {}
	
	/// <summary>
	/// Uses the first Prices entry matching the current deploy type, or else Prices[0]; the setter
	/// writes to the same entry. Prices needs at least one entry, or Prices[0] throws.
	/// </summary>
	public int HardPrice
	{
		get {
			return Prices.Any( price => price.PriceForGameType == GameManager.Instance.GameDeployType ) ? Prices.First (price => price.PriceForGameType == GameManager.Instance.GameDeployType).HardPrice : Prices[0].HardPrice;
		}
		set
		{
			if (Prices.Any( price => price.PriceForGameType == GameManager.Instance.GameDeployType )) {
				Prices.First (price => price.PriceForGameType == GameManager.Instance.GameDeployType).HardPrice = value;
			} else {
				Prices[0].HardPrice = value;
			}
		}
	}
	
	public int SoftPrice
	{
		get {
			return Prices.Any( price => price.PriceForGameType == GameManager.Instance.GameDeployType ) ? Prices.First (price => price.PriceForGameType == GameManager.Instance.GameDeployType).SoftPrice : Prices[0].SoftPrice;
		}
		set
		{
			if (Prices.Any( price => price.PriceForGameType == GameManager.Instance.GameDeployType )) {
				Prices.First (price => price.PriceForGameType == GameManager.Instance.GameDeployType).SoftPrice = value;
			} else {
				Prices[0].SoftPrice = value;
			}
		}
	}
	
	/// <summary>
	/// Receives every id the wrapper broadcasts, so it acts only on its own id and on success.
	/// </summary>
	public virtual void buyEvent (string id, bool success)
	{
		if (this.id == id && success) {
			GA.API.Design.NewEvent(String.Format("Consumable Bought {0}",id));
			GA.API.Business.NewEvent("Consumable", id, 1);
		}
	}
	
	/// <summary>
	/// Must run before buy, since shopManager is unset until then.
	/// </summary>
	public void init (ShopWrapper shopManager)
	{
		this.shopManager = shopManager;
		this.shopManager.OnBuyEvent += buyEvent;
	}
	
	public void buy ()
	{
		shopManager.buyItem (id);
	}
	
	public string getName ()
	{
		return id;
	}
	
	public string getID ()
	{
		return id;
	}
}
