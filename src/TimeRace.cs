/*
 * Runs a solo timed race. The constructor fixes the lap count, and init places the player's ship,
 * subscribes lapChanged to each ship's lap events and waits for the HUD. lapChanged keeps the best
 * single-lap time, raises the final-lap notice and ends the race one lap after the last. Once the
 * HUD is ready, a handler on the total-time label shows the next medal time to beat, and endRace
 * shows the time summary.
 */
using System;
using UnityEngine;

/// <summary>
/// Class that checks all race changes and statistics
/// </summary>
public class TimeRace : ARace
{
    /// <summary>
    /// Best lap time
    /// </summary>
    public float BestLapTime;

    /// <summary>
    /// Initializes a new instance of the TimeRace class
    /// </summary>
    /// <param name="laps">Laps in a race</param>
    public TimeRace(int laps)
    {
        // Only the lap count comes from the caller; the difficulty is always a fresh default
        // DifficultLevel.
        this.lapPerRace = laps;
        this.difficultLevel = new DifficultLevel();
    }

    /// <summary>
    /// Gets total race statistics
    /// </summary>
	public float TotalTime
	{
		get
		{
			// Reads the player ship assigned in init, so it has a value only after init has run.
			return this.player.Stats.TotalTime;
		}
	}

    /// <summary>
    /// Performs actions after lap change;
    /// </summary>
    /// <param name="lap">Lap number</param>
    /// <param name="ship">Ship</param>
	private void lapChanged(int lap, Ship ship)
	{
        // A lap's time is the gap between consecutive LapTime entries, or from Race.StartTime for
        // the first one. For example, with StartTime 5 and LapTime [65, 128], the laps are 60 and
        // 63, and BestLapTime stays 60.
        if (ship.Stats.LapTime.Count == 1)
        {
            // Mathf.Min relies on start() setting BestLapTime to Infinity, so the first completed
            // lap always becomes the best.
            BestLapTime = Mathf.Min(ship.Stats.LapTime[ship.Stats.LapTime.Count - 1] - Race.StartTime, BestLapTime);
        }
        else if (ship.Stats.LapTime.Count > 1)
			BestLapTime = Mathf.Min(ship.Stats.LapTime[ship.Stats.LapTime.Count - 1] - ship.Stats.LapTime[ship.Stats.LapTime.Count - 2], BestLapTime);
        // With a one-lap race the final-lap notice is skipped, because the first lap is already
        // the last.
        if (lap == lapPerRace && this.lapPerRace != 1 && this.OnFinalLapEvent != null)
            this.OnFinalLapEvent();
		// Crossing the line after lap lapPerRace reports lap lapPerRace + 1, which is the finish.
		if (lap == this.lapPerRace + 1)
			this.endRace();
	}

    /// <see href="AssemblyCSharp_src/Race/ARace.cs.htm#init(%20ShipStartPosition%20)">base</see>
    public override void init(ShipStartPosition shipsRoot)
    {
        this.PositionChecker = new RacePositionChecker();
        base.player = (PlayerShip)GameManager.Instance.player.initCurrentShip();
        // The player always takes start slot 0.
        shipsRoot.setElementToPosition(0, base.player);
        // Collected after placement, so the player's ship is among the ships wired below.
        this.ships = shipsRoot.GetComponentsInChildren<Ship>();
        foreach (Ship ship in this.ships)
        {
			ship.Stats.LapChangeEvent += new RaceStats.LapHandler(lapChanged);
            ship.init(this.difficultLevel);
        }
        LevelLoader.Instance.RaceRules.setRaceRuleReady(true);
        // HUD-dependent setup is deferred to HandlePlayerHudReady.
        LevelLoader.Instance.RaceRules.PlayerHudReady += HandlePlayerHudReady;
    }

    /// <summary>
    /// Actions after player's HUD initialization
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">Event args</param>
    private void HandlePlayerHudReady(object sender, EventArgs e)
    {
        // Unsubscribes first so that this setup runs once.
        LevelLoader.Instance.RaceRules.PlayerHudReady -= HandlePlayerHudReady;
        base.player.Hud.pauseButton.OnButtonUp += pause;
        base.player.Hud.QuickShopButton.OnButtonUp += pause;
        base.player.Hud.shipsAmountLabel.setText(this.getShipCount());
        base.player.Hud.allLapsLabel.setText(lapPerRace);

        TimeTrialTrackComponent comp = (TimeTrialTrackComponent)GameManager.Instance.CurrentModel.CurrentTrackComponent;

        // Starting at -1 makes the first label change evaluate a target, since any total time is
        // above it.
        float currentTargetTime = -1.0f;
        string key = "gold";

        // Declared as null first so that the lambda can refer to itself and unsubscribe.
        EventHandler totalTimeChanged = null;
        totalTimeChanged = (s, ea) =>
        {
            // A new target is chosen only after the current one has been passed. With gold 60,
            // silver 70 and bronze 80, it shows gold at 0, silver after 60, bronze after 70, and
            // after 80 the handler removes itself.
            if (base.player.Stats.TotalTime > currentTargetTime)
            {
                if (base.player.Stats.TotalTime > comp.bronzeTime)
                {
                    base.player.Hud.totalTimeLabel.LabelTextChanged -= totalTimeChanged;
                    return;
                }
                if (base.player.Stats.TotalTime > comp.silverTime)
                {
                    currentTargetTime = comp.bronzeTime;
                    key = "bronze";
                }
                else if (base.player.Stats.TotalTime > comp.goldTime)
                {
                    currentTargetTime = comp.silverTime;
                    key = "silver";
                }
                else
                {
                    currentTargetTime = comp.goldTime;
                    key = "gold";
                }
                base.player.Hud.ShowTargetTimeToBeat(key, currentTargetTime);
            }
        };

        base.player.Hud.totalTimeLabel.LabelTextChanged += totalTimeChanged;
        this.OnFinalLapEvent += base.player.Hud.showFinalLap;
    }

    /// <see href="AssemblyCSharp_src/Race/ARace.cs.htm#start()">base</see>
    public override void start()
    {
        // Resetting to Infinity lets the first Mathf.Min in lapChanged take the first lap's time.
        this.BestLapTime = Mathf.Infinity;
        // Only the player ship is started.
        base.player.start();
    }

    /// <see href="AssemblyCSharp_src/Race/ARace.cs.htm#endRace()">base</see>
	public override void endRace()
	{
        // Listeners are notified before the HUD, input and events are torn down.
        if (this.OnEndRaceEvent != null)
            this.OnEndRaceEvent();
        base.player.Hud.setCounting(LanguageManager.Instance.getValue("endRace"));
        base.player.stop();
        base.player.Hud.pauseButton.OnButtonUp -= pause;
        base.player.Hud.QuickShopButton.OnButtonUp -= pause;
        base.player.Stats.LapChangeEvent -= lapChanged;
        this.OnFinalLapEvent -= base.player.Hud.showFinalLap;

        for (int i = 0; i < base.player.Stats.LapTime.Count; i++)
            Debug.Log(String.Format("{0}: {1}", i, base.player.Stats.LapTime[i]));
        Debug.Log(String.Format("{0}: {1}", base.player.name, base.player.Stats.TotalTime));

        // Slows the game instead of freezing it while the summary is shown; the summary returns
        // through loadMenu.
        Time.timeScale = 0.1f;
        Player.Hud.ShowTimeSummary(GameManager.Instance.loadMenu);
	}

    /// <see href="AssemblyCSharp_src/Race/ARace.cs.htm#getQuickShopFilters()">base</see>
    public override string[] getQuickShopFilters()
    {
        // Uses the shared filter that excludes weapons from the quick shop.
        return ARace.NO_WEAPON_QUICKSHOP_ITEMS;
    }
}
