/*
 * Offers a paid quick respawn for the player's ship and manages pausing around the purchase. Awake
 * picks the controller key for the platform and wires the buy and cancel buttons by deploy type.
 * BuyRespawn subscribes Respawn to the respawn-amount event and listens for a funds shortfall only
 * during the shop call. HandleInsufficientFounds starts a money purchase or an exchange popup,
 * then pauses a single-player race until the shop reports a buy or cancel or the application
 * regains focus.
 */
using UnityEngine;

public class QuickRespawnPanel : MonoBehaviour 
{
    public UILabel InfoText;
    public UILabel CountDownLabel;
    public HUDButton BuyButton;
    public HUDButton BuyButtonChina;
    public HUDButton CancelButtonChina;
    /// <summary>
    /// Localization keys returned by FormatMessage; the China key is used only in ChinaF2P builds.
    /// </summary>
    public string formatMessage = "doRespawn";
    public string formatMessageChina = "doRespawnChina";
    public string InsufficientFoundsMessage;

    public string FormatMessage
    {
        get
        {
            if (GameManager.Instance.GameDeployType == GameType.ChinaF2P)
            {
                return formatMessageChina;
            }
            else
            {
                return formatMessage;
            }
        }
    }

    public KeyCode PcControllerBuy = KeyCode.JoystickButton0;
    public KeyCode IPhoneControllerBuy = KeyCode.JoystickButton14;
    public KeyCode MacControllerBuy = KeyCode.JoystickButton16;

    private KeyCode keyBuy;
    private bool canPause=false;

    void Respawn(int amount)
    {
        // Unsubscribing first means one subscription yields one respawn even if the event fires
        // again; the amount argument is unused.
        GameManager.Instance.CurrentModel.RaceRules.Player.ShipEnergy.respawns.QuickRespawnAmountEvent -= Respawn;
        GameManager.Instance.CurrentModel.RaceRules.Player.ShipEnergy.respawns.quickRespawn();
    }

    void BuyRespawn()
    {
        // The shortfall handler is attached only while BuyQuickRespawn runs, so it catches only a
        // shortfall reported synchronously by that call; Respawn stays subscribed until it runs.
        GameManager.Instance.player.InsufficientFounds += HandleInsufficientFounds;
        GameManager.Instance.CurrentModel.RaceRules.Player.ShipEnergy.respawns.QuickRespawnAmountEvent += Respawn;
        GameManager.Instance.quickShop.BuyQuickRespawn();
        GameManager.Instance.player.InsufficientFounds -= HandleInsufficientFounds;
    }

    void Awake()
    {

        // On other platforms keyBuy keeps its default value, KeyCode.None.
        if ((Application.platform == RuntimePlatform.WindowsEditor) || (Application.platform == RuntimePlatform.WindowsPlayer))
        {
            keyBuy = PcControllerBuy;
        }
        else if ((Application.platform == RuntimePlatform.OSXPlayer) || (Application.platform == RuntimePlatform.OSXEditor))
        {
            keyBuy = MacControllerBuy;
        }
        else if ((Application.platform == RuntimePlatform.IPhonePlayer))
        {
            keyBuy = IPhoneControllerBuy;
        }
        // WorldPaid builds wire only BuyButton; every other deploy type wires the China buy and
        // cancel buttons, which must then be assigned.
        if (GameManager.Instance.GameDeployType == GameType.WorldPaid)
        {
            BuyButton.OnButtonUp += () => { BuyRespawn(); };
        }
        else
        {
            BuyButtonChina.OnButtonUp += () =>
            {

                // Time is frozen only in single-player and only when running near normal speed; a
                // scale at or below 0.5 is left as it is.
                if (!GameManager.Instance.multiplayer.IsActive&& Time.timeScale > 0.5f)
                {
                    Time.timeScale = 0;
                }
                BuyRespawn();
                
            };
            CancelButtonChina.OnButtonUp += () => 
            { 
                // Normal time is restored only if it was near stopped, below 0.2, before the race
                // model quits.
                if (Time.timeScale < 0.2f)
                {
                    Time.timeScale = 1;
                }
                GameManager.Instance.CurrentModel.quit(); 
            };
        }
        if (GameManager.Instance.GameDeployType == GameType.ChinaF2P)
        {
            // A positive hard price is shown with the "h" marker, otherwise the soft price with
            // "s"; HardPrice 0 and SoftPrice 50 gives 50 and "s".
            int price = GameManager.Instance.quickShop.respawns.HardPrice > 0 ? GameManager.Instance.quickShop.respawns.HardPrice : GameManager.Instance.quickShop.respawns.SoftPrice;
            string currencyType = GameManager.Instance.quickShop.respawns.HardPrice > 0 ? "h" : "s";
            this.InfoText.SetLocalizedText(FormatMessage, price, currencyType);
            this.CountDownLabel.text=string.Empty;
        }
    }


    public void ShowRespawnPanel()
    {

        // Only single-player ChinaF2P races set KEEP_PAUSING and freeze time before the panel is
        // shown.
        if (GameManager.Instance.GameDeployType == GameType.ChinaF2P&&!GameManager.Instance.multiplayer.IsActive)
        {
            if (!GameManager.Instance.multiplayer.IsActive)
            {
                ARace.KEEP_PAUSING = true;
                if (Time.timeScale > 0.5f)
                {
                    Time.timeScale = 0;
                }
            }
            GameManager.Instance.CurrentModel.RaceRules.Player.Hud.ShowRespawnPanel();
        }
    }
    void HideRespawnPanel()
    {
        if (GameManager.Instance.GameDeployType == GameType.ChinaF2P)
        {
            GameManager.Instance.CurrentModel.RaceRules.Player.Hud.HideRespawnPanel();
        }
    }
 
     void HandleInsufficientFounds(object sender, InsuficientFoundsEventArgs e)
    {
        // canPause is cleared by the buy and cancel handlers, so if the shop reports synchronously
        // inside buyItem below, no pause is applied afterwards.
        canPause = true;
       
        string itemId = string.Empty;
        System.Action ExchangeOptions = null;

        ExchangeOptions = () =>
        {
            string exchangeId=GameManager.Instance.shop.ExchangeDiamondsToCoins(e.MissingSoftFounds, e.MissingHardFounds);
            if (exchangeId.Length > 0)
            {
                GameManager.Instance.shop.buyItem(exchangeId);
            }
        };

        // A soft shortfall in ChinaF2P shows an exchange popup and leaves itemId empty; otherwise
        // GetOptimalMoneyId picks the item to buy for the missing amounts.
        if (e.MissingSoftFounds > 0&&GameManager.Instance.GameDeployType==GameType.ChinaF2P)
        {
            GameManager.Instance.CurrentModel.RaceRules.Player.Hud.WindowPopup.
                ShowLocalizedPopup(ExchangeOptions, () =>{},
                GameManager.Instance.CurrentModel.RaceRules.Player.Hud.QuickShop.ExchangeDiamondsMessage);
            
        }
        else
        {
            itemId = GameManager.Instance.shop.GetOptimalMoneyId(e.MissingSoftFounds, e.MissingHardFounds);
        }
        
        // Declared before assignment so the lambda can remove itself the first time the
        // application regains focus.
        System.Action<bool> sdkWindowClosed = null;
        sdkWindowClosed = (focus) =>
        {
            if (focus)
            {
                GameManager.Instance.CurrentModel.RaceRules.Player.Hud.ApplicationFocusChanged -= sdkWindowClosed;
                if(!GameManager.Instance.multiplayer.IsActive){
                    Unpause();
                }
            }
        };

        GameManager.Instance.CurrentModel.RaceRules.Player.Hud.ApplicationFocusChanged += sdkWindowClosed;
        GameManager.Instance.shop.OnBuyEvent += UnPauseOnBuy;
        GameManager.Instance.shop.OnCancelEvent += PurchaseCancelledHandler;
        GameManager.Instance.shop.buyItem(itemId);
        if (!GameManager.Instance.multiplayer.IsActive&&canPause)
        {
            Debug.Log("Pause");
            if (!GameManager.Instance.CurrentModel.RaceRules.IsPaused)
            {
                GameManager.Instance.CurrentModel.RaceRules.pause();
            }
            canPause = false;
        }
        Debug.Log("Item to buy id: " + itemId);
    }
	 private void Unpause()
    {
        // Reuses the buy handler to clear canPause, drop both shop subscriptions and call pause()
        // if the race reports being paused.
        UnPauseOnBuy(string.Empty, false);
    }
    
    private void PurchaseCancelledHandler()
    {
        canPause = false;
        Debug.Log("Unpause");
        GameManager.Instance.shop.OnBuyEvent -= UnPauseOnBuy;
        GameManager.Instance.shop.OnCancelEvent -= PurchaseCancelledHandler;
        if (GameManager.Instance.CurrentModel.RaceRules.IsPaused)
        {
            GameManager.Instance.CurrentModel.RaceRules.pause();
        }
    }
    
    private void UnPauseOnBuy(string nam, bool success)
    {
        canPause = false;
        Debug.Log("Unpause");
        GameManager.Instance.shop.OnBuyEvent -= UnPauseOnBuy;
        GameManager.Instance.shop.OnCancelEvent -= PurchaseCancelledHandler;
        // Here pause() is called only while IsPaused is true, the reverse of the check made before
        // the purchase.
        if (GameManager.Instance.CurrentModel.RaceRules.IsPaused)
        {
            GameManager.Instance.CurrentModel.RaceRules.pause();
        }
    }

    void Update()
    {
        if (GameManager.Instance.CurrentModel.RaceRules.Player == null) { return; }

        if (GameManager.Instance.CurrentModel.RaceRules.Player.ShipEnergy.respawns.IsDestroyed)
        {
            // GetKey stays true every frame the key is down, so BuyRespawn repeats on each such
            // frame.
            if (Input.GetKey(keyBuy))
            {
                BuyRespawn();
            }
        }
    }
}
