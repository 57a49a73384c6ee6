/*
 * Drives menu music and the playlist screen, and supplies a highlightable track button and a
 * yes/no popup. MusicPlayer registers itself as a static Instance on Awake, loads the playlist's
 * current track from Resources and follows settings events for mute and volume. PlaylistMenu
 * builds one button per playlist track plus a Random entry. Each selection either writes the
 * playlist index or reshuffles, then calls the player's Refresh to load and play the chosen clip.
 * PopupWindow shows text with Yes/No callbacks, saving the UI focus on show and restoring it on
 * hide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MusicPlayer : MonoBehaviour 
{
    /// <summary>
    /// Set on each Awake, so the most recently woken MusicPlayer is the one PlaylistMenu reaches.
    /// </summary>
    public static MusicPlayer Instance { get; private set; }
    /// <summary>
    /// Holds the clip the last Refresh loaded, which is null when nothing was found at the track's
    /// path.
    /// </summary>
    [SerializeField]
    AudioClip currentTrack;

    void Awake()
    {
        Instance = this;
        // The playlist is initialised and shuffled before the first Refresh, so Refresh reads its
        // track from a ready playlist.
        GameManager.Instance.playlist.init();
        GameManager.Instance.playlist.random();
        // Applies the stored music state once, because the subscriptions below only react to later
        // changes.
        musicSwitch(GameManager.Instance.settings.IsMusicOn);
        GameManager.Instance.settings.OnMusicSwitchEvent += musicSwitch;
        GameManager.Instance.settings.OnMusicVolumeEvent += musicVolume;
        GameManager.Instance.settings.OnSoundSwitchEvent += soundSwitch;
        GameManager.Instance.settings.OnSoundVolumeEvent += soundVolume;
        GameManager.Instance.LevelLoadingEvent += HandleLevelLoadingEvent;

        Refresh();
        // The player survives scene loads; HandleLevelLoadingEvent decides whether a new level
        // changes the track.
        DontDestroyOnLoad(this.gameObject);

    }
    /// <summary>
    /// When true, the next level load reshuffles the playlist, reloads music and clears the flag;
    /// otherwise level loads leave the music untouched.
    /// </summary>
    public bool PlayedInRace { get; set; }        

    void OnApplicationQuit()
    {
        if (audio.clip != null)
        {
            Resources.UnloadAsset(audio.clip);
            audio.clip = null;
        }
    }

    void HandleLevelLoadingEvent(object sender, System.EventArgs e)
    {
        if (PlayedInRace)
        {
            PlayedInRace = false;
            GameManager.Instance.playlist.random();
            Refresh();
        }        
    }

    public void Refresh()
    {
        // Stopping first means an unchanged clip also restarts from its beginning at the Play in
        // the else branch.
        if (audio.isPlaying) audio.Stop();
        var newTrack = GameManager.Instance.playlist.getCurrentTrack();
        // The playing clip is compared with the track's resource field. On a mismatch the old clip
        // is unloaded, and the new one is loaded from the track's Resources path.
        if (audio.clip != newTrack.resource)
        {
            if (audio.clip != null)
            {
                Resources.UnloadAsset(audio.clip);
                audio.clip = null;
            }
            var clip = Resources.Load<AudioClip>(newTrack.path);
            currentTrack = clip;
            // If Resources.Load finds nothing, the source is left without a clip and stays silent
            // until the next Refresh.
            if (clip != null)
            {
                audio.clip = clip;
                audio.loop = true;
                audio.Play();
            }
        }
        else
        {
            audio.Play();
        }
    }

    public void musicSwitch(bool isOn)
    {
        // Unmuting also reapplies the stored volume, so a level set while muted takes effect.
        if (isOn)
        {
            audio.mute = false;
            musicVolume(GameManager.Instance.settings.MusicVolume);
        }
        else audio.mute = true;
    }

    public void musicVolume(float volume)
    {
        // The settings volume is scaled by MusicVolumeDenominator; for example 5 with a
        // denominator of 10 gives an AudioSource volume of 0.5.
        audio.volume = volume / GameManager.Instance.settings.MusicVolumeDenominator;
    }

    public void soundSwitch(bool isOn)
    {
        if (isOn)
        {
            soundVolume(GameManager.Instance.settings.SoundVolume);
        }
        else
        {
            soundVolume(0.0f);
        }
    }

    public void soundVolume(float volume)
    {
        // UI sound volume is zero whenever IsSoundOn is false, whatever is passed; otherwise it
        // equals the passed volume.
        NGUITools.soundVolume = (GameManager.Instance.settings.IsSoundOn ? 1 : 0)*volume;
    }

    public void Stop()
    {
        audio.Stop();
    }
}

public class PlaylistMenu : MonoBehaviour
{
    public GameObject PlaylistTrackPrefab;
    public UIGrid PlaylistGrid;
    public string RandomText = "RANDOM";

    /// <summary>
    /// The one entry currently highlighted; every selection un-highlights it before replacing it.
    /// </summary>
    private PlaylistTrackHighlight _selectedTrack;
    private MusicPlayer AudioPlayer;
    /// <summary>
    /// Orders buttons by GameObject name; the names given below put tracks in index order, with the
    /// Random entry last.
    /// </summary>
    private static int SortByName(GameObject a, GameObject b)
    {
        return string.Compare(a.name, b.name);
    }
    /// <summary>
    /// Runs as a coroutine so the grid can lay out before focus and scrolling jump to the selected
    /// entry.
    /// </summary>
    private IEnumerator Start()
    {
        var btns = new List<GameObject>();
        AudioPlayer = MusicPlayer.Instance;
        for (var i = 0; i < GameManager.Instance.playlist.Tracks.Length; i++)
        {
            btns.Add(AddTrackToList(i));
        }

        var go = NGUITools.AddChild(PlaylistGrid.gameObject, PlaylistTrackPrefab);
        // The "ZZZ 99999" prefix sorts after every "NNNNN. Track" name, which keeps Random at the
        // end of the list.
        go.name = "ZZZ 99999. Random";
        var track = go.GetComponent<PlaylistTrackHighlight>();
        // Choosing Random reshuffles and refreshes every time, even when Random is already
        // selected.
        Action selectTrack = delegate
        {
            if (_selectedTrack != null)
            {
                _selectedTrack.SetHighlight(false);
            }
            _selectedTrack = track;
            _selectedTrack.SetHighlight(true);
            GameManager.Instance.playlist.random();
            AudioPlayer.Refresh();
        };
        track.OnButtonUp += () => selectTrack();
        // Keyboard or pad focus landing on the entry selects it and scrolls it into view.
        track.SelectionChanged += (sender, isSelected) =>
        {
            if (isSelected)
            {
                selectTrack();
                ScrollToTrackSlot(sender);
            }
        };
        if (GameManager.Instance.playlist.IsRandom)
        {
            track.SetHighlight(true);
            _selectedTrack = track;
        }
        else
        {
            track.SetHighlight(false);
        }
        track.TrackNameLabel.SetLocalizedText(RandomText);
        track.TrackLenghtLabel.text = string.Empty;
        go.AddComponent<UIButtonKeys>();
        btns.Add(go);
        btns.Sort(SortByName);

        // Links entries into a ring for up/down navigation: the first's up goes to the last, and
        // the last's down goes to the first. The Random entry guarantees at least one button, so
        // with only that entry it links to itself.
        for (var i = 0; i < btns.Count; i++)
        {
            if (i == 0)
            {
                btns[i].GetComponent<UIButtonKeys>().selectOnUp = btns[btns.Count - 1].GetComponent<UIButtonKeys>();
                btns[btns.Count - 1].GetComponent<UIButtonKeys>().selectOnDown = btns[i].GetComponent<UIButtonKeys>();
            }
            else
            {
                btns[i].GetComponent<UIButtonKeys>().selectOnUp = btns[i-1].GetComponent<UIButtonKeys>();
                btns[i-1].GetComponent<UIButtonKeys>().selectOnDown = btns[i].GetComponent<UIButtonKeys>();
            }
        }

        PlaylistGrid.Reposition();
        // Waiting lets Reposition's layout settle before scrolling to the selected entry.
        yield return new WaitForEndOfFrame();
        FocusOnSelected();
    }

    private GameObject AddTrackToList(int i)
    {
        var go = NGUITools.AddChild(PlaylistGrid.gameObject, PlaylistTrackPrefab);
        // The zero-padded index, e.g. track 7 becomes "00007. Track", makes name order match index
        // order.
        go.name = string.Format("{0:D5}. Track", i);
        var track = go.GetComponent<PlaylistTrackHighlight>();
        Action selectTrack = delegate
        {
            // Selecting the current index does nothing, so clicking or refocusing it neither
            // re-highlights it nor restarts the music.
            if (GameManager.Instance.playlist.Index != i)
            {
                if (_selectedTrack != null)
                {
                    _selectedTrack.SetHighlight(false);
                }
                _selectedTrack = track;
                _selectedTrack.SetHighlight(true);
                GameManager.Instance.playlist.Index = i;
                AudioPlayer.Refresh();
            }
        };
        track.OnButtonUp += () => selectTrack();
        track.SelectionChanged += (sender, isSelected) =>
        {
            if (isSelected)
            {
                selectTrack();
                ScrollToTrackSlot(sender);
            }
        };

        // Highlighted at startup only when the playlist is not random and this index is the
        // current one.
        if (!GameManager.Instance.playlist.IsRandom && GameManager.Instance.playlist.Index == i)
        {
            track.SetHighlight(true);
            _selectedTrack = track;

        }
        else
        {
            track.SetHighlight(false);
        }
        track.TrackNameLabel.SetLocalizedText(GameManager.Instance.playlist.Tracks[i].title);
        // When localisation yields "not defined" in any letter case, the raw title is shown
        // instead.
        if (String.Equals(track.TrackNameLabel.text.ToLower(), "not defined"))
        {
            track.TrackNameLabel.text = GameManager.Instance.playlist.Tracks[i].title;
        }
        track.TrackLenghtLabel.text = FormatTime(GameManager.Instance.playlist.Tracks[i].length);
        go.AddComponent<UIButtonKeys>();
        return go;
    }

    private string FormatTime(float timeInSeconds)
    {
        // Zero shows a placeholder. Otherwise the TimeSpan fields give minutes, seconds and
        // hundredths: 125.5 s becomes "02:05:50". Only the Minutes component is used, so 3700 s
        // becomes "01:40:00".
        if (timeInSeconds == 0) return "--:--:--";
        var time = TimeSpan.FromSeconds(timeInSeconds);
        return string.Format("{0:D2}:{1:D2}:{2:D2}", time.Minutes, time.Seconds, time.Milliseconds / 10);
    }


    private void ScrollToTrackSlot(GameObject slotObject)
    {
        RuntimeUtils.ScrollToObjectHorizontal(PlaylistGrid.gameObject, slotObject);
    }
    public void FocusOnSelected()
    {
        
        // Does nothing when no entry is highlighted.
        if (_selectedTrack != null)
        {
            UICamera.selectedObject = _selectedTrack.gameObject;
            ScrollToTrackSlot(_selectedTrack.gameObject);
        }
    }

}


public class PlaylistTrackHighlight : HUDButton
{
    public Color HighlightOnLabelColor;
    public Color HighlightOffLabelColor;
    public UILabel TrackNameLabel;
    public UILabel TrackLenghtLabel;
    public GameObject HighlightSprite;


    /// <summary>
    /// Toggles the highlight sprite and swaps the name label colour; the length label is left
    /// unchanged.
    /// </summary>
    public void SetHighlight(bool highlight)
    {
        HighlightSprite.gameObject.SetActive(highlight);
        TrackNameLabel.color = highlight ? HighlightOnLabelColor : HighlightOffLabelColor;
    }
}

public class PopupWindow : MonoBehaviour
{
    public HUDButton YesButton;
    public HUDButton NoButton;
    
    public UILabel Text;

    private Action _yesAction;
    private Action _noAction;
    public GameObject Root;

    /// <summary>
    /// The UI selection from before Show, put back by Hide.
    /// </summary>
    private GameObject _savedFocusedObject;

    public event Action<bool> PopupShowChanged;

    protected virtual void OnPopupShowChanged(bool isShowing)
    {
        Action<bool> handler = PopupShowChanged;
        if (handler != null) handler(isShowing);
    }

    public void ShowLocalizedPopup(Action YesAction, Action  NoAction, string key, params object[] pars)
    {
        Text.SetLocalizedText(key, pars);
        Show(YesAction, NoAction);
    }

    public void ShowLocalizedPopup(Action YesAction, Action NoAction, string key)
    {
        Text.SetLocalizedText(key);
        Show(YesAction, NoAction);
    }

    public void ShowPopup(Action YesAction, Action NoAction, string text)
    {
        Text.text = text;
        Show(YesAction, NoAction);
    }

    /// <summary>
    /// Focus is saved before it moves to Yes; otherwise the saved value would be the Yes button.
    /// Handlers are attached here and detached in Hide, so Show and Hide alternate to keep one
    /// subscription per button.
    /// </summary>
    void Show(Action YesAction, Action NoAction)
    {
        SaveFocusedObject();
        UICamera.selectedObject = YesButton.gameObject;
        Root.SetActive(true);
        OnPopupShowChanged(true);
        _yesAction = YesAction;
        _noAction = NoAction;
        YesButton.OnButtonUp += HandleYesButtonClicked;
        NoButton.OnButtonUp += HandleNoButtonclicked;
    }

    void HandleYesButtonClicked()
    {
        // Hiding before the callback lets a callback reopen the popup with fresh subscriptions
        // that this click does not remove.
        Hide();
        OnPopupShowChanged(false);
        if (_yesAction != null) _yesAction();
    }


    void HandleNoButtonclicked()
    {
        Hide();
        OnPopupShowChanged(false);
        if (_noAction != null) _noAction();
    }

    /// <summary>
    /// Called directly, Hide does not raise PopupShowChanged(false); only the button handlers do.
    /// </summary>
    public void Hide()
    {
        RestoreFocusedObject();
        YesButton.OnButtonUp -= HandleYesButtonClicked;
        NoButton.OnButtonUp -= HandleNoButtonclicked;
        Root.SetActive(false);
    }

    void SaveFocusedObject()
    {
        _savedFocusedObject = UICamera.selectedObject;
    }

    void RestoreFocusedObject()
    {
        UICamera.selectedObject = _savedFocusedObject;
    }
}
