/*
 * On a matching successful buy event, pays the item's price from both game currencies and adds
 * ammoPerPurchase rounds to the player ship's gun.
 */
using System;
using UnityEngine;

[Serializable]
public class GunAmmoItem : QuickShopItem
{
	public int ammoPerPurchase = 50;


    public override void buyEvent(string id, bool success)
    {
        base.buyEvent(id, success);
        if (this.id == id && success)
        {
            PlayerProfile player = GameManager.Instance.player;
            // Both balances must cover their prices, or nothing is charged and the shortfall is
            // reported. For example, SoftPrice 300 with 120 SmallPoints reports a soft shortfall
            // of 180.
            if (player.BigPoints >= this.HardPrice && player.SmallPoints >= this.SoftPrice)
            {
                player.BigPoints -= this.HardPrice;
                player.SmallPoints -= this.SoftPrice;
                ((QuickShopModel)shopManager).PlayerShip.ShipFight.gun.Ammo += ammoPerPurchase;
            }
            else
            {
                player.OnInsufficientFounds(new InsuficientFoundsEventArgs(SoftPrice - player.SmallPoints, HardPrice - player.BigPoints));
            }            
        }
    }
}
