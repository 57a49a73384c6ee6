using System.Linq;
using UnityEngine;

// The main menu scene's own parts that MainMenu reads without checks: the garage prefab with a model per ship,
// the league and ranking panels, the playlist entry prefab, the settings panel with its controls panel and an English
// language button, a link button, the rating address, and the mode panels.
public static class MenuScenes
{
    public const string LinkUrl = "https://example.com/news";

    public static void MainMenu(MainMenu menu)
    {
        menu.QuitMessage = "doQuitGame";
        menu.TutorialMessage = "doYouWantToPlayTutorial";
        menu.LeagueFinishedMessage = "leagueFinished";
        menu.CareerFinishedMessage = "careerFinished";
        menu.CareerFailedMessage = "leagueFailed";
        menu.ExchangeDiamondsMessage = "doYouWantToExchangeDiamonds";
        menu.urlForRatinGame = "https://example.com/rate";
        menu.Intro = ExtraScenes.IntroComic();
        menu.GaragePrefab = EngineHost.CreatePrefab("Garage");
        var garage = menu.GaragePrefab.AddComponent<Garage>();
        garage.ShipModels = GameManager.Instance.ships.Select(s => Child(menu.GaragePrefab.transform, s.ship.name)).ToArray();
        garage.TransformToRotate = menu.GaragePrefab.transform;

        menu.SingleRaceBtn = Scenes.Add<HUDButton>(menu.transform, "SingleRaceBtn", b => b.gameObject.AddComponent<UIButtonColorEx>());
        // The mode panels, each hidden under its root until its mode button tweens the root in; they share the menu's info window.
        menu.InfoWindow = Scenes.Add<InfoWindow>(menu.transform, "InfoWindow");
        menu.SingleRaceHierarchyRoot = Panel<SingleRaceMenu>(menu, menu.SingleRaceBtn, "SingleRace", s =>
        {
            menu.SingleRaceMenu = s;
            s.MainMenu = menu;
            s.InfoWindow = menu.InfoWindow;
            s.TrackSlotPrefab = CareerScenes.TrackSlotPrefab();
        });
        menu.TimeTrialHierarchyRoot = Panel<TimeTrialMenu>(menu, menu.TimeTrialBtn = Scenes.Add<LockableButton>(menu.transform, "TimeTrialBtn"), "TimeTrial", t =>
        {
            t.MainMenu = menu;
            t.InfoWindow = menu.InfoWindow;
            t.TrackSlotPrefab = CareerScenes.TrackSlotPrefab();
        });
        menu.EliminationRaceHierarchyRoot = Panel<EliminationModeMenu>(menu, menu.EliminationRaceBtn = Scenes.Add<LockableButton>(menu.transform, "EliminationRaceBtn"), "EliminationRace", e =>
        {
            e.MainMenu = menu;
            e.InfoWindow = menu.InfoWindow;
            e.TrackSlotPrefab = CareerScenes.TrackSlotPrefab();
        });
        menu.DestructionRaceHierarchyRoot = Panel<DestructionModeMenu>(menu, menu.DestructionRaceBtn = Scenes.Add<LockableButton>(menu.transform, "DestructionRaceBtn"), "DestructionRace", d =>
        {
            d.MainMenu = menu;
            d.InfoWindow = menu.InfoWindow;
            d.TrackSlotPrefab = CareerScenes.TrackSlotPrefab();
        });
        // A button for each tutorial of the boot prefab.
        menu.TutorialHierarchyRoot = Panel<TutorialMenu>(menu, menu.TutorialBtn = Scenes.Add<HUDButton>(menu.transform, "TutorialBtn"), "Tutorial", t =>
            t.TutorialButtons = GameManager.Instance.TutorialManagers.Select(m => Scenes.Add<TutorialButton>(t.transform, m.TutorialName, b => b.TutorialName = m.TutorialName)).ToArray());
        menu.LeagueHierarhyRoots = new[] { Child(menu.transform, "League") };
        menu.LeagueBtn = new[] { Scenes.Add<HUDButton>(menu.transform, "LeagueBtn") };
        menu.LeagueBackBtn = new[] { Scenes.Add<HUDButton>(menu.transform, "LeagueBackBtn") };
        menu.RankingWindowOffset = Child(menu.transform, "RankingWindowOffset");
        Child(Child(menu.RankingWindowOffset.transform, "tween_globe").transform, "globe_ranking_button");
        Child(menu.RankingWindowOffset.transform, "tween_cup");

        menu.PlaylistMenu = Playlist(menu.transform);

        // The feedback panel with the website button, hidden under its root until FeedbackButton tweens the root in.
        GameObject feedback = Panel<FeedBackWindow>(menu, menu.FeedbackButton = Scenes.Add<HUDButton>(menu.transform, "FeedbackButton"), "Feedback", f =>
            { f.FromMail = "game@example.com"; f.ToMail = "feedback@example.com"; f.MailPassword = "PASSWORD_PLACEHOLDER"; });
        Scenes.Add<WebsiteButton>(feedback.transform, "WebsiteButton", b => { b.gameObject.AddComponent<HUDButton>(); b.websiteURL = "https://example.com"; });

        menu.SettingMenu = Scenes.Add<SettingsMenu>(menu.transform, "SettingsMenu");
        Scenes.Add<ControllMenu>(menu.SettingMenu.transform, "ControllMenu");
        Scenes.Add<ChangeLanguageButton>(menu.SettingMenu.transform, "eng", b => b.LanguageIndex = 0);
        Scenes.Add<OpenURLButton>(menu.transform, "LinkBtn", b => { b.gameObject.AddComponent<HUDButton>(); b.url = LinkUrl; });
    }

    // A menu's playlist panel with its entry prefab (the single player and the online menus).
    public static PlaylistMenu Playlist(Transform parent)
    {
        GameObject track = EngineHost.CreatePrefab("PlaylistTrack");
        Scenes.Fill(track.AddComponent<PlaylistTrackHighlight>());
        return Scenes.Add<PlaylistMenu>(parent, "PlaylistMenu", p => p.PlaylistTrackPrefab = track);
    }

    static GameObject Panel<T>(MainMenu menu, HUDButton button, string name, System.Action<T> setup) where T : Component
    {
        GameObject root = Child(menu.transform, name);
        Scenes.Add<T>(root.transform, name + "Menu", setup);
        root.SetActive(false);
        button.gameObject.AddComponent<UIButtonTween>().tweenTarget = root;
        return root;
    }

    static GameObject Child(Transform parent, string name)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        return go;
    }
}
