/*
 * A quick-shop item that adds shieldsPerPurchase shields to the player's ship when a successful
 * buy of its id is broadcast. It charges both prices if the player can afford them, and otherwise
 * raises insufficient funds with the shortfalls.
 */
using System;
using UnityEngine;

[Serializable]
public class ShieldItem : QuickShopItem
{
	public int shieldsPerPurchase = 3;
	
	public override void buyEvent (string id, bool success)
	{
		base.buyEvent (id, success);
		if (this.id == id && success) {
			PlayerProfile player = GameManager.Instance.player;
			if (player.BigPoints >= HardPrice && player.SmallPoints >= SoftPrice) {
				player.BigPoints -= HardPrice;
				player.SmallPoints -= SoftPrice;
				((QuickShopModel)shopManager).PlayerShip.ShipEnergy.Shields += shieldsPerPurchase;
			} else {
            // Shortfalls are soft then hard, price minus balance; a covered currency gives zero or
            // a negative value.
            player.OnInsufficientFounds( new InsuficientFoundsEventArgs(this.SoftPrice - player.SmallPoints, this.HardPrice - player.BigPoints ));
         }
		}
	}
}
