/*
 * Runs a fixed-lap demo race for the player's current ship against every configured enemy. Only
 * the player's lap changes matter here: they trigger the final-lap notice and the end of the race.
 * When the HUD is ready, the race wires up the pause buttons, closes the quick shop the first time
 * it opens, and overwrites the player's ammo, shields, nitros and quick respawns with the public
 * values. At the end, the summary returns to the demo scene rather than the menu.
 */
using System;
using UnityEngine;

[Serializable]
public class DemoRace : ARace
{
    /// <summary>
    /// These inspector-set amounts replace the player's own counts in HandlePlayerHudReady, so they
    /// apply only to the player ship.
    /// </summary>
    public int PlayerGunAmmo = 100;
    public int PlayerRocketsAmmo = 5;
    public int PlayerMines = 5;
    public int PlayerShields = 5;
    public int PlayerQuickRespawns = 5;
    public int PlayerNitros = 5;

    public DemoRace()
    {
        lapPerRace = 3;
        difficultLevel = new DifficultLevel();
    }

    public DemoRace(int laps, DifficultLevel difficultLevel)
    {
        lapPerRace = laps;
        this.difficultLevel = difficultLevel;
    }

    private void lapChanged(int lap, Ship ship)
    {
        // Enemy laps are ignored, so enemies never get a finish flag or time-difference display
        // here.
        if (ship == player)
        {
            // The final-lap notice fires on the player's last lap, except in one-lap races.
            if (lap == (lapPerRace) && lapPerRace != 1 && OnFinalLapEvent != null)
            {
                OnFinalLapEvent();
            }

            // The lap after the last one means the player has crossed the finish line.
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
        foreach (RacerProfile profile in GameManager.Instance.singlePlayer.Enemies)
        {
            // Enemies follow the player in list order, starting at grid slot 1.
            shipsRoot.setElementToPosition(l++, profile.initCurrentShip());
        }

        ships = shipsRoot.GetComponentsInChildren<Ship>();
        foreach (Ship sh in ships)
        {
            sh.Stats.LapChangeEvent += lapChanged;
            sh.init(difficultLevel);
        }

        LevelLoader.Instance.RaceRules.setRaceRuleReady(true);
        LevelLoader.Instance.RaceRules.PlayerHudReady += HandlePlayerHudReady;




    }

    /// <summary>
    /// This handler detaches itself on the first show, so the quick shop is forced shut only once.
    /// </summary>
    private void ForceQuickshopToClose(bool show)
    {
        if (show)
        {
            LevelLoader.Instance.QuickShop.OnShowChangeEvent -= ForceQuickshopToClose;
            LevelLoader.Instance.QuickShop.Show = false;
        }
    }

    private void HandlePlayerHudReady(object sender, System.EventArgs e)
    {
        LevelLoader.Instance.RaceRules.PlayerHudReady -= HandlePlayerHudReady;
        player.Hud.QuickShop.OnShowChangeEvent += ForceQuickshopToClose;
        player.Hud.pauseButton.OnButtonUp += pause;
        player.Hud.QuickShopButton.OnButtonUp += pause;
        player.Hud.shipsAmountLabel.setText(getShipCount());
        player.Hud.allLapsLabel.setText(lapPerRace);

        OnFinalLapEvent += player.Hud.showFinalLap;
        

        // These values are set after the ships have been initialised, so they override whatever
        // values init gave the player.
        player.ShipFight.rockets.Ammo = this.PlayerRocketsAmmo;
        player.ShipFight.gun.Ammo = this.PlayerGunAmmo;
        player.ShipFight.mines.Ammo = this.PlayerMines;
        player.ShipEnergy.Shields = this.PlayerShields;
        player.ShipMovement.mode.Nitros = this.PlayerNitros;
        player.ShipEnergy.respawns.QuickRespawns = this.PlayerQuickRespawns;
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
        OnFinalLapEvent -= player.Hud.showFinalLap;
        player.Hud.pauseButton.OnButtonUp -= pause;
        player.Hud.QuickShopButton.OnButtonUp -= pause;
        // The "endRace" text is looked up through LanguageManager for the current language.
        player.Hud.setCounting(LanguageManager.Instance.getValue("endRace"));
        foreach (Ship sh in ships)
        {
            sh.stop();
            sh.Stats.LapChangeEvent -= lapChanged;
        }

        Time.timeScale = 0.1f;

        // LoadDemoScene runs when the summary is closed, which sends the player back to the demo
        // scene.
        Player.Hud.ShowSingleRaceSummary(GameManager.Instance.LoadDemoScene);
    }

    public override string[] getQuickShopFilters()
    {
        return ARace.ALL_QUICKSHOP_ITEMS;
    }
}
