/*
 * Owns one instance of each achievement, creates and loads them all, and reports completed ones to
 * Google Play. CreateAchievements must run first. PrepareAchievements constructs every achievement
 * and registers it in a list, and LoadAchievements then walks that list so each one restores its
 * saved progress. UpdateAchievement receives an achievement, logs its store ids and percentage,
 * and unlocks it on Google Play only once it reaches 100%. Each achievement is also exposed as a
 * public field, so callers can reach it by name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

[Serializable]
public class AchievementManager
{
    private bool _isReady = false;

    public BeatDukeAchievement BeatDuke;

    public BeatForceAchievement BeatForce;

    public BeatGizmoAchievement BeatGizmo;

    public BeatKatanaAchievement BeatKatana;

    public BeatLunaAchievement BeatLuna;

    public BeatNerdAchievement BeatNerd;

    public BeatShadowAchievement BeatShadow;

    public BeatSparkAchievement BeatSpark;

    public BeatSwanAchievement BeatSwan;

    public BeatSwitchAchievement BeatSwitch;

    public MagnateAchievement Magnate;

    public PimpedRideAchievement PimpedRide;

    public SerialKillerAchievement SerialKiller;

    public GunmanAchievement Gunman;

    public HectorAchievement Hector;

    public NeverAloneAchievement NeverAlone;

    public TrueWinnerAchievement TrueWinner;

    public OnlineRacerAchievement OnlineRacer;

    public TrueHunterAchievement TrueHunter;

    public AddictedToSpeedAchievement AddictedToSpeed;

    public GoldenAvatarAchievement GoldenAvatar;

    public AlternativeRoadsAchievement AlternativeRoads;

    public NitroglycerineAchievement Nitroglycerine;

    public GunslingerAchievement Gunslinger;

    public RocketmanAchievement Rocketman;

    public MrDynamiteAchievement MrDynamite;

    public CareerFinishedAchievement CareerFinished;

    public WeldedexFanAchievement WeldedexFan;

    public SapperAchievement Sapper;

    public FirstDutyAchievement FirstDuty;

    /// <summary>
    /// Registration list used by LoadAchievements; an achievement that has a field but is not added
    /// here is never loaded.
    /// </summary>
    private List<AAchievement> _achievements = new List<AAchievement>();

    public void CreateAchievements()
    {
        PrepareAchievements();
        LoadAchievements();

        // The sign-in hook is attached only when a Google Play service exists and is enabled.
        if (GameManager.Instance.GooglePlay != null && GameManager.Instance.GooglePlay.UseGooglePlay)
        {
            GameManager.Instance.GooglePlay.SignInSucceeded += (obj) =>
            {
                // When GameManager's Debug flag is set, the achievements screen opens after every
                // successful sign-in.
                if (GameManager.Instance.Debug)
                {
                    GPGSUnityPlugin.ShowAchievements();
                }
            };
        }
    }

    /// <summary>
    /// Adding a new achievement takes three steps: a field, its construction here, and its
    /// registration in _achievements below.
    /// </summary>
    private void PrepareAchievements()
    {
        BeatDuke = new BeatDukeAchievement();
        BeatForce = new BeatForceAchievement();
        BeatGizmo = new BeatGizmoAchievement();
        BeatKatana = new BeatKatanaAchievement();
        BeatLuna = new BeatLunaAchievement();
        BeatNerd = new BeatNerdAchievement();
        BeatShadow = new BeatShadowAchievement();
        BeatSpark = new BeatSparkAchievement();
        BeatSwan = new BeatSwanAchievement();
        BeatSwitch = new BeatSwitchAchievement();
        Magnate = new MagnateAchievement();
        PimpedRide = new PimpedRideAchievement();
        SerialKiller = new SerialKillerAchievement();
        Gunman = new GunmanAchievement();
        Hector = new HectorAchievement();
        NeverAlone = new NeverAloneAchievement();
        TrueWinner = new TrueWinnerAchievement();
        OnlineRacer = new OnlineRacerAchievement();
        TrueHunter = new TrueHunterAchievement();
        AddictedToSpeed = new AddictedToSpeedAchievement();
        GoldenAvatar = new GoldenAvatarAchievement();
        AlternativeRoads = new AlternativeRoadsAchievement();
        Nitroglycerine = new NitroglycerineAchievement();
        Gunslinger = new GunslingerAchievement();
        Rocketman = new RocketmanAchievement();
        MrDynamite = new MrDynamiteAchievement();
        CareerFinished = new CareerFinishedAchievement();
        WeldedexFan = new WeldedexFanAchievement();
        Sapper = new SapperAchievement();
        FirstDuty = new FirstDutyAchievement();

        _achievements.Add(BeatDuke);
        _achievements.Add(BeatForce);
        _achievements.Add(BeatGizmo);
        _achievements.Add(BeatKatana);
        _achievements.Add(BeatLuna);
        _achievements.Add(BeatNerd);
        _achievements.Add(BeatShadow);
        _achievements.Add(BeatSpark);
        _achievements.Add(BeatSwan);
        _achievements.Add(BeatSwitch);
        _achievements.Add(Magnate);
        _achievements.Add(PimpedRide);
        _achievements.Add(SerialKiller);
        _achievements.Add(Gunman);
        _achievements.Add(Hector);
        _achievements.Add(NeverAlone);
        _achievements.Add(TrueWinner);
        _achievements.Add(OnlineRacer);
        _achievements.Add(TrueHunter);
        _achievements.Add(AddictedToSpeed);
        _achievements.Add(GoldenAvatar);
        _achievements.Add(AlternativeRoads);
        _achievements.Add(Nitroglycerine);
        _achievements.Add(Gunslinger);
        _achievements.Add(Rocketman);
        _achievements.Add(MrDynamite);
        _achievements.Add(CareerFinished);
        _achievements.Add(WeldedexFan);
        _achievements.Add(Sapper);
        _achievements.Add(FirstDuty);
    }

    /// <summary>
    /// Each achievement reads its own preference key, so order does not matter here, but the list
    /// must be filled first or nothing loads.
    /// </summary>
    private void LoadAchievements()
    {
        foreach (var achievement in _achievements)
        {
            achievement.Load();
        }
    }

    public void Init()
    {
        _isReady = true;
    }

    public void UpdateAchievement(AAchievement achievement)
    {
        // The percentage is logged on every call, including partial progress that is not sent
        // anywhere.
        Debug.Log(string.Format("report achievement: {0}/{1} => {2}", achievement.GetGameCenterId(), achievement.GetGooglePlayId(), achievement.GetPercentage()));

        // The check uses a tolerance rather than ==, so a float result that lands within 0.0001 of
        // 1 still unlocks; clamped values above 1 come back as exactly 1.
        if (Math.Abs(achievement.GetPercentage() - 1f) < 0.0001f)
        {
            Debug.Log("Unlocking achievement");
            if (GameManager.Instance.GooglePlay != null && GameManager.Instance.GooglePlay.UseGooglePlay)
            {
                // The unlock uses the Google Play id; in this method the Game Center id appears
                // only in the log.
                GPGSUnityPlugin.UnlockAchievement(achievement.GetGooglePlayId());
            }
        }
    }
}
