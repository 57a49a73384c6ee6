/*
 * AddScore wraps the points in a LeaderboardScoreReporter that exists for a single report. Its
 * constructor widens the points to long, stores the cache key and logs both before report runs.
 */
using UnityEngine;

public static class LeaderboardManager
{
    private class LeaderboardScoreReporter
    {
        private static bool reportingScoreIsInProcess = false;
        private long points;
        private long pointsRetrievedFromServer;
        private string key;

        private LeaderboardScoreReporter(int pointToScore)
        {
            points = pointToScore;
            key = LeaderboardManager.LeaderboardCacheKey;
            Debug.Log(string.Format("Points to add: {0}. Key for cached score: {1}.", points, key));
        }

        public static void Report(int pointToScore)
        {
            var reporter = new LeaderboardScoreReporter(pointToScore);
            reporter.report();
        }

		private void report() {
		}
    }


    private const string LEADERBOARD_SCORE_CACHE_BASE = "LDRBRD_SCR_CCH_";

    private static string LEADERBOARD_GAMECENTER_ID
    {
        get
        {
            return GameManager.Instance.GameCenterLeaderboardId;
        }
    }

    /// <summary>
    /// The cache key is the fixed base string, with nothing appended.
    /// </summary>
    private static string LeaderboardCacheKey
    {
        get
        {
            return LEADERBOARD_SCORE_CACHE_BASE;
        }
    }

    public static void AddScore(int points)
    {
        LeaderboardManager.LeaderboardScoreReporter.Report(points);
	}
}
