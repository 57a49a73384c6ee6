/*
 * Runs the race intro cutscenes with the main race camera disabled, then re-enables it, raises
 * OnCutsceneReadyEvent and destroys its own object. A finished race plays only the quick-shop
 * sequence. Otherwise the pre-shop sequence plays, and its end event either starts the race, shows
 * the quick shop followed by its sequence, or, for online WorldPaid races, hides the quick shop.
 * QuickShop must be assigned before those end handlers run.
 */
using UnityEngine;

public class CutsceneManager : MonoBehaviour
{
    
    public delegate void OnCutsceneReadyHandler(bool isReady);
    public OnCutsceneReadyHandler OnCutsceneReadyEvent;
   
    public CutsceneSequence beforeQuickShopAnimations;
    public CutsceneSequence quickShopAnimations;
    public UILabel RaceDescriptionLabel;

    private QuickShop quickShop;
    private Race race;
    private Camera mC;
    private bool hideWhenQuickMenu=true;
    
    

    private void Start()
    {
        // Cached here because every cutscene path disables it and endCutscene or
        // endCutsceneStartRace turn it back on.
        mC = RaceCamera.SceneMainCamera;

        if (GameManager.Instance.CurrentModel.RaceRules.Player.Stats.IsRaceCompleted)
        {
            playEndCutscene();
        }
        else
        {
            // Registering starts the sequence's watermarks and hooks its camera animations before
            // any play call.
            beforeQuickShopAnimations.register();
            if (GameManager.Instance.GameDeployType == GameType.WorldPaid)
            {
                // WorldPaid single player, ghost and bet races start after the intro; an online race
                // plays the end sequence at once and waits for the server's start.
                if (!GameManager.Instance.multiplayer.IsActive || GameManager.Instance.CurrentModel is GhostModel || GameManager.Instance.CurrentModel is BetRaceModel)
				{
					beforeQuickShopAnimations.OnEndPlaySequenceEvent += endCutsceneStartRace;
					playCutsceneBeforeQuickMenu();
				}
				else
				{
					playEndCutscene();
					beforeQuickShopAnimations.OnEndPlaySequenceEvent += endNoQuickhopCutscene;
				}
            }
            else
            {
				beforeQuickShopAnimations.OnEndPlaySequenceEvent += playCutsceneQuickMenu;
				playCutsceneBeforeQuickMenu();
            }

            if (RaceDescriptionLabel != null)
            {
                RaceDescriptionLabel.SetLocalizedText(GameManager.Instance.CurrentModel.CurrentTrackComponent.watermarkDescription());
            }
        }
    }
	
	/// <summary>
	/// Runs when the pre-shop sequence ends during an online WorldPaid race.
	/// </summary>
	private void endNoQuickhopCutscene()
	{
		quickShop.ForceHideNotify();
	}

    public void playEndCutscene()
    {
        Debug.Log("PlayingEndCutscene");
        mC.enabled = false;
        quickShopAnimations.register();
        quickShopAnimations.playSequence();
    }

    public void playCutsceneBeforeQuickMenu()
    {
        mC.enabled = false;
        beforeQuickShopAnimations.playSequence();
    }



    public void playCutsceneQuickMenu()
    {
        // Unsubscribes itself first so it runs only once per subscription.
        beforeQuickShopAnimations.OnEndPlaySequenceEvent-=playCutsceneQuickMenu;

        quickShop.OnShowChangeEvent += quickMenuShowChanged;
        quickShop.Show = true;

        // Swaps event hooks so only the quick-shop animations drive the end of sequence from here
        // on.
        beforeQuickShopAnimations.unregister();
        quickShopAnimations.register();
        quickShopAnimations.playSequence();
    }

    public QuickShop QuickShop
    {
        get
        {
            return quickShop;
        }
        set
        {
            quickShop = value;
        }
    }


    private void endCutsceneStartRace()
    {
        if (OnCutsceneReadyEvent != null)
        {
            OnCutsceneReadyEvent(true);
        }
        mC.enabled = true;
        Destroy(this.gameObject);

    }

    private void quickMenuShowChanged(bool isShown)
    {
        // Reacts only to closing; the handler removes itself, and the cutscene ends only if
        // HideWhenQuickMenu is still true.
        if (!isShown)
        {
            quickShop.OnShowChangeEvent -= quickMenuShowChanged;
            
           
            if (hideWhenQuickMenu)
            {
                endCutscene();
            }
        }
    }

    public void endCutscene()
    {

        // Stopping the sequence before unregistering lets its final end event still reach the
        // sequence's own handlers.
        quickShopAnimations.stopSequence();
        quickShopAnimations.unregister();

        if (OnCutsceneReadyEvent != null)
        {
            OnCutsceneReadyEvent(true);
        }
        mC.enabled = true;
        
        Destroy(this.gameObject);

    }

    public bool HideWhenQuickMenu
    {
        get
        {
            return hideWhenQuickMenu;
        }
        set
        {
            hideWhenQuickMenu = value;
        }
    }
	
	
	
}
