/*
 * Runs an elimination race. The lap count is one less than the number of ships, and each time the
 * ship whose place equals the current elimination slot completes a lap, the ship in that slot is
 * destroyed. If the player is eliminated, a popup ends the race after three seconds. Otherwise the
 * elimination info is shown and the slot moves up by one. Normal lap handling then shows time
 * differences and drives the final-lap notice and race end for the player.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class EliminationRace : ARace
{
    /// <summary>
    /// This index into the place-sorted ships is set to ships.Length - 1 in init and decreases
    /// after each enemy elimination.
    /// </summary>
    private int shipToDestroy;
    /// <summary>
    /// This private delegate field is only set after the HUD is ready, so eliminations before that
    /// show no info.
    /// </summary>
    private EliminationHandler OnEliminationEvent;

    public EliminationRace()
    {
  
        difficultLevel = new DifficultLevel();
    }

    public EliminationRace( DifficultLevel difficultLevel)
    {
 
        this.difficultLevel = difficultLevel;
    }

    private void lapChanged(int lap, Ship ship)
    {
        // The check runs on the lap event of any ship whose place equals the slot. For example,
        // with 4 ships the slot starts at 3, and laps total 3.
        if (ship.Stats.Place == shipToDestroy)
        {
            // The ships array is replaced by a copy sorted by place, so the slot index picks by
            // ranking, not by grid order.
            ships = Ships.OrderBy(sh => sh.Stats.Place).ToArray();
            ships[shipToDestroy].destroyShip();
            if (ships[shipToDestroy] == player)
            {
                ShowEliminationPopup();
                // Returning here skips the time-difference and final-lap handling, and the popup's
                // callback ends the race.
                return;
            }
            else
            {
                if(OnEliminationEvent != null) OnEliminationEvent(Ships[shipToDestroy]);
                shipToDestroy--;
            }
           
        }
        if (lap != lapPerRace + 1)
        {
            ShowDifferenceInTimes(ship);
        }
        if (ship == player)
        {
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

    private void showEliminationInfo(Ship ship)
    {
        EventSoundManager.Instance.playContestantEliminated();

        player.Hud.setCounting(string.Format("{0} {1}", LanguageManager.Instance.getValue("eliminated"),
                                             ship.name));
        // The remaining count is the number of ships that can still respawn, so eliminated ships
        // drop out of the figure.
        player.Hud.shipsAmountLabel.setText(ships.Count(s => s.CanRespawn).ToString());
    }

    public override void init(ShipStartPosition shipsRoot)
    {
        PositionChecker = new RacePositionChecker();

        int j = 0;
        player = (PlayerShip) GameManager.Instance.player.initCurrentShip();
        shipsRoot.setElementToPosition(j++, player);
        for (int i = 0; i < GameManager.Instance.singlePlayer.Enemies.Length; i++)
        {
            var profile = GameManager.Instance.singlePlayer.Enemies[i];

            var startNitro = GameManager.Instance.CurrentModel.CurrentTrackComponent.EnemyStartNitroSettings != null
                                ? GameManager.Instance.CurrentModel.CurrentTrackComponent.EnemyStartNitroSettings.
                                                    FirstOrDefault(spd => spd.EnemyIndex == i)
                                : null;
            var enemy = profile.initCurrentShip();
            shipsRoot.setElementToPosition(j++, enemy);

            if (startNitro != null)
            {
                enemy.ShipMovement.StartNitroTime = startNitro.NitroSpeedUpTime;
            }
        }

        ships = shipsRoot.GetComponentsInChildren<Ship>();
        foreach (Ship sh in ships)
        {
            sh.Stats.LapChangeEvent += lapChanged;
            sh.init(difficultLevel);
        }

        // One ship is eliminated per lap, so the number of laps equals the number of ships that
        // must be eliminated.
        lapPerRace = shipToDestroy = ships.Length - 1;
        LevelLoader.Instance.RaceRules.setRaceRuleReady(true);
        LevelLoader.Instance.RaceRules.PlayerHudReady += HandlePlayerHudReady;
    }

    private void HandlePlayerHudReady(object sender, System.EventArgs e)
    {
        LevelLoader.Instance.RaceRules.PlayerHudReady -= HandlePlayerHudReady;
        player.Hud.pauseButton.OnButtonUp += pause;
        player.Hud.QuickShopButton.OnButtonUp += pause;
        player.Hud.shipsAmountLabel.setText(getShipCount());
        player.Hud.allLapsLabel.setText(lapPerRace);

        OnFinalLapEvent += player.Hud.showFinalLap;
        OnEliminationEvent += showEliminationInfo;

        foreach (var ship in ships)
        {
            player.Hud.EnemyInfoController.AddInfo(ship);
        }
    }


    /// <summary>
    /// This is the signature of the handlers raised with each eliminated enemy ship.
    /// </summary>
    private delegate void EliminationHandler(Ship ship);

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
        OnFinalLapEvent -= player.Hud.showFinalLap;
        player.Hud.pauseButton.OnButtonUp -= pause;
        player.Hud.QuickShopButton.OnButtonUp -= pause;
        OnEliminationEvent -= showEliminationInfo;
        player.Hud.setCounting(LanguageManager.Instance.getValue("endRace"));
        foreach (Ship sh in ships)
        {
            sh.stop();
            sh.Stats.LapChangeEvent -= lapChanged;
        }
        Time.timeScale = 0.1f;

        Player.Hud.ShowSingleRaceSummary(GameManager.Instance.loadMenu);

        if (player != null && player.Cam != null)
        {
            // After the summary opens, the player's camera switches to the ship in first place and
            // snaps to it.
            player.Cam.setFollowedObject(Ships.First(sh => sh.Stats.Place == 1).transform);
            player.Cam.Snap();
        }
    }

    public override string[] getQuickShopFilters()
    {
        return ARace.ALL_QUICKSHOP_ITEMS;
    }

    private void ShowEliminationPopup()
    {
        EventSoundManager.Instance.playEliminated();
        Player.Hud.setCounting(LanguageManager.Instance.getValue("eliminationLostRace"));
        // The race ends through the popup's callback after 3 seconds, not right away.
        Player.Hud.FullScreenTimePopup.ShowPopup(() =>
                                                     {
                                                         endRace();
                                                     }, 3f);
    }
}
