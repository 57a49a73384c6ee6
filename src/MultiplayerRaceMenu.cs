/*
 * Track selection screen for the race multiplayer mode, rebuilt on every enable. Refresh replaces
 * all track slots, links them for key navigation and focuses the track stored in
 * multiplayer.multiplayer.CurentTrackIndex. Focusing or clicking an unlocked slot updates that
 * index, the slot highlights and the prize labels. Start sets ConnectingPlayersMenu to race once;
 * the start button then opens the lobby, loads the level and waits for the lobby to be left or a
 * game to be created.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MultiplayerRaceMenu : RefreshAfterActivate
{
    
	public HUDButton StartGameBtn;
	public UILabel DifficultyLabel;
	public UILabel SoftPrize;
	public UILabel HardPrize;

	public UIGrid TracksGrid;
	public GameObject MultiplayerTrackSlotPrefab;

	public ConnectingPlayersMenu ConnectingPlayersMenu;
	public MultiplayerMainMenu MainMenu;

	public InfoWindow infoWindow;

	#region slots
	/// <summary>
	/// Current slots, rebuilt on each Refresh; position i holds track i, which the left and right
	/// linking relies on.
	/// </summary>
	private List<MultiplayerTrackSlot> _MultiplayerTrackSlots = new List<MultiplayerTrackSlot>();
	#endregion

	#region key bind
	[SerializeField]
	public UIButtonKeyBinding[] blockOnPopup = new UIButtonKeyBinding[0];
	#endregion
	
	private void Start()
	{
		this.OnEnableAction = delegate
		{
			this.Refresh();
		};

		// Must run before the lobby's Show, which picks its GameStarting source from gameType.
		this.ConnectingPlayersMenu.gameType = ConnectingPlayersMenu.multGameType.race;

		StartGameBtn.OnButtonUp += delegate
		{
			// Show returns false when reopened within 0.01 s of leaving; in that case no level
			// loads and no handler is added.
			if (GameManager.Instance.tracks[GameManager.Instance.multiplayer.multiplayer.CurentTrackIndex].isUnlocked && ConnectingPlayersMenu.Show())
			{
				GameManager.Instance.multiplayer.multiplayer.loadLevel();
				RuntimeUtils.TweenHierarchy(gameObject, false, 0);
				GameManager.Instance.server.MultiplayerGame.QuitFromLobby += HandleQuitFromLobby;
				GameManager.Instance.server.MultiplayerGame.GameCreated += HandleGameCreated;
			}
		};
	}

	private void HandleGameCreated(object sender, EventArgs e)
	{
		UnsubscribeEvents();
	}

	/// <summary>
	/// Whichever event fires first detaches both handlers; only quitting restores this menu.
	/// </summary>
	private void HandleQuitFromLobby(object sender, EventArgs e)
	{
		UnsubscribeEvents();
		RuntimeUtils.TweenHierarchy(gameObject, true, 0);
	}

	private void UnsubscribeEvents()
	{
		GameManager.Instance.server.MultiplayerGame.QuitFromLobby -= HandleQuitFromLobby;
		GameManager.Instance.server.MultiplayerGame.GameCreated -= HandleGameCreated;
	}

	public void Refresh()
	{
		RefreshInfoWindow();

		foreach (MultiplayerTrackSlot slot in _MultiplayerTrackSlots)
		{
			DestroyImmediate(slot.gameObject);
		}

		_MultiplayerTrackSlots.Clear();

		GameObject firstScel = null;

		// track slots
		for (int i = 0; i < GameManager.Instance.tracks.Length; ++i)
		{
			var track = GameManager.Instance.tracks[i];
			GameObject go = NGUITools.AddChild(TracksGrid.gameObject, MultiplayerTrackSlotPrefab);

			// Zero-padded, so 7 becomes "07" and names stay in track order.
			go.name = i.ToString("D2");

			go.transform.localScale = Vector3.one * 0.6f;

			var slot = go.GetComponent<MultiplayerTrackSlot>();

			slot.SetTrackSprite(track.TrackSpriteName);
			slot.SetTrackName(track.TrackDisplayedName);
			slot.HardCostLabel.text = GameManager.Instance.tracks[i].multiplayerHardPrice.ToString(
				 (int)GameManager.Instance.GameDeployType == 0 ? String.Empty : "N0");
			slot.SoftCostLabel.text = GameManager.Instance.tracks[i].multiplayerSoftPrice.ToString(
				(int)GameManager.Instance.GameDeployType == 0 ? String.Empty : "N0");
			slot.TrackIndex = i;

			// Shared by focus and click: it stores the index, lights only the slot with that
			// index, refreshes the prizes and scrolls.
			Action selectTrack = () =>
				{
					GameManager.Instance.multiplayer.multiplayer.CurentTrackIndex = slot.TrackIndex;

					foreach (var tslot in _MultiplayerTrackSlots)
					{
						tslot.SetActive(GameManager.Instance.multiplayer.multiplayer.CurentTrackIndex == tslot.TrackIndex);
					}

					RefreshInfoWindow();

					ScrollToSelected(go);
				};

			slot.Button.SelectionChanged += HandleSelectionChanged;
			slot.Button.SelectionChanged += delegate(GameObject sender, bool isSelected)
				{
					if (isSelected)
					{
						selectTrack();
					}
				};
			slot.Button.OnButtonUp += delegate
				{
					// Clicking a locked track keeps the current selection; key binds stay blocked
					// while the unlock popup is open.
					if (track.isUnlocked == false)
					{
						KeyBindingBlock();
						
						infoWindow.ShowLocalizedPopup(() => { KeyBindingUnblock(); }, "winCupToUnlock", "ok");
					}
					else
					{
						selectTrack();
					}
				};

			slot.SetActive(GameManager.Instance.multiplayer.multiplayer.CurentTrackIndex == i);
			slot.SetUnlocked(track.isUnlocked);

			slot.SetStarLevel(GameManager.Instance.multiplayer.multiplayer.trackComponents[i].RaceStars);

			_MultiplayerTrackSlots.Add(slot);

			// setup input
			var keys = go.AddComponent<UIButtonKeys>();
			keys.selectOnUp = MainMenu.SettingsBtn.GetComponent<UIButtonKeys>();

			if (0 == i)
			{
				MainMenu.SetTopToBottomReturnButton(go);
			}
			else
			{
				// Slot i's left goes to slot i−1, and that slot's right comes back to i; a missing
				// UIButtonKeys there is only logged, and only in the WorldPaid build.
				keys.selectOnLeft = _MultiplayerTrackSlots[i - 1].GetComponent<UIButtonKeys>();

				var _myKey = _MultiplayerTrackSlots[i - 1].GetComponent<UIButtonKeys>();

				if (null != _myKey)
				{
					_myKey.selectOnRight = keys;
				}
				else
				{
					if (GameManager.Instance.GameDeployType == GameType.WorldPaid)
					{
						Debug.Log(string.Format("Brakuje UIButtonKeys na {0} [indeks: {1}]", "MultiplayerTrackSlots", i - 1));
					}
				}
			}

			if (GameManager.Instance.multiplayer.multiplayer.CurentTrackIndex == i)
			{
				firstScel = go;

				UICamera.selectedObject = go;
			}
		}

		TracksGrid.Reposition();

		// Scrolls to the current track's slot after the grid has been laid out.
		ScrollToSelected(firstScel);
	}

	private void RefreshInfoWindow()
	{
		DifficultyLabel.SetLocalizedText(GameManager.Instance.player.Current.getShipProfile().multiplayerDiffCategory.ToString());
		var firstPlace = 0;
		var secondPlace = 0;
		// Prizes for first and second place; first is shown as hard and second as soft.
		GameManager.Instance.multiplayer.multiplayer.GetFirstPrize(out firstPlace, out secondPlace);
		SoftPrize.text = secondPlace.ToString(
			(int)GameManager.Instance.GameDeployType == 0 ? String.Empty : "N0");
		HardPrize.text = firstPlace.ToString(
			(int)GameManager.Instance.GameDeployType == 0 ? String.Empty : "N0");

	}

	private void ScrollToSelected(GameObject slot)
	{
		// scroll to selected
		var p = slot.transform.position;
		var pos = TracksGrid.transform.parent.InverseTransformPoint(p);
		SpringPanel.Begin(TracksGrid.transform.parent.gameObject,
		                  new Vector3(-pos.x, TracksGrid.transform.parent.localPosition.y, TracksGrid.transform.parent.localPosition.z),
		                  13f);
	}

	private void HandleSelectionChanged(GameObject arg1, bool arg2)
	{
		ScrollToSelected(arg1);
	}

	private void KeyBindingBlock()
	{
		foreach (var keyBind in blockOnPopup)
		{
			if (null != keyBind)
			{
				keyBind.Block();
			}
		}
	}

	private void KeyBindingUnblock()
	{
		// Unblocking runs as a coroutine, so the binds return 0.1 s later rather than inside the
		// popup's close callback.
		StartCoroutine(DelayedKeyBindingUnblock());
	}

	private System.Collections.IEnumerator DelayedKeyBindingUnblock()
	{
		yield return new WaitForSeconds(0.1f);

		foreach (var keyBind in blockOnPopup)
		{
			if (null != keyBind)
			{
				keyBind.Unblock();
			}
		}
	}
}
