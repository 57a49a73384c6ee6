/*
 * Drives a race scene. Awake registers the component with LevelLoader, takes the rules from the
 * current mode and initialises them, then builds the player's camera and HUD, raises
 * PlayerHudReady and subscribes to lap, end and final-lap events. The countdown starts only when
 * both setRaceRuleReady and setCutsceneReady have set their flags true. It plays 3-2-1-GO with the
 * start cameras, calls startRace and unlocks weapons after DontFireTime. While the race runs,
 * checkingPlace re-ranks ships every 0.25 s, and raceEndedHandler stops the loop and does a final
 * ranking.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System;
using System.Collections.Generic;

public class Race : MonoBehaviour
{
	
	public ShipStartPosition shipsRoot;
	public RaceCamera camPrefab;
	public HUD hudPrefab;
	public QuickMenu qMenuPrefab;
	public GameObject bonusesNode;
	public GameObject ReplayCamsNode;
	public Color SkyboxTintColor = Color.gray;
	/// <summary>
	/// Raised when player hud is ready
	/// </summary>
	public event EventHandler PlayerHudReady;
	/// <summary>
	/// Shown again on every player lap. RemoveBonuses trims this list.
	/// </summary>
	private ABonus[] bonuses;
	private bool isRaceRunning;
	
	private RacePositionChecker raceTimer;
	private ARace raceRules;
	private AModeModel raceMode;
	private QuickShop quickShop;
	
	public AudioClip ping;
	public AudioClip pong;
	
	public StartCam FirstStartCam;
	public StartCam SecondStartCam;
	public StartCam ThirdStartCam;
	
	/// <summary>
	/// Static, so it is shared by all instances. It is set to Time.timeSinceLevelLoad when
	/// startRace runs.
	/// </summary>
	protected static float startTime;
	
	private bool isRaceRuleReady;
	private bool isCutsceneReady;
	public bool Glow11ReuseDepthBuffer;

	void Awake()
	{
		LevelLoader.Instance.RaceRules = this;
		bonuses = bonusesNode.GetComponentsInChildren<ABonus>();
		raceMode = GameManager.Instance.CurrentModel;
		raceRules = raceMode.RaceRules;
		// An exact type comparison, so subclasses of BenchmarkRace take the first branch.
		// Benchmark races mute the ships' audio; other races clear the temporary sound, music and
		// vibration mutes.
		if (raceRules.GetType() != typeof(BenchmarkRace))
		{
			GameManager.Instance.settings.IsSoundTemporaryMuted = false;
			GameManager.Instance.settings.IsMusicTemporaryMuted = false;
			GameManager.Instance.settings.IsVibrationTeporaryOff = false;
		}
		else
		{
			var shipsAudio = shipsRoot.GetComponent<AudioSource>();
			if(null != shipsAudio)
			{
				shipsAudio.playOnAwake = false;
				shipsAudio.mute = true;
			}
		}
		// Race must be assigned and init called before PositionChecker is read, because init
		// creates it.
		raceRules.Race = this;
		raceRules.init(shipsRoot);
		raceTimer = raceRules.PositionChecker;
		raceRules.Player.initPlayersGUI(camPrefab, hudPrefab);
		raceRules.Player.Cam.GetComponent<Skybox>().material.SetColor("_Tint", SkyboxTintColor);
		// Raised after the player's GUI exists, so handlers subscribed during init can use the
		// Hud.
		OnPlayerHudReady(EventArgs.Empty);

		raceRules.Player.Stats.LapChangeEvent += playerNextLap;
		raceRules.OnEndRaceEvent += raceEndedHandler;
		raceRules.OnFinalLapEvent += lastLapHandler;

		GameManager.Instance.quickShop.PlayerShip = raceRules.Player;
		RaceSfxPlayer.Instance.RefreshSounds();

		var glow11 = FindObjectOfType<Glow11.Glow11>();
		if (null != glow11 && glow11.enabled)
		{
			glow11.reuseDepth = Glow11ReuseDepthBuffer;
		}

		raceRules.Player.Hud.currentPositionLabel.setText(raceRules.Player.Stats.StartingPlace);
	}

	/// <summary>
	/// Unsubscribes so the rules object no longer calls into this destroyed component.
	/// </summary>
	void OnDestroy()
	{
		raceRules.Player.Stats.LapChangeEvent -= playerNextLap;
		raceRules.OnEndRaceEvent -= raceEndedHandler;
		raceRules.OnFinalLapEvent -= lastLapHandler;
	}

	protected virtual void OnPlayerHudReady(EventArgs e)
	{
		var handler = PlayerHudReady;
		if (handler != null) handler(this, e);
	}

	/// <summary>
	/// Any player lap change re-shows every remaining bonus; the arguments are unused.
	/// </summary>
	private void playerNextLap(int lap, Ship ship)
	{
		foreach (var bonus in bonuses)
		{
			bonus.show();
		}
	}

	public void RemoveBonuses(ABonus[] bonusesToRemove)
	{
		// Except also drops duplicates and keeps the first-occurrence order.
		bonuses = bonuses.Except(bonusesToRemove).ToArray();
	}
	
	public static float StartTime
	{
		get {return startTime;}
	}

	
	/// <summary>
	/// Ranks the ships with the current comparer and shows the 1-based index of the first
	/// PlayerShip, e.g. 3 when it sorts third. Stats.Place is not changed.
	/// </summary>
	public void ForceUpdateShipPositionsAndUpdateOnHUD()
	{
		IOrderedEnumerable<Ship> shipsInOrder;
		if (raceRules is IDestructionRace)
		{
			shipsInOrder = raceRules.Ships.OrderBy(s => s, ((IDestructionRace)raceRules).FinalPositionchecker);
		}
		else
		{
			shipsInOrder = raceRules.Ships.OrderBy(s => s, raceTimer);
		}
		for (int i = 0; i < shipsInOrder.Count(); i++)
		{
			if (shipsInOrder.ElementAt(i) is PlayerShip)
			{
				raceRules.Player.Hud.currentPositionLabel.setText(i + 1);
				break;
			}
		}
	}
	
	public void startRace()
	{
		isRaceRunning = true;
		// Set before the rules start the ships.
		startTime = Time.timeSinceLevelLoad;
		raceRules.start();
		foreach(var ship in raceRules.Ships)
		{
			// Each ship's energy and shield markers are pointed at the player.
			if (ship.ShipEnergy.markers != null)
			{
				ship.ShipEnergy.markers.Player = raceRules.Player;
			}
			if (ship.ShipEnergy.shieldMarkers != null)
			{
				ship.ShipEnergy.shieldMarkers.Player = raceRules.Player;
			}
		}
		StartCoroutine(checkingPlace());
	}
	

	private void startCounting()
	{
		// Called by both ready setters, so whichever flag arrives second starts the countdown.
		if (isRaceRuleReady && isCutsceneReady)
		{
			raceRules.Player.Hud.show();
			StartCoroutine(counting());
		}
	}
	
	IEnumerator counting()
	{
		raceRules.Player.InitHUD();
		if (raceRules.CountBeforeRace)
		{
			// Checked again after every wait because the rules, player or HUD may be gone by the
			// time the coroutine resumes.
			if (raceRules == null || raceRules.Player == null || raceRules.Player.Hud == null)
				yield break;
			raceRules.Player.Hud.setCounting(3);
			RaceSfxPlayer.Instance.playInterruptedSound(ping, PoolManager.Instance.raceCountdownVol);
			if (FirstStartCam != null)
				FirstStartCam.Activate();
			yield return new WaitForSeconds(1f);
			if (raceRules == null || raceRules.Player == null || raceRules.Player.Hud == null)
				yield break;
			raceRules.Player.Hud.setCounting(2);
			RaceSfxPlayer.Instance.playInterruptedSound(ping, PoolManager.Instance.raceCountdownVol);
			if (FirstStartCam != null)
				FirstStartCam.Deactivate();
			if (SecondStartCam != null)
				SecondStartCam.Activate();
			yield return new WaitForSeconds(1f);
			if (raceRules == null || raceRules.Player == null || raceRules.Player.Hud == null)
				yield break;
			raceRules.Player.Hud.setCounting(1);
			RaceSfxPlayer.Instance.playInterruptedSound(ping, PoolManager.Instance.raceCountdownVol);
			if (SecondStartCam != null)
				SecondStartCam.Deactivate();
			if (ThirdStartCam != null)
				ThirdStartCam.Activate();
			yield return new WaitForSeconds(1f);
			if (raceRules == null || raceRules.Player == null || raceRules.Player.Hud == null)
				yield break;
			if (ThirdStartCam != null)
				ThirdStartCam.Deactivate();
			raceRules.Player.Hud.setCounting("GO");
			RaceSfxPlayer.Instance.playInterruptedSound(pong, PoolManager.Instance.raceCountdownVol);
		}
		// When CountBeforeRace is false, the race starts without a countdown.
		startRace();
		// Weapons stay locked for DontFireTime seconds after the start.
		yield return new WaitForSeconds(GameManager.Instance.CurrentModel.DontFireTime);
		if (raceRules == null || raceRules.Player == null || raceRules.Player.Hud == null)
			yield break;
		raceRules.Player.Hud.LockWeapons(false);
	}


	
	IEnumerator checkingPlace()
	{
		// The loop ends on the first wake-up after raceEndedHandler clears isRaceRunning.
		while (isRaceRunning)
		{
			if (raceRules is IDestructionRace)
			{
				((IDestructionRace)raceRules).updatePositionCheck(raceRules.Ships);
			}
			else
			{
				raceTimer.checkPlace(raceRules.Ships);
			}
			yield return new WaitForSeconds(0.25f);
		}
	}
	
	private void raceEndedHandler()
	{
		EventSoundManager.Instance.playRaceComplete();
		// The final ranking runs synchronously so checkScore sees the final places.
		isRaceRunning = false;
		if (raceRules is IDestructionRace)
		{
			((IDestructionRace)raceRules).updatePositionCheck(raceRules.Ships);
		}
		else
		{
			raceTimer.checkPlace(raceRules.Ships);
		}
		raceMode.checkScore();
		if (ReplayCamsNode != null)
			ReplayCamsNode.SetActive(true);
	}
	
	private void lastLapHandler()
	{
		EventSoundManager.Instance.playFinalLap();
	}
	
	public AModeModel RaceMode
	{
		get { return raceMode; }
	}

	public ARace RaceRules
	{
		get { return raceRules; }
	}
	
	public QuickShop QuickShop
	{
		get
		{
			return quickShop;
		}
		set
		{
			quickShop = value;
			// Assigning a quick shop applies the rules' item filters, so RaceRules must already be
			// set.
			quickShop.Filters = RaceRules.getQuickShopFilters();
		}
	}

	public void setRaceRuleReady(bool ready)
	{
		isRaceRuleReady = ready;
		startCounting();
	}

	public void setCutsceneReady(bool ready)
	{
		isCutsceneReady = ready;
		startCounting();
	}

	public void ForceCheckPlace()
	{
		if (raceRules is IDestructionRace)
		{
			((IDestructionRace)raceRules).updatePositionCheck(raceRules.Ships);
		}
		else
		{
			raceTimer.checkPlace(raceRules.Ships);
		}
	}

	public void Update()
	{
		// Debug-only: holding F10 while the race runs forces a player win on every frame the key
		// is down.
		if (GameManager.Instance.Debug && isRaceRunning && Input.GetKey(KeyCode.F10))
		{
			ForcePlayerWin();
		}
	}

	private void ForcePlayerWin()
	{
		// Marking the race completed and forcing lap 100 puts the player first under the
		// finished-ship comparison before endRace runs.
		RaceRules.Player.Stats.IsRaceCompleted = true;
		RaceRules.Player.Stats.ForceLap(100);
		RaceRules.endRace();
	}
}
