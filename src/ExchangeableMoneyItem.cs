using System;
using UnityEngine;

/// <summary>
/// Money pack that turns hard currency into soft when its purchase is consumed. Calling buy does
/// nothing.
/// </summary>
[Serializable]
public class ExchangeableMoneyItem : MoneyItem
{
	public override void buy()
	{
	}

	protected override void consumeEvent(string id, bool success)
	{
		// The exchange is applied only in ChinaF2P and only for a successful consume of this item's id.
		if(GameManager.Instance.GameDeployType == GameType.ChinaF2P)
		{
			if(this.id == id && success)
			{
				PlayerProfile player = GameManager.Instance.player;
				// Nothing changes unless the whole hard cost is available. The shortfall is
				// reported as zero soft and the missing hard amount.
				if(player.BigPoints >= this.hardMoney)
				{
					player.SmallPoints += this.softMoney;
					player.BigPoints -= this.hardMoney;
				}
				else
				{
					player.OnInsufficientFounds(new InsuficientFoundsEventArgs(0, hardMoney - player.BigPoints));
				}
			}
		}
		else
		{
		}
	}
}
