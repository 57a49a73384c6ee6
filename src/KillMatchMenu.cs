/*
 * Track-selection screen for the kill match mode. Refresh rebuilds one slot per track in
 * TracksGrid, wires selection, keyboard navigation and scrolling, and reports each chosen track
 * through the TrackSelected delegate. The start button checks BigPoints against the difficulty
 * cost, then shows ConnectingPlayersMenu, loads the level, hides this menu and listens for the
 * lobby's QuitFromLobby and GameCreated events. Either event unsubscribes both, and quitting
 * brings the menu back. KeyBindingBlock and KeyBindingUnblock disable and re-enable the bindings
 * in blockOnPopup, with the unblock running after a 0.1 second delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
public class KillMatchMenu : RefreshAfterActivate
{

    /// <summary>
    /// Receives the selected track's display name and index; KillMatchRanking.init assigns its
    /// handler to TrackSelected.
    /// </summary>
    public delegate void OnTrackSelected(string name, int id);

    private List<MultiplayerTrackSlot> _MultiplayerTrackSlots = new List<MultiplayerTrackSlot>();

    public HUDButton StartGameBtn;
    public UIGrid TracksGrid;
    public GameObject MultiplayerTrackSlotPrefab;
    public ConnectingPlayersMenu ConnectingPlayersMenu;
    public MultiplayerMainMenu MainMenu;
    public InfoWindow infoWindow;
    public OnTrackSelected TrackSelected;
    /// <summary>
    /// Empty by default; both block and unblock skip null entries.
    /// </summary>
    public UIButtonKeyBinding[] blockOnPopup = new UIButtonKeyBinding[0];

    // Use this for initialization
    void Start()
    {
        OnEnableAction = Refresh;
        // Tells the shared connecting menu that it is connecting for a kill race.
        ConnectingPlayersMenu.gameType = global::ConnectingPlayersMenu.multGameType.killRace;

        StartGameBtn.OnButtonUp += () =>
        {
            // When BigPoints are short, the shortfall is passed as the second argument and nothing
            // else happens. For example, a cost of 500 with 320 points passes 180.
            if (GameManager.Instance.player.BigPoints < GameManager.Instance.multiplayer.killMatch.GetDifficultyCost())
            {
                GameManager.Instance.player.OnInsufficientFounds(
                    new InsuficientFoundsEventArgs(
                        0,
                        GameManager.Instance.multiplayer.killMatch.GetDifficultyCost() - GameManager.Instance.player.BigPoints));
            }
            else if (ConnectingPlayersMenu.Show())
            {
                // The level loads, the menu tweens out and the lobby events are subscribed only
                // when ConnectingPlayersMenu.Show returns true.
                GameManager.Instance.multiplayer.killMatch.loadLevel();

                RuntimeUtils.TweenHierarchy(this.gameObject, false);

                // Subscribed on each successful start and removed by whichever of the two events
                // fires first.
                GameManager.Instance.server.MultiplayerGame.QuitFromLobby += HandleQuitFromLobby;
                GameManager.Instance.server.MultiplayerGame.GameCreated += HandleGameCreated;
            }
        };
    }

    public void SetRaceDiff(int diff)
    {
        // Writes straight to the kill match model, the same model whose GetDifficultyCost the
        // start button checks.
        GameManager.Instance.multiplayer.killMatch.DifficultLevel = diff;
    }

    void HandleGameCreated(object sender, EventArgs e)
    {
        UnsubscribeEvents();
    }

    void HandleQuitFromLobby(object sender, EventArgs e)
    {
        UnsubscribeEvents();

        // Tweens the hierarchy back in so the player can choose again.
        RuntimeUtils.TweenHierarchy(this.gameObject, true);
    }

    void UnsubscribeEvents()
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

        GameObject selected = null;

        for (int i = 0; i < GameManager.Instance.tracks.Length; ++i)
        {
            Track track = GameManager.Instance.tracks[i];

            GameObject go = NGUITools.AddChild(
                                                TracksGrid.gameObject,
                                                MultiplayerTrackSlotPrefab
                                            );
            go.name = i.ToString("D2");
            go.transform.localScale = Vector3.one * 0.6f;

            MultiplayerTrackSlot slot = go.GetComponent<MultiplayerTrackSlot>();
            slot.SetTrackSprite(track.TrackSpriteName);
            slot.SetTrackName(track.TrackDisplayedName);
            slot.HardCostLabel.text = GameManager.Instance.tracks[i].multiplayerHardPrice.ToString((int)GameType.ChinaF2P == (int)GameManager.Instance.GameDeployType ? string.Empty : "N0");
            slot.SoftCostLabel.text = GameManager.Instance.tracks[i].multiplayerSoftPrice.ToString((int)GameType.ChinaF2P == (int)GameManager.Instance.GameDeployType ? string.Empty : "N0");
            slot.TrackIndex = i;


            slot.SetUnlocked(true);
            slot.SetActive(GameManager.Instance.multiplayer.speedMatch.CurentTrackIndex == slot.TrackIndex);
            // Stores the index in killMatch, re-marks every slot, scrolls to this slot and calls
            // TrackSelected with the display name and index. TrackSelected must be assigned before
            // any slot is selected.
            Action selectTrack = () =>
            {
                    GameManager.Instance.multiplayer.killMatch.CurentTrackIndex = slot.TrackIndex;
                    foreach (MultiplayerTrackSlot s in _MultiplayerTrackSlots)
                    {
                        s.SetActive(GameManager.Instance.multiplayer.killMatch.CurentTrackIndex == s.TrackIndex);
                    }

                    RefreshInfoWindow();
                    ScrollToSelected(go);
                    TrackSelected(GameManager.Instance.tracks[slot.TrackIndex].TrackDisplayedName, slot.TrackIndex);
            };

            slot.Button.SelectionChanged += HandleSelectionChanged;
            // The first handler scrolls on any selection change; this one also selects the track
            // when the slot gains selection.
            slot.Button.SelectionChanged += (sender, isSelected) =>
            {
                if (isSelected)
                {
                    selectTrack();
                }
            };
            slot.Button.OnButtonUp += () => selectTrack();

            slot.SetActive(GameManager.Instance.multiplayer.killMatch.CurentTrackIndex == i);
            slot.SetUnlocked(track.isUnlocked);

            // trackComponents is read in parallel with GameManager.Instance.tracks, so it needs an
            // entry for every track.
            slot.SetStarLevel(GameManager.Instance.multiplayer.killMatch.trackComponents[i].RaceStars);

            _MultiplayerTrackSlots.Add(slot);


            // Every slot moves up to the settings button. Each slot after the first is chained
            // left and right with the previous one, which is _MultiplayerTrackSlots[i - 1] because
            // slots are added in index order.
            UIButtonKeys keys = go.AddComponent<UIButtonKeys>();
            keys.selectOnUp = MainMenu.SettingsBtn.GetComponent<UIButtonKeys>();

            if (0 == i)
            {
                MainMenu.SetTopToBottomReturnButton(go);
            }
            else
            {
                keys.selectOnLeft = _MultiplayerTrackSlots[i - 1].GetComponent<UIButtonKeys>();
                UIButtonKeys previous = _MultiplayerTrackSlots[i - 1].GetComponent<UIButtonKeys>();
                if (null != previous)
                {
                    previous.selectOnRight = keys;
                }
                else if (GameType.WorldPaid == GameManager.Instance.GameDeployType)
                {
                    Debug.Log(string.Format("Brakuje UIButtonKeys na {0} [indeks: {1}]", "MultiplayerTrackSlots", i - 1));
                }
            }

            // The slot matching the kill match's current index becomes the UI camera's selection
            // and the scroll target.
            if (GameManager.Instance.multiplayer.killMatch.CurentTrackIndex == i)
            {
                selected = go;
                UICamera.selectedObject = go;
            }
             
        }

        TracksGrid.Reposition();
        // RefreshSlots runs after Reposition. It re-applies the active mark, scrolls to the
        // current slot and calls SetUnlocked(true) on every slot, so after Refresh all slots show
        // as unlocked whatever track.isUnlocked held.
        RefreshSlots();
        ScrollToSelected(selected);
    }

    private void RefreshInfoWindow()
    {
    }

    void ScrollToSelected(GameObject slot)
    {
        var worldPos = slot.transform.position;
        var localPos = TracksGrid.transform.parent.InverseTransformPoint(worldPos);

        var dt = new Vector3(-localPos.x, TracksGrid.transform.parent.localPosition.y, TracksGrid.transform.parent.localPosition.z);


        SpringPanel.Begin(TracksGrid.transform.parent.gameObject, dt, 13.0f);


    }

    void HandleSelectionChanged(GameObject arg1, bool arg2)
    {
        ScrollToSelected(arg1);
    }

    /// <summary>
    /// Blocks every non-null binding in blockOnPopup.
    /// </summary>
    void KeyBindingBlock()
    {
        foreach (UIButtonKeyBinding bind in blockOnPopup)
        {
            if (null != bind)
            {
                bind.Block();
            }
        }
    }

    void RefreshSlots()
    {
        foreach (MultiplayerTrackSlot slot in _MultiplayerTrackSlots)
        {
            MultiplayerTrackSlot s = slot;

            s.SetActive(GameManager.Instance.multiplayer.killMatch.CurentTrackIndex == s.TrackIndex);
            if (GameManager.Instance.multiplayer.killMatch.CurentTrackIndex == s.TrackIndex)
            {
                ScrollToSelected(s.gameObject);
            }
            s.SetUnlocked(true);
        }
    }

    void KeyBindingUnblock()
    {
        StartCoroutine(DelayedKeyBindingUnblock());
    }

    /// <summary>
    /// Runs as a coroutine, so KeyBindingUnblock returns at once while the bindings stay blocked
    /// for another 0.1 seconds.
    /// </summary>
    IEnumerator DelayedKeyBindingUnblock()
    {
        yield return new WaitForSeconds(.1f);
        foreach (UIButtonKeyBinding bind in blockOnPopup)
        {
            if (null != bind)
            {
                bind.Unblock();
            }

        }
    }

    /// <summary>
    /// Localization key passed to the main menu's popup in BuyTrack; HideInInspector keeps it out
    /// of the inspector.
    /// </summary>
    [HideInInspector]
    public string UnlockTrackMsg = "doYouWantToUnlockTrackForDiamonds";
    /// <summary>
    /// Asks for confirmation through MainMenu.PopupWindow. On confirm, if track.buy() returns true,
    /// the slot is found by matching TrackIndex against the track's position in
    /// GameManager.Instance.tracks and shown as unlocked. Cancel does nothing.
    /// </summary>
    private void BuyTrack(Track track)
    {
        MainMenu.PopupWindow.ShowLocalizedPopup(() =>
        {
            if (track.buy())
            {
                TrackSlot slot = _MultiplayerTrackSlots.Find(sl => sl.TrackIndex == Array.IndexOf(GameManager.Instance.tracks, track));
                slot.SetUnlocked(true);
            }
        },
        () => { }, 
        UnlockTrackMsg);
    }
}
