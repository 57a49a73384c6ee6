/*
 * Sets up and runs a three-lap race in which the player's run is recorded as a ghost. init puts
 * the player on a start slot taken from the model's Position, attaches a GhostMarker tagged with
 * that slot, the ship and the track, and removes barrier keys. It then subscribes every ship's lap
 * changes and waits for PlayerHudReady before touching the HUD. start wires the player's jump,
 * movement-mode, health and respawn events into the marker and begins sampling. lapChanged raises
 * the final-lap notice and, once the player completes the last lap, calls endRace, which stops
 * recording, saves the ghost and shows the summary.
 */
using System;
using UnityEngine;

public class GhostDebugRace : ARace {
    /// <summary>
    /// Added to the player's ship in init; start and endRace attach and detach its handlers, so
    /// init must run before either.
    /// </summary>
    private GhostMarker gMaker;

    public GhostDebugRace() {
        this.lapPerRace = 3;
    }

    public override void init(ShipStartPosition shipsRoot)
    {
        this.PositionChecker = new RacePositionChecker();
        // The model's position is wrapped with modulo, so any value, negative too, maps onto an
        // existing start slot; with 8 slots, position 10 becomes slot 2.
        int index = (((GhostDebugModel)GameManager.Instance.CurrentModel).Position % shipsRoot.positions.Length + shipsRoot.positions.Length) % shipsRoot.positions.Length;
        // The player's ship is created before placement, and the same slot index is used both to
        // place it and to tag the marker.
        this.player = (PlayerShip)GameManager.Instance.player.initCurrentShip();
        shipsRoot.setElementToPosition(index, this.player);
        // Ships are collected after the player is placed, so the array holds the player along with
        // every other ship under shipsRoot.
        this.ships = shipsRoot.GetComponentsInChildren<Ship>();
        this.gMaker = this.player.gameObject.AddComponent<GhostMarker>();
        this.gMaker.setPosition(index);
        this.gMaker.setShip(GameManager.Instance.player.CurrentIndex);
        this.gMaker.setTrack(GameManager.Instance.CurrentModel.CurentTrackIndex);

        Race race = (Race)FindObjectOfType(typeof(Race));
        BarrierKey[] barrierKeys = (BarrierKey[])FindObjectsOfType(typeof(BarrierKey));
        // Barrier keys are first removed from the race's bonuses and only then have their objects
        // destroyed.
        race.RemoveBonuses(barrierKeys);
        foreach (BarrierKey barrierKey in barrierKeys) {
            UnityEngine.Object.Destroy(barrierKey.gameObject);
        }
        foreach (Ship ship in this.ships) {
            ship.Stats.LapChangeEvent += new RaceStats.LapHandler(this.lapChanged);
            ship.init(new DifficultLevel());
        }
        race.setRaceRuleReady(true);
        // HUD labels and buttons are wired only when PlayerHudReady fires, not during init.
        LevelLoader.Instance.RaceRules.PlayerHudReady += HandlePlayerHudReady;
    }

    private void HandlePlayerHudReady (object sender, System.EventArgs e)
    {
        // Unsubscribing first means the handler runs at most once per subscription.
        LevelLoader.Instance.RaceRules.PlayerHudReady -= HandlePlayerHudReady;
        // The pause button and the quick shop button both call pause.
        this.player.Hud.pauseButton.OnButtonUp += pause;
        this.player.Hud.QuickShopButton.OnButtonUp += pause;

        this.player.Hud.shipsAmountLabel.setText<int>(this.getShipCount());
        this.player.Hud.allLapsLabel.setText<int>(this.lapPerRace);
        foreach (Ship ship in this.ships) {
            this.player.Hud.EnemyInfoController.AddInfo(ship);
        }
    }

    public override string[] getQuickShopFilters()
    {
        return ARace.NO_WEAPON_QUICKSHOP_ITEMS;
    }

    public override void start()
    {
        this.OnFinalLapEvent += new ARace.FinalLapHandler(this.player.Hud.showFinalLap);
        this.player.ShipMovement.OnJumpEvent += new Movement.JumpHandler(this.gMaker.jumpHandler);
        this.player.ShipMovement.mode.MovementChangeEvent += new MovementSpeedMode.MovementChangeHandler(this.gMaker.movementHandler);
        this.player.ShipEnergy.OnHealthEvent += new Energy.HealthHandler(this.gMaker.healthHandler);
        this.player.ShipEnergy.respawns.RespawnEvent += new RespawnHolder.RespawnHandler(this.gMaker.respawnHandler);
        // IsRecording must be true before recording() starts, because the sampling loop checks it;
        // started false, the coroutine would end without taking a sample.
        this.gMaker.IsRecording = true;
        this.gMaker.recording();
        foreach (Ship ship in this.ships) {
            ship.start();
        }
    }

    public override void endRace()
    {
        this.player.ShipMovement.OnJumpEvent -= new Movement.JumpHandler(this.gMaker.jumpHandler);
        this.player.ShipMovement.mode.MovementChangeEvent -= new MovementSpeedMode.MovementChangeHandler(this.gMaker.movementHandler);
        this.player.ShipEnergy.OnHealthEvent -= new Energy.HealthHandler(this.gMaker.healthHandler);
        this.gMaker.IsRecording = false;
        // TotalTime is copied from the player's stats before save, which compares it against the
        // track's ghostMaximumTime.
        this.gMaker.TotalTime = this.player.Stats.TotalTime;
        this.gMaker.save();
        if (this.OnEndRaceEvent != null) {
            this.OnEndRaceEvent();
        }
        this.OnFinalLapEvent -= new ARace.FinalLapHandler(this.player.Hud.showFinalLap);
        this.player.Hud.pauseButton.OnButtonUp -= pause;
        this.player.Hud.QuickShopButton.OnButtonUp -= pause;
        this.player.Hud.setCounting(LanguageManager.Instance.getValue("endRace"));
        this.player.Stats.LapChangeEvent -= new RaceStats.LapHandler(this.lapChanged);
        foreach (Ship ship in this.ships) {
            ship.stop();
        }
        // The game runs at a tenth of normal speed while the summary is shown.
        Time.timeScale = 0.1f;
        Player.Hud.ShowSingleRaceSummary(GameManager.Instance.loadMenu);
    }

    private void lapChanged(int lap, Ship ship)
    {
        if (ship == this.player) {
            // The notice fires when the player starts the last lap, e.g. lap 3 of 3, and is
            // skipped for one-lap races.
            if (lap == this.lapPerRace && this.lapPerRace != 1 && this.OnFinalLapEvent != null) {
                this.OnFinalLapEvent();
            }
            // Reaching lapPerRace + 1 means the player finished the last lap, e.g. lap 4 when the
            // race has 3 laps.
            if (lap == this.lapPerRace + 1) {
                this.endRace();
            }
        }
    }
}
