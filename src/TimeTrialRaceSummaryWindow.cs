/*
 * Fills the time-trial summary and runs the callback when Continue is released. It shows coins won
 * and the totals, the star level, the best lap and total time from the current model's race rules,
 * and the track's gold, silver and bronze times. CurrentModel's RaceRules must be a TimeRace and
 * its track component a TimeTrialTrackComponent, or the casts throw InvalidCastException.
 */
using System;
using UnityEngine;

public class TimeTrialRaceSummaryWindow : MonoBehaviour
{
    public UILabel AddedSoft;

    public UILabel AddedHard;

    public UILabel TotalSoft;

    public UILabel TotalHard;

    public HUDButton ContinueBtn;

    public UILabel BestLapTimeLabel;

    public UILabel TotalTimeLabel;

    public UILabel GoldTimeLabel;

    public UILabel SilverTimeLabel;

    public UILabel BronzeTimeLabel;

    public RaceStar Star;

    public void Show(ARace race, Action callback)
    {
        // A new Continue handler is attached on every Show call, and none is removed here.
        ContinueBtn.OnButtonUp += () =>
        {
            if (callback != null)
            {
                callback();
            }
        };
        AddedSoft.text = string.Format("+{0}", race.Player.SmallPoints);
        // Hard currency gained in a time trial is always shown as "+0".
        AddedHard.text = "+0";
        // The running total adds the race's coins to the stored balance, so it is shown before
        // those coins are credited; the ChinaF2P build prints the raw number, others use "N0"
        // thousands separators.
        TotalSoft.text = (race.Player.SmallPoints + GameManager.Instance.player.SmallPoints).ToString((GameManager.Instance.GameDeployType == GameType.ChinaF2P) ? string.Empty : "N0");
        TotalHard.text = GameManager.Instance.player.BigPoints.ToString((GameManager.Instance.GameDeployType == GameType.ChinaF2P) ? string.Empty : "N0");
        Star.SetStarLevel(GameManager.Instance.CurrentModel.CurrentTrackComponent.RaceStars);
        BestLapTimeLabel.text = this.FormatTime(((TimeRace)GameManager.Instance.CurrentModel.RaceRules).BestLapTime);
        TotalTimeLabel.text = this.FormatTime(GameManager.Instance.CurrentModel.RaceRules.Player.Stats.TotalTime);
        GoldTimeLabel.text = this.FormatTime(((TimeTrialTrackComponent)GameManager.Instance.CurrentModel.CurrentTrackComponent).goldTime);
        SilverTimeLabel.text = this.FormatTime(((TimeTrialTrackComponent)GameManager.Instance.CurrentModel.CurrentTrackComponent).silverTime);
        BronzeTimeLabel.text = this.FormatTime(((TimeTrialTrackComponent)GameManager.Instance.CurrentModel.CurrentTrackComponent).bronzeTime);
    }

    /// <summary>
    /// Zero, NaN and infinity print as a placeholder. Other values become
    /// minutes:seconds:hundredths, and hours are dropped: 83.456 s gives "01:23:45", and 3725 s
    /// gives "02:05:00".
    /// </summary>
    private string FormatTime(float timeInSeconds)
    {
        if (timeInSeconds == 0f || float.IsNaN(timeInSeconds) || float.IsInfinity(timeInSeconds))
        {
            return "--:--:--";
        }
        TimeSpan timeSpan = TimeSpan.FromSeconds((double)timeInSeconds);
        return string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds / 10);
    }
}
