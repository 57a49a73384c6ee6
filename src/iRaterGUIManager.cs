/*
 * Draws three debug buttons each frame: request a review now, request one based on launch count,
 * and reset the stored counters.
 */
using UnityEngine;

public class iRaterGUIManager : MonoBehaviour
{
	void OnGUI()
	{
		float posy = 5;
		float posx = 5;
		// Buttons are 440x80 when either screen side reaches 960 pixels, otherwise 280x40.
		float width = Screen.width >= 960 || Screen.height >= 960 ? 440 : 280;
		float height = Screen.width >= 960 || Screen.height >= 960 ? 80 : 40;
		float buttonPiece = height + 10;

		if (GUI.Button (new Rect(posx, posy, width, height), "Rate This App"))
		{
			iRaterBinding.askForReview("itms-apps://itunes.apple.com/app/ibooks/id364709193?mt=8");
		}

		// posy moves down inside the Rect argument; the label shows 10 minus launches since the
		// last request, so 3 launches gives 7.
		if (GUI.Button (new Rect(posx, posy = posy + buttonPiece, width, height), "Luanch Count Ask Rate (" + (10 - PlayerPrefs.GetInt ("iRaterTimesLaunchedSinceAsked")) + ")"))
		{
			iRaterBinding.askForReview(10, 3, "itms-apps://itunes.apple.com/app/ibooks/id364709193?mt=8");
		}

		if (GUI.Button (new Rect(posx, posy = posy + buttonPiece, width, height), "Reset Lanch Count"))
		{
			PlayerPrefs.SetInt ("iRaterTimesLaunchedSinceAsked", 0);
			PlayerPrefs.SetInt ("iRaterNextTimeToAsk", 0);
			PlayerPrefs.SetInt ("iRaterADontAskAgain", 0);
			PlayerPrefs.SetString ("iRaterLastReviewedVersion", "");
		}
	}
}
