/*
 * Fills a ten-row global ranking whose player place improves by one for each finished cup, with
 * enemy names filling the other rows in order. The player's row gets PlayerColor and the star
 * marker. The panel then scrolls vertically to that row.
 */
using UnityEngine;
using System.Linq;

public class GlobalRanking : RefreshAfterActivate
{
	public string[] EnemyNames;
	public UILabel[] NameLabels;
	public GameObject[] PlaceLabels;
	public GameObject PlayerStar;
	public UIGrid PlaceLabelsGrid;
	public string PlayerColor = "23DF13";
	public string PlayerName = "You";

    void Start()
    {
        Refresh();

        OnEnableAction = Refresh;
    }

    void Refresh()
    {
        // For example, 3 finished cups give place 8. With none finished, place 11 falls outside
        // the ten rows, so the player is not listed.
        int place = 11 - GameManager.Instance.singlePlayer.career.Cups.Count(model => model.WasFinished);

        // Advances only on enemy rows, so rows after the player's continue the name list: at place
        // 8, rows 9 and 10 show EnemyNames[7] and [8].
        int indxCapture = 0;
		for(int i = 0; i < 10; i++)
		{
			if (place == i + 1)
			{
				NameLabels[i].text = string.Format("[{0}]{1}[-]", PlayerColor, PlayerName);
				PlaceLabels[i].SetActive(false);
				PlayerStar.name = (i + 1).ToString("D2");
			}
			else
			{
				NameLabels[i].text = EnemyNames[indxCapture];
				PlaceLabels[i].SetActive(true);
				indxCapture++;
			}
		}
		
		// Star and scroll are skipped when the player is off the list at place 11.
		PlayerStar.SetActive(place != 11);
		PlaceLabelsGrid.Reposition();

		if (place != 11)
		{
			ScrollToSelected(PlayerStar);
		}
    }


	/// <summary>
	/// Vertical counterpart of the career menu's scroll: it keeps the panel's x and z and moves y
	/// so the slot comes to y = 0.
	/// </summary>
	private void ScrollToSelected(GameObject slot)
	{
		Vector3 slotWorldPos = slot.transform.position;
		Vector3 slotPosInGrid = PlaceLabelsGrid.transform.parent.InverseTransformPoint(slotWorldPos);
		SpringPanel.Begin(PlaceLabelsGrid.transform.parent.gameObject, new Vector3(
			PlaceLabelsGrid.transform.parent.localPosition.x,
			-slotPosInGrid.y,
			PlaceLabelsGrid.transform.parent.localPosition.z), 13);
	}
}
