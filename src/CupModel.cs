/*
 * Holds one career cup: a league of races followed by a single versus race, with prices, prizes,
 * comics and AI speed settings. init must run first; it sets up the league and versus components
 * and loads saved state. startCup resets them for a new attempt, continueCup runs after each race
 * to move the league on or score it, and endCup pays the prize once the versus race is won. State
 * is saved in preferences under keys that begin with cupName, so each cup needs a distinct name.
 * Other cups in the career can be unlocked from here in WorldPaid builds.
 */
using System;
using System.Linq;
using UnityEngine;

using System.Xml.Serialization;


[Serializable]
public class CupModel
{
    /// <summary>
    /// Prefix for every preference key this cup reads or writes, so it must be set before init
    /// runs.
    /// </summary>
    public string cupName;
    public bool isUnlocked;

    /// <summary>
    /// Cost in the big-points currency, checked and paid in buy.
    /// </summary>
    public int hardPrice;
    public int softPrice;

    /// <summary>
    /// Reward added to the player's big points in endCup.
    /// </summary>
    public int hardPrize;
    public int softPrize;

    /// <summary>
    /// Fallback league difficulty, used when DifficultyLevelsForGameType has no entry for the
    /// current deploy type.
    /// </summary>
    public DifficultLevel diffLevel;
    public CupDifficultyLevel[] DifficultyLevelsForGameType;

    // MULTIRACE
    public CupLeague league;
    /// <summary>
    /// The last race of the cup, used once the league has ended.
    /// </summary>
    public VersusTrackComponent versus;

    public ComicDefinition BeforeVersusComic;
    public ComicDefinition AfterVersusComic;

    private bool isActive = false;
    private int cupStars;

    /// <summary>
    /// Loaded straight into the backing field in init, so loading does not save it again or unlock
    /// the next cup.
    /// </summary>
    private bool _wasFinished;

    private bool _startedForFirstTime;
    public event EventHandler WasFinishedChanged;

    public bool WasFinished
    {
        get
        {
            return _wasFinished;
        }

        set
        {
            // Each assignment is saved and raises WasFinishedChanged, even if the value is
            // unchanged; setting false still runs the unlock below.
            _wasFinished = value;
            PreferencesWrapper.savePropery(cupName + "wasFinished", value);
            // In WorldPaid builds, finishing a cup unlocks the next one; the length check keeps
            // the last cup from indexing past the array.
            if(GameManager.Instance.GameDeployType == GameType.WorldPaid
            && GetCupIndex() < GameManager.Instance.singlePlayer.career.cups.Length - 1)
            {
                GameManager.Instance.singlePlayer.career.cups[GetCupIndex() + 1].IsUnlocked = true;
            }
            OnWasFinishedChanged(EventArgs.Empty);
        }
    }

    public bool StartedForFirstTime
    {
        get
        {
            return _startedForFirstTime;
        }

        set
        {
            // Setting this also raises WasFinishedChanged, not a separate event.
            _startedForFirstTime = value;
            PreferencesWrapper.savePropery(cupName + "startedForFirstTime", value);
            OnWasFinishedChanged(EventArgs.Empty);
        }
    }

    private int _timesLeagueWasFailed;

    public int TimesLeagueWasFailed
    {
        get
        {
            return _timesLeagueWasFailed;
        }

        set
        {
            _timesLeagueWasFailed = value;
            PreferencesWrapper.savePropery(cupName + "timesLeagueWasFailed", value);
        }
    }

    /// <summary>
    /// While league races remain, the league's own comic setting decides; after the league ends,
    /// the comic shown before the versus race is used.
    /// </summary>
    public bool NextIsComic
    {
        get
        {
            if (!league.isLeagueEnded())
                return league.GetComic.UseComic;
            else
                return BeforeVersusComic.UseComic;
        }
    }

    public string ComicSceneName
    {
        get
        {
            if (!league.isLeagueEnded())
                return league.GetComic.ComicScene;
            else
                return BeforeVersusComic.ComicScene;
        }
    }

    public int GetCupIndex()
    {
        // List.IndexOf returns -1 when this cup is not in the career list.
        return GameManager.Instance.singlePlayer.career.Cups.ToList().IndexOf(this);
    }

    protected virtual void OnWasFinishedChanged(EventArgs e)
    {
        // The handler is copied to a local first so an unsubscribe between the null check and the
        // call cannot leave it null.
        EventHandler handler = WasFinishedChanged;

        if (handler != null)
        {
            handler(this, e);
        }
    }

    public void init()
    {
        versus.init(cupName);
        // Picks the DifficultyLevel of the first entry whose DifficultyForType equals the deploy
        // type, or diffLevel if no entry matches.
        league.init(cupName, DifficultyLevelsForGameType.Any(level => level.DifficultyForType == GameManager.Instance.GameDeployType)
            ? DifficultyLevelsForGameType.First(level => level.DifficultyForType == GameManager.Instance.GameDeployType).DifficultyLevel
            : diffLevel, this);

        // A cup set unlocked or active on the object stays that way; saved state can only turn
        // these flags on.
        if (!isUnlocked)
            isUnlocked = PreferencesWrapper.loadBoolPropery(cupName + "isUnlocked");
        if (!isActive)
            isActive = PreferencesWrapper.loadBoolPropery(cupName + "isActive");
        cupStars = PreferencesWrapper.loadIntPropery(cupName + "cupStars");
        _wasFinished = PreferencesWrapper.loadBoolPropery(cupName + "wasFinished");
        _timesLeagueWasFailed = PreferencesWrapper.loadIntPropery(cupName + "timesLeagueWasFailed", 0);
        // Goes through the setter, so the loaded value is saved back and WasFinishedChanged fires
        // during init.
        StartedForFirstTime = PreferencesWrapper.loadBoolPropery(cupName + "startedForFirstTime");
    }

    public ATrackComponent CurrentTrackComponent
    {
        get
        {
            // Same league-then-versus switch as CurrentTrack below, which maps the chosen
            // component's trackIndex into GameManager.Instance.tracks.
            if (!league.isLeagueEnded())
                return league.CurrentTrackComponent;
            else
                return versus;
        }
    }

    public int getTrackComponentSize()
    {
        return league.TrackComponents.Count;
    }

    public Track CurrentTrack
    {
        get
        {
            if (!league.isLeagueEnded())
                return GameManager.Instance.tracks[league.CurrentTrackComponent.trackIndex];
            else
                return GameManager.Instance.tracks[versus.trackIndex];
        }
    }

    public bool WasFailedRepeatedly()
    {
        // True from the second recorded league failure on; continueCup resets the count to 0 when
        // the cup is won.
        return TimesLeagueWasFailed >= 2;
    }

    public void startCup()
    {
        // The "Cup Started" analytics event is sent only on the first start ever, since the flag
        // is saved.
        if (!StartedForFirstTime)
        {
            StartedForFirstTime = true;
            GA.API.Design.NewEvent("Cup Started", GetCupIndex());
        }
        // Every start clears league progress and both versus flags, so a retry begins from the
        // first league race.
        league.resetLeague();
        versus.IsPlayerWinner = false;
        versus.IsPlayerTriedVersus = false;
        // The setter saves the flag, and continueCup does nothing while it is false.
        IsActive = true;
    }

    // called when values under cup end and player won
    public void endCup()
    {
        // Prizes are added to what the player already has; the soft prize is also sent to the
        // leaderboard.
        PlayerProfile player = GameManager.Instance.player;
        player.BigPoints += hardPrize;
        player.SmallPoints += softPrize;
        LeaderboardManager.AddScore(softPrize);
        WasFinished = true;
        // The cup's position in the career picks which character achievement is set: index 0 sets
        // the first flag and index 9 the last. Any other index, including -1, sets none.
        var index = GameManager.Instance.singlePlayer.career.Cups.ToList().FindIndex(cup => cup == this);
        switch(index)
        {
            case 0:
                GameManager.Instance.AchievementManager.BeatGizmo.BeatedGizmo = true;
                break;
            case 1:
                GameManager.Instance.AchievementManager.BeatLuna.BeatedLuna = true;
                break;
            case 2:
                GameManager.Instance.AchievementManager.BeatForce.BeatedForce = true;
                break;
            case 3:
                GameManager.Instance.AchievementManager.BeatSwitch.BeatedSwitch = true;
                break;
            case 4:
                GameManager.Instance.AchievementManager.BeatNerd.BeatedNerd = true;
                break;
            case 5:
                GameManager.Instance.AchievementManager.BeatKatana.BeatedKatana = true;
                break;
            case 6:
                GameManager.Instance.AchievementManager.BeatDuke.BeatedDuke = true;
                break;
            case 7:
                GameManager.Instance.AchievementManager.BeatSpark.BeatedSpark = true;
                break;
            case 8:
                GameManager.Instance.AchievementManager.BeatSwan.BeatedSwan = true;
                break;
            case 9:
                GameManager.Instance.AchievementManager.BeatShadow.BeatedShadow = true;
                break;
        }
        // In WorldPaid builds the next cup is unlocked unless this is the last one; its IsUnlocked
        // setter also unlocks that cup's tracks.
        if (GameManager.Instance.GameDeployType == GameType.WorldPaid && index != (GameManager.Instance.singlePlayer.career.Cups.Count() - 1))
        {
            GameManager.Instance.singlePlayer.career.Cups[index + 1].IsUnlocked = true;
        }
    }

    // called after each game loop
    public void continueCup()
    {
        // Does nothing unless startCup has marked the cup active.
        if (!IsActive)
            return;
        if (league.isLeagueEnded())
        {
            // Stars only ever go up: with 2 saved, a 1-star result keeps 2; with 3 saved, a 2-star
            // result keeps 3.
            int stars = league.calculateStars();
            if (stars == 3)
            {
                CupStars = 3;
            } else if (stars == 2 && CupStars != 3)
            {
                CupStars = 2;
            } else if (stars == 1 && CupStars == 0)
            {
                CupStars = 1;
            }

            // The cup ends only when the league qualifies the player and the versus race was tried
            // and won; otherwise it stays as it is for another try.
            if (league.isPlayerReadyForVersus())
            {
                if (versus.IsPlayerTriedVersus && versus.IsPlayerWinner)
                {
                    endCup();
                    TimesLeagueWasFailed = 0;
                }
            } else
            {
                // A league that ended without qualifying sends a "Player Failed League" analytics
                // event.
                GA.API.Design.NewEvent("Player Failed League", GetCupIndex());
            }
        }
        else
            league.nextRace();
    }

    // called for buying cup (buying from cups map)
    public bool buy()
    {
        // Already-owned cups return false at once, charge nothing and raise no event.
        if (isUnlocked)
            return false;

        PlayerProfile player = GameManager.Instance.player;

        // Both currencies must cover their prices; e.g. with hardPrice 10 and softPrice 100, a
        // player with 10 big and 150 small points ends with 0 and 50.
        if (player.BigPoints >= hardPrice && player.SmallPoints >= softPrice)
        {

            player.BigPoints = player.BigPoints - hardPrice;
            player.SmallPoints = player.SmallPoints - softPrice;
            IsUnlocked = true;
            return true;
        }
        else
        {
            // The event carries the shortfall in each currency; if one currency is enough, its
            // figure is zero or negative (SmallPoints 150 against softPrice 100 gives -50).
            player.OnInsufficientFounds(new InsuficientFoundsEventArgs(
                softPrice - player.SmallPoints,
                hardPrice - player.BigPoints
            ));
        }
        return false;
    }

    public bool IsUnlocked
    {
        get
        {
            return isUnlocked;
        }

        set
        {
            isUnlocked = value;
            // Unlocking in a WorldPaid build also unlocks every track the cup uses; setting false
            // re-locks nothing.
            if (value && GameManager.Instance.GameDeployType == GameType.WorldPaid)
                UnlockTracks();
            PreferencesWrapper.savePropery(cupName + "isUnlocked", value);
        }        
    }

    public bool IsActive
    {
        get
        {
            return isActive;
        }

        set
        {
            isActive = value;            
            PreferencesWrapper.savePropery(cupName + "isActive", value);
        }
    }

    public int CupStars
    {
        get
        {
            return cupStars;
        }

        set
        {
            cupStars = value;
            PreferencesWrapper.savePropery(cupName + "cupStars", value);
        }
    }

    private void UnlockTracks()
    {
        // Covers each league track component and then the versus track, only setting flags that
        // are still false.
        foreach (var component in league.TrackComponents.Values)
        {
            if (!GameManager.Instance.tracks[component.trackIndex].IsUnlocked)
                GameManager.Instance.tracks[component.trackIndex].IsUnlocked = true;
        }
        if (!GameManager.Instance.tracks[versus.trackIndex].IsUnlocked)
            GameManager.Instance.tracks[versus.trackIndex].IsUnlocked = true;
    }

    public SingleplayerMode.AiSpeedModifierWithFallback GetAiSpeedModifier()
    {
        // After the league, the versus modifier is used if it overrides; before that, the current
        // league race's modifier is used if it overrides. Otherwise the cup-wide AiSpeedModifier
        // applies.
        if (league.isLeagueEnded())
        {
            return VersusAiSpeedModifier.Override ? VersusAiSpeedModifier : AiSpeedModifier;
        }
        var res = league.GetAiSpeedModifier();
        return res.Override ? res : AiSpeedModifier;
    }

    public RacerProfile[] enemies;
    public SingleplayerMode.AiSpeedModifierWithFallback AiSpeedModifier;
    public SingleplayerMode.AiSpeedModifierWithFallback VersusAiSpeedModifier;

    /// <summary>
    /// Lets one cup use a different league difficulty per deploy type; an entry with no type set
    /// applies to WorldPaid.
    /// </summary>
    [Serializable]
    public class CupDifficultyLevel
    {
        public DifficultLevel DifficultyLevel;
        public GameType DifficultyForType = GameType.WorldPaid;
    }
}
