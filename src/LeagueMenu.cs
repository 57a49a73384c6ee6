/*
 * Builds the career cup screen. Refresh destroys the previous slots, then adds one TrackSlot per
 * league track plus a final versus slot to a grid. It marks only the cup's current track as
 * unlocked and active, gives that slot input focus and links the settings button to it. Refresh
 * runs at Start and is also handed to the inherited OnEnableAction. The start button launches the
 * current race, going through the cup's comic scene first when one is due.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LeagueMenu : RefreshAfterActivate {
    public MainMenu MainMenu;
    public HUDButton StartBtn;
    public UIGrid RaceSlotsGrid;
    public GameObject TrackSlotPrefab;
    public UILabel LeagueNameLabel;
    public HUDButton BackBtn;
    public List<TrackSlot> TrackSlots = new List<TrackSlot>();

    private void Start() {
        StartBtn.OnButtonUp += () => {
            Debug.Log("Is Star(t) clicked");
            Debug.Log(StackTraceUtility.ExtractStackTrace());
            // Racing is allowed while the league is unfinished. Once it is finished, racing is
            // allowed only if the player qualified for the versus race and has not yet won it;
            // otherwise the button does nothing.
            if (!GameManager.Instance.singlePlayer.career.CurrentCup.league.isLeagueEnded() || (GameManager.Instance.singlePlayer.career.CurrentCup.league.isPlayerReadyForVersus() && !GameManager.Instance.singlePlayer.career.CurrentCup.versus.IsPlayerWinner)) {
                if (GameManager.Instance.singlePlayer.career.CurrentCup.NextIsComic) {
                    // A new root object with a ComicSurvival component holds the callback that
                    // loads the race level after the comic scene.
                    var root = new GameObject("_ComicSurvival");
                    var comicSurvival = root.AddComponent<ComicSurvival>();
                    comicSurvival.Callback = () => {
                        GameManager.Instance.singlePlayer.career.loadLevel();
                    };
                    GameManager.Instance.LoadScene(GameManager.Instance.singlePlayer.career.CurrentCup.ComicSceneName);
                } else {
                    GameManager.Instance.singlePlayer.career.loadLevel();
                }
            }
        };

        OnEnableAction = Refresh;
        Refresh();
    }

    public void Refresh() {
        MainMenu.PrevMenu = MenuSurvival.SubMenuType.League;
        foreach (var slot in TrackSlots) {
            // DestroyImmediate removes the old slots within this frame, so they are no longer grid
            // children when Reposition lays out the new ones.
            DestroyImmediate(slot.gameObject);
        }

        TrackSlots.Clear();

        CupModel cup = GameManager.Instance.singlePlayer.career.CurrentCup;
        if (cup == null) {
            // With no current cup the grid stays empty and the label keeps its old text.
            return;
        }

        LeagueNameLabel.SetLocalizedText(cup.cupName);

        GameObject SelectedTrack = null;

        foreach (var track in cup.league.TrackComponents) {
            GameObject go = NGUITools.AddChild(RaceSlotsGrid.gameObject, TrackSlotPrefab);
            // The name is the two-digit track key, e.g. key 3 gives "03". The versus slot is named
            // from the track count, so with 5 tracks it is "05".
            go.name = track.Key.ToString("D2");

            go.transform.localScale = Vector3.one * 0.6f;
            TrackSlot Slot = go.GetComponent<TrackSlot>();
            Slot.SetTrackSprite(GameManager.Instance.tracks[track.Value.trackIndex].TrackSpriteName);
            Slot.SetTrackName(GameManager.Instance.tracks[track.Value.trackIndex].TrackDisplayedName);
            Slot.SetStarLevel(track.Value.RaceStars);

            if (cup.CurrentTrackComponent == track.Value) {
                Slot.SetUnlocked(true);
            } else {
                // Tracks that are not current get the two-argument SetUnlocked(false, false), the
                // form logged as double locked for the versus slot.
                Slot.SetUnlocked(false, false);
            }

            Slot.SetActive(cup.CurrentTrackComponent == track.Value);
            if (cup.CurrentTrackComponent == track.Value) {
                SelectedTrack = go;
            }

            TrackSlots.Add(Slot);

            // Only track slots get the handler that scrolls to them on selection; the versus slot
            // is scrolled to once, by DelayedScroll, when it is current.
            go.GetComponent<HUDButton>().SelectionChanged += HandleSelectionChanged;
            // Pressing up from any slot moves focus to the settings button.
            go.AddComponent<UIButtonKeys>().selectOnUp = MainMenu.SettingsBtn.GetComponent<UIButtonKeys>();
        }

        GameObject versusGo = NGUITools.AddChild(RaceSlotsGrid.gameObject, TrackSlotPrefab);
        versusGo.name = cup.league.TrackComponents.Count.ToString("D2");
        versusGo.transform.localScale = Vector3.one * 0.6f;
        TrackSlot VSSlot = versusGo.GetComponent<TrackSlot>();
        VSSlot.SetTrackSprite(GameManager.Instance.tracks[cup.versus.trackIndex].TrackSpriteName);
        VSSlot.SetTrackName(GameManager.Instance.tracks[cup.versus.trackIndex].TrackDisplayedName);
        VSSlot.SetStarLevel(cup.versus.RaceStars);
        if (cup.CurrentTrackComponent == cup.versus) {
            Debug.Log(string.Format("Slot {0} is unlocked", VSSlot.name));
            VSSlot.SetUnlocked(true);
            // The scroll waits 0.2 seconds, by which time Reposition below has placed the slot.
            // DelayedScroll skips a slot destroyed meanwhile by another Refresh.
            StartCoroutine(DelayedScroll(VSSlot.gameObject, 0.2f));
        } else {
            Debug.Log(string.Format("Slot {0} is double locked", VSSlot.name));
            VSSlot.SetUnlocked(false, false);
        }

        VSSlot.SetActive(cup.CurrentTrackComponent == cup.versus);
        versusGo.AddComponent<UIButtonKeys>().selectOnUp = MainMenu.SettingsBtn.GetComponent<UIButtonKeys>();
        if (cup.CurrentTrackComponent == cup.versus) {
            SelectedTrack = versusGo;
        }

        TrackSlots.Add(VSSlot);

        RaceSlotsGrid.Reposition();

        // The current slot gets input focus, and moving right from the settings button returns to
        // it.
        UICamera.selectedObject = SelectedTrack;
        var settings = MainMenu.SettingsBtn.GetComponent<UIButtonKeys>();
        if (null != settings) {
            settings.selectOnRight = SelectedTrack.GetComponent<UIButtonKeys>();
        } else if (GameType.WorldPaid == GameManager.Instance.GameDeployType) {
            Debug.Log(string.Format("Brakuje UIButtonKeys na {0} [indeks: {1}]", "MainMenu.SettingsBtn", "nie dotyczy"));
        }
    }

    private void HandleSelectionChanged(GameObject sender, bool isSelected) {
        Debug.Log("Handle selection changed for " + sender.name + " with parameter " + isSelected.ToString());
        ScrollToSelected(sender);
    }

    private void ScrollToSelected(GameObject slot) {
        Vector3 slotWorldPosition = slot.transform.position;
        // The slot is measured in the space of the grid's parent, the panel that scrolls.
        // SpringPanel moves that panel to x = -slot.x, keeping its y and z, at strength 13, so the
        // slot ends at x 0 in the panel's parent. E.g. a slot at panel-local x 240 sends the panel
        // to x -240.
        Vector3 slotLocalPosition = RaceSlotsGrid.transform.parent.InverseTransformPoint(slotWorldPosition);
        SpringPanel.Begin(RaceSlotsGrid.transform.parent.gameObject, new Vector3(-slotLocalPosition.x, RaceSlotsGrid.transform.parent.localPosition.y, RaceSlotsGrid.transform.parent.localPosition.z), 13f);
    }

    private IEnumerator DelayedScroll(GameObject slot, float time) {
        yield return new WaitForSeconds(time);
        if (null != slot) {
            ScrollToSelected(slot);
        }
    }
}
