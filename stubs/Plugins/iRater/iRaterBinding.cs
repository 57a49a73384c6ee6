// Stand-in for the iRater rating-prompt plugin: records each review prompt it would show.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class iRaterBinding
{
    // Host/test API: store URLs of the prompts shown, in order.
    public static readonly List<string> Prompts = new List<string>();

    public static void askForReview(string url)
    {
        Prompts.Add(url);
    }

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
