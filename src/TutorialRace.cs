/*
 * Runs the tutorial as a race with no lap limit. init places the player in slot 1 and the tutorial
 * enemies after it, and hooks tutorial-manager events that end the race on the last task and show
 * a description panel at each task start. The panel freezes time and hides the pause and quick
 * shop buttons until HandleClosePanel restores them. When a level loads, HandleLevelLoadingEvent
 * removes the hooks and shuts the tutorial down, while endRace stops every ship and returns
 * straight to the menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class that checks all race changes related to tutorial
/// </summary>
public class TutorialRace : ARace
{
    /// <summary>
    /// Current description panel object
    /// </summary>
    private GameObject currentDescription;

    /// <summary>
    /// Initializes a new instance of the TutorialRace class
    /// </summary>
    public TutorialRace()
    {
    }

	/// <summary>
    /// Starting positions dictionary
    /// </summary>
    public Dictionary<Ship, int> StartingPositions;

    /// <see href="AssemblyCSharp_src/Race/ARace.cs.htm#init(%20ShipStartPosition%20)">base</see>
    public override void init(ShipStartPosition shipsRoot)
    {
        this.PositionChecker = new RacePositionChecker();
        this.ShipsRoot = shipsRoot;

        // The dictionary is reused across init calls and cleared, so entries from an earlier run
        // never remain.
        if (this.StartingPositions == null)
            this.StartingPositions = new Dictionary<Ship, int>();
        else
            this.StartingPositions.Clear();

        base.player = (PlayerShip)GameManager.Instance.player.initCurrentShip();
        // The player takes slot 1, and the enemies fill slots 2 upward.
        shipsRoot.setElementToPosition(1, base.player);
        this.StartingPositions.Add(base.player, 1);
        this.countBeforeRace = false;
        for (int i = 0; i < GameManager.Instance.TutorialManager.NumberOfEnemies; ++i)
        {
            // Enemy profiles are chosen cyclically, so with 3 enemies and 2 profiles the picks are
            // indices 0, 1, 0.
            RacerProfile profile = GameManager.Instance.singlePlayer.tutorialModel.tutorialEnemies[i % GameManager.Instance.singlePlayer.tutorialModel.tutorialEnemies.Length];
            Ship enemy = profile.initCurrentShip();
            shipsRoot.setElementToPosition(2 + i, enemy);
            this.StartingPositions.Add(enemy, 2 + i);
        }
        // Collected after all placements, so the player and every enemy are initialised below.
        this.ships = shipsRoot.GetComponentsInChildren<Ship>();
        foreach (Ship ship in this.ships)
			ship.init(this.difficultLevel);
        LevelLoader.Instance.RaceRules.setRaceRuleReady(true);
        GameManager.Instance.TutorialManager.LastTaskFinished += HandleLastTaskFinished;
        GameManager.Instance.TutorialManager.TaskStarted += HandleTaskStarted;
        // Lets the tutorial handlers be removed if a level loads before the tutorial ends.
        GameManager.Instance.LevelLoadingEvent += HandleLevelLoadingEvent;
        LevelLoader.Instance.RaceRules.PlayerHudReady += HandlePlayerHudReady;
    }

    /// <summary>
    /// Actions after player's HUD initialization
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">Event args</param>
    private void HandlePlayerHudReady(object sender, EventArgs e)
    {
        LevelLoader.Instance.RaceRules.PlayerHudReady -= HandlePlayerHudReady;
        // The quick shop may not open during the tutorial; ForceQuickshopToClose hides it.
        player.Hud.QuickShop.OnShowChangeEvent += ForceQuickshopToClose;
        player.Hud.pauseButton.OnButtonUp += pause;
        player.Hud.QuickShopButton.OnButtonUp += pause;
        player.Hud.shipsAmountLabel.setText(getShipCount());
        // Shows a fixed 99 because this class never sets lapPerRace.
        player.Hud.allLapsLabel.setText(99);

        // Every collected ship, the player included, gets an entry in the enemy info list.
        foreach (Ship enemy in ships)
            player.Hud.EnemyInfoController.AddInfo(enemy);
    }

    /// <summary>
    /// Actions related to level loading
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">Event args</param>
    private void HandleLevelLoadingEvent(object sender, EventArgs e)
    {
        // Removes all three tutorial subscriptions made in init, then stops, finishes and
        // unregisters the tutorial manager's checking.
        GameManager.Instance.TutorialManager.LastTaskFinished -= HandleLastTaskFinished;
        GameManager.Instance.TutorialManager.TaskStarted -= HandleTaskStarted;
        GameManager.Instance.LevelLoadingEvent -= HandleLevelLoadingEvent;
        GameManager.Instance.TutorialManager.StopChecking();
        GameManager.Instance.TutorialManager.FinishTutorial();
        GameManager.Instance.TutorialManager.UnregisterConditionHandlers();
    }

	/// <summary>
    /// Actions after player finish the last tutorial task
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">Event args</param>
	private void HandleLastTaskFinished(object sender, EventArgs e)
    {
        this.endRace();
	}

    /// <summary>
    /// Actions after tutorial task start
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">Event args</param>
    private void HandleTaskStarted(object sender, EventArgs e)
    {
        // Each new task pauses the game with its description and relabels the HUD button with the
        // task's name.
        this.ShowTutorialDescription();
        player.Hud.TutorialDescriptionButton.label.SetLocalizedText(GameManager.Instance.TutorialManager.CurrentTask.name);
    }

    /// <summary>
    /// Force quickshop to close
    /// </summary>
    /// <param name="show">Shows or hides quickshop</param>
    private void ForceQuickshopToClose(bool show)
    {
        // Show requests hide the shop again and unhook the handler from LevelLoader's quick shop;
        // hide requests are ignored.
        if (show)
        {
            LevelLoader.Instance.QuickShop.OnShowChangeEvent -= ForceQuickshopToClose;
            LevelLoader.Instance.QuickShop.Show = false;
        }
    }

    /// <see href="AssemblyCSharp_src/Race/ARace.cs.htm#start()">base</see>
    public override void start()
    {
        // Unlike the other races, every ship starts here, the enemies as well.
        foreach (Ship ship in this.ships)
            ship.start();
        base.player.Hud.EnableTutorials();
        // Lets the player reopen the current task's description at any time.
        base.player.Hud.TutorialDescriptionButton.OnButtonUp += ShowTutorialDescription;
        // Started last, after the ships run and the HUD is enabled.
        GameManager.Instance.TutorialManager.StartTutorial();
    }

    /// <see href="AssemblyCSharp_src/Race/ARace.cs.htm#endRace()">base</see>
    public override void endRace()
    {
        // Unhooks the last-task handler first so that it cannot call endRace again.
        this.quitTutorial();
        if (this.OnEndRaceEvent != null)
            this.OnEndRaceEvent();
        base.player.Hud.pauseButton.OnButtonUp -= pause;
        base.player.Hud.QuickShopButton.OnButtonUp -= pause;
        base.player.Hud.setCounting(LanguageManager.Instance.getValue("endRace"));
        foreach (Ship ship in this.ships)
            ship.stop();
        // Slows time rather than stopping it, then goes to the menu with no summary screen.
        Time.timeScale = 0.1f;
        GameManager.Instance.loadMenu();
    }

    /// <see href="AssemblyCSharp_src/Race/ARace.cs.htm#getQuickShopFilters()">base</see>
    public override string[] getQuickShopFilters()
    {
        // An empty filter list leaves the quick shop unfiltered.
        return new string[0];
    }

    /// <summary>
    /// Quits tutorial and removes all event handlers
    /// </summary>
    public void quitTutorial()
    {
        // Only the last-task handler is removed here; the others are removed in
        // HandleLevelLoadingEvent.
        GameManager.Instance.TutorialManager.LastTaskFinished -= HandleLastTaskFinished;
    }

    /// <summary>
    /// Shows tutorial description panel
    /// </summary>
    private void ShowTutorialDescription()
    {
        // Freezes the game while the panel is open; HandleClosePanel sets it back to 1.
        Time.timeScale = 0f;
        if (player.Hud != null)
            player.Hud.DisableTutorials();
        // The panel prefab is instantiated under the tutorial camera and moved to a z of -50.
        currentDescription = NGUITools.AddChild(GameManager.Instance.TutorialManager.GetTutorialCamera().gameObject, GameManager.Instance.TutorialManager.GetTaskDescriptionPanel());
        currentDescription.transform.localPosition = new Vector3(0f, 0f, -50f);
        TutorialDescriptionPanel descriptionPanel = currentDescription.GetComponent<TutorialDescriptionPanel>();
        descriptionPanel.ClosePanel += HandleClosePanel;
        // The pause and quick shop buttons stay hidden until the panel closes.
        player.Hud.pauseButton.gameObject.SetActive(false);
        player.Hud.QuickShopButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Close tutorial description panel
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">Event args</param>
    private void HandleClosePanel(object sender, EventArgs e)
	{
        // Restores normal speed (1), not any earlier time scale.
        Time.timeScale = 1f;
        player.Hud.EnableTutorials();
        TutorialDescriptionPanel descriptionPanel = currentDescription.GetComponent<TutorialDescriptionPanel>();
        descriptionPanel.ClosePanel -= HandleClosePanel;
        // Destroys the panel object only after its close has finished.
        descriptionPanel.Close(() => { UnityEngine.Object.Destroy(currentDescription); });
        player.Hud.pauseButton.gameObject.SetActive(true);
        player.Hud.QuickShopButton.gameObject.SetActive(true);
	}
}
