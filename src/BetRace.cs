/*
 * Runs a fixed-lap single-player race with the player in grid slot 0 and every configured enemy
 * behind, in list order. Each ship's lap counter reports to lapChanged. A lap number of lapPerRace
 * + 1 marks the ship as finished, and any other lap shows the time difference. The player's laps
 * also drive the final-lap notice and the end of the race. Before ships are initialised,
 * BarrierKey objects are removed from the race's bonuses and destroyed. HUD labels and the enemy
 * info panel are filled once the player HUD reports ready.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class BetRace : ARace
{
    /// <summary>
    /// The default race has three laps and a default difficulty.
    /// </summary>
    public BetRace()
    {
        lapPerRace = 3;
        difficultLevel = new DifficultLevel();
    }

    public BetRace(int laps, DifficultLevel difficultLevel)
    {
        lapPerRace = laps;
        this.difficultLevel = difficultLevel;
    }

    private void lapChanged(int lap, Ship ship)
    {
        // A ship's lap counter goes one past lapPerRace when it crosses the line for the last
        // time. With three laps, lap 4 means finished.
        if (lap == lapPerRace + 1)
        {
            ship.Stats.IsRaceCompleted = true;
            ship.Stats.TotalTime = ship.Stats.TotalTime;
        }
        else
        {
            ShowDifferenceInTimes(ship);
        }

        if (ship == player)
        {
            // The final-lap notice fires when the player starts the last lap. It is skipped in
            // one-lap races, where the first lap is already the last.
            if (lap == (lapPerRace) && lapPerRace != 1 && OnFinalLapEvent != null)
            {
                OnFinalLapEvent();
            }

            if (lap == lapPerRace + 1)
            {
                endRace();
            }
        }
    }

    public override void init(ShipStartPosition shipsRoot)
    {
        PositionChecker = new RacePositionChecker();

        int l = 0;
        player = (PlayerShip) GameManager.Instance.player.initCurrentShip();
        shipsRoot.setElementToPosition(l++, player);
        for (int i = 0; i < GameManager.Instance.singlePlayer.Enemies.Length; i++)
        {
            var profile = GameManager.Instance.singlePlayer.Enemies[i];
            // Enemies without a name get a default one. This changes the shared profile, not only
            // this race's ship.
            if (String.IsNullOrEmpty(GameManager.Instance.singlePlayer.Enemies[i].name))
            {
                GameManager.Instance.singlePlayer.Enemies[i].name = "Anonymous Player";
            }

            // Start-nitro settings are matched by the enemy's index in the list. When the track
            // has no settings, or none for this index, the ship keeps its own start nitro time.
            var startNitro = GameManager.Instance.CurrentModel.CurrentTrackComponent.EnemyStartNitroSettings == null
                                ? null
                                : GameManager.Instance.CurrentModel.CurrentTrackComponent.EnemyStartNitroSettings.FirstOrDefault(spd => spd.EnemyIndex == i);
            Ship enemy = profile.initCurrentShip();
            shipsRoot.setElementToPosition(l++, enemy);

            if (startNitro != null)
            {
                enemy.ShipMovement.StartNitroTime = startNitro.NitroSpeedUpTime;
            }
        }


        var race = (Race) UnityEngine.Object.FindObjectOfType(typeof (Race));
        var barrierKeys = (BarrierKey[]) UnityEngine.Object.FindObjectsOfType(typeof(BarrierKey));
        // Barrier keys are dropped from the race's bonuses before their objects are destroyed, so
        // the race holds no bonuses whose objects are gone.
        race.RemoveBonuses(barrierKeys);

        foreach (BarrierKey barrierKey in barrierKeys)
        {
            UnityEngine.Object.Destroy(barrierKey.gameObject);
        }

        ships = shipsRoot.GetComponentsInChildren<Ship>();
        foreach (Ship sh in ships)
        {
            // The lap handler is attached before init, so it is in place for any lap change the
            // ship raises once it is running.
            sh.Stats.LapChangeEvent += lapChanged;
            sh.init(difficultLevel);
        }


        LevelLoader.Instance.RaceRules.setRaceRuleReady(true);
        LevelLoader.Instance.RaceRules.PlayerHudReady += HandlePlayerHudReady;
    }

    private void HandlePlayerHudReady(object sender, System.EventArgs e)
    {
        // The handler unsubscribes at once, so later HUD-ready events do not add the HUD hooks
        // twice.
        LevelLoader.Instance.RaceRules.PlayerHudReady -= HandlePlayerHudReady;
        player.Hud.shipsAmountLabel.setText(getShipCount());
        // The quick shop button is hidden in bet races, even though getQuickShopFilters offers
        // every item.
        player.Hud.QuickShopButton.gameObject.SetActive(false);
        player.Hud.allLapsLabel.setText(lapPerRace);

        OnFinalLapEvent += player.Hud.showFinalLap;

        foreach (var ship in ships)
        {
            player.Hud.EnemyInfoController.AddInfo(ship);
        }
    }

    public override void start()
    {
        foreach (Ship sh in ships)
        {
            sh.start();
        }
    }


    public override void endRace()
    {
        if (OnEndRaceEvent != null) OnEndRaceEvent();
        // The final-lap hook is removed here because HandlePlayerHudReady added it to this race's
        // event.
        OnFinalLapEvent -= player.Hud.showFinalLap;
        player.Hud.setCounting(LanguageManager.Instance.getValue("endRace"));

        foreach (Ship sh in ships)
        {
            sh.stop();
            sh.Stats.LapChangeEvent -= lapChanged;
        }

        // Time slows to a tenth of normal speed behind the summary rather than stopping outright.
        Time.timeScale = 0.1f;

        // loadMenu is passed as the action the summary runs when it is closed.
        Player.Hud.ShowSingleRaceSummary(GameManager.Instance.loadMenu);
    }

    public override string[] getQuickShopFilters()
    {
        return ARace.ALL_QUICKSHOP_ITEMS;
    }
}
