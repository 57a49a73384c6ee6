/*
 * Lists the tracks for the speed match multiplayer mode, keeps the chosen track in the speedMatch
 * model and reports each choice through TrackSelected. Start hands Refresh to the inherited
 * OnEnableAction hook, sets the connecting menu's game type, and wires the start button. That
 * button checks BigPoints against the difficulty cost before showing ConnectingPlayersMenu and
 * loading the level. While the lobby is open, this menu is hidden and listens for QuitFromLobby
 * and GameCreated; either event removes both handlers, and quitting also shows the menu again.
 * Every slot ends up displayed as unlocked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
public class SpeedMatchMenu : RefreshAfterActivate {
    
    public HUDButton StartGameBtn;
    
    public UIGrid TracksGrid;
    public GameObject MultiplayerTrackSlotPrefab;

    public ConnectingPlayersMenu ConnectingPlayersMenu;
    public MultiplayerMainMenu MainMenu;
    public InfoWindow infoWindow;

    /// <summary>
    /// Compared with the selected ship's multiplayerDiffCategory in HaveGoodShip; the model's own
    /// difficulty is set separately through SetRaceDiff.
    /// </summary>
    public int DifficultLevel;

    /// <summary>
    /// KeyBindingBlock and KeyBindingUnblock block and unblock these bindings together. Null
    /// entries are skipped, and the empty default makes both a no-op.
    /// </summary>
    public UIButtonKeyBinding[] blockOnPopup = new UIButtonKeyBinding[0];

    #region PopUp Messages

    [HideInInspector]
    public string UnlockTrackMsg = "doYouWantToUnlockTrackForDiamonds";

    #endregion PopUp Messages

    public delegate void OnTrackSelected(string name, int id);

    /// <summary>
    /// Must be assigned before any slot is selected, since selectTrack invokes it directly;
    /// SpeedMatchRanking.init assigns it.
    /// </summary>
    public OnTrackSelected TrackSelected;

    List<MultiplayerTrackSlot> _MultiplayerTrackSlots = new List<MultiplayerTrackSlot>();

    void Start() {
        OnEnableAction = Refresh;

        ConnectingPlayersMenu.gameType = ConnectingPlayersMenu.multGameType.chinaRace;
        StartGameBtn.OnButtonUp += () => {
            // The shortfall is passed on; for example, a cost of 50 with 30 BigPoints reports 20.
            if(GameManager.Instance.player.BigPoints < GameManager.Instance.multiplayer.speedMatch.GetDifficultyCost()) {
                GameManager.Instance.player.OnInsufficientFounds(new InsuficientFoundsEventArgs(0, GameManager.Instance.multiplayer.speedMatch.GetDifficultyCost() - GameManager.Instance.player.BigPoints));
            } else {
                // Nothing further happens unless Show returns true. Otherwise the level loads,
                // this menu is tweened out and the lobby events are subscribed.
                if (ConnectingPlayersMenu.Show()) {
                    GameManager.Instance.multiplayer.speedMatch.loadLevel();
                    RuntimeUtils.TweenHierarchy(gameObject, false);

                    GameManager.Instance.server.MultiplayerGame.QuitFromLobby += HandleQuitFromLobby;
                    GameManager.Instance.server.MultiplayerGame.GameCreated += HandleGameCreated;
                }
            }
        };
    }

    public void SetRaceDiff(int diff) {
        GameManager.Instance.multiplayer.speedMatch.DifficultLevel = diff;
    }

    /// <summary>
    /// True only when the ship's category, cast to int, equals DifficultLevel.
    /// </summary>
    private bool HaveGoodShip() {
        int shipDiff = (int)GameManager.Instance.player.Selected.getShipProfile().multiplayerDiffCategory;
        if (shipDiff != DifficultLevel)
            return false;
        return true;
    }

    private void HandleGameCreated(object sender, EventArgs e) {
        UnsubscribeEvents();
    }

    /// <summary>
    /// Leaving the lobby brings this menu back, while a created game only drops the subscriptions.
    /// </summary>
    private void HandleQuitFromLobby(object sender, EventArgs e) {
        UnsubscribeEvents();
        RuntimeUtils.TweenHierarchy(gameObject, true);
    }

    /// <summary>
    /// With standard events, removing a handler that is not subscribed has no effect, so either
    /// handler can run first.
    /// </summary>
    private void UnsubscribeEvents() {
        GameManager.Instance.server.MultiplayerGame.QuitFromLobby -= HandleQuitFromLobby;
        GameManager.Instance.server.MultiplayerGame.GameCreated -= HandleGameCreated;
    }

    /// <summary>
    /// Rebuilds one slot per track in the same way as SingleRaceMenu.Refresh, but against the
    /// speedMatch model and multiplayer prices. Unlock state is set three times: true, then the
    /// track's flag, then true again in RefreshSlots, so every slot ends unlocked.
    /// </summary>
    public void Refresh() {

        RefreshInfoWindow();

        foreach (MultiplayerTrackSlot slot in _MultiplayerTrackSlots) {
            DestroyImmediate(slot.gameObject);
        }
        _MultiplayerTrackSlots.Clear();

        GameObject selectedObject = null;

        for (int i = 0; i < GameManager.Instance.tracks.Length; i++) {
            Track track = GameManager.Instance.tracks[i];
            GameObject slotObject = NGUITools.AddChild(TracksGrid.gameObject, MultiplayerTrackSlotPrefab);
            // Same zero-padded naming as the single race slots, e.g. 7 becomes "07".
            slotObject.name = i.ToString("D2");
            slotObject.transform.localScale = Vector3.one * 0.6f;
            MultiplayerTrackSlot slot = slotObject.GetComponent<MultiplayerTrackSlot>();

            slot.SetTrackSprite(track.TrackSpriteName);
            slot.SetTrackName(track.TrackDisplayedName);
            // Multiplayer prices are grouped with N0, except in ChinaF2P builds.
            slot.HardCostLabel.text = GameManager.Instance.tracks[i].multiplayerHardPrice.ToString((int)GameManager.Instance.GameDeployType == (int)GameType.ChinaF2P ? string.Empty : "N0");
            slot.SoftCostLabel.text = GameManager.Instance.tracks[i].multiplayerSoftPrice.ToString((int)GameManager.Instance.GameDeployType == (int)GameType.ChinaF2P ? string.Empty : "N0");
            slot.TrackIndex = i;
            slot.SetUnlocked(true);
            slot.SetActive(GameManager.Instance.multiplayer.speedMatch.CurentTrackIndex == slot.TrackIndex);

            #region Select Message
            // Captures this iteration's slot and slot object. It stores the index, re-highlights
            // every slot, scrolls to this one, and passes the track's display name and index to
            // TrackSelected.
            System.Action selectTrack = () => {
                GameManager.Instance.multiplayer.speedMatch.CurentTrackIndex = slot.TrackIndex;
                foreach (var s in _MultiplayerTrackSlots) {
                    s.SetActive(GameManager.Instance.multiplayer.speedMatch.CurentTrackIndex == s.TrackIndex);
                }
                RefreshInfoWindow();
                ScrollToSelected(slotObject);

                TrackSelected( GameManager.Instance.tracks[ slot.TrackIndex ].TrackDisplayedName, slot.TrackIndex );
            };
            #endregion Select Message

            // Any selection change scrolls; gaining selection or releasing the button also selects
            // the track.
            slot.Button.SelectionChanged += HandleSelectionChanged;
            slot.Button.SelectionChanged += (GameObject sender, bool isSelected) => {
                if (isSelected) selectTrack();
            };
            slot.Button.OnButtonUp += () => selectTrack();

            slot.SetActive(GameManager.Instance.multiplayer.speedMatch.CurentTrackIndex == i);
            slot.SetUnlocked(track.isUnlocked);
            // Stars come from speedMatch.trackComponents, indexed by loop position.
            slot.SetStarLevel(GameManager.Instance.multiplayer.speedMatch.trackComponents[i].RaceStars);
            _MultiplayerTrackSlots.Add(slot);

            // Up leads to the settings button. The first slot is MainMenu's return target, and
            // each later slot links left and right with the previous one.
            var keys = slotObject.AddComponent<UIButtonKeys>();
            keys.selectOnUp = MainMenu.SettingsBtn.GetComponent<UIButtonKeys>();
            if (i == 0) MainMenu.SetTopToBottomReturnButton(slotObject);
            else {
                keys.selectOnLeft = _MultiplayerTrackSlots[i - 1].GetComponent<UIButtonKeys>();
                UIButtonKeys previousTrackKeys = _MultiplayerTrackSlots[i - 1].GetComponent<UIButtonKeys>();
                // If the previous slot has no UIButtonKeys, the right link is skipped, and
                // WorldPaid builds log that slot's index.
                if(null != previousTrackKeys) {
                    previousTrackKeys.selectOnRight = keys;
                } else if( GameManager.Instance.GameDeployType == GameType.WorldPaid ) {
                    Debug.Log( string.Format( "Brakuje UIButtonKeys na {0} [indeks: {1}]", "MultiplayerTrackSlots", i - 1 ) );
                }
            }

            // Remembers the current track's slot for the scroll after layout and gives it UI
            // focus.
            if (GameManager.Instance.multiplayer.speedMatch.CurentTrackIndex == i) {
                selectedObject = slotObject;
                UICamera.selectedObject = slotObject;
            }
        }

        TracksGrid.Reposition();
        RefreshSlots();
        
        // Scrolls once more to the remembered slot, now that Reposition has placed it.
        ScrollToSelected(selectedObject);
    }

    void RefreshInfoWindow() {
    }

    /// <summary>
    /// Springs the grid's parent to the negated x of the target in the parent's space, keeping y
    /// and z; for example, x 300 gives -300.
    /// </summary>
    void ScrollToSelected(GameObject slot) {
        Vector3 sposition = slot.transform.position;
        Vector3 localpos = TracksGrid.transform.parent.InverseTransformPoint(sposition);
        SpringPanel.Begin(TracksGrid.transform.parent.gameObject, new Vector3(-localpos.x, TracksGrid.transform.parent.localPosition.y, TracksGrid.transform.parent.localPosition.z), 13f);
    }
    
    private void HandleSelectionChanged(GameObject arg1, bool arg2) {
        ScrollToSelected(arg1);
    }

    void KeyBindingBlock() {

        foreach (var keyBinding in blockOnPopup) {
            if (null != keyBinding) {
                keyBinding.Block();
            }
        }
    }

    /// <summary>
    /// Highlights and scrolls to the slot matching speedMatch's index, and marks every slot
    /// unlocked.
    /// </summary>
    void RefreshSlots() {
        foreach (var slot in _MultiplayerTrackSlots) {
            var s = slot;
            s.SetActive(GameManager.Instance.multiplayer.speedMatch.CurentTrackIndex == s.TrackIndex);
            if (GameManager.Instance.multiplayer.speedMatch.CurentTrackIndex == s.TrackIndex) {
                ScrollToSelected(s);
            }

            s.SetUnlocked(true);

        }
    }


    /// <summary>
    /// Same scroll as the GameObject overload, taking a slot component.
    /// </summary>
    void ScrollToSelected(TrackSlot slot) {
        Vector3 sposition = slot.transform.position;
        Vector3 localpos = TracksGrid.transform.parent.InverseTransformPoint(sposition);
        SpringPanel.Begin(TracksGrid.transform.parent.gameObject, new Vector3(-localpos.x, TracksGrid.transform.parent.localPosition.y, TracksGrid.transform.parent.localPosition.z), 13f);
    }

    void KeyBindingUnblock() {
        StartCoroutine(DelayedKeyBindingUnblock());
    }

    /// <summary>
    /// Unblocks after 0.1 s, skipping null entries, the reverse of KeyBindingBlock.
    /// </summary>
    IEnumerator DelayedKeyBindingUnblock() {
        yield return new WaitForSeconds( 0.1f );
        foreach (var keyBinding in blockOnPopup) {
            if (null != keyBinding) {
                keyBinding.Unblock();
            }
        }
    }

    /// <summary>
    /// Asks for confirmation with UnlockTrackMsg. On a successful buy, the slot whose TrackIndex
    /// equals the track's position in GameManager.Instance.tracks is marked unlocked; cancelling
    /// does nothing.
    /// </summary>
    void BuyTrack(Track track) {
        MainMenu.PopupWindow.ShowLocalizedPopup(() => {
            bool buy = track.buy();
            if (buy) {
                var slot = _MultiplayerTrackSlots.Find(sl => sl.TrackIndex == Array.IndexOf(GameManager.Instance.tracks, track));
                slot.SetUnlocked(true);
            }
        }, () => { }, UnlockTrackMsg);
    }

}
