using System.Linq;
using System.Reflection;
using UnityEngine;

// The online menu's mode panels (race, destruction, kill match, speed match) with their track slots, lobbies and
// ranking tables, and the online ship prefabs of the boot.
public static class OnlineScenes
{
    const int RankingRows = 3;

    // The online modes' prizes and entry costs as the boot prefab holds them.
    public static void Fill(GameManager gm)
    {
        MultiplayerModel race = gm.multiplayer.multiplayer;
        race.HardFirstPrize = 10;
        race.SoftFirstPrize = 1000;
        race.HardSecondPrize = 5;
        race.SoftSecondPrize = 500;
        race.EasyPrizeMultiplayer = 1f;
        race.NormalPrizeMultiplayer = 1.5f;
        race.HardPrizeMultiplayer = 2f;
        MultiDestructionRaceModel destruction = gm.multiplayer.destructionM;
        destruction.SoftFirstPrize = 800;
        destruction.SoftSecondPrize = 400;
        destruction.EasyPrizeMultiplayer = destruction.NormalPrizeMultiplayer = destruction.HardPrizeMultiplayer = 1f;
        gm.multiplayer.killMatch.difficulty = new[] { 10, 20, 40 }.Select(c => new ChinaKillMatchModel.KillRaceDifficultyLevel { Cost = c, Prize = 3 * c }).ToArray();
        gm.multiplayer.speedMatch.difficulty = new[] { 10, 20, 40 }.Select(c => new ChinaSpeedMatchModel.SpeedRaceDifficultyLevel { Cost = c, Prize = 3 * c }).ToArray();
    }

    // The China build: its deploy type, the fixed difficulty per track of the single modes, its own playlist, the
    // loading screen's tutorial pictures.
    public static void ChinaBuild(GameManager gm)
    {
        gm.GameDeployType = GameType.ChinaF2P;
        SingleplayerMode single = gm.singlePlayer;
        single.destructionRaceModel.DifficultyLevelsPerTrack = single.eliminationRaceModel.DifficultyLevelsPerTrack = single.singleRaceModel.DifficultyLevelsPerTrack;
        typeof(MusicPlaylist).GetField("tracksForChina", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(gm.playlist, gm.playlist.WorldTracks);
        UIAtlas tips = RaceScenes.Prefab<UIAtlas>("ChinaTutorial");
        tips.spriteList.Add(new UIAtlas.Sprite { name = "tip1" });
        gm.LoadingScreenPrefab.GetComponent<LoadingScreen>().atlasPrefabs = new[] { tips };
    }

    // A ship model as its online prefab holds it: the race ship's parts, held still until the start (Ship.start),
    // and the nick shown over it.
    public static GameObject MultiplayerShipPrefab(string name)
    {
        GameObject ship = RaceScenes.ShipPrefab(name);
        ship.GetComponent<Rigidbody>().isKinematic = true;
        // The engine sound a ghost replay (GhostShip) plays.
        ship.AddComponent<AudioSource>();
        var node = new GameObject("PlayerNick");
        node.transform.parent = ship.transform;
        var nick = node.AddComponent<TextEffect>();
        Scenes.Fill(nick);
        nick.textMesh.gameObject.AddComponent<MeshRenderer>();
        return ship;
    }

    // Each mode panel sits under its hierarchy root, hidden until the mode's button tweens the root in; the Google Play
    // match panel shares the track slot prefab.
    public static void Menus()
    {
        var menu = (MultiplayerMainMenu)Object.FindObjectOfType(typeof(MultiplayerMainMenu));
        GameObject slot = RaceScenes.Prefab<MultiplayerTrackSlot>("MultiplayerTrackSlot", s => s.Button = s.gameObject.AddComponent<LockableButton>()).gameObject;

        MultiplayerRaceMenu race = menu.MultiplayerRaceMenu;
        race.MainMenu = menu;
        race.infoWindow = menu.InfoWindow;
        race.MultiplayerTrackSlotPrefab = slot;
        race.ConnectingPlayersMenu = Panel(race, race.ConnectingPlayersMenu, menu.MultiplayerHierarchyRoot, menu.MultiplayerModeBtn);
        MultiDestructionMenu destruction = menu.MultiDestructModeMenu;
        destruction.MainMenu = menu;
        destruction.infoWindow = menu.InfoWindow;
        destruction.MultiplayerTrackSlotPrefab = slot;
        destruction.ConnectingPlayersMenu = Panel(destruction, destruction.ConnectingPlayersMenu, menu.MulitDestructionMenuHierarchyRoot, menu.MultDestructModeBtn);
        KillMatchMenu kill = menu.KillMatchModeMenu;
        kill.MainMenu = menu;
        kill.infoWindow = menu.InfoWindow;
        kill.MultiplayerTrackSlotPrefab = slot;
        menu.KillMatchMenuBtn = new[] { Scenes.Add<HUDButton>(menu.transform, "KillMatchMenuBtn") };
        kill.ConnectingPlayersMenu = Panel(kill, kill.ConnectingPlayersMenu, menu.KillMatchMenuHierarchyRoot, menu.KillMatchMenuBtn[0]);
        SpeedMatchMenu speed = menu.SpeedMatchModeMenu;
        speed.MainMenu = menu;
        speed.infoWindow = menu.InfoWindow;
        speed.MultiplayerTrackSlotPrefab = slot;
        menu.SpeedMatchMenuBtn = new[] { Scenes.Add<HUDButton>(menu.transform, "SpeedMatchMenuBtn") };
        speed.ConnectingPlayersMenu = Panel(speed, speed.ConnectingPlayersMenu, menu.SpeedMatchMenuHierarchyRoot, menu.SpeedMatchMenuBtn[0]);
        GooglePlayMatchMenu play = menu.GooglePlayMatchMenu;
        play.MainMenu = menu;
        play.InfoWindow = menu.InfoWindow;
        play.MultiplayerTrackSlotPrefab = slot;

        KillMatchRanking killRank = menu.KillMatchRank;
        Object.DestroyImmediate(killRank.modeMenu.gameObject);
        killRank.modeMenu = kill;
        Rows(killRank.lastRaceNamesRoot, killRank.lastRaceTimesRoot, killRank.weaklyRaceNamesRoot, killRank.weaklyRaceTimesRoot,
            killRank.totalRaceNamesRoot, killRank.totalRaceTimesRoot);
        SpeedMatchRanking speedRank = menu.SpeedMatchRank;
        Object.DestroyImmediate(speedRank.modeMenu.gameObject);
        speedRank.modeMenu = speed;
        Rows(speedRank.lastRaceNamesRoot, speedRank.lastRaceTimesRoot, speedRank.weaklyRaceNamesRoot, speedRank.weaklyRaceTimesRoot,
            speedRank.totalRaceNamesRoot, speedRank.totalRaceTimesRoot);
    }

    // The mode's lobby (in place of the one filled too shallow) is hidden until the mode menu shows it.
    static ConnectingPlayersMenu Panel(Component mode, ConnectingPlayersMenu filled, GameObject root, HUDButton open)
    {
        Object.DestroyImmediate(filled.gameObject);
        ConnectingPlayersMenu lobby = Scenes.Add<ConnectingPlayersMenu>(mode.transform.parent, "ConnectingPlayersMenu");
        lobby.gameObject.SetActive(false);
        mode.transform.parent = root.transform;
        root.SetActive(false);
        open.gameObject.AddComponent<UIButtonTween>().tweenTarget = root;
        return lobby;
    }

    static void Rows(params GameObject[] roots)
    {
        foreach (GameObject root in roots)
            foreach (int i in Enumerable.Range(0, RankingRows))
                Scenes.Add<UILabel>(root.transform, "Row" + i);
    }
}
