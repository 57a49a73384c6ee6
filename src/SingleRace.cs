/*
 * Runs the rules of an offline race. init places the player and then each single-player enemy at
 * consecutive start positions, applies per-enemy start nitro from the track, subscribes lapChanged
 * and inits every ship with the difficulty, and marks the rules ready. Passing the final lap marks
 * a ship completed. The player's finish ends the race: OnEndRaceEvent is raised, ships are stopped
 * and unsubscribed, time slows to 0.1 and the summary leads to the menu.
 */
using UnityEngine;
using System.Linq;
using System;

[Serializable]
public class SingleRace : ARace
{
	
	public SingleRace()
	{
		lapPerRace = 3;
		difficultLevel = new DifficultLevel();
	}

	public SingleRace(int laps, DifficultLevel difficultLevel)
	{
		lapPerRace = laps;
		this.difficultLevel = difficultLevel;
	}



	private void lapChanged(int lap, Ship ship)
	{
		if (lap == lapPerRace + 1)
		{
			// Completed ships are ranked by TotalTime in RacePositionChecker.
			ship.Stats.IsRaceCompleted = true;
			ship.Stats.TotalTime = ship.Stats.TotalTime;
		}
		else
		{
			ShowDifferenceInTimes(ship);
		}
		if (ship == player)
		{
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
		// Position 0 is the player; enemies take positions 1..n in Enemies order.
		int pos = 0;
		
		//Ship player initing
		player = (PlayerShip)GameManager.Instance.player.initCurrentShip();
		shipsRoot.setElementToPosition(pos++, player);

		for (int i = 0; i < GameManager.Instance.singlePlayer.Enemies.Length; i++)
		{
			var aProfile = GameManager.Instance.singlePlayer.Enemies[i];
			// With no nitro settings, no enemy gets start nitro. Otherwise the first entry whose
			// EnemyIndex equals i applies, e.g. EnemyIndex 2 applies to the third enemy.
			var spSpeedup = GameManager.Instance.CurrentModel.CurrentTrackComponent.EnemyStartNitroSettings == null ?
							null :
							GameManager.Instance.CurrentModel.CurrentTrackComponent.EnemyStartNitroSettings.FirstOrDefault(spd => spd.EnemyIndex == i);
			var ship = aProfile.initCurrentShip();
			shipsRoot.setElementToPosition(pos++, ship);
			if (spSpeedup != null)
			{
				ship.ShipMovement.StartNitroTime = spSpeedup.NitroSpeedUpTime;
			}
		}
		
		ships = (shipsRoot).GetComponentsInChildren<Ship>();
		foreach(Ship ship in ships)
		{
			ship.Stats.LapChangeEvent += this.lapChanged;
			ship.init(difficultLevel);
		}
		// Called from inside Race.Awake, so only the cutscene flag is still needed before the
		// countdown.
		LevelLoader.Instance.RaceRules.setRaceRuleReady(true);
		LevelLoader.Instance.RaceRules.PlayerHudReady += HandlePlayerHudReady;
		
	}

	void HandlePlayerHudReady (object sender, EventArgs e)
	{
		LevelLoader.Instance.RaceRules.PlayerHudReady -= HandlePlayerHudReady;
		// Both the pause button and the quick shop button call pause on release.
		player.Hud.pauseButton.OnButtonUp += pause;
		player.Hud.QuickShopButton.OnButtonUp += pause;
		player.Hud.shipsAmountLabel.setText(getShipCount());
		player.Hud.allLapsLabel.setText(lapPerRace);
		OnFinalLapEvent += player.Hud.showFinalLap;
		foreach (var ship in ships)
			player.Hud.EnemyInfoController.AddInfo(ship);
		
	}

	public override void start()
	{
		foreach(Ship ship in ships)
		{
			ship.start();
		}
	}

	public override void endRace()
	{
		// The end event is raised first, so Race's handler ranks the ships before they are
		// stopped.
		if (OnEndRaceEvent != null)
		{
			OnEndRaceEvent();
		}
		OnFinalLapEvent -= player.Hud.showFinalLap;
		player.Hud.pauseButton.OnButtonUp -= pause;
		player.Hud.QuickShopButton.OnButtonUp -= pause;
		player.Hud.setCounting(LanguageManager.Instance.getValue("endRace"));
		foreach(Ship ship in ships)
		{
			ship.stop();
			ship.Stats.LapChangeEvent -= this.lapChanged;
		}
		// Slows time to 10% for the summary; nothing here restores it.
		Time.timeScale = 0.1f;
		Player.Hud.ShowSingleRaceSummary(GameManager.Instance.loadMenu);
	}
	
	public override string[] getQuickShopFilters()
	{
		return ARace.ALL_QUICKSHOP_ITEMS;
	}
}
