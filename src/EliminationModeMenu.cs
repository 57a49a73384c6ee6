/*
 * Single-player elimination-race setup screen, built the same way as the destruction menu but
 * backed by eliminationRaceModel. Each activation runs Refresh through OnEnableAction: track slots
 * are destroyed, recreated from GameManager.Instance.tracks and wired. Selecting an unlocked track
 * stores its index in the model, then refreshes the labels and all slots, scrolling to the chosen
 * one. Locked tracks go to BuyTrack, whose popup depends on the deployment type and
 * IsSimpleVersion.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class EliminationModeMenu : RefreshAfterActivate
{
    public MainMenu MainMenu;
    public HUDButton StartGameBtn;
    public HUDButton DifficultyBtn;
    public UILabel DifficultyLabel;
    public HUDButton LapsBtn;
    public UILabel LapsLabel;
    public GameObject TrackSlotPrefab;
    public UIGrid TracksGrid;
    public InfoWindow InfoWindow;
    public string WinCupToUnlock = "winCupToUnlock";
    public string UnlockTrackMsg = "doYouWantToUnlockTrackForDiamonds";
    private List<TrackSlot> _trackSlots = new List<TrackSlot>();

    void Start()
    {
        DifficultyLabel.SetLocalizedText(GameManager.Instance.singlePlayer.eliminationRaceModel.CurrentDiffLevel.name);
        LapsLabel.text = GameManager.Instance.singlePlayer.eliminationRaceModel.Laps.ToString();   
        
        StartGameBtn.OnButtonUp += () => {
            // Starts the race using whatever track, difficulty and laps the model currently holds.
            GameManager.Instance.singlePlayer.eliminationRaceModel.loadLevel();
        };
        
        DifficultyBtn.OnButtonUp += () => {
            // Advances the model's difficulty level, then shows the new level's localized name.
            GameManager.Instance.singlePlayer.eliminationRaceModel.NextDiffLevel();
            DifficultyLabel.SetLocalizedText(GameManager.Instance.singlePlayer.eliminationRaceModel.CurrentDiffLevel.name);
        };
        
        // Slots are not built in Start; Refresh is only stored for activation.
        OnEnableAction = Refresh;
    }
    
    void Refresh()
    {     
        RefreshInfoWindow();
        foreach (var slot in _trackSlots)
        {
            // Immediate destruction keeps old children out of the Reposition pass further down.
            DestroyImmediate(slot.gameObject);
        }
        _trackSlots.Clear();
        
        for (int i = 0; i < GameManager.Instance.tracks.Length; i++)
        {
            var track = GameManager.Instance.tracks[i];
            GameObject newBtn = NGUITools.AddChild(TracksGrid.gameObject, TrackSlotPrefab);
            // For example, index 7 is named "07", so name order follows index order.
            newBtn.name = i.ToString("D2");
            newBtn.transform.localScale = 0.6f * Vector3.one;
            
            var slot = newBtn.GetComponent<TrackSlot>();
            slot.TrackIndex = i;
            slot.SetTrackSprite(track.TrackSpriteName);
            slot.SetTrackName(track.TrackDisplayedName);
            // ChinaF2P prices use the default format; other deployments use "N0", which gives
            // whole numbers with group separators.
            slot.HardCostLabel.text = GameManager.Instance.tracks[i].HardPrice.ToString(GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Empty : "N0");
            slot.SoftCostLabel.text = GameManager.Instance.tracks[i].SoftPrice.ToString(GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Empty : "N0");
            slot.SetStarLevel(GameManager.Instance.singlePlayer.eliminationRaceModel.TrackComponents[i].RaceStars);
            // A locked demo draws every slot as unlocked; the demo restriction is enforced through
            // the button Lock call after the handlers.
            slot.SetUnlocked(GameManager.Instance.DemoLockManager.IsGameLocked || track.IsUnlocked);
            slot.SetActive(GameManager.Instance.singlePlayer.eliminationRaceModel.CurentTrackIndex == slot.TrackIndex);

            // The first handler handles purchasing and the second handles selection; both fire on
            // the same button-up. Per-iteration track and slot variables keep each closure bound
            // to its own track.
            slot.Button.OnButtonUp += () => {
                if (!track.IsUnlocked) { BuyTrack(track); }
            };
            
            slot.Button.OnButtonUp += () => {
                
                // Demo-locked tracks send the player to the unlock-game purchase; a track that is
                // merely not yet unlocked returns without being selected.
                if (GameManager.Instance.DemoLockManager.IsGameLocked && GameManager.Instance.DemoLockManager.IsTrackLocked(slot.TrackIndex)) {
                    MainMenu.TryToUnlockGame();
                    return;
                }
                if (!track.IsUnlocked) { return; }
                SetEliminationRace(slot);
                
            };
            
            slot.Button.Lock(GameManager.Instance.DemoLockManager.IsGameLocked && GameManager.Instance.DemoLockManager.IsTrackLocked(slot.TrackIndex));
            
            _trackSlots.Add(slot);
        }
        TracksGrid.Reposition();
        
        RefreshSlots();
    }
    
    void SetEliminationRace(TrackSlot slot)
    {
        // Writing the index to the model is what later decides which track loadLevel uses; both
        // refreshes follow so the labels and highlight match it.
        GameManager.Instance.singlePlayer.eliminationRaceModel.CurentTrackIndex = slot.TrackIndex;
        RefreshInfoWindow();
        RefreshSlots();
    }
    
    void RefreshInfoWindow()
    {
        LapsLabel.text = GameManager.Instance.singlePlayer.eliminationRaceModel.Laps.ToString();
        DifficultyLabel.SetLocalizedText(GameManager.Instance.singlePlayer.eliminationRaceModel.CurrentDiffLevel.name);        
    }
    
    void RefreshSlots()
    {
        foreach (var slot in _trackSlots) {
            
            var s = slot;
            // Only the slot whose index equals CurentTrackIndex is set active and scrolled into
            // view.
            s.SetActive(GameManager.Instance.singlePlayer.eliminationRaceModel.CurentTrackIndex == s.TrackIndex);
            if (GameManager.Instance.singlePlayer.eliminationRaceModel.CurentTrackIndex == s.TrackIndex) { ScrollToSelected(s); }
            s.SetUnlocked(GameManager.Instance.DemoLockManager.IsGameLocked || GameManager.Instance.tracks[s.TrackIndex].IsUnlocked);
            s.SetStarLevel(GameManager.Instance.singlePlayer.eliminationRaceModel.TrackComponents[s.TrackIndex].RaceStars);
        }
    }
    
    void ScrollToSelected(TrackSlot slot)
    {
        var slotPos = slot.transform.position;
        // SpringPanel animates the grid's parent to -x of the slot's local position, which centers
        // the slot horizontally, and keeps the parent's y and z unchanged.
        var posInGrid = TracksGrid.transform.parent.InverseTransformPoint(slotPos);
        SpringPanel.Begin(TracksGrid.transform.parent.gameObject, new Vector3(-posInGrid.x, TracksGrid.transform.parent.localPosition.y, TracksGrid.transform.parent.localPosition.z), 13);
    }

    private void BuyTrack(Track track)
    {
		// Outside the ChinaF2P simple version, a locked track only shows the win-a-cup notice; the
		// diamond prompt appears only in that version.
		if (!track.IsUnlocked && ((GameManager.Instance.GameDeployType != GameType.ChinaF2P) || !GameManager.Instance.IsSimpleVersion)) {
			InfoWindow.ShowLocalizedPopup(() => { return; }, WinCupToUnlock, "ok");
		} else if (GameManager.Instance.GameDeployType == GameType.ChinaF2P && GameManager.Instance.IsSimpleVersion) {
			MainMenu.PopupWindow.ShowLocalizedPopup(() => {
				if (track.buy()) {
					// After a successful buy(), the matching slot is found by the track's index in
					// GameManager.Instance.tracks and marked active.
					_trackSlots.Find(sl=>sl.TrackIndex == Array.IndexOf<Track>(GameManager.Instance.tracks, track)).SetActive(true);
				}
			}, () => { return; }, UnlockTrackMsg);
		}
    }
}
