/*
 * On a matching successful buy event, pays the item's price from both game currencies and adds
 * quickRespawnsPerPurchase quick respawns to the player ship.
 */
using System;
using UnityEngine;

[Serializable]
public class QuickRespawnItem : QuickShopItem
{
	public int quickRespawnsPerPurchase = 1;


    public override void buyEvent(string id, bool success)
    {
        base.buyEvent(id, success);
        if (this.id == id && success)
        {
            PlayerProfile player = GameManager.Instance.player;
            // If either balance is short, nothing is charged and the shortfall is reported, for
            // example HardPrice 2 with 0 BigPoints reports 2.
            if (player.BigPoints >= this.HardPrice && player.SmallPoints >= this.SoftPrice)
            {
                player.BigPoints -= this.HardPrice;
                player.SmallPoints -= this.SoftPrice;
                ((QuickShopModel)shopManager).PlayerShip.ShipEnergy.respawns.QuickRespawns += quickRespawnsPerPurchase;
            }
            else
            {
                player.OnInsufficientFounds(new InsuficientFoundsEventArgs(SoftPrice - player.SmallPoints, HardPrice - player.BigPoints));
            }            
        }
    }
}
