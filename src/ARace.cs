/*
 * Base for race rules. Subclasses place ships in init, run start and endRace, react to lap and
 * frag callbacks, and choose which quickshop items to offer. It holds the ships, the player ship,
 * the difficulty and the lap count. It also controls pausing through Time.timeScale and reports
 * each change on pauseStateChangedEvent. Network hooks such as MakeMaster and PlayerDisconnected
 * do nothing unless a subclass overrides them. ShowDifferenceInTimes keeps the leader's time
 * between calls so it can report the player's gap.
 */
using System;
using UnityEngine;

public abstract class ARace
{
	/// <summary>
	/// Defaults are a single lap with a countdown before the start; subclasses change these.
	/// </summary>
	protected int lapPerRace = 1;
	protected bool countBeforeRace = true;
	
	public AModeModel raceModel;
	
	/// <summary>
	/// Invoked with true when pause() stops time and with false when it resumes.
	/// </summary>
	public Action<bool> pauseStateChangedEvent;
	
	public delegate void OnEndRaceHandler();
	
	public OnEndRaceHandler OnEndRaceEvent;
	
	public delegate void FinalLapHandler();
	
	public FinalLapHandler OnFinalLapEvent;
	
	public Race Race;
	
	/// <summary>
	/// All items in quickshop.
	/// </summary>
	protected static string[] ALL_QUICKSHOP_ITEMS = {
		"rockets", "ammo", "mines", "nitros", "shields", "quick respawns",
		"1", "2", "3", "4",
		"ios1", "ios2", "ios3", "ios4",
		"world1", "world2", "world3", "world4", "world5", "world6", "world7",
		"ex01", "ex02", "ex03"
	};

	/// <summary>
	/// All items in quickshop exclude weapon.
	/// </summary>
	protected static string[] NO_WEAPON_QUICKSHOP_ITEMS = {
		"nitros", "shields", "quick respawns",
		"1", "2", "3", "4",
		"ios1", "ios2", "ios3", "ios4",
		"world1", "world2", "world3", "world4", "world5", "world6", "world7",
		"ex01", "ex02"
	};

	protected Ship[] ships;
	
	protected PlayerShip player;
	
	protected DifficultLevel difficultLevel;

	protected ShipStartPosition shipsRoot;
	
	public abstract void init(ShipStartPosition shipsRoot);
	
	public abstract void start();
	
	public abstract void endRace();
	
	public virtual void lapChanged(int lap, Ship ship) {}
	
	public virtual void shipFraged(int frag, Ship ship) {}

	public abstract string[] getQuickShopFilters();

	// Subclasses look scene objects up as a MonoBehaviour would.
	protected static UnityEngine.Object FindObjectOfType(Type type) { return UnityEngine.Object.FindObjectOfType(type); }

	protected static UnityEngine.Object[] FindObjectsOfType(Type type) { return UnityEngine.Object.FindObjectsOfType(type); }

	protected static T[] FindObjectsOfType<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType<T>(); }

	public virtual void MakeMaster()
	{
	}

	public virtual void DisconnectedFromServer()
	{
	}

	public virtual void AllPlayersReady()
	{
	}

	public virtual void PlayerDisconnected(int playerId)
	{
	}

	public virtual void PlaceConfirmed()
	{
	}

	public bool IsPaused
	{
		get
		{
			// Paused means below 0.1, a looser bound than the 0.01 that pause() uses to decide
			// whether to resume.
			return Time.timeScale < 0.1f;
		}
	}

	public RacePositionChecker PositionChecker { get; protected set; }

	/// <summary>
	/// While true, pause() always sets timeScale to 0 and never resumes.
	/// </summary>
	public static bool KEEP_PAUSING = false;

	/// <summary>
	/// Total time of the last non-player ship seen in first place by ShowDifferenceInTimes; it
	/// starts at 0.
	/// </summary>
	float lastLapBestTime;

	protected void ShowDifferenceInTimes( Ship ship )
	{
		// Places are refreshed first so that Stats.Place is current for the checks below.
		Race.ForceCheckPlace();
		if( ship == player )
		{
			// A trailing player sees the gap to the last recorded leader time: a leader at 60.0
			// and a player at 62.5 shows 2.5. This needs the leader's call to come before the
			// player's.
			if( ship.Stats.Place != 1 )
			{
				player.Hud.ShowTimeToBestPlayer( ship.Stats.TotalTime - lastLapBestTime );
			}
			else
			{
				player.Hud.ShowBestTime();
			}
		}
		else if( ship.Stats.Place == 1 )
		{
			lastLapBestTime = ship.Stats.TotalTime;
		}
	}
	
	public int LapPerRace
	{
		get
		{
			return lapPerRace;
		}
		
		set
		{
			lapPerRace = value;
		}
	}
	
	public DifficultLevel DifficultLevel
	{
		get {
			return difficultLevel;
		}
		set {
			difficultLevel = value;
		}
	}
	
	public int getShipCount()
	{
		return ships.Length;
	}
	
	public PlayerShip Player
	{
		get
		{ 
			return player; 
		}
	}
	
	public Ship[] Ships
	{
		get
		{
			return ships;
		}
	}
	
	public virtual void pause()
	{
		// Resumes only when time is stopped and KEEP_PAUSING is off; in every other case,
		// including an already paused game with KEEP_PAUSING on, timeScale becomes 0.
		if( !KEEP_PAUSING && Time.timeScale < 0.01f )
		{
			Time.timeScale = 1.0f;
			if( null != pauseStateChangedEvent )
				pauseStateChangedEvent( false );
		}
		else
		{
			Time.timeScale = 0.0f;
			if( null != pauseStateChangedEvent )
				pauseStateChangedEvent( true );
		}
	}
	
	public ShipStartPosition ShipsRoot {
		get {
			return shipsRoot;
		}
		set {
			shipsRoot = value;
		}
	}
	
	public bool CountBeforeRace
	{
		get {
			return countBeforeRace;
		}
		protected set {
			countBeforeRace = value;
		}
	}
}
