/*
 * One ranking entry with a time and a kill count. One constructor fills track and mode, the other
 * the user name; fields it skips keep their defaults of 0 or null.
 */
using UnityEngine;

public class RankingPosition
{
    public int Track;
    public int Mode;
    public float Time;
    public int Kills;
    public string UserName;

    public RankingPosition(int track, int mode, float time, int kills)
    {
        Track = track;
        Mode = mode;
        Time = time;
        Kills = kills;
    }

    public RankingPosition(string uname, float time, int kills)
    {
        UserName = uname;
        Time = time;
        Kills = kills;
    }
}
