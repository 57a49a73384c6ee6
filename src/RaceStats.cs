using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds information about ship position, lap, time result and frags.
/// </summary>
[Serializable]
public class RaceStats
{
    #region Fields

    [HideInInspector]
    public bool WasPlayerDisconnected;

    public LapHandler LapChangeEvent;
    public FragHandler FragChangeEvent;
    public PlaceHandler PlaceChangeEvent;

    public OffroadHandler OffroadEvent;

    protected RaceCheckpoint lastCheckpoint;
    /// <summary>
    /// Currently reached race lap.
    /// </summary>
    protected int lap;
    /// <summary>
    /// Currently occupied race place.
    /// </summary>
    protected int place;
    /// <summary>
    /// Count of ship's frags.
    /// </summary>
    protected int frags;
    /// <summary>
    /// Time spent on track.
    /// </summary>
    protected float totalTime;
    /// <summary>
    /// Represents if ship had finished the race yet.
    /// </summary>
    protected bool isRaceCompleted;
    /// <summary>
    /// Represents if ship is currently off the raceline.
    /// </summary>
    protected bool isOffroad;
    /// <summary>
    /// Timestamps of each reached lap.
    /// </summary>
    protected List<float> lapTime = new List<float>();
    protected bool isTimeForced;
    /// <summary>
    /// Represents which place/position is ship starting race from.
    /// </summary>
    protected int physicalPlace = -1;
    #endregion
    #region Properties

    public int StartingPlace { get; set; }

    /// <summary>
    /// Represents if ship is currently off the raceline.
    /// </summary>
    public bool IsOffroad
    {
        get { return isOffroad; }
        set
        {
            if (isOffroad != value)
            {
                isOffroad = value;
                if (OffroadEvent != null)
                {
                    OffroadEvent(isOffroad);
                }
            }
        }
    }

    /// <summary>
    /// Represents if ship had finished the race yet.
    /// </summary>
    public bool IsRaceCompleted
    {
        get { return isRaceCompleted; }
        set { isRaceCompleted = value; }
    }

    /// <summary>
    /// Currently reached race lap.
    /// </summary>
    public int Lap
    {
        get
        {
            return lap;
        }
        private set
        {
            lap = value;
            // No lap event fires before the first lap time is recorded, so the first crossing of
            // checkpoint 0, which moves the lap from 0 to 1, stays silent.
            if (LapChangeEvent != null && LapTime.Count != 0)
            {
                LapChangeEvent(lap, owner);
            }
        }
    }

    /// <summary>
    /// Count of ship's frags.
    /// </summary>
    public int Frag
    {
        get
        {
            return frags;
        }
        set
        {
            // Frag changes notify FragChangeEvent subscribers.
            if (frags != value)
            {
                frags = value;
                if (FragChangeEvent != null)
                {
                    FragChangeEvent(frags, owner);
                }
            }
        }
    }

    /// <summary>
    /// List of timestamps of each reached laps.
    /// </summary>
    public List<float> LapTime
    {
        get { return lapTime; }
    }

    /// <summary>
    /// Last reached checkpoint.
    /// </summary>
    public RaceCheckpoint LastCheckpoint
    {
        get
        {
            return lastCheckpoint;
        }
        set
        {
            // The previous checkpoint is needed to tell a real arrival at checkpoint 0 from
            // passing it again: a lap counts only on the very first checkpoint or when coming from
            // a higher index.
            RaceCheckpoint temp = lastCheckpoint;
            lastCheckpoint = value;
            // Offroad checkpoints update offroad state only and never count a lap.
            if (value.isOffroad)
            {
                IsOffroad = true;
            }
            else
            {
                IsOffroad = false;
                // podmínka pro najetí na nultý checkpoint - uplně první (X!=null) a normálně (temp.indefX>0)
                if ((value.index == 0 && temp == null) || (value.index == 0 && temp != null && temp.index > 0))
                {
                    // The crossing that starts lap 1 adds no timestamp, so LapTime.Count is always
                    // the number of completed laps. Example: Lap 3 means two entries.
                    if (Lap > 0)
                    {
                        LapTime.Add(Time.timeSinceLevelLoad);
                    }
                    Lap++;
                }
            }
        }
    }

    /// <summary>
    /// Currently occupied race place.
    /// </summary>
    public int Place
    {
        get
        {
            return place;
        }
        set
        {
            if (place != value)
            {
                place = value;
                if (PlaceChangeEvent != null)
                {
                    PlaceChangeEvent(place, owner);
                }
            }
        }
    }

    /// <summary>
    /// Position which ship used for starting.
    /// </summary>
    public int PhysicalPlace
    {
        // Until a starting position is set, the current place stands in for it.
        get { return physicalPlace < 0 ? Place : physicalPlace; }
        set { physicalPlace = value; }
    }

    #endregion
    #region methods
    /// <summary>
    /// Add one frag.
    /// </summary>
    public void AddFrag()
    {
        Frag = frags + 1;
    }


    public float TimeSinceRaceStart
    {
        get
        {
            return (Time.timeSinceLevelLoad - Race.StartTime);
        }
    }

    /// <summary>
    /// Returns player's total time from track's start.
    /// </summary>
    public float TotalTime
    {
        get
        {
            if (isTimeForced)
            {
                return totalTime;
            }
            // Time before the race start is negative, because Race.StartTime is measured from
            // level load.
            return Time.timeSinceLevelLoad - Race.StartTime;
        }
        set
        {
            isTimeForced = true;
            totalTime = value;
        }
    }

    protected Ship owner;

    public Ship Owner
    {
        get { return owner; }
        set { owner = value; }
    }

    /// <summary>
    /// Return total time as string formatted to 2:2:2 format.
    /// </summary>
    public string getFormattedTotalTime()
    {
        return FormatTime(TotalTime);
    }

    /// <summary>
    /// Return lap time as string formatted to 2:2:2 format.
    /// </summary>
    public string getFormattedLapTime()
    {
        float lapTime = TotalTime;
        if (LapTime.Count > 0)
        {//Isn't firs lap.
            // Lap timestamps are absolute times since level load, so the current lap time is
            // measured from the last timestamp.
            lapTime = Time.timeSinceLevelLoad - LapTime[LapTime.Count - 1];//Last lap (from last lap timestamp to current time)
        }
        return FormatTime(lapTime);
    }

    protected TimeSpan span;

    /// <summary>
    /// Return formatted time as string formatted to 2:2:2 format.
    /// </summary>
    public string FormatTime(float time)
    {
        // Zero, NaN and infinity show as dashes; negative times are not caught here.
        if (time == 0 || float.IsNaN(time) || float.IsInfinity(time))
        {
            return "--:--:--";
        }

        span = TimeSpan.FromSeconds(time);
        // Hours are dropped and milliseconds are cut to hundredths. Example: 125.347 s gives
        // "02:05:34".
        return string.Format("{0:D2}:{1:D2}:{2:D2}", span.Minutes, span.Seconds, span.Milliseconds / 10);
    }

    public void ForceLap(int lap, bool executeEvent = false)
    {
        if (!executeEvent)
        {
            // Without executeEvent the field is set directly, so no lap event fires.
            this.lap = lap;
        } else
        {
            Lap = lap;
        }
    }

    public void ForceCheckpoint(RaceCheckpoint lastCheckpoint)
    {
        // Sets the field without the LastCheckpoint rules, so no lap or offroad change happens.
        this.lastCheckpoint = lastCheckpoint;
    }

    public bool IsTimeForced
    {
        get { return isTimeForced; }
        set { isTimeForced = value; }
    }

    #endregion

    public delegate void FragHandler(int frag, Ship ship);
    public delegate void LapHandler(int lap, Ship ship);
    public delegate void PlaceHandler(int place, Ship ship);
    public delegate void OffroadHandler(bool isOffroad);
}
