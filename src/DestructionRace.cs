/*
 * Runs a lap race whose places are ranked mainly by frags. Each ship's frag count is kept in
 * DestructionsPerShip and in its own stats. Ships start with extra gun ammo and a rocket count
 * rounded up to a multiple of three. Every lap refills both weapons to minimums.
 * DestructionRacePositionChecker serves as the race's position checker, while a plain
 * RacePositionChecker sets each ship's physical track place independently. Both are run together
 * with a refresh of the HUD destruction summary, which is shown once the player HUD is ready. The
 * interface members expose the dictionary and the final checker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class DestructionRace : ARace, IDestructionRace
{
    private int shipsToDestroy;
    /// <summary>
    /// Each ship is added with a count of 0 in init, so HandleFragged can increment the entry
    /// without a key check.
    /// </summary>
    public Dictionary<Ship, int> DestructionsPerShip = new Dictionary<Ship, int>();

    public DestructionRacePositionChecker FinalPositionchecker = new DestructionRacePositionChecker();

    public DestructionRace(int laps)
    {
        lapPerRace = laps;
        difficultLevel = new DifficultLevel();
    }

    public DestructionRace(int laps, DifficultLevel difficultLevel)
    {
        lapPerRace = laps;
        this.difficultLevel = difficultLevel;
    }

    Dictionary<Ship, int> IDestructionRace.DestructionsPerShip
    {
        get { return DestructionsPerShip; }
    }

    DestructionRacePositionChecker IDestructionRace.FinalPositionchecker
    {
        get { return FinalPositionchecker; }
    }

    /// <summary>
    /// Frag ranking and physical place are computed separately, and the HUD summary is refreshed to
    /// show both.
    /// </summary>
    public void updatePositionCheck(Ship[] ships)
    {
        FinalPositionchecker.checkPlace(ships);
        new RacePositionChecker().checkPhysicalPlaceIndependently(ships);

        player.Hud.DestructionRaceSumUp.Refresh();
    }

    /// <summary>
    /// The ship passed in is the one credited with the frag. Its dictionary entry and its stats
    /// frag count go up together.
    /// </summary>
    private void HandleFragged(Ship ship)
    {
        DestructionsPerShip[ship]++;
        ship.Stats.AddFrag();
        Race.ForceUpdateShipPositionsAndUpdateOnHUD();
        player.Hud.DestructionRaceSumUp.Refresh();
    }

    private void lapChanged(int lap, Ship ship)
    {
        // Each lap refills the gun to at least 100 and the rockets to at least 6. Higher counts
        // are left as they are.
        if (ship.ShipFight.gun.Ammo < 100)
        {
            ship.ShipFight.gun.Ammo = 100;
        }

        if (ship.ShipFight.rockets.Ammo < 6)
        {
            ship.ShipFight.rockets.Ammo = 6;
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

    public override void init(ShipStartPosition shipsRoot)
    {

        // This is subscribed before any ship exists. At race end it makes the final frag ranking
        // the active checker and re-ranks all ships.
        OnEndRaceEvent += () =>
        {
            PositionChecker = FinalPositionchecker;
            FinalPositionchecker.checkPlace(Ships);
        };
        PositionChecker = FinalPositionchecker;


        // The dictionary is cleared before ships are added, so Add does not fail on ships left
        // over from an earlier setup.
        DestructionsPerShip.Clear();
        int j = 0;
        player = (PlayerShip) GameManager.Instance.player.initCurrentShip();
        shipsRoot.setElementToPosition(j++, player);
        for (int i = 0; i < GameManager.Instance.singlePlayer.Enemies.Length; i++)
        {
            var profile = GameManager.Instance.singlePlayer.Enemies[i];

            var startNitro = GameManager.Instance.CurrentModel.CurrentTrackComponent.EnemyStartNitroSettings == null
                                ? null
                                : GameManager.Instance.CurrentModel.CurrentTrackComponent.EnemyStartNitroSettings.
                                                    FirstOrDefault(spd => spd.EnemyIndex == i);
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
            DestructionsPerShip.Add(sh, 0);
            sh.Stats.LapChangeEvent += lapChanged;
            sh.init(difficultLevel);
            // Fragged is hooked after init, and HandleFragged relies on the zero entry added
            // above.
            sh.Fragged += HandleFragged;

            // Ships get 100 more gun rounds on top of whatever init gave them.
            sh.ShipFight.gun.Ammo += 100;
            // Rockets are rounded up to the next multiple of three, and a full extra three are
            // added when the count is already a multiple, with a floor of 6. For example, 4
            // becomes 6, 6 becomes 9, and 0 becomes 3, which the floor raises to 6.
            int delta = sh.ShipFight.rockets.Ammo%3;
            int ammoToFill = 3 - delta;
            sh.ShipFight.rockets.Ammo = Mathf.Max(6, sh.ShipFight.rockets.Ammo + ammoToFill);
        }


        shipsToDestroy = ships.Length - 1;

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
        player.Hud.DestructionRaceSumUp.gameObject.SetActive(true);

        OnFinalLapEvent += player.Hud.showFinalLap;

        foreach (var ship in ships)
        {
            player.Hud.DestructionRaceSumUp.Add(ship);
            player.Hud.EnemyInfoController.AddInfo(ship);
        }

        // Physical places are computed once here, so the summary shows valid values before the
        // first position update.
        new RacePositionChecker().checkPhysicalPlaceIndependently(ships);
        player.Hud.DestructionRaceSumUp.Refresh();
    }

    public override void start()
    {
        foreach (Ship sh in ships)
        {
            sh.start();
            // Weapons are put on cooldown right after each ship starts, so no one can fire at the
            // very start.
            sh.ShipFight.cooldownOnWeapons();
        }
    }


    public override void endRace()
    {
        // Raising OnEndRaceEvent first applies the final frag ranking before the ships stop and
        // the summary opens.
        if (OnEndRaceEvent != null) OnEndRaceEvent();
        OnFinalLapEvent -= player.Hud.showFinalLap;
        player.Hud.pauseButton.OnButtonUp -= pause;
        player.Hud.QuickShopButton.OnButtonUp -= pause;
        player.Hud.setCounting(LanguageManager.Instance.getValue("endRace"));
        foreach (Ship sh in ships)
        {
            sh.stop();
            sh.Stats.LapChangeEvent -= lapChanged;
        }

        Time.timeScale = 0.1f;

        Player.Hud.ShowSingleRaceSummary(GameManager.Instance.loadMenu);
    }

    public override string[] getQuickShopFilters()
    {
        return ARace.ALL_QUICKSHOP_ITEMS;
    }
}
