/*
 * Shows the current cup's top five league standings with names and points. The player's row is
 * found by matching names and drawn in PlayerColor with the star marker instead of a place label.
 * With no current cup every row, the star and the cup name are cleared. It refreshes on Start, on
 * the enable hook and when the career menu opens a league.
 */
using UnityEngine;

public class CupRanking : RefreshAfterActivate
{
	public string[] EnemyNames;
	public UILabel[] NameLabels;
    public UILabel[] PointsLabels;
	public GameObject[] PlaceLabels;
	public GameObject PlayerStar;
	public UIGrid PlaceLabelsGrid;
	public string PlayerColor = "23DF13";
	public string PlayerName = "You";
    public UILabel CupNameLabel;

    void Start()
    {
        Refresh();

        OnEnableAction = Refresh;
    }

	public void Refresh()
	{
	    if (GameManager.Instance.singlePlayer.career.CurrentCup == null)
	    {
	        for (int i = 0; i < 5; i++)
	        {
	            PlaceLabels[i].SetActive(false);
                PointsLabels[i].gameObject.SetActive(false);
	            NameLabels[i].gameObject.SetActive(false);
	        }
	        PlayerStar.SetActive(false);
	        CupNameLabel.text = string.Empty;
            return;
	    }
        
        CupNameLabel.SetLocalizedText(GameManager.Instance.singlePlayer.career.CurrentCup.cupName);
	    // Sorts before reading, so the rows come out in standing order; the scoreboard needs at
	    // least five entries.
	    GameManager.Instance.singlePlayer.career.CurrentCup.league.sortScores();
        System.Collections.Generic.List<LeagueProfile> scoreboard = GameManager.Instance.singlePlayer.career.CurrentCup.league.Scoreboard;

        PlayerStar.SetActive(false);
        for (int i = 0; i < 5; i++)
        {
            PointsLabels[i].gameObject.SetActive(true);
            NameLabels[i].gameObject.SetActive(true);
            if (scoreboard[i].getProfileName().Equals(GameManager.Instance.player.name))
            {
                // NGUI color markup: the hex color between brackets applies until "[-]".
                NameLabels[i].text = string.Format("[{0}]{1}[-]", PlayerColor, PlayerName);
                PlaceLabels[i].SetActive(false);
                // The star is named with the player's two-digit place, e.g. third becomes "03".
                PlayerStar.name = (i + 1).ToString("D2");
                PlayerStar.SetActive(true);
                PointsLabels[i].text = string.Format("[{0}]{1}[-]", PlayerColor, scoreboard[i].LeaguePoints.ToString());
            }
            else
            {
                NameLabels[i].text = scoreboard[i].getProfileName();
                PlaceLabels[i].SetActive(true);
                // Only rivals' points get the "N0" grouping outside ChinaF2P; the player's points
                // use the default format.
                PointsLabels[i].text = scoreboard[i].LeaguePoints.ToString(GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Empty : "N0");
            }
        }

        PlaceLabelsGrid.Reposition();
	}
}
