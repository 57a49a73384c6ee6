/*
 * Fills three speed match leaderboards: the last race from the local speedMatch results, and the
 * weakly and total tables requested from the ranking server. init has to run first. It makes the
 * menu's TrackSelected update trackId, subscribes TableReady to the server's tabbleReady event,
 * gathers and clears the name and time labels, hides the weakly and total windows, and wires the
 * buttons. The weakly flag records which table was requested last, so TableReady writes the reply
 * into the matching columns. Name and time labels pair up by index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class SpeedMatchRanking : MonoBehaviour {

    public SpeedMatchMenu modeMenu;

    public UILabel trackName;

    public HUDButton lastBtn;
    public HUDButton weaklyBtn;
    public HUDButton totalBtn;

    public GameObject lastRaceNamesRoot;
    public GameObject lastRaceTimesRoot;

    public GameObject weaklyRaceNamesRoot;
    public GameObject weaklyRaceTimesRoot;

    public GameObject totalRaceNamesRoot;
    public GameObject totalRaceTimesRoot;

    private UILabel[] lastRaceNames;
    private UILabel[] lastRaceTimes;

    private UILabel[] weaklyRaceNames;
    private UILabel[] weaklyRaceTimes;

    private UILabel[] totalRaceNames;
    private UILabel[] totalRaceTimes;

    public GameObject weaklyWindowRoot;
    public GameObject totalWindowRoot;

    /// <summary>
    /// Id of the last track reported by SpeedMatchMenu; it stays 0 until a track is selected.
    /// </summary>
    private int trackId;
    private bool weakly;

    /// <summary>
    /// Slot counts are taken from the name labels and are valid only after init.
    /// </summary>
    public int lastRaceSlots{
        get{return lastRaceNames.Length;}
    }

    public int weaklyRaceSlots{
        get{return weaklyRaceNames.Length;}
    }

    public int totalRaceSlots{
        get{return totalRaceNames.Length;}
    }

    public void init() {
        // Replaces any earlier TrackSelected handler rather than adding to it.
        modeMenu.TrackSelected = OnTrackSelected;

        // The cast throws InvalidCastException unless RankingServer is a PhotonRankingServer.
        PhotonRankingServer server = (PhotonRankingServer)GameManager.Instance.server.RankingServer;
        server.tabbleReady += TableReady;

        // GetComponentsInChildren without includeInactive returns only active labels, including
        // the root's own, in hierarchy order. Each times root needs at least as many labels as its
        // names root, since the loops below index both arrays by the names length.
        lastRaceNames = lastRaceNamesRoot.GetComponentsInChildren<UILabel>();
        lastRaceTimes = lastRaceTimesRoot.GetComponentsInChildren<UILabel>();

        weaklyRaceNames = weaklyRaceNamesRoot.GetComponentsInChildren<UILabel>();
        weaklyRaceTimes = weaklyRaceTimesRoot.GetComponentsInChildren<UILabel>();

        totalRaceNames = totalRaceNamesRoot.GetComponentsInChildren<UILabel>();
        totalRaceTimes = totalRaceTimesRoot.GetComponentsInChildren<UILabel>();

        for (int i = 0; i < lastRaceNames.Length; i++) {
            lastRaceNames[i].text = string.Empty;
            lastRaceTimes[i].text = string.Empty;
        }

        for (int i = 0; i < weaklyRaceNames.Length; i++) {
            weaklyRaceNames[i].text = string.Empty;
            weaklyRaceTimes[i].text = string.Empty;
        }

        for (int i = 0; i < totalRaceNames.Length; i++) {
            totalRaceNames[i].text = string.Empty;
            totalRaceTimes[i].text = string.Empty;
        }

        weaklyWindowRoot.SetActive(false);
        totalWindowRoot.SetActive(false);

        lastBtn.OnButtonUp += () => {
            RaceResultFill();
        };

        weaklyBtn.OnButtonUp += () => {
            // Requests the weakly table for the selected track, and the flag makes the reply land
            // in the weakly columns.
            GameManager.Instance.server.RankingServer.GetRankingFromRace(trackId, 0, true);

            weakly = true;
        };

        totalBtn.OnButtonUp += () => {
            GameManager.Instance.server.RankingServer.GetRankingFromRace(trackId, 0, false);

            weakly = false;
        };
    }

    /// <summary>
    /// Requests again whichever table was asked for last, which is total if neither button has been
    /// pressed.
    /// </summary>
    public void ShowNow() {
        GameManager.Instance.server.RankingServer.GetRankingFromRace(trackId, 0, weakly);
    }

    private void OnTrackSelected(string name, int id) {
        trackName.SetLocalizedText(name);
        trackId = id;
    }

    /// <summary>
    /// Fills the requested table and blanks rows without a result; for example, 10 label rows and 3
    /// results fill rows 0 to 2 and clear rows 3 to 9.
    /// </summary>
    private void TableReady() {
        List<RankingPosition> results = GameManager.Instance.server.RankingServer.GetPositionTable();

        int i = 0;

        if (!weakly) {
            for (i = 0; i < totalRaceNames.Length; i++) {
                if (i < results.Count)
                    SetTotalRacePositon(i, results[i].UserName, results[i].Time);
                else {
                    totalRaceNames[i].text = string.Empty;
                    totalRaceTimes[i].text = string.Empty;
                }
            }
        } else {
            for (i = 0; i < weaklyRaceNames.Length; i++) {
                if (i < results.Count)
                    SetWeaklyRacePositon(i, results[i].UserName, results[i].Time);
                else {
                    weaklyRaceNames[i].text = string.Empty;
                    weaklyRaceTimes[i].text = string.Empty;
                }
            }
        }
    }

    public void RaceResultFill() {

        // An empty track name clears the label instead of being passed to localization.
        if (GameManager.Instance.multiplayer.speedMatch.lastRaceTrack != string.Empty) {
            trackName.SetLocalizedText(GameManager.Instance.multiplayer.speedMatch.lastRaceTrack);
        } else {
            trackName.text = string.Empty;
        }

        List<ChinaSpeedMatchModel.RaceResults> listResults = GameManager.Instance.multiplayer.speedMatch.results;

        // Writes every result in order. SetLastRacePositon ignores positions past the label count,
        // and rows beyond the result count are not cleared here.
        for (int i = 0; i < listResults.Count; i++) {
            SetLastRacePositon(i, listResults[i].playerName, listResults[i].totalTime);
        }
    }

    /// <summary>
    /// Out-of-range positions are ignored.
    /// </summary>
    public void SetLastRacePositon(int pos, string playerName, float time) {
        if (pos >= 0 && pos < lastRaceNames.Length) {
            lastRaceNames[pos].text = playerName;
            lastRaceTimes[pos].text = FormatTime(time);
        }
    }

    public void SetWeaklyRacePositon(int pos, string playerName, float time) {
        if (pos >= 0 && pos < weaklyRaceNames.Length) {
            weaklyRaceNames[pos].text = playerName;
            weaklyRaceTimes[pos].text = FormatTime(time);
        }
    }

    public void SetTotalRacePositon(int pos, string playerName, float time) {
        if (pos >= 0 && pos < totalRaceNames.Length) {
            totalRaceNames[pos].text = playerName;
            totalRaceTimes[pos].text = FormatTime(time);
        }
    }

    /// <summary>
    /// Reused by each FormatTime call.
    /// </summary>
    protected TimeSpan span;

    /// <summary>
    /// 0, NaN and infinity show as "--:--:--". Other times show as minutes, seconds and hundredths;
    /// for example, 83.456 s is 1 min 23 s 456 ms, shown as "01:23:45". Hours are dropped, so 3725
    /// s shows as "02:05:00".
    /// </summary>
    public string FormatTime(float time) {
        if (time == 0 || float.IsNaN(time) || float.IsInfinity(time))
            return "--:--:--";
        else {
            span = TimeSpan.FromSeconds(time);
            return string.Format("{0:D2}:{1:D2}:{2:D2}",
                                     span.Minutes,
                                     span.Seconds,
                                     span.Milliseconds / 10);
        }
    }

}
