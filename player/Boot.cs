/*
 * Builds the boot GameManager with the fixed values its prefab holds, then hands it to Economy,
 * CareerScenes, ExtraScenes, OnlineScenes and GhostBetScenes in turn to add their parts. The order
 * matters: Economy.Fill appends to the MicropaymentsManager made here and rewrites the upgrade
 * prices NewPlayerShip sets, and ExtraScenes.Fill reads TutorialManagers[0] and
 * singlePlayer.enemies, so both must already be set. Private fields of LanguageManager,
 * LanguageToFiles and the playlist are reached through Field and SetField.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// The boot scene: the GameManager object with the values its prefab holds. It is built inactive, so the
// caller can start the game server first; SetActive(true) on it starts the game.
public static class Boot
{
    /// <summary>
    /// Each code gets one LanguageToFiles entry, in this order, loading its text from the resource
    /// "lang_" plus the code.
    /// </summary>
    static readonly string[] languages = { "eng", "ch", "sp", "fr", "ger", "it", "pl", "pt", "jp", "rus", "kor" };

    public static GameManager Create()
    {
        EngineHost.SceneBuilder = Scenes.Build;
        EngineHost.CreateAsset<LanguageManager>(lm =>
        {
            // Field hands back the manager's own list, so the Add calls below fill it in place.
            var files = (List<LanguageToFiles>)Field(lm, "files");
            foreach (string code in languages)
            {
                var entry = new LanguageToFiles();
                SetField(entry, "language", code);
                var text = Resources.Load<TextAsset>("lang_" + code);
                // A missing resource still adds the entry, with an empty file list.
                if (text != null) ((List<TextAsset>)Field(entry, "files")).Add(text);
                files.Add(entry);
            }
        });

        var go = new GameObject("GameManager");
        // Deactivated before any component is added, so GameManager's Awake and OnEnable wait
        // until the caller activates the object.
        go.SetActive(false);
        var gm = go.AddComponent<GameManager>();
        gm.server = go.AddComponent<PhotonServer>();
        gm.GameDeployType = GameType.WorldPaid;
        gm.FacebookUrl = "https://example.com/facebook";
        gm.WeldedexGamesUrl = "https://example.com/games";
        gm.MoreGamesGoogleUrl = "https://example.com/more-games/google";
        gm.MoreGamesAppleUrl = "https://example.com/more-games/apple";
        // Array order gives the track indexes used elsewhere: medals, PerTrack components and the
        // demo unlock list (0 and 1) all refer to these positions, and the third track starts
        // locked.
        gm.tracks = new[] { NewTrack("canyon", true), NewTrack("harbour", true), NewTrack("glacier", false) };
        // Ship indexes 0 and 1 are what shipIndex means in player ships, enemies and rivals.
        gm.ships = new[] { NewShip("Falcon", "interceptor"), NewShip("Raven", "striker") };
        gm.player.name = "Player";
        // Ship 0 is owned from the start; ship 1 costs 5000 soft.
        gm.player.playerShips = new[] { NewPlayerShip(0, true, 0), NewPlayerShip(1, false, 5000) };

        SingleplayerMode single = gm.singlePlayer;
        // Track 0 races easy, track 1 normal and track 2 hard through DifficultyLevelsPerTrack;
        // the career takes levels[0] and levels[1].
        single.diffLevels = new[] { NewLevel("easy", 1, 2, -20f), NewLevel("normal", 1, 1, -10f), NewLevel("hard", 2, 1, 0f) };
        // One array is shared by three models, so changing an element changes the laps of all
        // three.
        int[] laps = { 3, 3, 3 };
        single.singleRaceModel.LapsPerTrack = laps;
        single.singleRaceModel.DifficultyLevelsPerTrack = new[] { 0, 1, 2 };
        single.destructionRaceModel.LapsPerTrack = laps;
        single.eliminationRaceModel.LapsPerTrack = laps;
        single.timeTrialModel.trackComponents = PerTrack<TimeTrialTrackComponent>(gm.tracks.Length);
        // Every track gets the same medal times: 20 s gold, 60 s silver, 90 s bronze.
        foreach (TimeTrialTrackComponent medals in single.timeTrialModel.trackComponents)
        {
            medals.goldTime = 20f;
            medals.silverTime = 60f;
            medals.bronzeTime = 90f;
        }
        single.DemoModel.DemoSceneName = "demo";
        // enemies[0] is also the tutorial's only enemy.
        single.enemies = new[] { new RacerProfile { name = "Duke", shipIndex = 1 }, new RacerProfile { name = "Vex", shipIndex = 0 } };
        gm.multiplayer.ghostDebug.trackComponents = PerTrack<GhostDebugTrackComponent>(gm.tracks.Length);
        gm.BenchmarkModel.BenchmarkTrack.trackIndex = 0;
        gm.DemoLockManager.UnlockedTracksIndexes = new[] { 0, 1 };
        SetField(gm.playlist, "tracks", new[] { Music("Theme"), Music("Race") });

        gm.MicropaymentsManager = EngineHost.CreateAsset<MicropaymentsManager>(m =>
        {
            var google = new MicropaymentPluginInfo { Name = "GooglePlayStore", MenuShopWrapperName = "GoogleMenuShop", QuickShopWrapperName = "GoogleQuickShop" };
            m.Micropayments.Add(google);
            // Google is the current plugin; Economy.Fill adds more plugins but leaves this choice.
            m.CurrentPlugin = google;
            m.moneys = new[] { new MoneyItem { id = "world1", isConsumable = true, softMoney = 5000 }, new MoneyItem { id = "world2", isConsumable = true, softMoney = 12000, hardMoney = 10 } };
            m.unlockGame = new UnlockGameItem { id = "unlock_game" };
            // Each quick item is priced only for GameType.WorldPaid, the deploy type set above.
            m.rockets = Quick<RocketsItem>("rockets", 100);
            m.gun = Quick<GunAmmoItem>("ammo", 50);
            m.mines = Quick<MinesItem>("mines", 100);
            m.nitros = Quick<NitroItem>("nitros", 150);
            m.shields = Quick<ShieldItem>("shields", 150);
            m.respawns = Quick<QuickRespawnItem>("quick respawns", 300);
        });
        // Must come after the catalog and player ships exist, since it extends the money list and
        // loops the ships.
        Economy.Fill(gm);
        CareerScenes.Fill(gm);

        var tutorial = new GameObject("TutorialManager");
        tutorial.transform.parent = go.transform;
        // A single tutorial manager, which ExtraScenes.Fill reads as index 0.
        gm.TutorialManagers = new[] { tutorial.AddComponent<TutorialManager>() };
        ExtraScenes.Fill(gm);
        OnlineScenes.Fill(gm);
        GhostBetScenes.Fill(gm);

        // The music source wakes after the GameManager, whose playlist and settings it reads.
        var music = new GameObject("MusicPlayer");
        music.transform.parent = go.transform;
        music.AddComponent<AudioSource>();
        music.AddComponent<MusicPlayer>();

        gm.LoadingScreenPrefab = EngineHost.CreatePrefab("LoadingScreen");
        Scenes.Fill(gm.LoadingScreenPrefab.AddComponent<LoadingScreen>());
        return gm;
    }

    // The playlist holds the clips of Resources/full; MusicPlaylist.init makes their paths.
    static MusicTrack Music(string name)
    {
        // Loads "full/" plus the name, e.g. "full/Theme"; a missing clip leaves resource null.
        return new MusicTrack { title = name, resource = Resources.Load<AudioClip>("full/" + name) };
    }

    static Track NewTrack(string name, bool unlocked)
    {
        return new Track { name = name, TrackDisplayedName = name, isUnlocked = unlocked, isMuliplayerUnlocked = unlocked, SoftPrice = 2000, multiplayerSoftPrice = 2000 };
    }

    static ShipProfile NewShip(string name, string additionalName)
    {
        // The online prefab is looked up under the name plus "Multiplayer", e.g.
        // "FalconMultiplayer".
        return new ShipProfile { shipName = name, shipAdditionalName = additionalName, ship = RaceScenes.ShipPrefab(name), MultiplayerShip = OnlineScenes.MultiplayerShipPrefab(name + "Multiplayer"), skins = new Texture[] { new Texture2D(1, 1) } };
    }

    static PlayerShipProfile NewPlayerShip(int index, bool unlocked, int softPrice)
    {
        // Empty per-game-type prices leave only the base Price.
        var ship = new PlayerShipProfile { shipIndex = index, isUnlocked = unlocked, isMuliplayerUnlocked = unlocked, Price = new Price { softPrice = softPrice }, PricesPerGameType = new PricePerGameType[0] };
        Gradual(ship.armor, "armor");
        Gradual(ship.gunDmg, "gundmg");
        Gradual(ship.rocketDmg, "rocketdmg");
        Gradual(ship.mineDmg, "minedmg");
        Simple(ship.softPointsMultiplier, "spoints", 2);
        Simple(ship.skinUpgrade, "skin", 1);
        Simple(ship.speed, "speed", 5);
        return ship;
    }

    static void Gradual(GradualUpgrade upgrade, string name)
    {
        upgrade.upgradeName = name;
        // Three levels at 500, 1000 and 2000 soft; Economy.Fill later replaces them.
        upgrade.price = new[] { new Price { softPrice = 500 }, new Price { softPrice = 1000 }, new Price { softPrice = 2000 } };
        upgrade.PricePerGameType = new PriceListPerGameType[0];
        upgrade.upgradeValue = new[] { 10, 20, 30 };
    }

    static void Simple(SimpleUpgrade upgrade, string name, int value)
    {
        upgrade.upgradeName = name;
        upgrade.price = new Price { softPrice = 1000 };
        upgrade.PricePerGameType = new PricePerGameType[0];
        upgrade.upgradeValue = value;
    }

    static T[] PerTrack<T>(int count) where T : ATrackComponent, new()
    {
        var components = new T[count];
        // A count of zero gives an empty array.
        for (int i = 0; i < count; i++) components[i] = new T { trackIndex = i };
        return components;
    }

    static T Quick<T>(string id, int softPrice) where T : QuickShopItem, new()
    {
        var item = new T { id = id };
        item.Prices.Add(new QuickShopItem.QuickShopPrice { PriceForGameType = GameType.WorldPaid, SoftPrice = softPrice });
        return item;
    }

    static DifficultLevel NewLevel(string name, int aiArmor, int playerArmor, float aiSpeed)
    {
        return new DifficultLevel { name = name, aiArmorMultiplier = aiArmor, playerArmorMultiplier = playerArmor, aiSpeedValueChanger = aiSpeed };
    }

    static object Field(object target, string name)
    {
        // Finds public or non-public instance fields of the runtime type; if no field has the
        // name, GetField returns null and GetValue throws.
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }
}
