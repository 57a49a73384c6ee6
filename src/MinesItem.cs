/*
 * On a matching successful buy event, pays the item's price from both game currencies and adds
 * minesPerPurchase mines to the player ship.
 */
using System;
using UnityEngine;

[Serializable]
public class MinesItem : QuickShopItem
{

	public int minesPerPurchase = 10;

    public override void buyEvent(string id, bool success)
    {
        base.buyEvent(id, success);
        if (this.id == id && success)
        {
            PlayerProfile player = GameManager.Instance.player;
            // If either balance falls short, nothing is charged and both differences are reported.
            if (player.BigPoints >= this.HardPrice && player.SmallPoints >= this.SoftPrice)
            {
                player.BigPoints -= this.HardPrice;
                player.SmallPoints -= this.SoftPrice;
                ((QuickShopModel)shopManager).PlayerShip.ShipFight.mines.Ammo += minesPerPurchase;
            }
            else
            {
                player.OnInsufficientFounds(new InsuficientFoundsEventArgs(SoftPrice - player.SmallPoints, HardPrice - player.BigPoints));
            }            
        }
    }
}
