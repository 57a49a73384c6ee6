/*
 * Single-step upgrade with one price and one value. A successful purchase charges the deploy-type
 * price, or the default price, and marks the upgrade both enabled and bought for the active mode.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class SimpleUpgrade : AShipUpgrade {
    public Price price;
    public PricePerGameType[] PricePerGameType;
    public int upgradeValue;

    /// <summary>
    /// dataSaver is assigned first because both setters save through it. Loading therefore writes
    /// each value back and may raise OnBuyStateChangeEvent if IsBought changes.
    /// </summary>
    public override void setDataSaver(IDataSaver saver) {
        dataSaver = saver;
        IsBought = dataSaver.loadBoolPropery(HashCode);
        IsEnable = dataSaver.loadBoolPropery(HashCode + "isEnable");
    }

    public override bool buy() {
        var player = GameManager.Instance.player;
        // The first PricePerGameType entry matching the deploy type wins; with none, price is
        // used.
        Price thisPrice = PricePerGameType.Any(pr => pr.PriceForGameType == GameManager.Instance.GameDeployType) ? PricePerGameType.First(pr => pr.PriceForGameType == GameManager.Instance.GameDeployType).Price : price;
        if(player.BigPoints >= thisPrice.hardPrice && player.SmallPoints >= thisPrice.softPrice) {
            player.BigPoints -= thisPrice.hardPrice;
            player.SmallPoints -= thisPrice.softPrice;
            IsEnable = true;
            IsBought = true;

            return true;
        }
        else {
            // Shortfall is passed soft first, then hard, each as price minus balance.
            player.OnInsufficientFounds(new InsuficientFoundsEventArgs(thisPrice.softPrice - player.SmallPoints, thisPrice.hardPrice - player.BigPoints));
            return false;
        }
    }

    public override int getSoftPrice() {
        Price thisPrice = PricePerGameType.Any(pr => pr.PriceForGameType == GameManager.Instance.GameDeployType) ? PricePerGameType.First(pr => pr.PriceForGameType == GameManager.Instance.GameDeployType).Price : price;
        return thisPrice.softPrice;
    }

    public override int getHardPrice() {
        Price thisPrice = PricePerGameType.Any(pr => pr.PriceForGameType == GameManager.Instance.GameDeployType) ? PricePerGameType.First(pr => pr.PriceForGameType == GameManager.Instance.GameDeployType).Price : price;
        return thisPrice.hardPrice;
    }

    /// <summary>
    /// Returns the same value whether or not the upgrade is bought.
    /// </summary>
    public override int getUpgradeValue() {
        return upgradeValue;
    }

    public override string getUpgradeName() {
        return upgradeName;
    }

    /// <summary>
    /// Grants the upgrade without touching either currency.
    /// </summary>
    public override void buyForFree() {
        IsEnable = true;
        IsBought = true;
    }
}
