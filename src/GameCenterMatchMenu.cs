/*
 * Lists every track as a selectable slot and starts a Game Center match search for the chosen
 * track. Refresh rebuilds the slots from GameManager.Instance.tracks, marks the one matching
 * CurentTrackIndex, links keyboard navigation and scrolls to it; choosing a slot updates
 * CurentTrackIndex. ConnectToGameCenterGame subscribes to the search events and starts FindGame as
 * a coroutine. A finished search reaches HandleGameCreated, which shows an infinite loading screen
 * and loads the level, while a cancelled search shows an error popup; both remove the search
 * handlers first. MainMenu.ReactOnDisconect is cleared during the search and set again when it
 * ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameCenterMatchMenu:RefreshAfterActivate
{
	private LoadingScreen _loader;
	private List<MultiplayerTrackSlot> _MultiplayerTrackSlots = new List<MultiplayerTrackSlot>();
	public HUDButton StartGameBtn;
	public UILabel DifficultyLabel;
	public UILabel SoftPrize;
	public UILabel HardPrize;
	public UIGrid TracksGrid;
	public GameObject MultiplayerTrackSlotPrefab;
	public ConnectingPlayersMenu ConnectingPlayersMenu;
	public MultiplayerMainMenu MainMenu;
	public InfoWindow InfoWindow;
	public string CouldNotStartGameCenterMatch = "couldNotStartGameCenterMatch";

	void Start()
	{
		// Refresh is handed to the base class as OnEnableAction rather than called here.
		OnEnableAction = Refresh;
		
		StartGameBtn.OnButtonUp += () =>
		{
			ConnectToGameCenterGame();
		};
	}

	private void HandleCannotReasumeServerConection()
	{
		// Lets the main menu handle disconnects again once the Game Center side reports it cannot
		// resume the server connection.
		this.MainMenu.ReactOnDisconect = true;
	}

	private void ForceGameStart()
	{

		GameManager.Instance.server.MultiplayerGame.ForceGameCenterGameStart();
	}

	private void HandleGameCreated(object sender, EventArgs e)
	{
		// With the search handlers removed, a second finished or cancelled event from the same
		// search does nothing here.
		UnsubscribeEvents();

		this.MainMenu.ReactOnDisconect = true;
		_loader = ((GameObject)GameObject.Instantiate(GameManager.Instance.LoadingScreenPrefab)).GetComponent<LoadingScreen>();
		_loader.InfiniteLoadingFinished += ForceGameStart;
		_loader.ShowAsInfiniteLoading();
		// One handler listens both for the race starting and for the server disconnecting, so
		// either closes the loader.
		GameManager.Instance.multiplayer.GameCenter.GameStarting += HandleRaceStartingEvent;
		GameManager.Instance.server.Disconnected += HandleRaceStartingEvent;

		if (GameManager.Instance.multiplayer.GameCenter.WasInvited == true)
		{
			// An invited player takes the track from CheckLevel's callback instead of the local
			// choice, then loadLevel runs and WasInvited is reset; otherwise the level is loaded
			// at once.
			GameManager.Instance.multiplayer.GameCenter.CheckLevel((levelIndex) =>
			{
				GameManager.Instance.multiplayer.GameCenter.CurentTrackIndex = levelIndex;
				GameManager.Instance.multiplayer.GameCenter.loadLevel();
				GameManager.Instance.multiplayer.GameCenter.WasInvited = false;
			});
		}
		else
		{
			GameManager.Instance.multiplayer.GameCenter.loadLevel();
		}
	}

	private void HandleRaceStartingEvent(object sender, EventArgs e)
	{
		// All three handlers are detached before CloseInfinite, so a later start or disconnect
		// event, or the loader's finish, no longer reaches this menu.
		GameManager.Instance.multiplayer.GameCenter.GameStarting -= HandleRaceStartingEvent;
		GameManager.Instance.server.Disconnected -= HandleRaceStartingEvent;
		_loader.InfiniteLoadingFinished -= ForceGameStart;
		_loader.CloseInfinite();
	}

	private void HandleQuitFromLobby(object sender, EventArgs e)
	{
		UnsubscribeEvents();

		this.MainMenu.ReactOnDisconect = true;
		// The popup's callback does nothing; CouldNotStartGameCenterMatch is the localization key
		// shown.
		this.InfoWindow.ShowLocalizedPopup(() => { }, CouldNotStartGameCenterMatch, "ok");
	}

	private void UnsubscribeEvents()
	{
		GameManager.Instance.multiplayer.GameCenter.FindGameFinished -= HandleGameCreated;
		GameManager.Instance.multiplayer.GameCenter.FindGameCancelled -= HandleQuitFromLobby;
	}

	public void Refresh()
	{
		// With no Game Center object nothing is rebuilt and the old slots stay.
		if (GameManager.Instance.multiplayer.GameCenter == null)
		{
			return;
		}

		// AutostartGame is a one-shot flag, cleared before the search starts so the next Refresh
		// does not search again.
		if (GameManager.Instance.multiplayer.GameCenter.AutostartGame)
		{
			GameManager.Instance.multiplayer.GameCenter.AutostartGame = false;
			ConnectToGameCenterGame();
		}

		RefreshInfoWindow();

		// DestroyImmediate removes old slots at once, so Reposition below sees only the new
		// children instead of objects pending destruction at frame end.
		foreach (var slot in _MultiplayerTrackSlots)
		{
			DestroyImmediate(slot.gameObject);
		}

		_MultiplayerTrackSlots.Clear();

		GameObject toScrollTo = null;

		for (int i = 0; i < GameManager.Instance.tracks.Length; i++)
		{
			var track = GameManager.Instance.tracks[i];
			GameObject go = NGUITools.AddChild(TracksGrid.gameObject, MultiplayerTrackSlotPrefab);

			// Names are two digits, so track 5 becomes "05".
			go.name = i.ToString("D2");
			go.transform.localScale = Vector3.one * .6f;
			MultiplayerTrackSlot slot = go.GetComponent<MultiplayerTrackSlot>();
			slot.SetTrackSprite(track.TrackSpriteName);
			slot.SetTrackName(track.TrackDisplayedName);
			// ChinaF2P builds show plain numbers; other builds use "N0" group separators, so
			// 12000 becomes "12,000" in an en-US culture.
			slot.HardCostLabel.text = GameManager.Instance.tracks[i].multiplayerHardPrice.ToString(GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Empty : "N0");
			slot.SoftCostLabel.text = GameManager.Instance.tracks[i].multiplayerSoftPrice.ToString(GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Empty : "N0");
			slot.TrackIndex = i;
			// go and slot are declared inside the loop, so each closure keeps its own slot;
			// selecting marks only the slot whose TrackIndex matches, updates the prizes and
			// scrolls.
			Action selectTrack = () =>
			{
				GameManager.Instance.multiplayer.GameCenter.CurentTrackIndex = slot.TrackIndex;

				foreach (var s in _MultiplayerTrackSlots)
				{
					s.SetActive(GameManager.Instance.multiplayer.GameCenter.CurentTrackIndex == s.TrackIndex);
				}

				RefreshInfoWindow();
				ScrollToSelected(go);
			};
			slot.Button.OnButtonUp += () =>
			{
				selectTrack();
			};
			// Any selection change scrolls to the slot, but only gaining selection also chooses
			// the track.
			slot.Button.SelectionChanged += HandleSelectionChanged;
			slot.Button.SelectionChanged += (sender, isSelected) =>
			{
				if (isSelected)
				{
					selectTrack();
				}
			};

			slot.SetActive(GameManager.Instance.multiplayer.GameCenter.CurentTrackIndex == i);
			if (GameManager.Instance.multiplayer.GameCenter.CurentTrackIndex == i)
			{
				toScrollTo = go;
				// The current track's slot gets the initial UICamera selection and becomes the
				// scroll target after the loop.
				UICamera.selectedObject = go;
			}

			slot.SetUnlocked(track.isUnlocked);
			slot.SetStarLevel(GameManager.Instance.multiplayer.GameCenter.trackComponents[i].RaceStars);
			_MultiplayerTrackSlots.Add(slot);

			// Each slot gets its own UIButtonKeys: up goes to the settings button, and
			// neighbouring slots are linked left and right.
			UIButtonKeys keys = go.AddComponent<UIButtonKeys>();

			keys.selectOnUp = MainMenu.SettingsBtn.GetComponent<UIButtonKeys>();
			if (i == 0)
			{
				this.MainMenu.SetTopToBottomReturnButton(go);
			}
			else
			{
				// _MultiplayerTrackSlots gains one entry per iteration after being cleared, so
				// index i - 1 is the previous track's slot.
				keys.selectOnLeft = _MultiplayerTrackSlots[i - 1].GetComponent<UIButtonKeys>();

				var prevKeys = _MultiplayerTrackSlots[i - 1].GetComponent<UIButtonKeys>();

				if (null != prevKeys)
				{
					prevKeys.selectOnRight = keys;
				}
				else if (GameManager.Instance.GameDeployType == GameType.WorldPaid)
				{
					// The message, with the previous index, is logged only in WorldPaid builds.
					Debug.Log(string.Format("Brakuje UIButtonKeys na {0} [indeks: {1}]", "MultiplayerTrackSlots", i - 1));
				}
			}
		}

		TracksGrid.Reposition();

		ScrollToSelected(toScrollTo);
	}

	private void RefreshInfoWindow()
	{
		// The difficulty label key is the enum name of the current ship's multiplayer difficulty
		// category.
		DifficultyLabel.SetLocalizedText(GameManager.Instance.player.Current.getShipProfile().multiplayerDiffCategory.ToString());

		int hardPrize = 0;
		int softPrize = 0;
		// Prizes arrive through out parameters and use the same ChinaF2P-or-N0 formatting as the
		// slot prices.
		GameManager.Instance.multiplayer.GameCenter.GetFirstPrize(out hardPrize, out softPrize);
		SoftPrize.text = softPrize.ToString(GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Empty : "N0");
		HardPrize.text = hardPrize.ToString(GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Empty : "N0");
	}

	private void ScrollToSelected(GameObject slot)
	{
		Vector3 worldPos = slot.transform.position;

		// The slot's position is taken in the grid parent's space and the parent springs to the
		// negated x at strength 13, keeping its y and z; a slot at local x 240 gives a target x of
		// -240, an absolute position, not an offset.
		Vector3 localPos = TracksGrid.transform.parent.InverseTransformPoint(worldPos);

		SpringPanel.Begin(TracksGrid.transform.parent.gameObject,
			new Vector3(-localPos.x, TracksGrid.transform.parent.localPosition.y, TracksGrid.transform.parent.localPosition.z), 13f);
	}

	public void ConnectToGameCenterGame()
	{
		// FindGameFinished and FindGameCancelled are removed first, so each is subscribed once;
		// CannotReasumeServerConection is added on every call.
		UnsubscribeEvents();
		GameManager.Instance.multiplayer.GameCenter.FindGameFinished += HandleGameCreated;
		GameManager.Instance.multiplayer.GameCenter.FindGameCancelled += HandleQuitFromLobby;
		GameManager.Instance.multiplayer.GameCenter.CannotReasumeServerConection += HandleCannotReasumeServerConection;

		// Cleared while searching; HandleGameCreated, HandleQuitFromLobby and
		// HandleCannotReasumeServerConection set it back.
		this.MainMenu.ReactOnDisconect = false;
		// The search targets the currently chosen track index.
		StartCoroutine(GameManager.Instance.multiplayer.GameCenter.FindGame(GameManager.Instance.multiplayer.GameCenter.CurentTrackIndex));
	}

	void HandleSelectionChanged(GameObject sender, bool isSelected)
	{
		ScrollToSelected(sender);
	}
}
