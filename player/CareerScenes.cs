using System.Linq;
using UnityEngine;

// The career's part of the boot prefab (two cups, each two single races and a versus race, with their prizes,
// rivals and comic scenes) and of the main menu scene (the career menu's league slots, the league menu's track
// slots, the cup ranking and the cup's race list); its comic scenes are built like the intro comic's.
public static class CareerScenes
{
    public const string ComicPrefix = "comic_cup";

    public static void Fill(GameManager gm)
    {
        RacerProfile[] rivals = { Rival("Gizmo", 0), Rival("Luna", 1), Rival("Force", 0), Rival("Nerd", 1) };
        DifficultLevel[] levels = gm.singlePlayer.diffLevels;
        gm.singlePlayer.career.cups = new[]
        {
            Cup("rookieCup", true, 0, 2500, 5, levels[0], rivals, Rival("Katana", 1), 0, new[] { 0, 1 }, Comic("1_start"), new ComicDefinition(), new ComicDefinition()),
            Cup("proCup", false, 10000, 6000, 10, levels[1], rivals, Rival("Shadow", 0), 1, new[] { 1, 0 }, new ComicDefinition(), Comic("2_versus"), Comic("2_won")),
        };
    }

    public static bool IsComic(string scene) { return scene.StartsWith(ComicPrefix); }

    static ComicDefinition Comic(string name) { return new ComicDefinition { UseComic = true, ComicScene = ComicPrefix + name }; }

    static RacerProfile Rival(string name, int ship) { return new RacerProfile { name = name, shipIndex = ship }; }

    static CupModel Cup(string name, bool unlocked, int softPrice, int softPrize, int hardPrize, DifficultLevel level, RacerProfile[] rivals,
        RacerProfile boss, int versusTrack, int[] tracks, ComicDefinition firstRaceComic, ComicDefinition beforeVersus, ComicDefinition afterVersus)
    {
        var none = new CupModel.CupDifficultyLevel[0];
        return new CupModel
        {
            cupName = name, isUnlocked = unlocked, softPrice = softPrice, softPrize = softPrize, hardPrize = hardPrize,
            diffLevel = level, DifficultyLevelsForGameType = none, enemies = rivals,
            AiSpeedModifier = new SingleplayerMode.AiSpeedModifierWithFallback(), VersusAiSpeedModifier = new SingleplayerMode.AiSpeedModifierWithFallback(),
            BeforeVersusComic = beforeVersus, AfterVersusComic = afterVersus,
            versus = new VersusTrackComponent { trackIndex = versusTrack, Enemy = boss, laps = 1, diffLevel = level, DifficultyLevelsForGameType = none },
            league = new CupLeague
            {
                timeTrials = new CupLeague.TimeTrialCupWrapper[0], destructions = new CupLeague.DestructionRaceCupWrapper[0],
                eliminations = new CupLeague.EliminationRaceCupWrapper[0],
                singles = tracks.Select((track, i) => new CupLeague.SingleRaceCupWrapper
                {
                    trakComponent = new SingleRaceTrackComponent { trackIndex = track, laps = 1 }, queueIndex = i,
                    AiSpeedModifier = new SingleplayerMode.AiSpeedModifierWithFallback(), Comic = i == 0 ? firstRaceComic : new ComicDefinition(),
                }).ToArray(),
            },
        };
    }

    // After the menu's Fill: the career and league menus share the main menu, its popups and its league and race type
    // roots; the league menu and the race type window (with the cup's race list) show only with a league.
    public static void Menu(MainMenu menu)
    {
        CareerMenu career = menu.CareerMenu;
        LeagueMenu league = career.LeagueMenu;
        career.MainMenu = league.MainMenu = menu;
        career.Popup = menu.PopupWindow;
        career.InfoWindow = menu.InfoWindow;
        career.BuyLeagueMessage = "doYouWantToBuyLeague";
        career.ChangeLeagueMessage = "doYouWantToChangeLeague";
        career.LeagueHierarhyRoot = menu.LeagueHierarhyRoots[0];
        career.RaceTypeWindowRoot = menu.RaceTypeWindowHierarchyRoot;
        career.ActiveSlotSize = 1.5f;
        career.PointsPerBronzeLeague = 10;
        career.PointsPerSilverLeague = 20;
        career.PointsPerGoldLeague = 30;
        career.PointsPerShipUnlocked = 5;
        career.PointsPerShipUpgraded = 1;
        career.LeagueSlotPrefab = RaceScenes.Prefab<LeagueSlot>("LeagueSlot", s =>
        {
            s.Button = s.gameObject.AddComponent<HUDButton>();
            s.gameObject.AddComponent<EnableOnButtonAction>().onUp = true;
            s.gameObject.AddComponent<SetBindingOnButtonAction>();
            s.LeagueNameLabels = new[] { Label(s.transform, "Name") };
        }).gameObject;
        league.StartBtn.gameObject.AddComponent<UIButtonKeyBinding>();
        league.TrackSlotPrefab = TrackSlotPrefab();

        CupRanking ranking = career.Ranking;
        ranking.NameLabels = Rows(ranking.transform, "Name", 5).ToArray();
        ranking.PointsLabels = Rows(ranking.transform, "Points", 5).ToArray();
        ranking.PlaceLabels = Rows(ranking.transform, "Place", 5).Select(l => l.gameObject).ToArray();
        // The globe panel's ten-place ranking, which each finished cup moves the player up.
        Scenes.Add<GlobalRanking>(menu.RankingWindowOffset.transform, "GlobalRanking", g =>
        {
            g.EnemyNames = Enumerable.Range(1, 10).Select(i => "Racer " + i).ToArray();
            g.NameLabels = Rows(g.transform, "Name", 10).ToArray();
            g.PlaceLabels = Rows(g.transform, "Place", 10).Select(l => l.gameObject).ToArray();
        });

        league.transform.parent = career.LeagueHierarhyRoot.transform;
        career.LeagueHierarhyRoot.SetActive(false);
        menu.RaceTypeWindowHierarchyRoot.SetActive(false);
        Scenes.Add<CupRacesWindow>(menu.RaceTypeWindowHierarchyRoot.transform, "CupRacesWindow",
            w => w.CupRaceHighlightPrefab = RaceScenes.Prefab<CupRaceHighlihtSlot>("CupRace").gameObject);
    }

    // A track slot as its prefab holds it, shared by the league menu and the single race panel.
    public static GameObject TrackSlotPrefab()
    {
        return RaceScenes.Prefab<TrackSlot>("TrackSlot", s => Scenes.Fill(s.Button = s.gameObject.AddComponent<LockableButton>())).gameObject;
    }

    static System.Collections.Generic.IEnumerable<UILabel> Rows(Transform parent, string name, int count)
    {
        return Enumerable.Range(1, count).Select(i => Label(parent, name + i));
    }

    static UILabel Label(Transform parent, string name)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        return go.AddComponent<UILabel>();
    }
}
