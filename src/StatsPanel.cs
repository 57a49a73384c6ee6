/*
 * Fills a ten-row table of per-track results once, at Start. Each track's record is read from the
 * single-player race model, and its ship name, best place, best time and winnings go into the
 * UILabel columns found under four parent objects. Row i of every column shows track i.
 */
using UnityEngine;

public class StatsPanel : MonoBehaviour 
{
	public GameObject shipsNode;
	public GameObject placeNode;
	public GameObject timeNode;
	public GameObject totalDiamondsNode;

	private UILabel[] shipsLabels = new UILabel[10]; //ship names
	private UILabel[] placeLabels = new UILabel[10]; //place 
	private UILabel[] timeLabels = new UILabel[10]; //time
	private UILabel[] totalDiamondsLabels = new UILabel[10];  //winnings

	private void Start()
	{
		// The table is only filled for the ChinaF2P deploy type; otherwise the labels keep whatever
		// text they had.
		if (GameManager.Instance.GameDeployType == GameType.ChinaF2P)
			this.Refresh();
	}

	private void Refresh()
	{
		shipsLabels = shipsNode.GetComponentsInChildren<UILabel>();
		placeLabels = placeNode.GetComponentsInChildren<UILabel>();
		timeLabels = timeNode.GetComponentsInChildren<UILabel>();
		totalDiamondsLabels = totalDiamondsNode.GetComponentsInChildren<UILabel>();

		for(var i=0;i<10;i++)
		{
			var trackComponent = GameManager.Instance.singlePlayer.singleRaceModel.TrackComponents[i];

			// A negative ShipUsed marks a track with no ship used. That row shows "-" for ship,
			// place and winnings, but its time is still formatted.
			if(trackComponent.ShipUsed>=0)
			{
				shipsLabels[i].SetLocalizedText(GameManager.Instance.ships[trackComponent.ShipUsed].shipName);
			}
			else
			{
				shipsLabels[i].text = "-";
			}


			placeLabels[i].text = (trackComponent.ShipUsed>=0)?trackComponent.BestPlace.ToString():"-";
			timeLabels[i].text =  RuntimeUtils.FormatTime(trackComponent.BestTotalTime);
			// Winnings are multiplied by 50 for display, so a TotalWinnings of 3 shows "150".
			totalDiamondsLabels[i].text = (trackComponent.ShipUsed>=0)?string.Format("{0}",trackComponent.TotalWinnings*50):"-";
		}
	}
}
