/*
 * Runs a cup as a league: a fixed queue of tracks of four race types, a scoreboard of the player
 * and the cup's enemies, and progress saved in preferences. init merges the four inspector arrays
 * into one dictionary keyed by queueIndex and restores the saved track index. nextRace advances
 * and saves that index, and the league ends once it reaches the track count. After each race or
 * walkover the scoreboard is re-sorted by points, with the player winning ties. GetAiSpeedModifier
 * and GetComic map the current track back to its wrapper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class ComicDefinition
{
    public bool UseComic;
    public string ComicScene = string.Empty;
}

[Serializable]
public class CupLeague
{
    [Serializable]
    public class TimeTrialCupWrapper
    {
        public TimeTrialTrackComponent trakComponent;

        /// <summary>
        /// This track's position in the cup's play order and its key in trackComponents; it must be
        /// unique across all four arrays, because Dictionary.Add throws on a duplicate key.
        /// </summary>
        public int queueIndex;

        public SingleplayerMode.AiSpeedModifierWithFallback AiSpeedModifier;

        public ComicDefinition Comic;
    }

    [Serializable]
    public class SingleRaceCupWrapper
    {
        public SingleRaceTrackComponent trakComponent;

        public int queueIndex;

        public SingleplayerMode.AiSpeedModifierWithFallback AiSpeedModifier;

        public ComicDefinition Comic;
    }

    [Serializable]
    public class DestructionRaceCupWrapper
    {
        public DestructionRaceTrackComponent trakComponent;

        public int queueIndex;

        public SingleplayerMode.AiSpeedModifierWithFallback AiSpeedModifier;

        public ComicDefinition Comic;
    }

    [Serializable]
    public class EliminationRaceCupWrapper
    {
        public EliminationRaceTrackComponent trakComponent;

        public int queueIndex;

        public SingleplayerMode.AiSpeedModifierWithFallback AiSpeedModifier;

        public ComicDefinition Comic;
    }

    public CupLeague.TimeTrialCupWrapper[] timeTrials;

    public CupLeague.SingleRaceCupWrapper[] singles;

    public CupLeague.DestructionRaceCupWrapper[] destructions;

    public CupLeague.EliminationRaceCupWrapper[] eliminations;

    /// <summary>
    /// Cup name, used as the preference key for the saved track index.
    /// </summary>
    private string additionalName;

    private int currentTrackIndex;

    /// <summary>
    /// Tracks keyed by queueIndex. CurrentTrackComponent looks up CurrentTrackIndex here and
    /// isLeagueEnded compares it with Count, so keys should run from 0 to Count-1 without gaps:
    /// with keys 0–3, index 4 means the league has ended.
    /// </summary>
    private Dictionary<int, ATrackComponent> trackComponents = new Dictionary<int, ATrackComponent>();

    private List<LeagueProfile> scoreboard = new List<LeagueProfile>();

    /// <summary>
    /// Call once per instance: a second call re-adds the same queue indexes, which Dictionary.Add
    /// rejects with an exception.
    /// </summary>
    public void init(string cupName, DifficultLevel diffLevel, CupModel cup)
    {
        this.additionalName = cupName;
        CupLeague.TimeTrialCupWrapper[] timeTrialWrappers = this.timeTrials;
        for (int i = 0; i < timeTrialWrappers.Length; i++)
        {
            CupLeague.TimeTrialCupWrapper timeTrialCupWrapper = timeTrialWrappers[i];
            // Unlike the other three race types, time trials receive no DifficultLevel.
            timeTrialCupWrapper.trakComponent.init(cupName);
            this.trackComponents.Add(timeTrialCupWrapper.queueIndex, timeTrialCupWrapper.trakComponent);
        }

        CupLeague.SingleRaceCupWrapper[] singleWrappers = this.singles;
        for (int j = 0; j < singleWrappers.Length; j++)
        {
            CupLeague.SingleRaceCupWrapper singleRaceCupWrapper = singleWrappers[j];
            singleRaceCupWrapper.trakComponent.init(cupName);
            singleRaceCupWrapper.trakComponent.RaceRules.DifficultLevel = diffLevel;
            this.trackComponents.Add(singleRaceCupWrapper.queueIndex, singleRaceCupWrapper.trakComponent);
        }

        CupLeague.DestructionRaceCupWrapper[] destructionWrappers = this.destructions;
        for (int k = 0; k < destructionWrappers.Length; k++)
        {
            CupLeague.DestructionRaceCupWrapper destructionRaceCupWrapper = destructionWrappers[k];
            destructionRaceCupWrapper.trakComponent.init(cupName);
            destructionRaceCupWrapper.trakComponent.RaceRules.DifficultLevel = diffLevel;
            this.trackComponents.Add(destructionRaceCupWrapper.queueIndex, destructionRaceCupWrapper.trakComponent);
        }

        CupLeague.EliminationRaceCupWrapper[] eliminationWrappers = this.eliminations;
        for (int l = 0; l < eliminationWrappers.Length; l++)
        {
            CupLeague.EliminationRaceCupWrapper eliminationRaceCupWrapper = eliminationWrappers[l];
            eliminationRaceCupWrapper.trakComponent.init(cupName);
            eliminationRaceCupWrapper.trakComponent.RaceRules.DifficultLevel = diffLevel;
            this.trackComponents.Add(eliminationRaceCupWrapper.queueIndex, eliminationRaceCupWrapper.trakComponent);
        }

        // The player is added first, then the enemies in cup order; sortScores below puts them in
        // points order.
        LeagueProfile leagueProfile = new LeagueProfile();
        leagueProfile.init(GameManager.Instance.player);
        this.scoreboard.Add(leagueProfile);
        foreach (RacerProfile enemy in cup.enemies)
        {
            LeagueProfile enemyProfile = new LeagueProfile();
            enemyProfile.init(enemy);
            this.scoreboard.Add(enemyProfile);
        }

        // Resumes at the index that the CurrentTrackIndex setter last saved under this cup name.
        this.currentTrackIndex = PreferencesWrapper.loadIntPropery(this.additionalName);
        this.sortScores();
    }

    public ATrackComponent CurrentTrackComponent
    {
        // Throws KeyNotFoundException once the league has ended, since no track has that index;
        // check isLeagueEnded first.
        get { return this.trackComponents[this.CurrentTrackIndex]; }
    }

    public int CurrentTrackIndex
    {
        get { return this.currentTrackIndex; }

        // Every change is written to preferences, so progress survives restarts.
        protected set
        {
            this.currentTrackIndex = value;
            PreferencesWrapper.savePropery(this.additionalName, value);
        }
    }

    /// <summary>
    /// Resets the track index and every profile's saved points; the scoreboard order stays as it is
    /// until the next sortScores.
    /// </summary>
    public void resetLeague()
    {
        this.CurrentTrackIndex = 0;
        foreach (LeagueProfile profile in this.scoreboard)
        {
            profile.resetPoints();
        }
    }

    public bool isLeagueEnded()
    {
        return this.CurrentTrackIndex >= this.trackComponents.Count;
    }

    public bool isPlayerReadyForVersus()
    {
        // Needs a sorted scoreboard with at least two profiles; the player qualifies by being
        // first or second, for example with 20 points behind a 25-point leader.
        return this.isLeagueEnded() && (this.scoreboard[0].getProfileName() == GameManager.Instance.player.name ||
               this.scoreboard[1].getProfileName() == GameManager.Instance.player.name);
    }

    public void nextRace()
    {
        this.CurrentTrackIndex++;
    }

    public void sortScores()
    {
        // OrderBy is stable, so profiles the comparer rates as equal keep their current relative
        // order.
        this.scoreboard = this.scoreboard.OrderBy(lp => lp, new LeagueProfileComparer()).ToList<LeagueProfile>();
    }

    public static int sortProfiles(LeagueProfile x, LeagueProfile y)
    {
        if (x.LeaguePoints > y.LeaguePoints)
        {
            return -1;
        }

        if (x.LeaguePoints < y.LeaguePoints)
        {
            return 1;
        }

        if (x.getProfileName().Equals(GameManager.Instance.player.name))
        {
            return -1;
        }

        if (y.getProfileName().Equals(GameManager.Instance.player.name))
        {
            return 1;
        }

        return 0;
    }

    public List<LeagueProfile> Scoreboard
    {
        get { return this.scoreboard; }
    }

    public int calculateStars()
    {
        // zeroStarTracks counts tracks with no stars; incompleteTracks counts every track short of
        // 3 stars, zero-star ones included.
        int zeroStarTracks = 0;
        int incompleteTracks = 0;
        foreach (KeyValuePair<int, ATrackComponent> entry in this.trackComponents)
        {
            if (entry.Value.RaceStars == 0)
            {
                zeroStarTracks++;
                incompleteTracks++;
            }
            else
            {
                if (entry.Value.RaceStars != 3)
                {
                    incompleteTracks++;
                }
            }
        }

        // With six tracks, two at 0 stars and two at 1 star give zero = 2 and incomplete = 4, so 0
        // stars. One track at 0 and three at 2 give zero = 1 and incomplete = 4, so 1 star.
        if (zeroStarTracks > 1 && incompleteTracks > 3)
        {
            return 0;
        }

        if (incompleteTracks > 2)
        {
            return 1;
        }

        if (incompleteTracks != 0)
        {
            return 2;
        }

        return 3;
    }

    public Dictionary<int, ATrackComponent> TrackComponents
    {
        get { return this.trackComponents; }
    }

    public void udpdateLeague(ATrackComponent trackComponent)
    {
        // checkScore runs before updateLeague receives this league, and the re-sort afterwards
        // lets Scoreboard and isPlayerReadyForVersus see the new points.
        trackComponent.checkScore();
        trackComponent.updateLeague(this);
        this.sortScores();
    }

    public void walkover(ATrackComponent trackComponent)
    {
        trackComponent.walkover(this);
        this.sortScores();
    }

    public SingleplayerMode.AiSpeedModifierWithFallback GetAiSpeedModifier()
    {
        // The wrapper is found by reference to the current component. Single, elimination and
        // destruction race types are tested in that order, with time trials as the fallback, and
        // First throws if no wrapper holds that component.
        if (this.CurrentTrackComponent is SingleRaceTrackComponent)
        {
            return
                this.singles.First((s) => s.trakComponent == this.CurrentTrackComponent).AiSpeedModifier;
        }
        else if (this.CurrentTrackComponent is EliminationRaceTrackComponent)
        {
            return
                this.eliminations.First((s) => s.trakComponent == this.CurrentTrackComponent).AiSpeedModifier;
        }
        else if (this.CurrentTrackComponent is DestructionRaceTrackComponent)
        {
            return
                this.destructions.First((s) => s.trakComponent == this.CurrentTrackComponent).AiSpeedModifier;
        }
        else
        {
            return
                this.timeTrials.First((s) => s.trakComponent == this.CurrentTrackComponent).AiSpeedModifier;
        }
    }

    public ComicDefinition GetComic
    {
        get
        {
            // Same lookup as GetAiSpeedModifier, returning the wrapper's comic settings instead.
            if (this.CurrentTrackComponent is SingleRaceTrackComponent)
            {
                return
                    this.singles.First((s) => s.trakComponent == this.CurrentTrackComponent).Comic;
            }
            else if (this.CurrentTrackComponent is EliminationRaceTrackComponent)
            {
                return
                    this.eliminations.First((s) => s.trakComponent == this.CurrentTrackComponent).Comic;
            }
            else if (this.CurrentTrackComponent is DestructionRaceTrackComponent)
            {
                return
                    this.destructions.First((s) => s.trakComponent == this.CurrentTrackComponent).Comic;
            }
            else
            {
                return
                    this.timeTrials.First((s) => s.trakComponent == this.CurrentTrackComponent).Comic;
            }
        }
    }
}

public class LeagueProfile
{
    private ARacerProfile profile;

    private int leaguePoints;

    public void init(ARacerProfile profile)
    {
        this.profile = profile;
        // Points are stored under the profile name plus "careerPoints", so profiles that share a
        // name share one saved total.
        this.leaguePoints = PreferencesWrapper.loadIntPropery(profile.name + "careerPoints");
    }

    public int LeaguePoints
    {
        get { return this.leaguePoints; }

        // Each assignment is saved at once; init must run first, because the key comes from
        // profile.
        set
        {
            this.leaguePoints = value;
            PreferencesWrapper.savePropery(this.profile.name + "careerPoints", value);
        }
    }

    public void resetPoints()
    {
        this.LeaguePoints = 0;
    }

    public string getProfileName()
    {
        return this.profile.name;
    }
}

public class LeagueProfileComparer : IComparer<LeagueProfile>
{
    /// <summary>
    /// Higher points sort first. On equal points the profile named like the player comes first, and
    /// any other tie returns 0. For example, 12 points beat 10, and two profiles at 10 put the
    /// player ahead of the enemy.
    /// </summary>
    public int Compare(LeagueProfile x, LeagueProfile y)
    {
        if (x.LeaguePoints > y.LeaguePoints)
        {
            return -1;
        }

        if (x.LeaguePoints < y.LeaguePoints)
        {
            return 1;
        }

        if (x.getProfileName().Equals(GameManager.Instance.player.name))
        {
            return -1;
        }

        if (y.getProfileName().Equals(GameManager.Instance.player.name))
        {
            return 1;
        }

        return 0;
    }
}
