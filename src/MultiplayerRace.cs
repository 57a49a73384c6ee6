/*
 * Runs the rules of a networked race. init builds the local player's ship from a multiplayer
 * profile, strips BarrierKey bonuses from the scene and from the Race's bonus list, and takes the
 * master role when the server reports this client as master. Once the HUD exists, closing the
 * quick shop starts the server-side game; AllPlayersReady then collects ships, ends the cutscene
 * and marks the rules ready so Race can begin its countdown. A finished ship's owner reports
 * CheckPosition with server time, and PlaceConfirmed later shows the summary and exits to the
 * menu.
 */
using UnityEngine;
using System.Linq;
using System;

public class MultiplayerRace : ARace
{
	/// <summary>
	/// Guards MakeMaster so its AI spawning or takeover runs at most once, and only after ShipsRoot
	/// has been set.
	/// </summary>
	public bool WasInitialized;
	/// <summary>
	/// False from init until start(); MakeMaster uses it to choose between spawning new AI ships
	/// and taking over existing ones.
	/// </summary>
	public bool IsRaceStared { get; set; }

	public MultiplayerRace()
	{
		lapPerRace = 3;
		difficultLevel = new DifficultLevel();
	}

	public override void lapChanged(int lap, Ship ship)
	{
		// Lap lapPerRace + 1 means the ship has just finished, e.g. lap 4 in a 3-lap race. Only
		// the object this client owns that wraps this ship sends CheckPosition, and the loop stops
		// at the first match.
		if (lap == lapPerRace + 1)
		{
			var mpObjects = GameManager.Instance.server.MultiplayerGame.MultiplayerObjects.Where(obj => obj.IsMyObject);

			foreach (var mpObj in mpObjects)
			{
				if (mpObj is MultiplayerShip && ((MultiplayerShip)mpObj).Ship == ship)
				{
					mpObj.CallRemoteFunction("CheckPosition", GameManager.Instance.server.ServerTime);
					break;
				}
			}
		}
		else
		{
			ShowDifferenceInTimes(ship);
		}
		if (ship == player)
		{
			// The final-lap event fires on entering the last lap and is skipped for one-lap races.
			if (lap == lapPerRace && lapPerRace != 1 && OnFinalLapEvent != null)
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
		IsRaceStared = false;
		LevelLoader.Instance.Cutscene.HideWhenQuickMenu = false;

		this.ShipsRoot = shipsRoot;

		MultiplayerProfile masterProfile = new MultiplayerProfile(GameManager.Instance.player);
		player = (PlayerShip)masterProfile.initCurrentShip();
		
		// BarrierKey bonuses are removed from Race's list before being destroyed, so
		// Race.playerNextLap does not call show() on destroyed objects.
		var race = (Race)UnityEngine.Object.FindObjectOfType(typeof(Race));
		var bonusesToDelete = (BarrierKey[])UnityEngine.Object.FindObjectsOfType(typeof(BarrierKey));
		race.RemoveBonuses(bonusesToDelete);
		foreach (var bonus in bonusesToDelete)
		{
			UnityEngine.Object.Destroy(bonus.gameObject);
		}

		// ShipsRoot is already set and IsRaceStared is false here, so a master client spawns AI
		// ships.
		if (GameManager.Instance.server.MultiplayerGame.IsMaster)
		{
			MakeMaster();
		}
		// Race raises PlayerHudReady in Awake right after calling init, so this handler runs once
		// the player's HUD has been created.
		LevelLoader.Instance.RaceRules.PlayerHudReady += HandlePlayerHudReady;
	}

	/// <summary>
	/// Runs one time because it unsubscribes itself. It wires quick-shop closing to the game start,
	/// shows the lap count and routes the final-lap event to the HUD.
	/// </summary>
	void HandlePlayerHudReady (object sender, EventArgs e)
	{
		player.Hud.QuickShop.OnShowChangeEvent += quickMenuClosed;
		LevelLoader.Instance.RaceRules.PlayerHudReady -= HandlePlayerHudReady;
		player.Hud.allLapsLabel.setText(lapPerRace);
		OnFinalLapEvent += player.Hud.showFinalLap;
	}

	/// <summary>
	/// Only a hide (show == false) starts the server game. The waiting label stays visible until
	/// AllPlayersReady hides it.
	/// </summary>
	void quickMenuClosed(bool show)
	{
		if (show)
			return;

		LevelLoader.Instance.QuickShop.OnShowChangeEvent -= quickMenuClosed;
		Debug.Log("Starting Game");
		GameManager.Instance.server.MultiplayerGame.Start();
		player.Hud.ShowWaitingLabel(true);
	}

	public override void start()
	{
		IsRaceStared = true;
		//Server said that we can start. Initiate ships.
		foreach (Ship ship in ships)
		{
			ship.start();
		}
	}

	public override void AllPlayersReady()
	{
		// Ships are gathered here, after all players are reported ready, rather than in init.
		ships = (shipsRoot).GetComponentsInChildren<Ship>();
		//Init Infos over car
		foreach (var ship in ships)
			player.Hud.EnemyInfoController.AddInfo(ship);

		player.Hud.shipsAmountLabel.setText(getShipCount());

		LevelLoader.Instance.Cutscene.endCutscene();

		//Notify to start counting when cutscene removed
		LevelLoader.Instance.RaceRules.setRaceRuleReady(true);

		player.Hud.ShowWaitingLabel(false);

	}

	/// <summary>
	/// Only updates the HUD. Final results arrive later through PlaceConfirmed.
	/// </summary>
	public override void endRace()
	{
		OnFinalLapEvent -= player.Hud.showFinalLap;

		//Tell to GUI that race is end
		player.Hud.setCounting(LanguageManager.Instance.getValue("endRace"));

		//Now server should tell as that race is done
	}

	public override void PlaceConfirmed()
	{
		// TrueWinner is evaluated after OnEndRaceEvent, whose Race handler runs a final place
		// check. Leaving the summary exits the server game before loading the menu.
		GameManager.Instance.AchievementManager.NeverAlone.Played = true;
		GameManager.Instance.AchievementManager.OnlineRacer.Played++;
		GameManager.Instance.AchievementManager.TrueHunter.Played++;
		GameManager.Instance.AchievementManager.AddictedToSpeed.Played++;
		LevelLoader.Instance.ShowCutscenes();
		GameManager.Instance.CurrentModel.RaceRules.Player.Hud.EnemyInfoController.DisableInfos();
		Player.Hud.hide();
		if (OnEndRaceEvent != null)
		{
			OnEndRaceEvent();
		}
		GameManager.Instance.AchievementManager.TrueWinner.Won = Player.Stats.Place == 1;
		Player.Hud.ShowMultiplayerRaceSummary(() =>
		                                      {
												  GameManager.Instance.server.MultiplayerGame.ExitGame();
												  GameManager.Instance.loadMenu();
		                                      });
	}

	public override string[] getQuickShopFilters()
	{
		return ARace.ALL_QUICKSHOP_ITEMS;
	}

	public override void MakeMaster()
	{
		Debug.Log("Making Masetr");
		if (ShipsRoot == null || WasInitialized)
		{
			Debug.Log("Stop! already initialized Masetr");
			return;
		}
		WasInitialized = true;
		if (!IsRaceStared)
		{
			var objects = GameManager.Instance.server.MultiplayerGame.MultiplayerObjects;
			// Fills the field up to 5 ships. For example, 2 players give 3 AI ships in slots 2, 3
			// and 4; Math.Max yields 0 AI at 5 or more players. Enemies are picked round-robin by
			// i % count. Difficulty index 2 is used when the deploy type is GameType.ChinaF2P, and
			// index 0 otherwise.
			var aiToCreate = Math.Max(0, 5 - GameManager.Instance.server.MultiplayerGame.NumberOfPlayers);
			for (int i = 0; i < aiToCreate; i++)
			{
				Debug.Log(string.Format("Create AI:{0}", i));
				var ai = new MultiplayerAIProfile(GameManager.Instance.singlePlayer.Enemies[i % GameManager.Instance.singlePlayer.Enemies.Count()], GameManager.Instance.singlePlayer.diffLevels[GameManager.Instance.GameDeployType == GameType.ChinaF2P ? 2 : 0], GameManager.Instance.server.MultiplayerGame.NumberOfPlayers + i);
				ai.initCurrentShip();
			}
		}
		else
		{
			// Once the race is running, this master takes ownership of every AI ship, switches it
			// to AI control and adds its HUD info.
			var objects = GameManager.Instance.server.MultiplayerGame.MultiplayerObjects;
			foreach (var obj in objects)
			{
				if (obj is MultiplayerShip && ((MultiplayerShip)obj).IsAi)
				{
					obj.SetOwnerToPlayer();
					obj.CallRemoteFunction("SwitchToAI");
					player.Hud.EnemyInfoController.AddInfo(((MultiplayerShip)obj).Ship);
				}
			}
		}
	}

	public override void PlayerDisconnected(int playerId)
	{
		// Every object owned by the leaving player is reassigned to this client; only ships are
		// told to switch to AI.
		var objects = GameManager.Instance.server.MultiplayerGame.MultiplayerObjects.Where(obj => obj.OwnerId == playerId);
		foreach (var obj in objects)
		{
			obj.SetOwnerToPlayer();
			if (obj is MultiplayerShip)
			{
				obj.CallRemoteFunction("SwitchToAI");
			}
		}
	}

	public override void DisconnectedFromServer()
	{
		GameManager.Instance.CurrentModel.quit();
		Debug.Log("You have been disconnected from server!");
	}

	public override void pause()
	{
	}
}
