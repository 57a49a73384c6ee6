/*
 * Drives the track-picking screen for a Google Play multiplayer match. Refresh rebuilds one slot
 * per track under TracksGrid and wires selection, keyboard navigation and the prize labels.
 * ConnectToGooglePlayGame starts the model's FindGame coroutine on the current track. The model
 * answers through FindGameFinished or FindGameCancelled: HandleGameCreated shows an infinite
 * loading screen and loads the level, while HandleQuitFromLobby shows a localized popup.
 * MainMenu.ReactOnDisconect is false while a search runs, and both outcome handlers set it back to
 * true; _loader is shared between HandleGameCreated and HandleRaceStartingEvent, which closes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
public class GooglePlayMatchMenu : RefreshAfterActivate
{
    /// <summary>
    /// Slots built by the last Refresh; each Refresh destroys and clears them before building new
    /// ones so the grid holds no duplicates, and each slot's selection lambda walks this list to
    /// re-mark every slot.
    /// </summary>
    private List<MultiplayerTrackSlot> _MultiplayerTrackSlots = new List<MultiplayerTrackSlot>();

    public HUDButton StartGameBtn;
    public UILabel DifficultyLabel;
    public UILabel SoftPrize;
    public UILabel HardPrize;
    public UIGrid  TracksGrid;
    public GameObject MultiplayerTrackSlotPrefab;
    public ConnectingPlayersMenu ConnectingPlayersMenu;
    public MultiplayerMainMenu MainMenu;

    /// <summary>
    /// A localization key, not display text; it is passed to InfoWindow.ShowLocalizedPopup when the
    /// search is cancelled.
    /// </summary>
    public string CouldNotStartGooglePlayModelMatch = "couldNotStartGooglePlayModelMatch";

    public InfoWindow InfoWindow;

    /// <summary>
    /// Assigned in HandleGameCreated before HandleRaceStartingEvent is subscribed, so that handler
    /// always finds a loader to close.
    /// </summary>
    LoadingScreen _loader;

    // Use this for initialization
    void Start()
    {
        // Registers Refresh as OnEnableAction; the start button searches on whichever track is
        // current at the moment of release.
        OnEnableAction = Refresh;
        StartGameBtn.OnButtonUp += () => 
        {
            ConnectToGooglePlayGame();
        };
    }

    void HandleCannotReasumeServerConection()
    {
        // Lets the main menu react to disconnects again once the model reports that the server
        // connection cannot be resumed.
        MainMenu.ReactOnDisconect = true;
    }


    void ForceGameStart()
    {
        // Hooked to the loader's InfiniteLoadingFinished, so if the loading screen finishes before
        // GameStarting or Disconnected arrives, the server is told to force the start.
        GameManager.Instance.server.MultiplayerGame.ForceGooglePlayModelGameStart();
    }

    void HandleGameCreated(object sender, EventArgs e)
    {
        
        // Drops the search handlers first so a later FindGameFinished or FindGameCancelled from
        // the same search cannot run this or HandleQuitFromLobby again.
        UnsubscribeEvents();

        MainMenu.ReactOnDisconect = true;

        // Each game gets a fresh loading screen instantiated from the GameManager prefab; _loader
        // keeps the newest one.
        _loader = ((GameObject)Instantiate(GameManager.Instance.LoadingScreenPrefab)).GetComponent<LoadingScreen>();
        _loader.InfiniteLoadingFinished += ForceGameStart;
        _loader.ShowAsInfiniteLoading();



        // Either the race starting or the server disconnecting ends the infinite loading, and both
        // events point at the same handler.
        GameManager.Instance.multiplayer.GooglePlayModel.GameStarting += HandleRaceStartingEvent;
        GameManager.Instance.server.Disconnected += HandleRaceStartingEvent;
        

        // An invited player does not choose the track: CheckLevel supplies the level index, which
        // becomes CurentTrackIndex before loading. WasInvited is then cleared so the next game
        // uses the local selection.
        if (GameManager.Instance.multiplayer.GooglePlayModel.WasInvited)
        {
            GameManager.Instance.multiplayer.GooglePlayModel.CheckLevel(new Action<int>((int levelIndex) =>
            {

                GameManager.Instance.multiplayer.GooglePlayModel.CurentTrackIndex = levelIndex;
                GameManager.Instance.multiplayer.GooglePlayModel.loadLevel();
                GameManager.Instance.multiplayer.GooglePlayModel.WasInvited = false;
            }));
        }
        else
        {
            GameManager.Instance.multiplayer.GooglePlayModel.loadLevel();
        }
    }

    private void HandleRaceStartingEvent(object sender, EventArgs e)
    {
        // Removes both event subscriptions and the force-start hook before closing, so whichever
        // event fires first closes the loader and the other can no longer reach it.
        GameManager.Instance.multiplayer.GooglePlayModel.GameStarting -= HandleRaceStartingEvent;
        GameManager.Instance.server.Disconnected -= HandleRaceStartingEvent;
        _loader.InfiniteLoadingFinished -= ForceGameStart;
        _loader.CloseInfinite();
    }

    void HandleQuitFromLobby(object sender, EventArgs e)
    {
        UnsubscribeEvents();
        MainMenu.ReactOnDisconect = true;

        // The OK action is empty; the popup only tells the player that the match could not start.
        InfoWindow.ShowLocalizedPopup(
            () => { }, 
            CouldNotStartGooglePlayModelMatch,
            "ok");
    }

    /// <summary>
    /// Removing a handler that was never added has no effect on a C# event, so
    /// ConnectToGooglePlayGame can call this before subscribing and keep one copy of each handler.
    /// </summary>
    void UnsubscribeEvents()
    {
        GameManager.Instance.multiplayer.GooglePlayModel.FindGameFinished -= HandleGameCreated;
        GameManager.Instance.multiplayer.GooglePlayModel.FindGameCancelled -= HandleQuitFromLobby;
    }



    public void Refresh()
    {
        // With no model there is nothing to show, so the existing slots are left as they are.
        if (null == GameManager.Instance.multiplayer.GooglePlayModel)
        {
            return;
        }

        // AutostartGame is a one-shot flag; it is cleared before connecting so a later Refresh
        // does not start a second search.
        if (GameManager.Instance.multiplayer.GooglePlayModel.AutostartGame)
        {
            GameManager.Instance.multiplayer.GooglePlayModel.AutostartGame = false;
            ConnectToGooglePlayGame();
        }


        RefreshInfoWindow();

        // DestroyImmediate rather than Destroy, so the old slots are gone from TracksGrid before
        // the new children are added and repositioned within this same call.
        foreach (MultiplayerTrackSlot slot in _MultiplayerTrackSlots)
        {
            DestroyImmediate(slot.gameObject);
        }

        _MultiplayerTrackSlots.Clear();

        GameObject selected = null;

        for (int i = 0; i < GameManager.Instance.tracks.Length; ++i)
        {
            Track track = GameManager.Instance.tracks[i];

            GameObject go = NGUITools.AddChild(
                                                TracksGrid.gameObject,
                                                MultiplayerTrackSlotPrefab
                                            );
            // Names are zero-padded to two digits, so track 3 becomes "03" and alphabetical order
            // of the names matches index order for indices 0 to 99.
            go.name = i.ToString("D2");
            go.transform.localScale = Vector3.one * 0.6f;

            MultiplayerTrackSlot slot = go.GetComponent<MultiplayerTrackSlot>();
            slot.SetTrackSprite(track.TrackSpriteName);
            slot.SetTrackName(track.TrackDisplayedName);
            // The ChinaF2P deploy type uses the default number format; all others use "N0", e.g.
            // 12500 shows as "12,500".
            slot.HardCostLabel.text = GameManager.Instance.tracks[i].multiplayerHardPrice.ToString((int)GameType.ChinaF2P == (int)GameManager.Instance.GameDeployType ? string.Empty : "N0");
            slot.SoftCostLabel.text = GameManager.Instance.tracks[i].multiplayerSoftPrice.ToString((int)GameType.ChinaF2P == (int)GameManager.Instance.GameDeployType ? string.Empty : "N0");
            slot.TrackIndex = i;

            // Selecting a track stores its index in the model and re-marks every slot so only the
            // matching one is active. It then refreshes the prize labels and scrolls the panel to
            // the slot. Both a button release and the slot gaining selection, for example through
            // keys, call it.
            Action selectTrack = () =>
            {
                GameManager.Instance.multiplayer.GooglePlayModel.CurentTrackIndex = slot.TrackIndex;
                foreach (MultiplayerTrackSlot s in _MultiplayerTrackSlots)
                {
                    s.SetActive(GameManager.Instance.multiplayer.GooglePlayModel.CurentTrackIndex == s.TrackIndex);
                }

                RefreshInfoWindow();
                ScrollToSelected(go);
            };

            slot.Button.OnButtonUp += () => selectTrack();
            // There are two handlers on SelectionChanged: the first scrolls on any change, and the
            // second also selects the track when the slot gains selection.
            slot.Button.SelectionChanged += HandleSelectionChanged;
            slot.Button.SelectionChanged += (sender, isSelected) =>
            {
                if (isSelected)
                {
                    selectTrack();
                }
            };

            // The initial highlight follows the model's current index. The matching slot also
            // becomes the UI camera's selected object and is kept for the scroll after Reposition.
            slot.SetActive(GameManager.Instance.multiplayer.GooglePlayModel.CurentTrackIndex == i);
            if (GameManager.Instance.multiplayer.GooglePlayModel.CurentTrackIndex == i)
            {
                selected = go;
                UICamera.selectedObject = go;
            }

            slot.SetUnlocked(track.isUnlocked);

            // trackComponents is indexed in parallel with GameManager.Instance.tracks, so it needs
            // at least as many entries as there are tracks.
            slot.SetStarLevel(GameManager.Instance.multiplayer.GooglePlayModel.trackComponents[i].RaceStars);

            _MultiplayerTrackSlots.Add(slot);


            // Every slot moves up to the settings button, and slots are chained left and right to
            // their neighbours as they are created.
            UIButtonKeys keys = go.AddComponent<UIButtonKeys>();
            keys.selectOnUp = MainMenu.SettingsBtn.GetComponent<UIButtonKeys>();

            // The first slot is registered with the main menu for top-to-bottom return. Each later
            // slot links to _MultiplayerTrackSlots[i - 1], which is the previous track because
            // slots are added in index order.
            if (0 == i)
            {
                MainMenu.SetTopToBottomReturnButton(go);
            }
            else
            {
                keys.selectOnLeft = _MultiplayerTrackSlots[i - 1].GetComponent<UIButtonKeys>();
                UIButtonKeys temp = _MultiplayerTrackSlots[i - 1].GetComponent<UIButtonKeys>();
                if (null != temp)
                {
                    temp.selectOnRight = keys;
                }
                else if (GameType.WorldPaid == GameManager.Instance.GameDeployType)
                {
                    Debug.Log(string.Format("Brakuje UIButtonKeys na {0} [indeks: {1}]", "MultiplayerTrackSlots", i - 1));
                }
            }
        }

        // Reposition has to run before ScrollToSelected, because the scroll reads the selected
        // slot's world position after layout.
        TracksGrid.Reposition();

        if (null != selected)
        {
            ScrollToSelected(selected);
        }
    }


    void RefreshInfoWindow()
    {
        // The difficulty label is localized from the multiplayer difficulty category in the
        // current player's ship profile.
        DifficultyLabel.SetLocalizedText(GameManager.Instance.player.Current.getShipProfile().multiplayerDiffCategory.ToString());
        int fh;
        int fs;
        // GetFirstPrize fills fh for the hard label and fs for the soft label; both use the same
        // format rule as the slot prices.
        GameManager.Instance.multiplayer.GooglePlayModel.GetFirstPrize(out fh, out fs);
        SoftPrize.text = fs.ToString((int)GameType.ChinaF2P == (int)GameManager.Instance.GameDeployType ? string.Empty : "N0");
        HardPrize.text = fh.ToString((int)GameType.ChinaF2P == (int)GameManager.Instance.GameDeployType ? string.Empty : "N0");
    }

    /// <summary>
    /// Springs the grid's parent panel so the slot lines up with the panel's horizontal origin. The
    /// slot's position is taken in the parent's space, its x is negated, and the parent keeps its
    /// current local y and z. For example, a slot at x 300 sends the parent to x -300. The value 13
    /// is the spring strength given to SpringPanel.Begin.
    /// </summary>
    void ScrollToSelected(GameObject slot)
    {
        var worldPos = slot.transform.position;
        var localPos = TracksGrid.transform.parent.InverseTransformPoint(worldPos);

        var dt = new Vector3(-localPos.x, TracksGrid.transform.parent.localPosition.y, TracksGrid.transform.parent.localPosition.z);


        SpringPanel.Begin(TracksGrid.transform.parent.gameObject, dt, 13.0f );


    }
    /// <summary>
    /// Unsubscribes and then resubscribes so repeated presses leave one FindGameFinished and one
    /// FindGameCancelled handler. It switches off the main menu's disconnect reaction for the
    /// length of the search. FindGame then runs as a coroutine on this MonoBehaviour with the
    /// current track index.
    /// </summary>
    public void ConnectToGooglePlayGame()
    {
        UnsubscribeEvents();
        GameManager.Instance.multiplayer.GooglePlayModel.FindGameFinished += HandleGameCreated;
        GameManager.Instance.multiplayer.GooglePlayModel.FindGameCancelled += HandleQuitFromLobby;
        GameManager.Instance.multiplayer.GooglePlayModel.CannotReasumeServerConection += HandleCannotReasumeServerConection;
        MainMenu.ReactOnDisconect = false;

        StartCoroutine(GameManager.Instance.multiplayer.GooglePlayModel.FindGame(GameManager.Instance.multiplayer.GooglePlayModel.CurentTrackIndex));
    }

    void HandleSelectionChanged(GameObject arg1, bool arg2)
    {
        ScrollToSelected(arg1);
    }
}
