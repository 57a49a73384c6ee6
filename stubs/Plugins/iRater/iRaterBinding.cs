// Stand-in for the iRater rating-prompt plugin: keeps the prompt schedule; there is no store page to show.
using System;
using UnityEngine;

public static class iRaterBinding
{
    public static void askForReview(string url) { }

    // Prompts once the app was launched launchCount times since the last prompt and the waiting hours have passed.
    public static void askForReview(int launchCount, int hoursBetweenPrompts, string url)
    {
        var launches = PlayerPrefs.GetInt("iRaterTimesLaunchedSinceAsked") + 1;
        var now = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
        if (PlayerPrefs.GetInt("iRaterADontAskAgain") != 0 || launches < launchCount || now < PlayerPrefs.GetInt("iRaterNextTimeToAsk"))
        {
            PlayerPrefs.SetInt("iRaterTimesLaunchedSinceAsked", launches);
            return;
        }
        PlayerPrefs.SetInt("iRaterTimesLaunchedSinceAsked", 0);
        PlayerPrefs.SetInt("iRaterNextTimeToAsk", now + hoursBetweenPrompts * 3600);
        askForReview(url);
    }
}
