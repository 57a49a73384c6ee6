/*
 * Builds a three-lap race against recorded ghost runs and records the player's own run. init
 * places one ghost ship for each protocol in the current GhostModel at its recorded slot. The
 * player goes into the first free slot, or a random one if none is free. Any slots still free are
 * filled with fake-ghost enemies stripped of their Energy and Fight components. Every ship's lap
 * changes go to lapChanged, which shows time differences and ends the race after the player's last
 * lap. endRace stops the GhostMarker, marks the race complete, saves the run and shows the
 * single-race summary.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class GhostRace : ARace
{
    private GhostMarker gMaker;

    public GhostRace()
    {
        this.lapPerRace = 3;
        this.difficultLevel = new DifficultLevel();
    }

    private void lapChanged (int lap, Ship ship)
	{
		// Time differences are shown for every lap change except the one that completes the race.
		if (lap != this.lapPerRace + 1) {
			this.ShowDifferenceInTimes (ship);
		}
		if (ship == this.player) {
			if (lap == this.lapPerRace && this.lapPerRace != 1 && this.OnFinalLapEvent != null) {
				this.OnFinalLapEvent ();
			}
			if (lap == this.lapPerRace + 1) {
				this.endRace ();
			}
		}
	}

    public override void init(ShipStartPosition shipsRoot)
    {
        // The position check is cleared before any ship is placed.
        shipsRoot.ClearPositionCheck();
        this.PositionChecker = new RacePositionChecker();
        this.player = (PlayerShip)GameManager.Instance.player.initCurrentShip();
        gMaker = this.player.gameObject.AddComponent<GhostMarker>();
        Race race = (Race)FindObjectOfType(typeof(Race));
        BarrierKey[] barrierKeys = (BarrierKey[])FindObjectsOfType(typeof(BarrierKey));
        race.RemoveBonuses (barrierKeys);
        foreach (BarrierKey barrierKey in barrierKeys) {
			UnityEngine.Object.Destroy(barrierKey.gameObject);
		}
        // Checkpoints are sorted by index once, and the same array is handed to every ghost ship.
        var sortedChkpts = FindObjectsOfType<RaceCheckpoint> ().OrderBy(cp => cp.index).ToArray();
        foreach (GhostProtocol protocol in (GameManager.Instance.CurrentModel as GhostModel).protocols) {
            GhostProfile gp = new GhostProfile();
            gp.Protocol = protocol;
            var gShip = (GhostShip)gp.initCurrentShip ();
            gShip.Checkpoints = sortedChkpts;
            // Each ghost goes to the start slot stored in its protocol.
            shipsRoot.setElementToPositionSafely(gp.getPosition(), gShip);
        }
        int freePos = shipsRoot.firstFreePosition();
        // A negative result means no slot is free; the player then gets a random slot from 0 to
        // Count - 1, since the integer Random.Range excludes its upper bound.
        if (freePos < 0) {
            freePos = UnityEngine.Random.Range(0, shipsRoot.Count);
        }
        shipsRoot.setElementToPosition(freePos, this.player);
        
        // The marker stores the slot the player actually received, so the saved ghost starts from
        // there.
        gMaker.setPosition(freePos);
        gMaker.setShip(GameManager.Instance.player.CurrentIndex);
        gMaker.setTrack(GameManager.Instance.CurrentModel.CurentTrackIndex);
        var enemyIndex = 0;
        // Free slots are filled in order from fakeGhostModels, so that list needs at least as many
        // entries as there are free slots; enemyIndex also picks the nitro entry, e.g. the third
        // enemy (index 2) uses the entry whose EnemyIndex is 2.
        while (shipsRoot.HasFreePosition) {
            var profile = GameManager.Instance.multiplayer.fakeGhostModels[enemyIndex];
            // nitroSettings is null when the track has no list or no entry for this index, and
            // then StartNitroTime is left as it is.
            var nitroSettings = GameManager.Instance.CurrentModel.CurrentTrackComponent.EnemyStartNitroSettings == null ? null :
                                GameManager.Instance.CurrentModel.CurrentTrackComponent.EnemyStartNitroSettings.FirstOrDefault (spd => spd.EnemyIndex == enemyIndex);
            var sh = profile.initCurrentShip();
            changeShipToFakeGhost(sh);
            shipsRoot.setElementToFirstFreePosition(sh);
            if (nitroSettings != null) {
                sh.ShipMovement.StartNitroTime = nitroSettings.NitroSpeedUpTime;
            }
            enemyIndex ++;
        }
        Debug.Log(string.Format("Got {1} protocols and added enemies {0}", enemyIndex, (GameManager.Instance.CurrentModel as GhostModel).protocols.Count));
        // Ships are gathered only after all placement, so the array holds the ghosts, the player
        // and the fake enemies.
        this.ships = shipsRoot.GetComponentsInChildren<Ship>();
        foreach (Ship ship in this.ships) {
            // Ships with an empty name are shown as "Anonymous Player".
            if (String.IsNullOrEmpty(ship.name)) {
                ship.name = "Anonymous Player";
            }
            ship.Stats.LapChangeEvent += new RaceStats.LapHandler(this.lapChanged);
            ship.init(new DifficultLevel());
        }
        race.setRaceRuleReady(true);
        LevelLoader.Instance.RaceRules.PlayerHudReady += HandlePlayerHudReady;
    }

    private void HandlePlayerHudReady (object sender, System.EventArgs e)
    {
        LevelLoader.Instance.RaceRules.PlayerHudReady -= HandlePlayerHudReady;
        this.player.Hud.shipsAmountLabel.setText<int>(this.getShipCount());
        this.player.Hud.allLapsLabel.setText<int>(this.lapPerRace);
        // The quick shop button is hidden in this mode.
        this.player.Hud.QuickShopButton.gameObject.SetActive(false);
        this.OnFinalLapEvent += player.Hud.showFinalLap;
        foreach (Ship ship in this.ships) {
            this.player.Hud.EnemyInfoController.AddInfo(ship);
        }
    }

    public override void start()
    {
        this.player.Hud.shipsAmountLabel.setText<int>(this.getShipCount());
        this.player.Hud.allLapsLabel.setText<int>(this.lapPerRace);
        OnFinalLapEvent += player.Hud.showFinalLap;
        this.gMaker.IsRecording = true;
        this.gMaker.recording();
        foreach (Ship ship in this.ships) {
            ship.start();
        }
    }

    public override void endRace()
    {
        this.gMaker.IsRecording = false;
        this.gMaker.TotalTime = this.player.Stats.TotalTime;
        // The race is marked complete before the run is saved and OnEndRaceEvent fires.
        this.player.Stats.IsRaceCompleted = true;
        this.gMaker.save();
        if (this.OnEndRaceEvent != null) {
            this.OnEndRaceEvent();
        }
        this.OnFinalLapEvent -= player.Hud.showFinalLap;
        this.player.Hud.setCounting(LanguageManager.Instance.getValue("endRace"));
        this.player.Stats.LapChangeEvent -= new RaceStats.LapHandler(this.lapChanged);
        foreach (Ship ship in this.ships) {
            ship.stop();
        }
        // The game runs at a tenth of normal speed while the summary is shown.
        Time.timeScale = 0.1f;
        Player.Hud.ShowSingleRaceSummary(GameManager.Instance.loadMenu);
    }

    public override string[] getQuickShopFilters()
    {
        return ARace.NO_WEAPON_QUICKSHOP_ITEMS;
    }

    /// <summary>
    /// Strips a spawned enemy down to a fake ghost: Energy is destroyed if present, and Fight is
    /// destroyed as well; Unity carries out Destroy at the end of the frame, not at once.
    /// </summary>
    void changeShipToFakeGhost(Ship sh) {
        var en = sh.GetComponent<Energy> ();
        if (en != null) {
            UnityEngine.Object.Destroy (en);
        }
        UnityEngine.Object.Destroy (sh.GetComponent<Fight> ());
    }
}
