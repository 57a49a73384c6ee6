/*
 * A quick-shop item that adds rockets to the player's ship when a successful buy of its id is
 * broadcast. It charges both prices if the player can afford them, and otherwise raises
 * insufficient funds with the shortfalls.
 */
using System;
using UnityEngine;

[Serializable]
public class RocketsItem : QuickShopItem
{
	public int rocketsPerPurchase = 5;
	
	public override void buyEvent (string id, bool success)
	{
		base.buyEvent (id, success);
		if (this.id == id && success) {
			PlayerProfile player = GameManager.Instance.player;
			if (player.BigPoints >= HardPrice && player.SmallPoints >= SoftPrice) {
				player.BigPoints -= HardPrice;
				player.SmallPoints -= SoftPrice;
				((QuickShopModel)shopManager).PlayerShip.ShipFight.rockets.Ammo += rocketsPerPurchase;
			} else {
            // Shortfalls are passed as soft then hard. With SoftPrice 100 and SmallPoints 40, the
            // soft shortfall is 60; a currency already covered gives zero or a negative value.
            player.OnInsufficientFounds( new InsuficientFoundsEventArgs(this.SoftPrice - player.SmallPoints, this.HardPrice - player.BigPoints ));
         }
		}
	}
}
