/*
 * Shop items that unlock content. consumeEvent acts only on a successful event carrying the item's
 * own id, and then sets Bought.
 */
using UnityEngine;
using System;

[System.Serializable]
public class UnlockGameItem : ShopItem {
	
	public override void buy ()
	{
		// Under TelecomMenuShop the unlock is paid with 30000 SmallPoints instead; with 12000
		// points the player is told 18000 are missing and nothing is spent.
		if(shopManager is TelecomMenuShop)
		{
			var player = GameManager.Instance.player;
			var unlockGameCost = 30000;
			if(player.SmallPoints >= unlockGameCost)
			{
				player.SmallPoints -= unlockGameCost;
				consumeEvent(id, true);
			}
			else
			{
				player.OnInsufficientFounds(new InsuficientFoundsEventArgs(unlockGameCost - player.SmallPoints, 0));
			}
		}
		else 
		{
			base.buy();
		}
	}
	
	protected override void consumeEvent (string id, bool success)
	{
		if(this.id == id)
		{
			if(success)
			{
				GameManager.Instance.DemoLockManager.UnlockGame();
				Bought = true;
			}
		}
	}

}

[System.Serializable]
public class UnlockLevelsItem : ShopItem {
	
	protected override void consumeEvent (string id, bool success)
	{
		if(this.id == id)
		{
			if(success)
			{
				// Every track in GameManager is marked unlocked.
				foreach(var track in GameManager.Instance.tracks)
				{
					track.IsUnlocked = true;
				}
				Bought = true;
			}
		}
	}
}
