/*
 * Builds the time-trial track picker: one TrackSlot per entry in GameManager.Instance.tracks,
 * placed in TracksGrid and tied by index to the time-trial model's trackComponents. Start sets
 * Refresh as OnEnableAction, and Refresh rebuilds the slots. Picking an unlocked slot, by clicking
 * it or by moving focus onto it, stores CurentTrackIndex and redraws the labels, the slot
 * highlights and the star. Picking a locked slot blocks the start button's key binding and shows a
 * popup, whose callback unblocks the binding after a short delay and selects the current slot
 * again. StartGameBtn loads the level for the stored index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimeTrialMenu : RefreshAfterActivate
{
    public MainMenu MainMenu;

    public HUDButton StartGameBtn;
    public UILabel LapsLabel;
    public UILabel BestLapTime;
    public  UILabel BestTotalTime;
    public UIGrid TracksGrid;
    public GameObject TrackSlotPrefab;
    public RaceStar Star;

    public InfoWindow InfoWindow;

    /// <summary>
    /// Holds the slots in track order, so a slot's position in the list equals its TrackIndex.
    /// DelayedStartButtonUnblock looks it up by CurentTrackIndex.
    /// </summary>
    private List<TrackSlot> _trackSlots = new List<TrackSlot>();

    /// <summary>
    /// Localization key for the popup shown when a locked track is picked.
    /// </summary>
    public string WinCupToUnlock = "winCupToUnlock";

    private void Start ()
    {
        RefreshLabels();

        StartGameBtn.OnButtonUp += (() =>
        {
            GameManager.Instance.singlePlayer.timeTrialModel.loadLevel();
        });

        OnEnableAction = Refresh;
    }

    private void Refresh()
    {
        foreach (TrackSlot slot in _trackSlots)
        {
            // DestroyImmediate removes the old slots at once rather than at the end of the frame,
            // so TracksGrid.Reposition later in this call lays out only the new slots.
            DestroyImmediate(slot.gameObject);
        }
        _trackSlots.Clear();
         
        for (int i = 0; i < GameManager.Instance.tracks.Length; i++)
        {
            Track track = GameManager.Instance.tracks[i];

            GameObject go = NGUITools.AddChild(TracksGrid.gameObject, TrackSlotPrefab);
            // Zero-padded so that name order matches index order: 2 becomes "02" and sorts before
            // "10".
            go.name = i.ToString("D2");
            go.transform.localScale = Vector3.one* 0.6f;

            TrackSlot slot = go.GetComponent<TrackSlot>();
            slot.TrackIndex = i;

            slot.SetTrackSprite(track.TrackSpriteName);
            slot.SetTrackName(track.TrackDisplayedName);

            // trackComponents is read with the same index as tracks, so it must have at least as
            // many entries.
            slot.SetStarLevel(GameManager.Instance.singlePlayer.timeTrialModel.trackComponents[i].RaceStars);
            slot.SetUnlocked(track.isUnlocked);

            // track and slot are declared inside the loop, so this closure keeps the values of its
            // own iteration.
            Action selectTrack = (() =>
            {
                // A locked pick returns before storing the index, so CurentTrackIndex always
                // points at the last unlocked track picked.
                if (track.IsUnlocked == false)
                {
                    var button = StartGameBtn.GetComponent<UIButtonKeyBinding>();
                    if (null != button)
                        button.Block();
                    
                    InfoWindow.ShowLocalizedPopup(() => StartButtonUnblock(), WinCupToUnlock, "ok");

                    return;
                }

                //Save track index
                GameManager.Instance.singlePlayer.timeTrialModel.CurentTrackIndex = slot.TrackIndex;
                RefreshLabels();
                RefreshSlots();
                RefreshMainStar();
            });

            slot.Button.OnButtonUp += (() => { selectTrack.Invoke(); });
            slot.Button.SelectionChanged += HandleSelectionChanged;
            // Moving focus onto a slot, as key navigation does, scrolls to it and selects its
            // track, the same as releasing the button.
            slot.Button.SelectionChanged += ((sender, isSelected) =>
            {
                if (isSelected)
                    selectTrack.Invoke();
            });
            _trackSlots.Add(slot);

            // KEYS
            UIButtonKeys keys = go.AddComponent<UIButtonKeys>();
            if (null != keys)
            {
                // Up from any slot goes to the main menu's settings button. Below, each slot is
                // linked left and right to the previous slot, and the first slot is given to
                // MainMenu as its return target.
                keys.selectOnUp = MainMenu.SettingsBtn.GetComponent<UIButtonKeys>();
            }
            else if (GameManager.Instance.GameDeployType == GameType.WorldPaid)
            {
                Debug.Log(string.Format("Brakuje UIButtonKeys na {0} [indeks: {1}]", "Obiekcie z TrackSlot w Time Trial", "nie dotyczy"));
            }

            if (i == 0)
            {
                MainMenu.SetTopToBottomReturnButton(go);
            }
            else
            {
                keys.selectOnLeft = _trackSlots[i - 1].GetComponent<UIButtonKeys>();
                _trackSlots[i - 1].GetComponent<UIButtonKeys>().selectOnRight = keys;
            }
            // END

            if (GameManager.Instance.singlePlayer.timeTrialModel.CurentTrackIndex == i)
            {
                slot.SetActive(true);
                UICamera.selectedObject = slot.gameObject;
            }
            else
            {
                slot.SetActive(false);
            }
        }

        // Reposition runs before RefreshSlots so that ScrollToSelected reads the slots' final
        // positions.
        TracksGrid.Reposition();

        RefreshSlots();
        RefreshLabels();
        RefreshMainStar();
    }

    private void HandleSelectionChanged(GameObject sender, bool isSelected)
    {
        ScrollToSelected(sender);
    }

    private void RefreshMainStar()
    {
        Star.SetStarLevel((GameManager.Instance.singlePlayer.timeTrialModel.CurrentTrackComponent as TimeTrialTrackComponent).RaceStars);
    }

    private void RefreshLabels()
    {
        LapsLabel.text = (GameManager.Instance.singlePlayer.timeTrialModel.CurrentTrackComponent as TimeTrialTrackComponent).Laps.ToString();
        BestLapTime.text = FormatTime((GameManager.Instance.singlePlayer.timeTrialModel.CurrentTrackComponent as TimeTrialTrackComponent).BestLapTime);
        BestTotalTime.text = FormatTime((GameManager.Instance.singlePlayer.timeTrialModel.CurrentTrackComponent as TimeTrialTrackComponent).BestTotalTime);
    }

    private void RefreshSlots()
    {
        foreach (TrackSlot slot in _trackSlots)
        {
            var closureSlot = slot;

            closureSlot.SetActive(GameManager.Instance.singlePlayer.timeTrialModel.CurentTrackIndex == closureSlot.TrackIndex);

            if (GameManager.Instance.singlePlayer.timeTrialModel.CurentTrackIndex == closureSlot.TrackIndex)
            {
                ScrollToSelected(closureSlot.gameObject);
            }

            closureSlot.SetUnlocked(GameManager.Instance.tracks[closureSlot.TrackIndex].IsUnlocked);
            closureSlot.SetStarLevel(GameManager.Instance.singlePlayer.timeTrialModel.trackComponents[closureSlot.TrackIndex].RaceStars);
        }
    }

    private string FormatTime(float timeInSeconds)
    {
        // Zero, NaN and infinite times show the placeholder instead of a formatted time.
        if (timeInSeconds == 0 || float.IsNaN(timeInSeconds) || float.IsInfinity(timeInSeconds))
            return "--:--:--";

        TimeSpan timeSpan = TimeSpan.FromSeconds(timeInSeconds);
        // Shows minutes, seconds and hundredths: 83.456 s gives "01:23:45". Only the Minutes
        // component is used, so 3725 s (1 h 2 min 5 s) shows "02:05:00".
        return string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds / 10);
    }

    private void ScrollToSelected(GameObject slot)
    {
        // Converts the slot's world position into the space of the grid's parent. The parent then
        // springs so its x becomes the negative of the slot's x, keeping y and z; 13 is the
        // strength passed to SpringPanel.Begin.
        Vector3 worldPos = slot.transform.position;
        Vector3 relativePos = TracksGrid.transform.parent.InverseTransformPoint(worldPos);
        SpringPanel.Begin(TracksGrid.transform.parent.gameObject, new Vector3(-relativePos.x, TracksGrid.transform.parent.localPosition.y, TracksGrid.transform.parent.localPosition.z), 13);
    }

    private void StartButtonUnblock()
    {
        StartCoroutine(DelayedStartButtonUnblock());
    }
    
    private IEnumerator DelayedStartButtonUnblock()
    {
        // The 0.1 s wait runs after the popup's callback. Only then are focus and the key binding
        // restored.
        yield return new WaitForSeconds(0.1f);

        // The null test uses Unity's object comparison, so a destroyed button also counts as null.
        if (null != StartGameBtn)
        {
            GameObject selectedUnlockedTrack = _trackSlots[GameManager.Instance.singlePlayer.timeTrialModel.CurentTrackIndex].gameObject;
            ScrollToSelected(selectedUnlockedTrack);
            UICamera.selectedObject = selectedUnlockedTrack;

            var keyBinding = StartGameBtn.GetComponent<UIButtonKeyBinding>();
            if (null != keyBinding)
            {
                keyBinding.Unblock();
            }
        }
    }
}
