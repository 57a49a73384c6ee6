/*
 * Per-ship ownership state: unlock status per mode, the selected skin and seven upgrades, all
 * saved through an IDataSaver under keys prefixed by the ship's name. init must run before
 * setDataSaver so the configured single-player unlock is remembered. setDataSaver then reloads
 * state, rebuilds the upgrade table and subscribes to upgrade purchases, so the bought-upgrade
 * count feeds an achievement. Ship prices come from the entry matching the deploy type, else from
 * Price.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class PlayerShipProfile : IDataComposite {
    /// <summary>
    /// Snapshot of isUnlocked taken by init, used to restore the single-player value on each later
    /// setDataSaver.
    /// </summary>
    protected bool wasSingleplayerUnlocked = false;
    public int shipIndex;
    public bool isUnlocked = false;
    public bool isMuliplayerUnlocked = false;
    public Price Price;
    public PricePerGameType[] PricesPerGameType;
    protected int skinIndex = 0;
    protected IDataSaver dataSaver;
	
    public GradualUpgrade armor = new GradualUpgrade();
    public GradualUpgrade gunDmg = new GradualUpgrade();
    public GradualUpgrade rocketDmg = new GradualUpgrade();
    public GradualUpgrade mineDmg = new GradualUpgrade();
    public SimpleUpgrade softPointsMultiplier = new SimpleUpgrade();
    public SimpleUpgrade skinUpgrade = new SimpleUpgrade();
    public SimpleUpgrade speed = new SimpleUpgrade();

    public float AccelerationParameter = 0.5f;
    public float SteeringParameter = 0.5f;
    public float SpeedParameter = 0.5f;
    public float EnergyParameter = 0.5f;


    public enum MULTIPAYER_DIFF_CATEGORY {
        EASY,
        NORMAL,
        HARD,
        EXTREME
    }

    /// <summary>
    /// Keyed by upgradeName, so the seven upgrade names must be distinct or Add throws.
    /// </summary>
    protected Dictionary<string, AShipUpgrade> upgrades = new Dictionary<string, AShipUpgrade>();

    public int SoftPrice {
        get {
            return PricesPerGameType.Any(pr => pr.PriceForGameType == GameManager.Instance.GameDeployType) ? PricesPerGameType.First(pr => pr.PriceForGameType == GameManager.Instance.GameDeployType).Price.softPrice : Price.softPrice;
        }
    }

    public int HardPrice {
        get {
            return PricesPerGameType.Any(pr => pr.PriceForGameType == GameManager.Instance.GameDeployType) ? PricesPerGameType.First(pr => pr.PriceForGameType == GameManager.Instance.GameDeployType).Price.hardPrice : Price.hardPrice;
        }
    }

    public void setDataSaver(IDataSaver saver) {
        dataSaver = saver;

        // Unhooking before clearing keeps repeated setDataSaver calls from stacking handlers on
        // the same upgrades.
        foreach(var u in upgrades) {
            u.Value.OnBuyStateChangeEvent -= this.CheckUpgradeAchievement;
        }
        upgrades.Clear();

        // isUnlocked is first reset to the configured value for a remote or local saver. The saved
        // flag is read only when that value is false, so saved data can unlock the ship but never
        // relock it.
        if(saver is RemoteDataSaver) {
            isUnlocked = isMuliplayerUnlocked;
        }
        else {
            isUnlocked = wasSingleplayerUnlocked;
        }

        if(!isUnlocked)
            isUnlocked = dataSaver.loadBoolPropery(getShipProfile().shipName + "IsUnlocked");
        if(!isMuliplayerUnlocked)
            isMuliplayerUnlocked = dataSaver.loadBoolPropery(getShipProfile().shipName + "IsMultiplayerUnlocked");
        skinIndex = dataSaver.loadIntPropery(getShipProfile().shipName + "Skin");

        upgrades.Add(armor.upgradeName, armor);
        upgrades.Add(gunDmg.upgradeName, gunDmg);
        upgrades.Add(rocketDmg.upgradeName, rocketDmg);
        upgrades.Add(mineDmg.upgradeName, mineDmg);
        upgrades.Add(softPointsMultiplier.upgradeName, softPointsMultiplier);
        upgrades.Add(skinUpgrade.upgradeName, skinUpgrade);
        upgrades.Add(speed.upgradeName, speed);

        // HashCode must be set before setDataSaver because the upgrade loads under that key. The
        // handler is attached afterwards, so load-time changes to IsBought do not update the
        // achievement.
        foreach(var u in upgrades) {
            u.Value.HashCode = getShipProfile().shipName;
            u.Value.setDataSaver(dataSaver);
            u.Value.OnBuyStateChangeEvent += this.CheckUpgradeAchievement;
        }
    }

    public void init() {
        wasSingleplayerUnlocked = isUnlocked;
    }

    /// <summary>
    /// Counts bought upgrades in the active mode, since IsBought reads that mode's copy, and
    /// overwrites the achievement's total rather than adding to it.
    /// </summary>
    void CheckUpgradeAchievement(AShipUpgrade up) 
    {
        int count = 0;

        foreach(var u in upgrades)
        {
            if(u.Value.IsBought)
                count++;
        }
        
        GameManager.Instance.AchievementManager.PimpedRide.OwnedUpgrades = count;
    }

    public bool IsUnlocked {
        get {
            bool isUnlocked = false;
            if(GameManager.Instance.multiplayer.IsActive) {
                isUnlocked = isMuliplayerUnlocked;
            }
            else {
                isUnlocked = this.isUnlocked;
            }
            return isUnlocked;
        }
        protected set {
            if(GameManager.Instance.multiplayer.IsActive) {
                isMuliplayerUnlocked = value;
                dataSaver.savePropery(getShipProfile().shipName + "IsMultiplayerUnlocked",value);
            }
            else {
                isUnlocked = value;
                dataSaver.savePropery(getShipProfile().shipName + "IsUnlocked", value);
            }
        }
    }

    public Dictionary<string, AShipUpgrade> Upgrades {
        get {
            return upgrades;
        }
    }

    /// <summary>
    /// Wraps forward: with three skins, index 2 becomes 0. The skins array must be non-empty or the
    /// modulo divides by zero.
    /// </summary>
    public void nextSkin() {
        SkinIndex = (SkinIndex + 1) % GameManager.Instance.ships[shipIndex].skins.Length;
    }

    /// <summary>
    /// Stepping back from 0 first saves -1, then saves the last index, e.g. 2 for three skins.
    /// </summary>
    public void prevSkin() {
        --SkinIndex;
        if(SkinIndex < 0)
            SkinIndex = GameManager.Instance.ships[shipIndex].skins.Length - 1;
    }

    public Texture Skin {
        get {
            return GameManager.Instance.ships[shipIndex].skins[SkinIndex];
        }
    }

    /// <summary>
    /// Charges both currencies of the deploy-type price and unlocks the ship only for the active
    /// mode. The owned-ships achievement counts up only when the ship prefab is assigned.
    /// </summary>
    public bool buy() {
        if(IsUnlocked) return false;
        
        var player = GameManager.Instance.player;
        if(player.BigPoints >= HardPrice && player.SmallPoints >= SoftPrice) {
            player.BigPoints -= HardPrice;
            player.SmallPoints -= SoftPrice;
            IsUnlocked = true;

            ShipProfile sp = getShipProfile();
            if(sp.ship != null) {
                GameManager.Instance.AchievementManager.Magnate.OwnedShips++;
            }

            return true;
        }
        else {
            // Shortfall is passed soft first, then hard, each as price minus balance.
            player.OnInsufficientFounds(new InsuficientFoundsEventArgs(SoftPrice - player.SmallPoints, HardPrice - player.BigPoints));
            return false;
        }
    }

    public int SkinIndex {
        get {
            return skinIndex;
        }
        protected set {
            skinIndex = value;
            dataSaver.savePropery(getShipProfile().shipName + "Skin", value);
        }
    }

    public ShipProfile getShipProfile() {
        return GameManager.Instance.ships[shipIndex];
    }
}
