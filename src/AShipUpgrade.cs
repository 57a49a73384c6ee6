/*
 * Base for a purchasable ship upgrade that keeps its bought flag, enabled flag and save key twice,
 * once for single-player and once for multiplayer. Each property picks its copy by whether
 * multiplayer is active at the moment of access. Setters persist through the injected IDataSaver
 * under keys built from HashCode. HashCode and dataSaver must therefore be set before any state is
 * written, and subclasses load saved state in setDataSaver.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class AShipUpgrade : IDataComposite {
    public delegate void									BuyStateChangeHandler(AShipUpgrade upgrade);

    /// <summary>
    /// Raised only when IsBought actually changes, after the new value has been saved.
    /// </summary>
    public BuyStateChangeHandler							OnBuyStateChangeEvent;

    public string											upgradeName;

    protected bool											isBought;

    protected bool											isEnable;

    protected string										hashCode;

    protected bool											isBoughtInMultiplayerMode;

    protected bool											isEnableInMultiplayerMode;

    protected string										hashCodeInMultiplayerMode;

    protected IDataSaver									dataSaver;

    public bool IsBought	{
        get { 
            if(GameManager.Instance.multiplayer.IsActive) {
                return isBoughtInMultiplayerMode;
            }
            return isBought; 
        }
        protected set {
            if(GameManager.Instance.multiplayer.IsActive) {
                // Saving and the event happen only on a real change, so assigning the current
                // value does nothing.
                if(value != isBoughtInMultiplayerMode) {
                    isBoughtInMultiplayerMode = value;
                    dataSaver.savePropery(HashCode, IsBought);
                    if(OnBuyStateChangeEvent != null)
                        OnBuyStateChangeEvent(this);
                }
            }
            else {
                if(value != isBought) {
                    isBought = value;
                    dataSaver.savePropery(HashCode, IsBought);
                    if(OnBuyStateChangeEvent != null)
                        OnBuyStateChangeEvent(this);
                }
            }
        }
    }

    public bool IsEnable {
        get {
            if(GameManager.Instance.multiplayer.IsActive)
                return isEnableInMultiplayerMode;
            return isEnable;
        }
        protected set {
            if(GameManager.Instance.multiplayer.IsActive)
                isEnableInMultiplayerMode = value;
            else
                isEnable = value;
            // Saved on every assignment, even when unchanged, under the HashCode plus isEnable key
            // of the active mode.
            dataSaver.savePropery(HashCode + "isEnable", IsEnable);
        }

    }
    
    public string HashCode {
        get {
            if(GameManager.Instance.multiplayer.IsActive) {
                return hashCodeInMultiplayerMode;
            }
            return hashCode;
        }
        // Each mode gets its own key. Setting "Ship" with upgradeName "Armor" yields "ShipArmor"
        // in single-player or "ShipArmorForMultiplayer" in multiplayer, and leaves the other
        // mode's key untouched. upgradeName must be set first.
        set {
            if(GameManager.Instance.multiplayer.IsActive) {
                hashCodeInMultiplayerMode = value + upgradeName + "ForMultiplayer";
            }
            else {
                hashCode = value + upgradeName;
            }
        }
    }

    public abstract void setDataSaver(IDataSaver saver);
    public abstract bool buy();
    public abstract void buyForFree();
    public abstract int getSoftPrice();    
    public abstract int getHardPrice();    
    public abstract int getUpgradeValue();
    public abstract string getUpgradeName();
    protected AShipUpgrade() 
    {}
}
