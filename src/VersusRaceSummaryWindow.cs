/*
 * Builds the versus race summary: the same coin labels as the time-trial window, a won or lost
 * title, and one row per ship sorted by finishing place. The player's row is tinted with NGUI
 * colour markup. The race passed to Show must be a VersusRace.
 */
using System;
using System.Linq;
using UnityEngine;

public class VersusRaceSummaryWindow : MonoBehaviour
{
    public UILabel AddedSoft;

    public UILabel AddedHard;

    public UILabel TotalSoft;

    public UILabel TotalHard;

    public UIGrid NamesGrid;

    public UILabel ResultLabel;

    public UILabel VersusWinLabel;

    public GameObject PlacePrefab;

    public HUDButton ContinueBtn;

    public string PlayerLabelColor;

    public string PlayerDisplayName;

    public string PlayerWonText;

    public string PlayerLostText;

    public void Show(ARace race, Action callback)
    {
        ContinueBtn.OnButtonUp += () =>
        {
            if (callback != null)
            {
                callback();
            }
        };
        AddedSoft.text = string.Format("+ {0}", race.Player.SmallPoints);
        AddedHard.text = "+ 0";
        TotalSoft.text = (race.Player.SmallPoints + GameManager.Instance.player.SmallPoints).ToString((GameManager.Instance.GameDeployType == GameType.ChinaF2P) ? string.Empty : "N0");
        TotalHard.text = GameManager.Instance.player.BigPoints.ToString((GameManager.Instance.GameDeployType == GameType.ChinaF2P) ? string.Empty : "N0");
        this.ShowForVersus((VersusRace)race);
    }

    private void ShowForVersus(VersusRace race)
    {
        // OrderBy is a stable sort, so ships with equal Place keep their order in Ships.
        Ship[] shipsByPlace = Enumerable.ToArray<Ship>(Enumerable.OrderBy<Ship, int>(race.Ships, (Ship s) => s.Stats.Place));
        // Only first place counts as a win; every other place shows PlayerLostText.
        ResultLabel.SetLocalizedText((race.Player.Stats.Place != 1) ? this.PlayerLostText : this.PlayerWonText);
        // The extra win label appears only in the ChinaF2P build and only for first place.
        VersusWinLabel.gameObject.SetActive(GameManager.Instance.GameDeployType == GameType.ChinaF2P && race.Player.Stats.Place == 1);
        for (int i = 0; i < shipsByPlace.Length; i++)
        {
            Ship ship = shipsByPlace[i];
            GameObject row = NGUITools.AddChild(NamesGrid.gameObject, PlacePrefab);
            row.name = i.ToString("D2");
            SingleRaceSummaryPlace place = row.GetComponent<SingleRaceSummaryPlace>();
            // The row number comes from the sorted position (i + 1), not from Stats.Place. Player
            // entries are wrapped as "[colour]text[-]" using PlayerLabelColor.
            place.PlaceLabel.text = ((!(ship is PlayerShip)) ? string.Format("{0}.", i + 1) : string.Format("[{0}]{1}[-]", this.PlayerLabelColor, string.Format("{0}.", i + 1)));
            // A ship that did not finish gets a random whole number of seconds added. Range's
            // upper bound is exclusive, so row 3 adds 30 to 59, and row 0 gets Range(0, 0), which
            // adds nothing.
            float shownTime = (!ship.Stats.IsRaceCompleted) ? (ship.Stats.TotalTime + (float)UnityEngine.Random.Range(i * 10, i * 20)) : ship.Stats.TotalTime;
            place.TimeLabel.text = ((!(ship is PlayerShip)) ? ship.Stats.FormatTime(shownTime) : string.Format("[{0}]{1}[-]", this.PlayerLabelColor, ship.Stats.FormatTime(shownTime)));
            // The player's row shows PlayerDisplayName, and other rows show the ship's GameObject
            // name.
            place.NameLabel.text = ((!(ship is PlayerShip)) ? ship.name : string.Format("[{0}]{1}[-]", this.PlayerLabelColor, this.PlayerDisplayName));
        }
        NamesGrid.Reposition();
    }
}
