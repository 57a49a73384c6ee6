/*
 * Fills three kill-match leaderboards, each shown as a column of names and a column of kill
 * counts. The last race comes from the local kill match model's results; the weekly and total
 * tables are requested from the ranking server. init must run first: it caches and clears the
 * label arrays, hooks the menu's TrackSelected and the ranking server's tabbleReady event, and
 * wires the three buttons. The weekly and total buttons request the current trackId and set the
 * weakly flag, which TableReady reads to choose which columns to fill.
 */
using UnityEngine;
using System.Collections.Generic;

public class KillMatchRanking : MonoBehaviour
{

    public KillMatchMenu modeMenu;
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

    /// <summary>
    /// Filled by init from the children of the matching root objects. The name and time arrays are
    /// paired by index, so each pair of roots needs the same number of labels; the time columns
    /// show kill counts.
    /// </summary>
    private UILabel[] lastRaceNames;
    private UILabel[] lastRaceTimes;
    private UILabel[] weaklyRaceNames;
    private UILabel[] weaklyRaceTimes;
    private UILabel[] totalRaceNames;
    private UILabel[] totalRaceTimes;

    public GameObject weaklyWindowRoot;
    public GameObject totalWindowRoot;
    /// <summary>
    /// Track whose ranking is requested; OnTrackSelected sets it, and it starts at 0.
    /// </summary>
    private int trackId = 0;
    /// <summary>
    /// Which table was last requested: when true, TableReady fills the weekly columns, otherwise
    /// the total ones.
    /// </summary>
    private bool weakly = false;

    /// <summary>
    /// The slot counts come from the name arrays, so they are only valid after init.
    /// </summary>
    public int lastRaceSlots
    {
        get
        {
            return lastRaceNames.Length;
        }
    }

    public int weaklyRaceSlots
    {
        get
        {
            return weaklyRaceNames.Length;
        }
    }

    public int totalRaceSlots
    {
        get
        {
            return totalRaceNames.Length;
        }
    }

    public void init()
    {
        // Assignment replaces any earlier handler on the menu's delegate, so this ranking is the
        // only receiver of track selections.
        modeMenu.TrackSelected = OnTrackSelected;
        ((PhotonRankingServer)GameManager.Instance.server.RankingServer).tabbleReady += TableReady;
        lastRaceNames = lastRaceNamesRoot.GetComponentsInChildren<UILabel>();
        lastRaceTimes = lastRaceTimesRoot.GetComponentsInChildren<UILabel>();
        weaklyRaceNames = weaklyRaceNamesRoot.GetComponentsInChildren<UILabel>();
        weaklyRaceTimes = weaklyRaceTimesRoot.GetComponentsInChildren<UILabel>();
        totalRaceNames = totalRaceNamesRoot.GetComponentsInChildren<UILabel>();
        totalRaceTimes = totalRaceTimesRoot.GetComponentsInChildren<UILabel>();

        // The clearing loops index the time arrays by the name arrays' length, which relies on the
        // paired counts.
        for (int i = 0; i < lastRaceNames.Length; i++)
        {
            lastRaceNames[i].text = string.Empty;
            lastRaceTimes[i].text = string.Empty;
        }

        for (int i = 0; i < weaklyRaceNames.Length; i++)
        {
            weaklyRaceNames[i].text = string.Empty;
            weaklyRaceTimes[i].text = string.Empty;
        }

        for (int i = 0; i < totalRaceNames.Length; i++)
        {
            totalRaceNames[i].text = string.Empty;
            totalRaceTimes[i].text = string.Empty;
        }

        weaklyWindowRoot.SetActive(false);
        totalWindowRoot.SetActive(false);

        lastBtn.OnButtonUp += () =>
        {
            RaceResultFill();
        };
        weaklyBtn.OnButtonUp += () =>
        {
            // Both requests pass 1 as the second argument; only the bool differs, and it is true
            // for the weekly table.
            GameManager.Instance.server.RankingServer.GetRankingFromRace(trackId, 1, true);
            weakly = true;
        };
        totalBtn.OnButtonUp += () =>
        {
            GameManager.Instance.server.RankingServer.GetRankingFromRace(trackId, 1, false);
            weakly = false;
        };
    }

    public void ShowNow()
    {
        // Re-requests whichever table was chosen last, which is the total table by default.
        GameManager.Instance.server.RankingServer.GetRankingFromRace(trackId, 1, weakly);
    }
    private void OnTrackSelected(string name, int id)
    {
        trackName.SetLocalizedText(name);
        trackId = id;
    }

    
    public void RaceResultFill()
    {
        // An empty lastRaceTrack blanks the track label instead of localizing it.
        if (GameManager.Instance.multiplayer.killMatch.lastRaceTrack != string.Empty)
        {
            trackName.SetLocalizedText(GameManager.Instance.multiplayer.killMatch.lastRaceTrack);
        }
        else
        {
            trackName.text = string.Empty;
        }

        List<ChinaKillMatchModel.RaceResultsK> raceResults = GameManager.Instance.multiplayer.killMatch.results;

        // SetLastRacePositon's bounds check drops results beyond the slot count, and the next loop
        // blanks the slots after the last result. For example, 3 results in 8 slots leave slots 3
        // to 7 empty.
        for (int i = 0; i < raceResults.Count; i++)
        {
            SetLastRacePositon(i, raceResults[i].playerName, raceResults[i].frags);
        }

        for (int i = raceResults.Count; i < lastRaceNames.Length; i++)
        {
            lastRaceNames[i].text = string.Empty;
            lastRaceTimes[i].text = string.Empty;
        }
    }

    private void TableReady()
    {
        List<RankingPosition> results = GameManager.Instance.server.RankingServer.GetPositionTable();

        int i = 0;

        // Every slot of the chosen table is written, using results where they exist and blanks for
        // the rest, so an earlier, longer table leaves no stale rows.
        if (!weakly)
        {
            for (i = 0; i < totalRaceNames.Length; i++)
            {
                if (i < results.Count)
                {
                    SetTotalRacePositon(i, results[i].UserName, results[i].Kills);
                }
                else
                {
                    totalRaceNames[i].text = string.Empty;
                    totalRaceTimes[i].text = string.Empty;
                }
            }
        }
        else
        {
            for (i = 0; i < weaklyRaceNames.Length; i++)
            {
                if (i < results.Count)
                {
                    SetWeaklyRacePositon(i, results[i].UserName, results[i].Kills);
                }
                else
                {
                    weaklyRaceNames[i].text = string.Empty;
                    weaklyRaceTimes[i].text = string.Empty;
                }
            }
        }
    }

    /// <summary>
    /// Out-of-range positions are ignored, and the kill count goes in the time column.
    /// </summary>
    public void SetLastRacePositon(int pos, string playerName, int frag)
    {
        if (pos >= 0 && pos < lastRaceNames.Length)
        {
            lastRaceNames[pos].text = playerName;
            lastRaceTimes[pos].text = frag.ToString();
        }
    }

    public void SetWeaklyRacePositon(int pos, string playerName, int frag)
    {
        if (pos >= 0 && pos < weaklyRaceNames.Length)
        {
            weaklyRaceNames[pos].text = playerName;
            weaklyRaceTimes[pos].text = frag.ToString();
        }
    }

    public void SetTotalRacePositon(int pos, string playerName, int frag)
    {
        if (pos >= 0 && pos < totalRaceNames.Length)
        {
            totalRaceNames[pos].text = playerName;
            totalRaceTimes[pos].text = frag.ToString();
        }
    }
}
