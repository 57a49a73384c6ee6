/*
 * Builds the single-player track picker, lets the player cycle race type and difficulty, and
 * either starts the chosen race or sends a locked track to BuyTrack. Start restores the saved race
 * type, wires the buttons and hands Refresh to the inherited OnEnableAction hook. Refresh destroys
 * the old slots and builds one slot per entry of GameManager.Instance.tracks, then RefreshSlots
 * syncs highlight, unlock state and stars. Selecting a slot writes its index into the single race
 * model, and in WorldPaid builds into the destruction and elimination models too. Highlight,
 * scrolling and the difficulty label follow singleRaceModel, while laps and stars follow the
 * current race type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SingleRaceMenu : RefreshAfterActivate {
    public MainMenu MainMenu;
    public HUDButton StartGameBtn;
    public HUDButton DifficultyBtn;
    public HUDButton RaceTypeBtn;

    public UILabel RaceTypeLabel;
    public UILabel DifficultyLabel;

    public HUDButton LapsBtn;
    public UILabel LapsLabel;
    
    public GameObject TrackSlotPrefab;
    public UIGrid TracksGrid;

    public InfoWindow InfoWindow;

    public string WinCupToUnlock = "winCupToUnlock";
    public string UnlockTrackMsg = "doYouWantToUnlockTrackForDiamonds";

    /// <summary>
    /// Backing field; assign through CurrentRaceType so that each change is written to preferences
    /// under the same key Start reads from.
    /// </summary>
    private SingleRaceType _currentRaceType;

    public SingleRaceType CurrentRaceType {
        get {
            return _currentRaceType;
        }
        set {
            _currentRaceType = value;
            PreferencesWrapper.savePropery("singleRaceRaceType", (int)_currentRaceType);
        }
    }

    /// <summary>
    /// Byte-backed with the contiguous values 0, 1 and 2. ChangeRaceType steps through them
    /// numerically and wraps after EliminationRace, so adding a type means updating that wrap
    /// check.
    /// </summary>
    public enum SingleRaceType : byte {
        SingleRace = 0,
        DestructionRace,
        EliminationRace
    }

    List<TrackSlot> _trackSlots = new List<TrackSlot>();

    void Start() {
        // Falls back to SingleRace when nothing has been stored yet, and the setter writes the
        // loaded value straight back.
        CurrentRaceType = (SingleRaceType)PreferencesWrapper.loadIntPropery("singleRaceRaceType", (int)SingleRaceType.SingleRace);
        DifficultyLabel.SetLocalizedText(GameManager.Instance.singlePlayer.singleRaceModel.CurrentDiffLevel.name);
        LapsLabel.text = GameManager.Instance.singlePlayer.singleRaceModel.Laps.ToString();
        RaceTypeLabel.SetLocalizedText(CurrentRaceType.ToString());

        #region Buttons
        // Each race type launches its own model's level. A locked track goes to BuyTrack instead,
        // and no level is loaded.
        StartGameBtn.OnButtonUp += () => {
            switch (CurrentRaceType) {
                case SingleRaceType.SingleRace:
                    if (!GameManager.Instance.singlePlayer.singleRaceModel.CurrentTrack.IsUnlocked) {
                        BuyTrack(GameManager.Instance.singlePlayer.singleRaceModel.CurrentTrack);
                        return;
                    }
                    GameManager.Instance.singlePlayer.singleRaceModel.loadLevel();
                break;

                case SingleRaceType.EliminationRace:
                    if (!GameManager.Instance.singlePlayer.eliminationRaceModel.CurrentTrack.IsUnlocked) {
                        BuyTrack(GameManager.Instance.singlePlayer.eliminationRaceModel.CurrentTrack);
                        return;
                    }
                    GameManager.Instance.singlePlayer.eliminationRaceModel.loadLevel();
                break;

                case SingleRaceType.DestructionRace:
                    if (!GameManager.Instance.singlePlayer.destructionRaceModel.CurrentTrack.IsUnlocked) {
                        BuyTrack(GameManager.Instance.singlePlayer.destructionRaceModel.CurrentTrack);
                        return;
                    }
                    GameManager.Instance.singlePlayer.destructionRaceModel.loadLevel();
                break;
            }
        };

        // Difficulty is always advanced on singleRaceModel, whatever race type is shown.
        DifficultyBtn.OnButtonUp += () => {
            GameManager.Instance.singlePlayer.singleRaceModel.NextDiffLevel();
            DifficultyLabel.SetLocalizedText(GameManager.Instance.singlePlayer.singleRaceModel.CurrentDiffLevel.name);
        };

        // ChangeRaceType reloads the stars for every slot, then the labels are refreshed for the
        // new type.
        RaceTypeBtn.OnButtonUp += () => {
            ChangeRaceType();
            RefreshInfoWindow();
        };

        #endregion Buttons
        OnEnableAction = Refresh;
    }

    void Refresh() {

        RefreshInfoWindow();
        
        // DestroyImmediate removes the old slots at once, so they are gone from TracksGrid before
        // the new children are added and Reposition runs. Destroy would leave them in place until
        // the end of the frame.
        foreach (TrackSlot slot in _trackSlots) {
            DestroyImmediate(slot.gameObject);
        }

        _trackSlots.Clear();

        // After this loop a slot's list position equals its track index, which SetStarLevel and
        // the left/right links below rely on.
        for (int i = 0; i < GameManager.Instance.tracks.Length; i++) {
            var track = GameManager.Instance.tracks[i];
            GameObject o = NGUITools.AddChild(TracksGrid.gameObject, TrackSlotPrefab);
            // Zero-padded index, e.g. 3 becomes "03" and 12 stays "12", so name order matches
            // index order for up to 100 tracks.
            o.name = i.ToString("D2");
            o.transform.localScale = Vector3.one * 0.6f;
            TrackSlot slot = o.GetComponent<TrackSlot>();

            slot.TrackIndex = i;
            slot.SetTrackSprite(track.TrackSpriteName);
            slot.SetTrackName(track.TrackDisplayedName);
            // Prices use N0 (no decimals, with group separators, e.g. 1500 shown as "1,500" in an
            // English culture), except in ChinaF2P builds, where the empty format prints the plain
            // number.
            slot.HardCostLabel.text = GameManager.Instance.tracks[i].HardPrice.ToString((int)GameManager.Instance.GameDeployType == (int)GameType.ChinaF2P ? string.Empty : "N0");
            slot.SoftCostLabel.text = GameManager.Instance.tracks[i].SoftPrice.ToString((int)GameManager.Instance.GameDeployType == (int)GameType.ChinaF2P ? string.Empty : "N0");
            // These initial stars come from the single race model; RefreshSlots at the end of
            // Refresh replaces them with the value stored for the current race type.
            slot.SetStarLevel(GameManager.Instance.singlePlayer.singleRaceModel.TrackComponents[i].RaceStars);
            // While the demo lock is on, every slot is drawn unlocked; the demo restriction is
            // applied through Button.Lock further down instead.
            slot.SetUnlocked(GameManager.Instance.DemoLockManager.IsGameLocked || track.IsUnlocked);

            #region Select Message
            // Declared inside the loop so each closure captures this iteration's slot and track.
            // The selection is recorded before the demo-lock check, so a demo-locked track still
            // becomes the current track while the unlock prompt opens.
            System.Action selectTrack = () => {
                SetSingleRace(slot);
                if (GameManager.Instance.GameDeployType == GameType.WorldPaid) {
                    SetDestructionRace(slot);
                    SetEliminationRace(slot);
                }
                if (GameManager.Instance.DemoLockManager.IsGameLocked && GameManager.Instance.DemoLockManager.IsTrackLocked(slot.TrackIndex)) {
                    MainMenu.TryToUnlockGame();
                    return;
                }

                if (!track.isUnlocked) {
                    return;
                }
            };
            #endregion Select Message

            // On release, a locked track opens the purchase flow, and the track is selected as
            // well.
            slot.Button.OnButtonUp += () => {
                if (!track.IsUnlocked) BuyTrack(track);
            };
            slot.Button.OnButtonUp += () => selectTrack();
            slot.Button.SelectionChanged += HandleSelectionChanged;
            // Every selection change scrolls, but the track is selected only when the slot gains
            // selection.
            slot.Button.SelectionChanged += (GameObject sender, bool isSelected) => {
                if (isSelected) selectTrack();
            };

            // The button is locked only for tracks the demo lock manager reports as locked while
            // the whole game is demo-locked.
            slot.Button.Lock(GameManager.Instance.DemoLockManager.IsGameLocked && GameManager.Instance.DemoLockManager.IsTrackLocked(slot.TrackIndex));

            _trackSlots.Add(slot);

            // Each new slot object gets a fresh UIButtonKeys, and up always leads to the settings
            // button.
            var keys = o.AddComponent<UIButtonKeys>();
            keys.selectOnUp = MainMenu.SettingsBtn.GetComponent<UIButtonKeys>();

            // The first slot becomes MainMenu's return target. Each later slot is linked both ways
            // with the previous one, which exists because it was added in the preceding iteration.
            if (i == 0) MainMenu.SetTopToBottomReturnButton(o);
            else {
                keys.selectOnLeft = _trackSlots[i - 1].GetComponent<UIButtonKeys>();
                _trackSlots[i - 1].GetComponent<UIButtonKeys>().selectOnRight = keys;
            }

            // The slot matching singleRaceModel's track index is highlighted and gets UI focus.
            if (GameManager.Instance.singlePlayer.singleRaceModel.CurentTrackIndex == slot.TrackIndex) {
                slot.SetActive(true);
                UICamera.selectedObject = slot.gameObject;
            } else {
                slot.SetActive(false);
            }
        }

        // Layout runs once all slots exist, so RefreshSlots then scrolls using the final
        // positions.
        TracksGrid.Reposition();
        RefreshSlots();
    }

    /// <summary>
    /// Each of the three setters refreshes the labels and slots itself, so a WorldPaid selection
    /// refreshes three times.
    /// </summary>
    private void SetSingleRace(TrackSlot slot) {
        GameManager.Instance.singlePlayer.singleRaceModel.CurentTrackIndex = slot.TrackIndex;
        RefreshInfoWindow();
        RefreshSlots();
    }

    private void SetDestructionRace(TrackSlot slot) {
        GameManager.Instance.singlePlayer.destructionRaceModel.CurentTrackIndex = slot.TrackIndex;
        RefreshInfoWindow();
        RefreshSlots();
    }

    private void SetEliminationRace(TrackSlot slot) {
        GameManager.Instance.singlePlayer.eliminationRaceModel.CurentTrackIndex = slot.TrackIndex;
        RefreshInfoWindow();
        RefreshSlots();
    }

    /// <summary>
    /// Laps come from the model of the current race type, and difficulty always from
    /// singleRaceModel.
    /// </summary>
    void RefreshInfoWindow() {
        RaceTypeLabel.SetLocalizedText(CurrentRaceType.ToString());
        switch (CurrentRaceType) {
            case SingleRaceType.SingleRace: LapsLabel.text = GameManager.Instance.singlePlayer.singleRaceModel.Laps.ToString(); break;
            case SingleRaceType.DestructionRace: LapsLabel.text = GameManager.Instance.singlePlayer.destructionRaceModel.Laps.ToString(); break;
            case SingleRaceType.EliminationRace: LapsLabel.text = GameManager.Instance.singlePlayer.eliminationRaceModel.Laps.ToString(); break;
        }
        DifficultyLabel.SetLocalizedText(GameManager.Instance.singlePlayer.singleRaceModel.CurrentDiffLevel.name);
    }

    /// <summary>
    /// Highlight and scroll target singleRaceModel's track index, whichever race type is active.
    /// </summary>
    void RefreshSlots() {
        foreach (var slot in _trackSlots) {
            var s = slot;
            s.SetActive(GameManager.Instance.singlePlayer.singleRaceModel.CurentTrackIndex == s.TrackIndex);
            if (GameManager.Instance.singlePlayer.singleRaceModel.CurentTrackIndex == s.TrackIndex) {
                ScrollToSelected(s);
            }

            // Same unlock rule as in Refresh, read fresh from the track so that a completed
            // purchase shows up here.
            s.SetUnlocked(GameManager.Instance.DemoLockManager.IsGameLocked || GameManager.Instance.tracks[s.TrackIndex].IsUnlocked);

            SetStarLevel(s.TrackIndex);

        }
    }

    /// <summary>
    /// Converts the slot's world position into the space of the grid's parent and springs that
    /// parent to the negated x, keeping its y and z. For example, a slot at local x 300 gives a
    /// target x of -300. 13 is the strength passed to SpringPanel.
    /// </summary>
    void ScrollToSelected(TrackSlot slot) {
        Vector3 sposition = slot.transform.position;
        Vector3 localpos = TracksGrid.transform.parent.InverseTransformPoint(sposition);
        SpringPanel.Begin(TracksGrid.transform.parent.gameObject, new Vector3(-localpos.x, TracksGrid.transform.parent.localPosition.y, TracksGrid.transform.parent.localPosition.z), 13f);
    }

    private void ChangeRaceType() {
        // Steps to the next value and wraps: SingleRace, then DestructionRace, then
        // EliminationRace, then SingleRace again. On a wrap the setter runs twice, so the stored
        // preference ends as SingleRace.
        CurrentRaceType = (SingleRaceType)(((byte)CurrentRaceType) + 1);
        if ((byte)CurrentRaceType > (byte)SingleRaceType.EliminationRace) CurrentRaceType = SingleRaceType.SingleRace;
        // The loop is bounded by the slot count, so it does nothing before the first Refresh.
        for (int i = 0; i < _trackSlots.Count; i++) {
            SetStarLevel(i);
        }
    }

    /// <summary>
    /// The preference key joins the track's name, the model name and the stars suffix; for example,
    /// a track named Canyon in DestructionRace reads
    /// CanyonDestructionRaceModeldestructionRaceStars. trackIndex indexes both tracks and
    /// _trackSlots, which works because Refresh builds them in the same order.
    /// </summary>
    private void SetStarLevel(int trackIndex) {
        string raceType = string.Empty;
        switch (CurrentRaceType) {
            case SingleRaceType.SingleRace: raceType = GameManager.Instance.tracks[trackIndex].name + "SingleRaceModel" + "singleRaceStars"; break;
            case SingleRaceType.DestructionRace: raceType = GameManager.Instance.tracks[trackIndex].name + "DestructionRaceModel" + "destructionRaceStars"; break;
            case SingleRaceType.EliminationRace: raceType = GameManager.Instance.tracks[trackIndex].name + "EliminationRaceModel" + "eliminationRaceStars"; break;
        }
        _trackSlots[trackIndex].SetStarLevel(PreferencesWrapper.loadIntPropery(raceType));
    }

    /// <summary>
    /// Scrolls both when the slot gains and when it loses selection.
    /// </summary>
    private void HandleSelectionChanged(GameObject sender, bool isSelected) {
        var s = sender.GetComponent<TrackSlot>();
        ScrollToSelected(s);
    }

    /// <summary>
    /// Blocks the start button's key binding first; the message popup and the purchase confirmation
    /// unblock it through StartButtonUnblock.
    /// </summary>
    void BuyTrack(Track track) {
        UIButtonKeyBinding keyBinding = StartGameBtn.GetComponent<UIButtonKeyBinding>();
        if (null != keyBinding) {
            keyBinding.Block();
        }

        // Means the track is locked and the build is not a ChinaF2P simple version; such builds
        // only show the WinCupToUnlock message.
        if (!track.IsUnlocked && (GameManager.Instance.GameDeployType != GameType.ChinaF2P || !GameManager.Instance.IsSimpleVersion)) {
            InfoWindow.ShowLocalizedPopup(StartButtonUnblock, WinCupToUnlock, "ok");
        } else if (GameManager.Instance.GameDeployType == GameType.ChinaF2P && GameManager.Instance.IsSimpleVersion) {
            MainMenu.PopupWindow.ShowLocalizedPopup(() => {
                bool buy = track.buy();
                if (buy) {
                    // The slot is found by the track's position in GameManager.Instance.tracks,
                    // which matches TrackIndex as assigned in Refresh. OnPress and Select are sent
                    // with DontRequireReceiver, so no error is raised when nothing on the slot
                    // handles them.
                    var slot = _trackSlots.Find(sl => sl.TrackIndex == System.Array.IndexOf(GameManager.Instance.tracks, track));
                    slot.SetUnlocked(true);
                    slot.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
                    slot.SendMessage("Select", SendMessageOptions.DontRequireReceiver);
                }
                StartButtonUnblock();
            }, () => { }, UnlockTrackMsg);
        }
    }

    /// <summary>
    /// Unblocking is deferred by 0.1 s through a coroutine rather than done inside the popup
    /// callback.
    /// </summary>
    void StartButtonUnblock() {
        StartCoroutine(DelayedStartButtonUnblock());
    }

    IEnumerator DelayedStartButtonUnblock() {
        yield return new WaitForSeconds( 0.1f );
        // StartGameBtn may be destroyed during the wait; Unity's null comparison also catches
        // destroyed objects.
        if( null != StartGameBtn) {
            UIButtonKeyBinding keyBinding = StartGameBtn.GetComponent<UIButtonKeyBinding>();
            if( null != keyBinding) {
                keyBinding.Unblock();
            }
        }
    }
}
