/*
 * Runs the bet-race menu. Start wires the start button and the difficulty bet slots, and Refresh,
 * which is handed to the inherited OnEnableAction, rebuilds one track slot per GameManager track
 * and links the slots for key navigation. Choosing a track or a bet writes straight into the
 * shared betMode model (CurentTrackIndex, CurrentDiffIndex), and the start button reads that model
 * later. Confirming a bet opens an infinite loading screen and attaches HandleRaceStartingEvent to
 * both the race-start and server-disconnect events before loadLevel runs. That handler detaches
 * itself, deducts the bet and closes the loader.
 */
using System.Collections.Generic;
using UnityEngine;

public class BetRaceMenu : RefreshAfterActivate
{
    public MultiplayerMainMenu MainMenu;

    public HUDButton StartGameBtn;

    public UIGrid TracksGrid;

    public GameObject MultiplayerTrackSlotPrefab;

    public BetTypeSlot[] BetSlots;

    public PopupWindow PopupWindow;

    public InfoWindow infoWindow;

    /// <summary>
    /// Holds the slots built by the latest Refresh in track order, so entry i belongs to track i.
    /// Refresh destroys and clears the list before rebuilding it, and each slot's selection
    /// callback walks the list so that only the chosen track is highlighted.
    /// </summary>
    private List<MultiplayerTrackSlot> _MultiplayerTrackSlots = new List<MultiplayerTrackSlot>();

    /// <summary>
    /// Created when the bet is confirmed and closed by HandleRaceStartingEvent.
    /// </summary>
    private LoadingScreen _loader;

    public string betMsg = string.Empty;

    /// <summary>
    /// Bindings that KeyBindingBlock blocks and DelayedKeyBindingUnblock unblocks; null entries are
    /// skipped by both.
    /// </summary>
    public UIButtonKeyBinding[] blockOnPopup = new UIButtonKeyBinding[0];

    private void Start()
    {
        // A bet is only taken for an unlocked track; pressing start on a locked track does
        // nothing. The shortfall is reported as cost minus balance: a cost of 500 with 320 points
        // raises OnInsufficientFounds with 180.
        StartGameBtn.OnButtonUp += () =>
                                       {
                                           var model = GameManager.Instance.multiplayer.betMode;
                                           var track = GameManager.Instance.tracks[
                                               GameManager.Instance.multiplayer.betMode.CurentTrackIndex];

                                           Debug.Log("BetMenu, start button. Current track index = " +
                                                     GameManager.Instance.multiplayer.betMode.CurentTrackIndex +
                                                     " isUnlocked = " +
                                                     GameManager.Instance.tracks[
                                                         GameManager.Instance.multiplayer.betMode.CurentTrackIndex].
                                                         isUnlocked
                                                     );

                                           if (track.isUnlocked)
                                           {
                                               if (GameManager.Instance.player.SmallPoints < model.DificultyLevel.Cost)
                                               {
                                                   GameManager.Instance.player.OnInsufficientFounds(
                                                       new InsuficientFoundsEventArgs(
                                                           model.DificultyLevel.Cost -
                                                           GameManager.Instance.player.SmallPoints, 0));
                                               }
                                               else
                                               {
                                                   // The popup's first callback starts the race. No
                                                   // coins leave the balance here; the cost is
                                                   // subtracted later by HandleRaceStartingEvent.
                                                   this.PopupWindow.ShowLocalizedPopup(
                                                    () =>
                                                    {
                                                        _loader = ((GameObject)Instantiate(GameManager.Instance.LoadingScreenPrefab)).GetComponent<LoadingScreen>();
                                                        _loader.ShowAsInfiniteLoading();

                                                        // The handler listens to both events and removes
                                                        // itself from both on its first run, so whichever
                                                        // event fires first deducts the cost once.
                                                        model.RaceStartingEvent += HandleRaceStartingEvent;
                                                        GameManager.Instance.server.Disconnected += HandleRaceStartingEvent;

                                                        // Both subscriptions are made before loadLevel, so
                                                        // an event raised during this call still reaches the
                                                        // handler.
                                                        model.loadLevel();
                                                    },
                                                    () =>
                                                    {
                                                    },
                                                   betMsg);
                                               }
                                           }
                                       };
        // Each bet slot starts highlighted only if its DifficultyIndex equals the model's
        // CurrentDiffIndex.
        for (int i = 0; i < BetSlots.Length; i++)
        {
            // A fresh local is captured by each button's closure. Capturing the shared loop
            // counter instead would make every closure read BetSlots.Length.
            BetTypeSlot betslot = BetSlots[i];
            betslot.SetActive(betslot.DifficultyIndex == GameManager.Instance.multiplayer.betMode.CurrentDiffIndex);
            betslot.Button.OnButtonUp += () =>
                                             {
                                                 GameManager.Instance.multiplayer.betMode.CurrentDiffIndex =
                                                         betslot.DifficultyIndex;
                                                 // After the index changes, every slot is
                                                 // re-evaluated, so only slots whose DifficultyIndex
                                                 // matches stay highlighted.
                                                 foreach (var sl in this.BetSlots)
                                                 {
                                                     sl.SetActive(sl.DifficultyIndex ==
                                                                        GameManager.Instance.multiplayer.betMode.
                                                                                CurrentDiffIndex);
                                                 }
                                             };
        }

        this.OnEnableAction = this.Refresh;
    }

    /// <summary>
    /// Handles both RaceStartingEvent and server Disconnected. It subtracts the cost of the
    /// difficulty selected at the moment it runs, then destroys the loader through CloseInfinite.
    /// </summary>
    private void HandleRaceStartingEvent(object sender, System.EventArgs e)
    {
        GameManager.Instance.multiplayer.betMode.RaceStartingEvent -= HandleRaceStartingEvent;
        GameManager.Instance.server.Disconnected -= HandleRaceStartingEvent;

        GameManager.Instance.player.SmallPoints -= GameManager.Instance.multiplayer.betMode.DificultyLevel.Cost;
        _loader.CloseInfinite();
    }

    public void Refresh()
    {
        foreach (MultiplayerTrackSlot multiplayerTrackSlot in this._MultiplayerTrackSlots)
        {
            // DestroyImmediate removes the old slots at once, so the Reposition at the end of this
            // call lays out only the new children.
            DestroyImmediate(multiplayerTrackSlot.gameObject);
        }
        this._MultiplayerTrackSlots.Clear();

        GameObject selectedSlotGameObject = null;

        for (int i = 0; i < GameManager.Instance.tracks.Length; i++)
        {
            var track = GameManager.Instance.tracks[i];
            GameObject go = NGUITools.AddChild(TracksGrid.gameObject, MultiplayerTrackSlotPrefab);
            // Zero-padded names ("02" before "10") keep name order equal to track order.
            go.name = i.ToString("D2");
            go.transform.localScale = Vector3.one * 0.6f;

            MultiplayerTrackSlot slot = go.GetComponent<MultiplayerTrackSlot>();
            slot.SetTrackSprite(track.TrackSpriteName);
            slot.SetTrackName(track.TrackDisplayedName);
            // The ChinaF2P build prints the raw price. Other builds use "N0" group separators, so
            // 12500 becomes "12,500" under an English culture.
            slot.HardCostLabel.text = GameManager.Instance.tracks[i].multiplayerHardPrice.ToString((GameManager.Instance.GameDeployType == GameType.ChinaF2P) ? string.Empty : "N0");
            slot.SoftCostLabel.text = GameManager.Instance.tracks[i].multiplayerSoftPrice.ToString((GameManager.Instance.GameDeployType == GameType.ChinaF2P) ? string.Empty : "N0");
            slot.TrackIndex = i;
            // Stores this slot's TrackIndex in the model, highlights only the matching slot and
            // scrolls to it. Because go and slot are declared inside the loop, each closure keeps
            // its own slot.
            var selectTrack = new System.Action(() =>
            {
                GameManager.Instance.multiplayer.betMode.CurentTrackIndex = slot.TrackIndex;

                foreach (MultiplayerTrackSlot trackSlot in this._MultiplayerTrackSlots)
                {
                    trackSlot.SetActive(GameManager.Instance.multiplayer.betMode.CurentTrackIndex == trackSlot.TrackIndex);
                }
                this.ScrollToSelected(go);
            });

            // The first handler scrolls on any selection change. The second selects the track only
            // when the slot gains selection.
            slot.Button.SelectionChanged += this.HandleSelectionChanged;
            slot.Button.SelectionChanged += (sender, isSelected) =>
            {
                if (isSelected)
                    selectTrack();
            };

            slot.SetActive(GameManager.Instance.multiplayer.betMode.CurentTrackIndex == i);
            slot.SetUnlocked(track.isUnlocked);
            // Stars are read from ghosts.trackComponents at the same index, so that array needs at
            // least as many entries as tracks.
            slot.SetStarLevel(GameManager.Instance.multiplayer.ghosts.trackComponents[i].RaceStars);
            this._MultiplayerTrackSlots.Add(slot);
            UIButtonKeys slotKeys = go.AddComponent<UIButtonKeys>();
            // Pressing up from any slot leads to the main menu's settings button.
            slotKeys.selectOnUp = this.MainMenu.SettingsBtn.GetComponent<UIButtonKeys>();

            // The first slot becomes the menu's top-to-bottom return target. Each later slot is
            // linked left and right with the slot before it.
            if (i == 0)
            {
                MainMenu.SetTopToBottomReturnButton(go);
            }
            else
            {
                slotKeys.selectOnLeft = this._MultiplayerTrackSlots[i - 1].GetComponent<UIButtonKeys>();
                UIButtonKeys prevSlotKeys = this._MultiplayerTrackSlots[i - 1].GetComponent<UIButtonKeys>();
                if (null != prevSlotKeys)
                {
                    prevSlotKeys.selectOnRight = slotKeys;
                }
                else if (GameManager.Instance.GameDeployType == GameType.WorldPaid)
                {
                    Debug.Log(string.Format("Brakuje UIButtonKeys na {0} [indeks: {1}]", "MultiplayerTrackSlots", i - 1));
                }
            }
            // The slot matching CurentTrackIndex becomes the UI selection and is kept for the
            // final scroll.
            if (GameManager.Instance.multiplayer.betMode.CurentTrackIndex == i)
            {
                selectedSlotGameObject = go;
                UICamera.selectedObject = go;
            }
        }

        // The grid is laid out before scrolling, so the selected slot's position is final when it
        // is measured.
        TracksGrid.Reposition();
        ScrollToSelected(selectedSlotGameObject);
    }

    /// <summary>
    /// Converts the slot's world position into the space of the grid's parent, then springs that
    /// parent to x equal to minus the slot's x, keeping its y and z, with strength 13. A slot at
    /// local x 240 moves the parent to x -240.
    /// </summary>
    private void ScrollToSelected(GameObject slot)
    {
        Vector3 worldPos = slot.transform.position;
        Vector3 localPos = TracksGrid.transform.parent.InverseTransformPoint(worldPos);
        SpringPanel.Begin(TracksGrid.transform.parent.gameObject, new
            Vector3(-(localPos.x), TracksGrid.transform.parent.localPosition.y, TracksGrid.transform.parent.localPosition.z), 13f);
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
        StartCoroutine(DelayedKeyBindingUnblock());
    }

    /// <summary>
    /// Waits 0.1 s of scaled time before unblocking each non-null binding.
    /// </summary>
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
