/*
 * Base menu shop. init gathers unlocks, money packs, exchangeable packs for ChinaF2P and the
 * unlockGame item into items. It also chooses which money pack ids are allowed for the deploy type
 * and binds every item to this shop. The other methods choose an allowed money pack to cover a
 * shortfall, and one of them converts diamonds to coins in place. RestoreTransactions does nothing
 * here.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System;

[System.Serializable]
public class MenuShop : ShopWrapper
{
    /// <summary>
    /// Store settings that subclasses read by key, such as appID and appKey.
    /// </summary>
    public Dictionary<String, String> AdditionalData;
    public UnlockLevelsItem[] unlocks;
    public MoneyItem[] moneys;
    public ExchangeableMoneyItem[] exchangeables;
    public UnlockGameItem unlockGame;
    /// <summary>
    /// Ids of the money packs offered. init appends to this list without clearing it, so running
    /// init twice adds duplicates, which Contains ignores.
    /// </summary>
    public List<string> AllowedMoneys = new List<string>();

    /// <summary>
    /// The Olleh shops set this flag when a purchase starts, and their store callbacks clear it.
    /// </summary>
    bool _transactionPending = false;

    public bool StillInTransaction
    {
        get { return _transactionPending; }
        set { _transactionPending = value; }
    }

    public override void init()
    {
        // items is rebuilt from the micropayments manager, not from this shop's own unlocks and
        // moneys fields.
        items.Clear();
        foreach (UnlockLevelsItem unlock in GameManager.Instance.MicropaymentsManager.unlocks)
        {
            items.Add(unlock);
        }
        foreach (MoneyItem money in GameManager.Instance.MicropaymentsManager.moneys)
        {
            items.Add(money);
        }

        if ((GameManager.Instance.GameDeployType == GameType.ChinaF2P))
        {
            foreach (ExchangeableMoneyItem exchangeable in GameManager.Instance.MicropaymentsManager.exchangeablePacks)
            {
                items.Add(exchangeable);
            }    
        }
        
        // unlockGame is added last, so GoogleMenuShop's product id list ends with its id.
        items.Add(unlockGame);
        if ((GameManager.Instance.GameDeployType == GameType.ChinaF2P))
        {
            AllowedMoneys.Add("1");
            AllowedMoneys.Add("2");
            AllowedMoneys.Add("3");
            AllowedMoneys.Add("4");
            AllowedMoneys.Add("5");
            AllowedMoneys.Add("6");
            AllowedMoneys.Add("7");
            AllowedMoneys.Add("8");
            AllowedMoneys.Add("ex01");
            AllowedMoneys.Add("ex02");
        } else {
            AllowedMoneys.Add("world1");
            AllowedMoneys.Add("world2");
            AllowedMoneys.Add("world3");
            AllowedMoneys.Add("world4");
            AllowedMoneys.Add("world5");
            AllowedMoneys.Add("world6");
            AllowedMoneys.Add("world7");
        }

        // Runs after items is complete; each item receives this shop.
        foreach (IBuyable item in items)
        {
            item.init(this);
        }
    }


    public virtual void RestoreTransactions()
    {

    }

    /// <summary>
    /// If the player's BigPoints cover some allowed pack's hardMoney, converts in place and returns
    /// an empty string; otherwise returns the id of a pack to buy.
    /// </summary>
    public string ExchangeDiamondsToCoins(int requiredSoftMoney, int requiredHardMoney)
    {
        PlayerProfile player = GameManager.Instance.player;
        
        var allMoneys =
            GameManager.Instance.MicropaymentsManager.moneys.Where(moneyPack => AllowedMoneys.Contains(moneyPack.getID())).ToArray();

        MoneyItem[] itemForSoftReplacement = allMoneys.Where(moneyPack => moneyPack.hardMoney > 0 && moneyPack.hardMoney <= player.BigPoints).OrderBy(moneyPack => moneyPack.hardMoney).ToArray();

        if (itemForSoftReplacement.Length > 0)
        {
            // One diamond per full hundred soft money, plus one: 250 gives 3. With 10 BigPoints
            // and a cheapest affordable pack of 5, BigPoints drops to 5 and SmallPoints rises by
            // 500.
            int lackingSoftMoney = requiredSoftMoney / 100 + 1;
            if (lackingSoftMoney <= player.BigPoints)
            {
                player.BigPoints -= itemForSoftReplacement[0].hardMoney;
                player.SmallPoints += itemForSoftReplacement[0].hardMoney * 100;

                return string.Empty;
            }
            else
            {
                Debug.LogWarning("Insufficient diamonds to make changes -> check code");
                return string.Empty;
            }
        }
        else
        {
            // When no allowed pack has hardMoney between 1 and the balance, the target is the
            // rounded count plus the balance, for example 3 + 2 = 5. The smallest pack reaching
            // that target is chosen, or the largest pack when none does.
            int totalDiamondsRequired = (requiredSoftMoney / 100 + 1) + player.BigPoints;
            itemForSoftReplacement = allMoneys.Where(moneyPack => moneyPack.hardMoney >= totalDiamondsRequired).OrderBy(moneyPack => moneyPack.hardMoney).ToArray();
        }

        return itemForSoftReplacement.Length == 0 ? allMoneys.OrderBy(moneyPack => moneyPack.hardMoney).ElementAt(allMoneys.Count() - 1).getID() : itemForSoftReplacement.ElementAt(0).getID();
    }

    /// <summary>
    /// ChinaF2P deployments size the pack by hard money, and other deployments by soft money.
    /// </summary>
    public string GetOptimalMoneyId(int requiredSoftMoney, int requiredHardMoney)
    {
        if ((GameManager.Instance.GameDeployType == GameType.ChinaF2P))
        {
            return GetOptimalChinaMoneyId(requiredHardMoney);
        } else {
            return GetOptimalWorldMoneyId(requiredSoftMoney);
        }
    }



    private string GetOptimalChinaMoneyId(int requiredHardMoney)
    {
        var allMoneys =
            GameManager.Instance.MicropaymentsManager.moneys.Where(moneyPack => AllowedMoneys.Contains(moneyPack.getID())).ToArray();

        // Chooses the smallest allowed pack that covers the need. For example, a need of 7 with
        // packs of 5, 10 and 20 gives the 10 pack; when no pack covers the need, the largest is
        // chosen.
        var itemForPayment = allMoneys.Where(moneyPack => moneyPack.hardMoney >= requiredHardMoney).OrderBy(moneyPack => moneyPack.hardMoney).ToArray();

        return itemForPayment.Length == 0 ? allMoneys.OrderBy(moneyPack => moneyPack.hardMoney).ElementAt(allMoneys.Count() - 1).getID() : itemForPayment.ElementAt(0).getID();
    }

    private string GetOptimalWorldMoneyId(int requiredSoftMoney)
    {
        var allMoneys =
           GameManager.Instance.MicropaymentsManager.moneys.Where(moneyPack => AllowedMoneys.Contains(moneyPack.getID())).ToArray();

        // Makes the same choice as the China version, but by softMoney.
        var itemForPayment = allMoneys.Where(moneyPack => moneyPack.softMoney >= requiredSoftMoney).OrderBy(moneyPack => moneyPack.softMoney).ToArray();

        return itemForPayment.Length == 0 ? allMoneys.OrderBy(moneyPack => moneyPack.softMoney).ElementAt(allMoneys.Count() - 1).getID() : itemForPayment.ElementAt(0).getID();
    }
}
