/*
 * Holds a hard and a soft money amount and credits both to the player when a matching successful
 * consume event arrives.
 */
using UnityEngine;

[System.Serializable]
public class MoneyItem : ShopItem
{
	public int hardMoney;
	public int softMoney;
	
	/// <summary>
	/// Credits on consume rather than on buy, after calling GA.API.Business.NewEvent once with the
	/// soft amount and once with a count of one for the id.
	/// </summary>
	protected override void consumeEvent(string id, bool success)
    {
        if (this.id == id && success)
        {
            GA.API.Business.NewEvent("Bought", "Soft", softMoney);
            GA.API.Business.NewEvent("Bought", id, 1);
            GameManager.Instance.player.SmallPoints += softMoney;
            GameManager.Instance.player.BigPoints += hardMoney;
        }
    }

    public override string getName()
    {
        // For example, 5 and 500 give two lines, the second starting with a space.
        return string.Format("{0} HARD $;\n {1} SOFT $", hardMoney, softMoney);
    }
}
