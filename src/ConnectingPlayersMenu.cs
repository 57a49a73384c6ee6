/*
 * Runs the lobby screen shown while a multiplayer match gathers players. Show subscribes to the
 * server's lobby events and to the GameStarting event of the mode chosen by gameType. Those
 * handlers rebuild the player rows, the countdown label, the ready button and the quick-join
 * button. The subscriptions last until the player confirms leaving through the Interceptor popup
 * or the mode raises GameStarting, and both paths call UsubscribeEvents. gameType must be set
 * before Show and kept until unsubscribing, because both pick the event source from it. While the
 * lobby is open, the listed key binds are blocked and the listed objects are hidden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ConnectingPlayersMenu : MonoBehaviour
{
	/// <summary>
	/// Chooses which controller under GameManager.Instance.multiplayer this lobby talks to: race
	/// uses multiplayer, destruction uses destructionM, killRace uses killMatch and chinaRace uses
	/// speedMatch.
	/// </summary>
	public enum multGameType
	{
		race,
		destruction,
		chinaRace,
		killRace
    }

	public multGameType gameType;

	public UILabel TimeLeftLabel;
	public MultiplayerPlayerName multiplayerPlayerNamePrefab;
	public UIGrid PlayersGrid;
	public UILabel ConnectedPlayersLabel;
	public PopupWindow PopupWindow;
	public HUDButton Interceptor;
	public HUDButton QuickJoinBtn;
	public HUDButton MultiplayerReady;


	#region time left
	public int waitForConnectingPlayers = 30;
	#endregion

	#region string key
	/// <summary>
	/// Keys for localized text: readyButtonKey and waitButtonKey label the ready toggle,
	/// readyToPlayKey and waitingToPlayKey end each player row, and exitQueueMsg is the leave
	/// popup's message.
	/// </summary>
	public string exitQueueMsg = "exitQueue";
	public string readyButtonKey = "multiplayerReady";
	public string waitButtonKey = "multiplayerWait";
	public string readyToPlayKey = "lobbyReadyToPlay";
	public string waitingToPlayKey = "lobbyWaintingToPlay";
	#endregion

	#region amount of players
	/// <summary>
	/// One row object per player added by AddPlayer, kept so ClearPlayers can destroy them before a
	/// rebuild.
	/// </summary>
	private List<GameObject> PlayerNameLabelList = new List<GameObject>();
	private bool isReady = false;
	#endregion

	#region anti quick reopen
	/// <summary>
	/// Real time at which the lobby was last left through the confirm popup; Show refuses to reopen
	/// within 0.01 s of it.
	/// </summary>
	private float timeWhenClosed = 0.0f;
	#endregion

	#region key bind
	[SerializeField]
	public UIButtonKeyBinding[] toBlock = new UIButtonKeyBinding[0];

	[SerializeField]
	public GameObject[] toDeactivate = new GameObject[0];
	#endregion


	/// <summary>
	/// Count of rows added since the last ClearPlayers; it drives the n/5 label, row names and
	/// places, and hides quick join once it is above 1.
	/// </summary>
	private int _connectedPlayers = 0;
	private string[] _names;
	/// <summary>
	/// True only when the server offered alternatives and at least one of them is an unlocked track
	/// other than the current one.
	/// </summary>
	private bool _alternativeRaceAvaialble;

	public void Start()
	{
		timeWhenClosed = 0.0f;

		// Leaving needs confirmation; the cancel delegate is empty, so declining keeps the lobby
		// open and subscribed.
		Interceptor.OnButtonUp += delegate
			{
				PopupWindow.ShowLocalizedPopup(delegate
					{
						// Teardown order: leave the server lobby, stop any countdown coroutine,
						// tween out, drop the event handlers, then deactivate, restore key binds
						// and stamp the close time.
						GameManager.Instance.server.MultiplayerGame.QuitLobby();
						FinishCounting();

						RuntimeUtils.TweenHierarchy(gameObject, false, 0);
						
						UsubscribeEvents();
						
						gameObject.SetActive(false);

						Unblock();

						timeWhenClosed = Time.realtimeSinceStartup;
					}, delegate
						{
						},
					exitQueueMsg);
			};
		// Sends the index of every unlocked track; with three tracks where only 0 and 2 are
		// unlocked it sends [0, 2].
		QuickJoinBtn.OnButtonUp += delegate
			{
				List<int> tracksToSend = new List<int>();

				for (int i = 0; i < GameManager.Instance.tracks.Length; ++i)
				{
					if (GameManager.Instance.tracks[i].isUnlocked)
					{
						tracksToSend.Add(i);
					}
				}

				GameManager.Instance.server.MultiplayerGame.QuickJoinGame(tracksToSend.ToArray());
			};


		// Toggles readiness and sends the new state to the server; while ready, the label shows
		// the wait text, offering the opposite action.
		MultiplayerReady.OnButtonUp += delegate
			{
				isReady = !isReady;
				MultiplayerReady.label.text = isReady ? LanguageManager.Instance.getValue(waitButtonKey) : LanguageManager.Instance.getValue(readyButtonKey);
				GameManager.Instance.server.MultiplayerGame.ChangeReadyState(isReady);
			};
		// The ready button stays hidden until HandleUserJoined sees at least two players.
		isReady = false;
		MultiplayerReady.gameObject.SetActive(false);

		TimeLeftLabel.font = LanguageManager.Instance.GetFont();
		ConnectedPlayersLabel.font = LanguageManager.Instance.GetFont();
	}

	/// <summary>
	/// Returns false and changes nothing when called within 0.01 s of leaving; otherwise it opens
	/// the lobby, subscribes every handler, resets the list, labels and ready state, and returns
	/// true. Both menus shown here load the level only on true.
	/// </summary>
	public bool Show()
	{
		Debug.Log("Show");
		if (Time.realtimeSinceStartup - timeWhenClosed < 0.01f)
		{
			return false;
		}

		gameObject.SetActive(true);
		Block();

		if (gameType == multGameType.race)
		{
			GameManager.Instance.multiplayer.multiplayer.GameStarting += HandleGameStarting;
        }
		else if (gameType == multGameType.destruction)
		{
			GameManager.Instance.multiplayer.destructionM.GameStarting += HandleGameStarting;
		}
		else if (gameType == multGameType.killRace)
		{
			GameManager.Instance.multiplayer.killMatch.GameStarting += HandleGameStarting;
		}
		else if (gameType == multGameType.chinaRace)
		{
			GameManager.Instance.multiplayer.speedMatch.GameStarting += HandleGameStarting;
		}

		// Every handler added here is removed in UsubscribeEvents; showing twice without
		// unsubscribing in between would add each one twice.
		GameManager.Instance.server.MultiplayerGame.UserJoined += HandleUserJoined;
		GameManager.Instance.server.MultiplayerGame.UserStatesChanged += HandleUserStatesChanged;
		GameManager.Instance.server.MultiplayerGame.AlternativeRaceAvailable += HandleAlternativeRaceAvailable;
		GameManager.Instance.server.MultiplayerGame.CounterChanged += HandleCounterChanged;
		GameManager.Instance.server.MultiplayerGame.TrackIndexChanged += HandleTrackIndexChanged;

		ClearPlayers();

		ConnectedPlayersLabel.text = String.Format("0/5", _connectedPlayers);

		isReady = false;
		MultiplayerReady.label.text = LanguageManager.Instance.getValue(readyButtonKey);
		if (_names == null || _names.Length > 1)
		{
			MultiplayerReady.gameObject.SetActive(false);
		}

		TimeLeftLabel.text = String.Empty;

		_names = new string[0];

		RuntimeUtils.TweenHierarchy(gameObject, true, 0);

		// Uses whatever _alternativeRaceAvaialble holds from earlier events, with the player count
		// just reset to 0.
		RefreshQuickJoin();

		return true;
	}

	/// <summary>
	/// Copies the server's chosen track into the controller for the current gameType only.
	/// </summary>
	private void HandleTrackIndexChanged(int trackId)
	{
		if (gameType == multGameType.race)
		{
			GameManager.Instance.multiplayer.multiplayer.CurentTrackIndex = trackId;
		}
		else if (gameType == multGameType.destruction)
		{
			GameManager.Instance.multiplayer.destructionM.CurentTrackIndex = trackId;
		}
		else if (gameType == multGameType.killRace)
		{
			GameManager.Instance.multiplayer.killMatch.CurentTrackIndex = trackId;
		}
		else if (gameType == multGameType.chinaRace)
		{
			GameManager.Instance.multiplayer.speedMatch.CurentTrackIndex = trackId;
		}
	}

	/// <summary>
	/// Rebuilds the list from scratch with each player's ready flag; States must have at least as
	/// many entries as Names, since both are read by the same index.
	/// </summary>
	private void HandleUserStatesChanged(object sender, UserStateChangedArgs e)
	{
		ClearPlayers();

		for (int i = 0; i < e.Names.Length; ++i)
		{
			AddPlayer(e.Names[i], e.States[i]);
		}

		_names = e.Names;
	}

	private void HandleCounterChanged(object sender, GameCounterEventArgs e)
	{
		ForceCounter(e.Counter);
	}

	/// <summary>
	/// Keeps the flag only if some offered track is unlocked and differs from the current one. For
	/// example, tracks [2, 5] with 2 selected and 5 unlocked give true, while [2] alone gives
	/// false.
	/// </summary>
	private void HandleAlternativeRaceAvailable(object sender, AlternativeRaceEventArgs e)
	{
		_alternativeRaceAvaialble = e.Alternative;

		if (_alternativeRaceAvaialble)
		{
			var tracks = e.Tracks;
			
			// sprawdzamy czy jest co najmniej jeden warianten wyścigu
			_alternativeRaceAvaialble = false;
            
			for (int i = 0; i < tracks.Length; ++i)
			{
				int selected = 0;
                
				if (gameType == multGameType.race)
				{
					selected = GameManager.Instance.multiplayer.multiplayer.CurentTrackIndex;
				}
				else if (gameType == multGameType.destruction)
				{
					selected = GameManager.Instance.multiplayer.destructionM.CurentTrackIndex;
				}
				else if (gameType == multGameType.killRace)
				{
					selected = GameManager.Instance.multiplayer.killMatch.CurentTrackIndex;
				}
				else if (gameType == multGameType.chinaRace)
				{
					selected = GameManager.Instance.multiplayer.speedMatch.CurentTrackIndex;
				}

				if (GameManager.Instance.tracks[tracks[i]].isUnlocked)
				{
					if (tracks[i] != selected)
					{
						_alternativeRaceAvaialble = true;
						break;
					}
				}
			}
		}

		RefreshQuickJoin();
	}

	private void UsubscribeEvents()
	{
		if (gameType == multGameType.race)
		{
			GameManager.Instance.multiplayer.multiplayer.GameStarting -= HandleGameStarting;
		}
		else if (gameType == multGameType.destruction)
		{
			GameManager.Instance.multiplayer.destructionM.GameStarting -= HandleGameStarting;
		}
		else if (gameType == multGameType.killRace)
		{
			GameManager.Instance.multiplayer.killMatch.GameStarting -= HandleGameStarting;
        }
		else if (gameType == multGameType.chinaRace)
		{
			GameManager.Instance.multiplayer.speedMatch.GameStarting -= HandleGameStarting;
		}

		GameManager.Instance.server.MultiplayerGame.UserJoined -= HandleUserJoined;
		GameManager.Instance.server.MultiplayerGame.UserStatesChanged -= HandleUserStatesChanged;
		GameManager.Instance.server.MultiplayerGame.AlternativeRaceAvailable -= HandleAlternativeRaceAvailable;
		GameManager.Instance.server.MultiplayerGame.CounterChanged -= HandleCounterChanged;
		GameManager.Instance.server.MultiplayerGame.TrackIndexChanged -= HandleTrackIndexChanged;
	}

	/// <summary>
	/// Once the match starts, the lobby stops listening but stays active, and its key binds remain
	/// blocked.
	/// </summary>
	private void HandleGameStarting(object sender, EventArgs e)
	{
		UsubscribeEvents();
	}

	/// <summary>
	/// A join shows every row as waiting; ready flags appear only through later UserStatesChanged
	/// events.
	/// </summary>
	private void HandleUserJoined(object sender, UserJoinedArgs e)
	{
		ClearPlayers();

		foreach (string name in e.Names)
		{
			AddPlayer(name, false);
		}

		_names = e.Names;

		// With fewer than two players, readiness is cleared both locally and on the server, so a
		// lone player is left not ready.
		if (e.Names.Length >= 2)
		{
			MultiplayerReady.gameObject.SetActive(true);
		}
		else
		{
			isReady = false;
			MultiplayerReady.gameObject.SetActive(false);
			GameManager.Instance.server.MultiplayerGame.ChangeReadyState(false);
		}

		RefreshQuickJoin();
	}

	private void CountDown(int seconds)
	{
		StartCoroutine(CountingDown(seconds));
	}

	/// <summary>
	/// Shows the remaining whole seconds once per second, then 0; an input of 3 shows 3, 2 and 1,
	/// then 0 after three seconds. Zero or negative input shows 0 at once.
	/// </summary>
	private IEnumerator CountingDown(int seconds)
	{
		for (int i = 0; i < seconds; i++)
		{
			TimeLeftLabel.text = (seconds - i).ToString();

			yield return new WaitForSeconds(1);
		}

		TimeLeftLabel.text = "0";
	}

	/// <summary>
	/// Overwrites the label with the given value; a running CountingDown would replace it on its
	/// next tick.
	/// </summary>
	public void ForceCounter(int seconds)
	{
		TimeLeftLabel.text = seconds.ToString();
	}

	/// <summary>
	/// Stops every coroutine started on this component, including any CountingDown.
	/// </summary>
	public void FinishCounting()
	{
		StopAllCoroutines();
	}

	/// <summary>
	/// Appends one row in arrival order; the count rises first, so the first player gets row name
	/// "1" and place "1.". Names over 10 characters become their first 9 plus "...", so a
	/// 14-character name shows as 12 characters.
	/// </summary>
	public void AddPlayer(string name, bool readyState)
	{
		_connectedPlayers++;

		ConnectedPlayersLabel.text = string.Format("{0}/5", _connectedPlayers);

		GameObject go = NGUITools.AddChild(PlayersGrid.gameObject, multiplayerPlayerNamePrefab.gameObject);
		PlayerNameLabelList.Add(go);

		if (name.Length > 10)
		{
			name = name.Substring(0, 9);
			name += "...";
		}

		go.name = _connectedPlayers.ToString();

		MultiplayerPlayerName playerName = go.GetComponent<MultiplayerPlayerName>();
		
		playerName.Name.font = LanguageManager.Instance.GetFont();
		playerName.Place.font = LanguageManager.Instance.GetFont();

		playerName.Name.text 
			= name 
			+ " " + (readyState ? LanguageManager.Instance.getValue(readyToPlayKey) : LanguageManager.Instance.getValue(waitingToPlayKey));
		playerName.Place.text = String.Format("{0}.", _connectedPlayers);

		// Asks the grid to lay out the new row on its next update.
		PlayersGrid.repositionNow = true;
	}

	/// <summary>
	/// Unity finishes Destroy at the end of the frame, while the list itself is emptied at once.
	/// </summary>
	public void ClearPlayers()
	{
		_connectedPlayers = 0;
		_names = new string[0];

		foreach (GameObject go in PlayerNameLabelList)
		{
			Destroy(go);
		}

		PlayerNameLabelList.Clear();
	}

	/// <summary>
	/// Quick join shows only with an alternative track and at most one player, so it hides as soon
	/// as a second player is listed.
	/// </summary>
	public void RefreshQuickJoin()
	{
		if (null != QuickJoinBtn)
		{
			QuickJoinBtn.gameObject.SetActive(_alternativeRaceAvaialble && !(_connectedPlayers > 1));
		}
	}

	#region Key Bind

	/// <summary>
	/// Null entries in either array are skipped; Unblock reverses the same two steps.
	/// </summary>
	private void Block()
	{
		foreach (var keyBind in toBlock)
		{
			if (null != keyBind)
			{
				keyBind.Block();
			}
		}

		foreach (var toDeact in toDeactivate)
		{
			if (null != toDeact)
			{
				toDeact.SetActive(false);
			}
		}
	}

	private void Unblock()
	{
		foreach (var keyBind in toBlock)
		{
			if (null != keyBind)
			{
				keyBind.Unblock();
			}
		}

		foreach (var toDeact in toDeactivate)
		{
			if (null != toDeact)
			{
				toDeact.SetActive(true);
			}
		}
	}
	#endregion
}
