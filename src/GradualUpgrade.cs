/*
 * Multi-level upgrade. Each purchase pays the current level's price from a per-deploy-type list,
 * or from the default list, then advances the level. Reaching the list's length marks the upgrade
 * fully bought. The level is stored per mode and saved under HashCode plus LEVEL.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class GradualUpgrade : AShipUpgrade 
{
    public Price[] price;
    public PriceListPerGameType[] PricePerGameType;
    /// <summary>
    /// Value granted per level: index L-1 holds the value once level L is reached.
    /// </summary>
    public int[] upgradeValue;

    protected int upgradeLevel;
    protected int upgradeLevelInMultiplayerMode;

    public int UpgradeLevel {
        get {
            if(GameManager.Instance.multiplayer.IsActive)
                return upgradeLevelInMultiplayerMode;
            return upgradeLevel;
        }
        protected set {
            if(GameManager.Instance.multiplayer.IsActive)
                upgradeLevelInMultiplayerMode = value;
            else
                upgradeLevel = value;
            dataSaver.savePropery(HashCode + "LEVEL", value);
        }
    }


    /// <summary>
    /// dataSaver is assigned first because the setters below save through it, so each loaded value
    /// is also written back.
    /// </summary>
    public override void setDataSaver(IDataSaver saver) {
        dataSaver = saver;

        IsBought = dataSaver.loadBoolPropery(HashCode);
        IsEnable = dataSaver.loadBoolPropery(HashCode + "isEnable");
        UpgradeLevel = dataSaver.loadIntPropery(HashCode + "LEVEL");
    }

    public override bool buy() {
        if(IsBought) return false;

        var player = GameManager.Instance.player;
        // The first PricePerGameType entry matching the deploy type wins; with no match the
        // default price array is used.
        var priceArray = PricePerGameType.Any(pr => pr.PriceForGameType == GameManager.Instance.GameDeployType) ? PricePerGameType.First(pr => pr.PriceForGameType == GameManager.Instance.GameDeployType).Price : price;

        // With a three-entry list, level 0 pays entry 0 and reaches level 1. At level 2, paying
        // entry 2 brings the level to 3, which equals the length, so IsBought becomes true and
        // later calls return false.
        if(player.BigPoints >= priceArray[UpgradeLevel].hardPrice && player.SmallPoints >= priceArray[UpgradeLevel].softPrice) {
            player.BigPoints -= priceArray[UpgradeLevel].hardPrice;
            player.SmallPoints -= priceArray[UpgradeLevel].softPrice;

            IsEnable = true;
            UpgradeLevel++;

            if(UpgradeLevel == priceArray.Length) {
                IsBought = true;
            }

            return true;
        }
        else {
            // Reports the shortfall as soft, then hard, each as price minus balance, so a currency
            // the player has enough of gives zero or less.
            player.OnInsufficientFounds(new InsuficientFoundsEventArgs(priceArray[UpgradeLevel].softPrice - player.SmallPoints, priceArray[UpgradeLevel].hardPrice - player.BigPoints));
            return false;
        }
    }

    public override int getSoftPrice() {
        var priceArray = PricePerGameType.Any(pr => pr.PriceForGameType == GameManager.Instance.GameDeployType) ? PricePerGameType.First(pr => pr.PriceForGameType == GameManager.Instance.GameDeployType).Price : price;
        
        if(IsBought) {
            return priceArray[upgradeValue.Length - 1].softPrice;
        }
        return priceArray[UpgradeLevel].softPrice;
    }

    public override int getHardPrice() {
        var priceArray = PricePerGameType.Any(pr => pr.PriceForGameType == GameManager.Instance.GameDeployType) ? PricePerGameType.First(pr => pr.PriceForGameType == GameManager.Instance.GameDeployType).Price : price;

        if(IsBought) {
            return priceArray[upgradeValue.Length - 1].hardPrice;
        }
        return priceArray[UpgradeLevel].hardPrice;
    }

    /// <summary>
    /// Example: upgradeValue {5, 10, 20} gives 0 at level 0, 10 at level 2 and 20 once bought.
    /// </summary>
    public override int getUpgradeValue() {
        if(IsBought) {
            return upgradeValue[upgradeValue.Length - 1];
        }

        if(UpgradeLevel < 1)
            return 0;

        return upgradeValue[UpgradeLevel - 1];
    }
	
    public override string getUpgradeName() {
        if(IsBought) {
            return String.Format("{0} {1}", upgradeName,  UpgradeLevel);
        }
        else {
            return String.Format("{0} {1}", upgradeName, UpgradeLevel);
        }
    }

    public override void buyForFree() {
        IsEnable = true;
        UpgradeLevel++;

        if(UpgradeLevel == price.Length) {
            IsBought = true;
        }
    }
}
