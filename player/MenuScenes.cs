using System.Linq;
using UnityEngine;

// The main menu scene's own parts that MainMenu reads without checks: the garage prefab with a model per ship,
// the league and ranking panels, the playlist entry prefab, the settings panel with its controls panel and an English
// language button, and a link button.
public static class MenuScenes
{
    public const string LinkUrl = "https://example.com/news";

    public static void MainMenu(MainMenu menu)
    {
        menu.QuitMessage = "doQuitGame";
        menu.Intro = ExtraScenes.IntroComic();
        menu.GaragePrefab = EngineHost.CreatePrefab("Garage");
        var garage = menu.GaragePrefab.AddComponent<Garage>();
        garage.ShipModels = GameManager.Instance.ships.Select(s => Child(menu.GaragePrefab.transform, s.ship.name)).ToArray();
        garage.TransformToRotate = menu.GaragePrefab.transform;

        menu.SingleRaceBtn = Scenes.Add<HUDButton>(menu.transform, "SingleRaceBtn", b => b.gameObject.AddComponent<UIButtonColorEx>());
        menu.LeagueHierarhyRoots = new[] { Child(menu.transform, "League") };
        menu.LeagueBtn = new[] { Scenes.Add<HUDButton>(menu.transform, "LeagueBtn") };
        menu.LeagueBackBtn = new[] { Scenes.Add<HUDButton>(menu.transform, "LeagueBackBtn") };
        menu.RankingWindowOffset = Child(menu.transform, "RankingWindowOffset");
        Child(Child(menu.RankingWindowOffset.transform, "tween_globe").transform, "globe_ranking_button");
        Child(menu.RankingWindowOffset.transform, "tween_cup");

        GameObject track = EngineHost.CreatePrefab("PlaylistTrack");
        Scenes.Fill(track.AddComponent<PlaylistTrackHighlight>());
        menu.PlaylistMenu = Scenes.Add<PlaylistMenu>(menu.transform, "PlaylistMenu", p => p.PlaylistTrackPrefab = track);

        menu.SettingMenu = Scenes.Add<SettingsMenu>(menu.transform, "SettingsMenu");
        Scenes.Add<ControllMenu>(menu.SettingMenu.transform, "ControllMenu");
        Scenes.Add<ChangeLanguageButton>(menu.SettingMenu.transform, "eng", b => b.LanguageIndex = 0);
        Scenes.Add<OpenURLButton>(menu.transform, "LinkBtn", b => { b.gameObject.AddComponent<HUDButton>(); b.url = LinkUrl; });
    }

    static GameObject Child(Transform parent, string name)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        return go;
    }
}
