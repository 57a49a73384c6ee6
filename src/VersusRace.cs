/*
 * Runs a two-ship race between the player and one enemy profile. init places both ships, gives the
 * enemy the track's first start-nitro setting if one exists, and subscribes lapChanged to each
 * ship. lapChanged marks a ship complete one lap after the last and shows time differences on the
 * laps before, while only the player's laps trigger the final-lap notice and the end of the race.
 * endRace stops both ships and shows the versus summary. Its callback loads the cup's comic after
 * a first place when the cup enables it, and otherwise loads the menu.
 */
using System;
using UnityEngine;

/// <summary>
/// Class that checks all race changes and statistics
/// </summary>
public class VersusRace : ARace
{
    /// <summary>
    /// Enemy Racer Profile
    /// </summary>
    private RacerProfile enemy;

    /// <summary>
    /// Initializes a new instance of the VersusRace class
    /// </summary>
    /// <param name="laps">Laps in a race</param>
    /// <param name="difficultLevel">Difficult level</param>
    /// <param name="enemy">Enemy Racer Profile</param>
    public VersusRace(int laps, DifficultLevel difficultLevel, RacerProfile enemy)
	{
        // Unlike TimeRace, the difficulty comes from the caller and is passed to every ship in
        // init.
        this.lapPerRace = laps;
        this.difficultLevel = difficultLevel;
        this.enemy = enemy;
	}

    /// <summary>
    /// Performs actions after lap change;
    /// </summary>
    /// <param name="lap">Lap number</param>
    /// <param name="ship">Ship</param>
	private void lapChanged( int lap, Ship ship )
    {
		// Any ship, enemy or player, is marked complete on reporting lap lapPerRace + 1; on
		// earlier laps the difference in times is shown instead.
		if (lap == this.lapPerRace + 1)
        {
            ship.Stats.IsRaceCompleted = true;
            ship.Stats.TotalTime = ship.Stats.TotalTime;
        }
        else
            this.ShowDifferenceInTimes(ship);
        // Only the player's laps drive the race flow. With 3 laps, the player's lap 3 raises the
        // final-lap notice and lap 4 calls endRace.
        if (ship == player)
        {
            if (lap == this.lapPerRace && this.lapPerRace != 1 && this.OnFinalLapEvent != null)
                this.OnFinalLapEvent();
            if (lap == this.lapPerRace + 1)
                this.endRace();
        }
	}

    /// <see href="AssemblyCSharp_src/Race/ARace.cs.htm#init(%20ShipStartPosition%20)">base</see>
    public override void init(ShipStartPosition shipsRoot)
    {
        this.PositionChecker = new RacePositionChecker();
        // The player takes slot 0 and the enemy slot 1.
        int i = 0;

        base.player = (PlayerShip)GameManager.Instance.player.initCurrentShip();
        shipsRoot.setElementToPosition(i++, base.player);
        // Uses the first entry of EnemyStartNitroSettings, or null when the array is null or
        // empty.
        ATrackComponent.StartRaceNitroSpeedup enemyNitro = GameManager.Instance.CurrentModel.CurrentTrackComponent.EnemyStartNitroSettings == null ? null : GameManager.Instance.CurrentModel.CurrentTrackComponent.EnemyStartNitroSettings.Length > 0 ? GameManager.Instance.CurrentModel.CurrentTrackComponent.EnemyStartNitroSettings[0] : null;
        Ship enemyShip = enemy.initCurrentShip();
        shipsRoot.setElementToPosition(i++, enemyShip);
        // The enemy keeps its default start nitro time when no setting exists.
        if (enemyNitro != null)
            enemyShip.ShipMovement.StartNitroTime = enemyNitro.NitroSpeedUpTime;
        // Collected after both placements, so both ships get lapChanged and init.
        this.ships = shipsRoot.GetComponentsInChildren<Ship>();
        foreach (Ship ship in this.ships)
        {
			ship.Stats.LapChangeEvent += new RaceStats.LapHandler(lapChanged);
			ship.init(this.difficultLevel);
        }
		LevelLoader.Instance.RaceRules.setRaceRuleReady(true);
        LevelLoader.Instance.RaceRules.PlayerHudReady += HandlePlayerHudReady;
    }

    /// <summary>
    /// Actions after player's HUD initialization
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">Event args</param>
    private void HandlePlayerHudReady(object sender, EventArgs e)
    {
        // Unsubscribes first so that this HUD setup runs once.
        LevelLoader.Instance.RaceRules.PlayerHudReady -= HandlePlayerHudReady;
        base.player.Hud.pauseButton.OnButtonUp += pause;
        base.player.Hud.QuickShopButton.OnButtonUp += pause;
        base.player.Hud.shipsAmountLabel.setText(getShipCount());
        base.player.Hud.allLapsLabel.setText(lapPerRace);
        this.OnFinalLapEvent += base.player.Hud.showFinalLap;

        // Every collected ship, the player included, gets an entry in the enemy info list.
        foreach (Ship enemy in ships)
            player.Hud.EnemyInfoController.AddInfo(enemy);
    }

    /// <see href="AssemblyCSharp_src/Race/ARace.cs.htm#start()">base</see>
	public override void start()
    {
        foreach (Ship ship in this.ships)
        {
            ship.start();
        }
    }

    /// <see href="AssemblyCSharp_src/Race/ARace.cs.htm#endRace()">base</see>
	public override void endRace()
    {
        // Listeners are notified before the HUD and ships are torn down.
        if (this.OnEndRaceEvent != null)
            this.OnEndRaceEvent();
        this.OnFinalLapEvent -= base.player.Hud.showFinalLap;
        base.player.Hud.pauseButton.OnButtonUp -= pause;
        base.player.Hud.QuickShopButton.OnButtonUp -= pause;
        base.player.Hud.setCounting(LanguageManager.Instance.getValue("endRace"));
        foreach (Ship ship in this.ships)
        {
            ship.stop();
			// Unhooked from each ship, so a lap event that arrives after the race no longer runs
			// lapChanged.
			ship.Stats.LapChangeEvent -= lapChanged;
        }
        Time.timeScale = 0.1f;
        Player.Hud.ShowVesrusRaceSummary(
            () =>
            {
                // The comic is shown only when the current cup enables it and the player finished
                // first; both paths end at loadMenu.
                if (GameManager.Instance.singlePlayer.career.CurrentCup.AfterVersusComic.UseComic && Player.Stats.Place == 1)
                {
                    GameObject go = new GameObject("_ComicSurvival");
                    ComicSurvival comicSurvival = go.AddComponent(typeof(ComicSurvival)) as ComicSurvival;

                    // The menu loads after the comic, through this callback.
                    comicSurvival.Callback = () => { GameManager.Instance.loadMenu(); };
                    GameManager.Instance.LoadScene(GameManager.Instance.singlePlayer.career.CurrentCup.AfterVersusComic.ComicScene);
                }
                else
                    GameManager.Instance.loadMenu();
            }
        );
    }

    /// <see href="AssemblyCSharp_src/Race/ARace.cs.htm#getQuickShopFilters()">base</see>
    public override string[] getQuickShopFilters()
    {
        // Uses the shared filter that excludes weapons from the quick shop.
        return ARace.NO_WEAPON_QUICKSHOP_ITEMS;
    }
}
