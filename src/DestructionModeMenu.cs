/*
 * Single-player destruction-race setup screen: difficulty and laps labels, a start button and a
 * scrolling grid of track slots. Refresh, stored as OnEnableAction, destroys and rebuilds one slot
 * per entry of GameManager.Instance.tracks and wires each slot's button. Choosing an unlocked
 * track writes CurentTrackIndex into destructionRaceModel; RefreshSlots then re-marks the active
 * slot, scrolls to it and updates lock state and stars. Choosing a locked track goes to BuyTrack,
 * which shows either a win-a-cup notice or a diamond purchase prompt, depending on deployment.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DestructionModeMenu : RefreshAfterActivate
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
    private List<TrackSlot> _trackSlots = new List<TrackSlot>();
    public string WinCupToUnlock = "winCupToUnlock";
    public string UnlockTrackMsg = "doYouWantToUnlockTrackForDiamonds";

    void Start()
    {
        DifficultyLabel.SetLocalizedText(GameManager.Instance.singlePlayer.destructionRaceModel.CurrentDiffLevel.name);
        LapsLabel.text = GameManager.Instance.singlePlayer.destructionRaceModel.Laps.ToString();   
        
        StartGameBtn.OnButtonUp += () => {
            GameManager.Instance.singlePlayer.destructionRaceModel.loadLevel();
        };
        
        DifficultyBtn.OnButtonUp += () => {
            GameManager.Instance.singlePlayer.destructionRaceModel.NextDiffLevel();
            DifficultyLabel.SetLocalizedText(GameManager.Instance.singlePlayer.destructionRaceModel.CurrentDiffLevel.name);
        };
        
      
        // Start itself does not build slots; it only stores Refresh as the activation action.
        OnEnableAction = Refresh;
    }
    
    void Refresh()
    {     
        RefreshInfoWindow();
        foreach (var slot in _trackSlots)
        {
            // DestroyImmediate removes the old slots at once rather than at frame end, so the
            // grid's Reposition below sees only the new children.
            DestroyImmediate(slot.gameObject);
        }
        _trackSlots.Clear();
        
        for (int i = 0; i < GameManager.Instance.tracks.Length; i++)
        {
            var track = GameManager.Instance.tracks[i];
            GameObject newBtn = NGUITools.AddChild(TracksGrid.gameObject, TrackSlotPrefab);
            // Zero-padded names keep name order equal to index order past nine slots; for example,
            // index 3 becomes "03" and index 12 becomes "12".
            newBtn.name = i.ToString("D2");
            newBtn.transform.localScale = 0.6f * Vector3.one;
            
            var slot = newBtn.GetComponent<TrackSlot>();
            slot.TrackIndex = i;
            slot.SetTrackSprite(track.TrackSpriteName);
            slot.SetTrackName(track.TrackDisplayedName);
            // Outside ChinaF2P, "N0" adds group separators with no decimals; for example, 12500
            // becomes "12,500" in a culture that groups with commas. ChinaF2P uses the default
            // format.
            slot.HardCostLabel.text = GameManager.Instance.tracks[i].HardPrice.ToString(GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Empty : "N0");
            slot.SoftCostLabel.text = GameManager.Instance.tracks[i].SoftPrice.ToString(GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Empty : "N0");
            slot.SetStarLevel(GameManager.Instance.singlePlayer.destructionRaceModel.TrackComponents[i].RaceStars);
            // In a locked demo every slot is drawn as unlocked; the demo lock is applied instead
            // by the button Lock call below.
            slot.SetUnlocked(GameManager.Instance.DemoLockManager.IsGameLocked || track.IsUnlocked);
            slot.SetActive(GameManager.Instance.singlePlayer.destructionRaceModel.CurentTrackIndex == slot.TrackIndex);
            
            // Two handlers share this button: the first offers a purchase for a locked track, and
            // the second selects the track. track and slot are new variables in each iteration, so
            // each lambda captures its own pair.
            slot.Button.OnButtonUp += () => {
                if (!track.IsUnlocked) { BuyTrack(track); }
            };
            
            slot.Button.OnButtonUp += () => {
                
                // A demo-locked track leads to the unlock-game purchase instead of selection;
                // otherwise a still-locked track returns without selecting.
                if (GameManager.Instance.DemoLockManager.IsGameLocked && GameManager.Instance.DemoLockManager.IsTrackLocked(slot.TrackIndex)) {
                    MainMenu.TryToUnlockGame();
                    return;
                }
                if (!track.IsUnlocked) { return; }
                SetDestructionRace(slot);
                
            };
            
            slot.Button.Lock(GameManager.Instance.DemoLockManager.IsGameLocked && GameManager.Instance.DemoLockManager.IsTrackLocked(slot.TrackIndex));
            
            _trackSlots.Add(slot);
        }
        TracksGrid.Reposition();
        
        RefreshSlots();
    }
    
    void SetDestructionRace(TrackSlot slot)
    {
        GameManager.Instance.singlePlayer.destructionRaceModel.CurentTrackIndex = slot.TrackIndex;
        RefreshInfoWindow();
        RefreshSlots();
    }
    
    void RefreshInfoWindow()
    {
        LapsLabel.text = GameManager.Instance.singlePlayer.destructionRaceModel.Laps.ToString();
        DifficultyLabel.SetLocalizedText(GameManager.Instance.singlePlayer.destructionRaceModel.CurrentDiffLevel.name);        
    }
    
    void RefreshSlots()
    {
        foreach (var slot in _trackSlots) {
            
            var s = slot;
            // Every slot is re-marked; only the slot that matches CurentTrackIndex becomes active
            // and is scrolled into view.
            s.SetActive(GameManager.Instance.singlePlayer.destructionRaceModel.CurentTrackIndex == s.TrackIndex);
            if (GameManager.Instance.singlePlayer.destructionRaceModel.CurentTrackIndex == s.TrackIndex) { ScrollToSelected(s); }
            s.SetUnlocked(GameManager.Instance.DemoLockManager.IsGameLocked || GameManager.Instance.tracks[s.TrackIndex].IsUnlocked);
            s.SetStarLevel(GameManager.Instance.singlePlayer.destructionRaceModel.TrackComponents[s.TrackIndex].RaceStars);

        }
    }
    
    void ScrollToSelected(TrackSlot slot)
    {
        var slotPos = slot.transform.position;
        // Converts the slot position into the grid parent's local space. SpringPanel then slides
        // the parent so the slot's x reaches 0, keeps y and z, and uses strength 13.
        var posInGrid = TracksGrid.transform.parent.InverseTransformPoint(slotPos);
        SpringPanel.Begin(TracksGrid.transform.parent.gameObject, new Vector3(-posInGrid.x, TracksGrid.transform.parent.localPosition.y, TracksGrid.transform.parent.localPosition.z), 13);
    }

    private void BuyTrack(Track track)
    {
        // Any locked track outside the ChinaF2P simple version only shows the win-a-cup notice.
        // The diamond purchase prompt is offered only when the deployment is ChinaF2P and
        // IsSimpleVersion is set.
        if (!track.IsUnlocked && ((GameManager.Instance.GameDeployType != GameType.ChinaF2P) || !GameManager.Instance.IsSimpleVersion)) {
			InfoWindow.ShowLocalizedPopup(() => { return; }, WinCupToUnlock, "ok");
		} else if (GameManager.Instance.GameDeployType == GameType.ChinaF2P && GameManager.Instance.IsSimpleVersion) {
			MainMenu.PopupWindow.ShowLocalizedPopup(() => {
				if (track.buy()) {
					// Only the Track is captured, so its index is recovered with Array.IndexOf to
					// find the matching slot after a successful buy().
					_trackSlots.Find(sl=>sl.TrackIndex == Array.IndexOf<Track>(GameManager.Instance.tracks, track)).SetActive(true);
				}
			}, () => { return; }, UnlockTrackMsg);
		}
    }
}
