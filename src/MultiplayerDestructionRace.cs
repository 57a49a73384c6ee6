/*
 * Runs a networked three-lap race with weapons, where places are decided by a destruction-based
 * position checker. init creates the local ship, removes barrier keys, takes the master role when
 * the server reports it, and waits for the HUD. Closing the quick shop starts the multiplayer
 * game. AllPlayersReady gathers the ships, resets their destruction counts, grants ammunition and
 * refreshes the HUD. Lap and frag events of ships owned here are sent as remote calls through
 * their networked objects, and PlaceConfirmed records achievements, fires OnEndRaceEvent and shows
 * the summary. As master, the race fills the field with AI ships up to five participants and takes
 * over the objects of AI or disconnected players.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class MultiplayerDestructionRace : ARace, IDestructionRace     {
    /// <summary>
    /// Set in AllPlayersReady to one fewer than the number of ships.
    /// </summary>
    private int shipsToDestroy;
    /// <summary>
    /// Set by MakeMaster so that its setup runs at most once.
    /// </summary>
    public bool WasInitialized;
    /// <summary>
    /// Rebuilt in AllPlayersReady with a count of zero for each ship.
    /// </summary>
    public Dictionary<Ship, int> DestructionsPerShip = new Dictionary<Ship, int> ();
    public DestructionRacePositionChecker FinalPositionchecker = new DestructionRacePositionChecker();

    public MultiplayerDestructionRace() {
        lapPerRace = 3;
        difficultLevel = new DifficultLevel();
    }

    #region IDestructionRace implementation
    /// <summary>
    /// The explicit interface members return the same public fields.
    /// </summary>
    Dictionary<Ship, int> IDestructionRace.DestructionsPerShip {
        get {
            return DestructionsPerShip;
        }
    }

    DestructionRacePositionChecker IDestructionRace.FinalPositionchecker {
        get {
            return FinalPositionchecker;
        }
    }
    #endregion
    /// <summary>
    /// False from init until start; MakeMaster uses it to decide between creating AI ships and
    /// taking over existing ones.
    /// </summary>
    public bool IsRaceStared { get; set; }

    /// <summary>
    /// Places are first computed by the destruction checker, then physical places are computed on
    /// their own by a fresh RacePositionChecker, and after that the HUD sum-up is refreshed.
    /// </summary>
    public void updatePositionCheck(Ship[] ships) {
        FinalPositionchecker.checkPlace(ships);
        var placeChecker = new RacePositionChecker();
        placeChecker.checkPhysicalPlaceIndependently(ships);
        player.Hud.DestructionRaceSumUp.Refresh();
    }

	public override void lapChanged (int lap, Ship ship)
	{
        // On any ship's lap change, every ship's gun ammo is raised to at least 100 and its
        // rockets to at least 6, and larger amounts are kept.
        foreach (var checkedShip in ships) {
            if (checkedShip.ShipFight.gun.Ammo < 100) {
                checkedShip.ShipFight.gun.Ammo = 100;
            }
            if (checkedShip.ShipFight.rockets.Ammo < 6) {
                checkedShip.ShipFight.rockets.Ammo = 6;
            }
        }

        // For the finishing lap, only the first locally owned networked ship matching the
        // finishing ship sends CheckPosition with the server time; for ships owned elsewhere
        // nothing is sent.
        if (lap == lapPerRace + 1) {
            var checkableObjects = GameManager.Instance.server.MultiplayerGame.MultiplayerObjects.Where (obj => obj.IsMyObject);
            foreach (var checkableObject in checkableObjects) {
                if (checkableObject is MultiplayerShip && (checkableObject as MultiplayerShip).Ship == ship) {
                    checkableObject.CallRemoteFunction("CheckPosition", GameManager.Instance.server.ServerTime);
                    break;
                }
            }
		} else {
            ShowDifferenceInTimes(ship);
        }
        if (ship == this.player)
        {
            if (lap == this.lapPerRace && this.lapPerRace != 1 && OnFinalLapEvent != null)
            {
                OnFinalLapEvent();
            }
            if (lap == this.lapPerRace + 1)
            {
                endRace();
            }

        }
    }

	/// <summary>
	/// Frags are forwarded the same way: only the locally owned networked object of this ship sends
	/// its frag count.
	/// </summary>
	public override void shipFraged (int farg, Ship ship)
	{
        var structuralObjects = GameManager.Instance.server.MultiplayerGame.MultiplayerObjects.Where(obj => obj.IsMyObject);
		foreach (var structuralObject in structuralObjects) {
            if (structuralObject is MultiplayerShip && (structuralObject as MultiplayerShip).Ship == ship) {
                structuralObject.CallRemoteFunction("CheckFrags", ship.Stats.Frag);
                break;
            }
		}
	}

	public override void init (ShipStartPosition shipsRoot)
	{
        // When the race ends, the final checker becomes the position checker again and places are
        // recomputed over Ships.
        OnEndRaceEvent += delegate {
            PositionChecker = FinalPositionchecker;
            FinalPositionchecker.checkPlace(this.Ships);
        };
        this.PositionChecker = FinalPositionchecker;
        int index = 0;
        IsRaceStared = false;
        LevelLoader.Instance.Cutscene.HideWhenQuickMenu = false;
        // ShipsRoot is stored before MakeMaster can run, because MakeMaster returns early while it
        // is null.
        this.ShipsRoot = shipsRoot;
        MultiplayerProfile multiplayerProfile = new MultiplayerProfile (GameManager.Instance.player);
        this.player = (PlayerShip)multiplayerProfile.initCurrentShip();

        Race race = (Race)FindObjectOfType(typeof(Race));

        BarrierKey[] barrierKeys = (BarrierKey[])FindObjectsOfType(typeof(BarrierKey));
        race.RemoveBonuses(barrierKeys);
        foreach (BarrierKey barrierKey in barrierKeys)
        {

			UnityEngine.Object.Destroy(barrierKey.gameObject);
		}

		if (GameManager.Instance.server.MultiplayerGame.IsMaster) {
			MakeMaster ();
		}
        LevelLoader.Instance.RaceRules.PlayerHudReady += HandlePlayerHudReady;
        LevelLoader.Instance.RaceRules.setRaceRuleReady(true);
	}

    void HandlePlayerHudReady (object sender, System.EventArgs e)
    {
        this.player.Hud.QuickShop.OnShowChangeEvent += quickMenuClosed;
        LevelLoader.Instance.RaceRules.PlayerHudReady -= HandlePlayerHudReady;
        this.player.Hud.allLapsLabel.setText<int>(this.lapPerRace);
        this.OnFinalLapEvent += player.Hud.showFinalLap;
    }

    void HandleFragged (Ship ship)
    {
        Race.ForceUpdateShipPositionsAndUpdateOnHUD();
        player.Hud.DestructionRaceSumUp.Refresh();
    }



    private void quickMenuClosed(bool show) {
		// The event also fires when the shop opens; the game starts only when it closes.
		if (show) {
			return;
		}
        LevelLoader.Instance.QuickShop.OnShowChangeEvent -= quickMenuClosed;
		Debug.Log ("Starting Game");
		GameManager.Instance.server.MultiplayerGame.Start ();
	}

    public override void start()
    {
        IsRaceStared = true;
        foreach (Ship ship in this.ships) {
            ship.start();
            // Weapons are put on cooldown right after each ship starts.
            ship.ShipFight.cooldownOnWeapons();
        }
    }

    public override void AllPlayersReady()
    {
        DestructionsPerShip.Clear();
        // Ships are gathered here, once all players are ready, so the list covers every ship under
        // shipsRoot at that moment.
        ships = shipsRoot.GetComponentsInChildren<Ship>();
        foreach (var ship in ships) {
            DestructionsPerShip.Add(ship, 0);
            player.Hud.DestructionRaceSumUp.Add(ship);
            player.Hud.EnemyInfoController.AddInfo(ship);
            ship.ShipFight.gun.Ammo += 100;
            // Rockets rise to the next multiple of three above the current count, with a minimum
            // of 6: 4 becomes 6, 6 becomes 9, 7 becomes 9, and 0 becomes 6.
            var rocketleftover = ship.ShipFight.rockets.Ammo % 3;
            var depletedrockets = 3
                                  - rocketleftover;
            ship.ShipFight.rockets.Ammo = Mathf.Max(6, ship.ShipFight.rockets.Ammo + depletedrockets);
        }
        shipsToDestroy = ships.Length - 1;
        player.Hud.shipsAmountLabel.setText<int>(getShipCount());
        LevelLoader.Instance.Cutscene.endCutscene();
        LevelLoader.Instance.RaceRules.setRaceRuleReady(true);
        new RacePositionChecker().checkPhysicalPlaceIndependently(ships);
        Race.ForceUpdateShipPositionsAndUpdateOnHUD();
        player.Hud.DestructionRaceSumUp.Refresh();
    }

    public override void endRace() {
        // endRace only detaches the final-lap notice and shows the end text; results are handled
        // in PlaceConfirmed.
        OnFinalLapEvent -= player.Hud.showFinalLap;
        player.Hud.setCounting(LanguageManager.Instance.getValue("endRace"));
    }

    public override void PlaceConfirmed ()
    {
        GameManager.Instance.AchievementManager.NeverAlone.Played = true;
        GameManager.Instance.AchievementManager.OnlineRacer.Played += 1;
        GameManager.Instance.AchievementManager.TrueHunter.Played += 1;
        GameManager.Instance.AchievementManager.AddictedToSpeed.Played += 1;
        LevelLoader.Instance.ShowCutscenes();
        GameManager.Instance.CurrentModel.RaceRules.Player.Hud.EnemyInfoController.DisableInfos();
        Player.Hud.hide();
        if (OnEndRaceEvent != null) {
            OnEndRaceEvent();
        }
        // TrueWinner counts as won only when the player finishes first.
        GameManager.Instance.AchievementManager.TrueWinner.Won = Player.Stats.Place == 1;

        // Closing the summary leaves the multiplayer game and then loads the menu.
        Player.Hud.ShowMultiplayerRaceSummary(delegate {
            GameManager.Instance.server.MultiplayerGame.ExitGame();
            GameManager.Instance.loadMenu();
        });
    }

    public override string[] getQuickShopFilters() {
       return ARace.ALL_QUICKSHOP_ITEMS;
    }

    public override void MakeMaster ()
    {
        Debug.Log("Making Masetr");
        // Returns when ShipsRoot is not set yet or the master setup has already run.
        if (ShipsRoot == null || WasInitialized) {

            Debug.Log("Stop! already initialized Masetr");
            return;
        }
        WasInitialized = true;
        if (!IsRaceStared) {
            var currentObjects = GameManager.Instance.server.MultiplayerGame.MultiplayerObjects;
            // AI count is 5 minus the number of players, never below 0; with 2 players, 3 AI ships
            // get indices 2, 3 and 4, enemy profiles are reused in a cycle, and the difficulty
            // index is 2 when GameDeployType is 0 and 0 otherwise.
            var aiToCreateCount = Math.Max(0, 5 - GameManager.Instance.server.MultiplayerGame.NumberOfPlayers);
            for (var i = 0; i < aiToCreateCount; i++) {
                Debug.Log(string.Format("Create AI:{0}", i));
                var aiProfile = new MultiplayerAIProfile (GameManager.Instance.singlePlayer.Enemies [i % GameManager.Instance.singlePlayer.Enemies.Count()], GameManager.Instance.singlePlayer.diffLevels
				              
								[(
				int)GameManager.Instance.GameDeployType == 0
					? 2
					: 0],
								GameManager.Instance.server.MultiplayerGame.NumberOfPlayers + i);
				aiProfile.initCurrentShip ();
			}
		} else {
			// Once the race has started, existing AI ships are taken over: ownership moves here,
			// they are switched to AI remotely and added to the HUD enemy info.
			var currentObjects = GameManager.Instance.server.MultiplayerGame.MultiplayerObjects;
			foreach (var go in currentObjects) {
				if (go is MultiplayerShip && (go as MultiplayerShip).IsAi) {
					go.SetOwnerToPlayer ();
					go.CallRemoteFunction ("SwitchToAI");
					player.Hud.EnemyInfoController.AddInfo ((go as MultiplayerShip).Ship);
				}
			}
        }
    }

	public override void PlayerDisconnected (int playerId)
	{
        // Every object owned by the disconnected player is taken over, but only ships are switched
        // to AI.
        var disconnectedObjects = GameManager.Instance.server.MultiplayerGame.MultiplayerObjects.Where(obj => 
                                  obj.OwnerId == playerId);
		foreach (var disconnectedObject in disconnectedObjects) {
            disconnectedObject.SetOwnerToPlayer();
			if (disconnectedObject is MultiplayerShip) {
                disconnectedObject.CallRemoteFunction("SwitchToAI");
			}
		}
	}

    public override void DisconnectedFromServer ()
    {
        GameManager.Instance.CurrentModel.quit();

        Debug.Log("You have been disconnected from server!");
    }

    /// <summary>
    /// Pausing has no effect in this mode.
    /// </summary>
    public override void pause ()
    {
    }
}
