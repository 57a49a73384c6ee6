/*
 * Builds a race track's scene and the race ship prefabs in code. Track adds the scene services, a
 * row of trigger checkpoints and a LevelLoader whose cutscene, race and quick shop prefabs get
 * their parts through setup callbacks. Intro fills the cutscene; RacePrefab adds the start grid,
 * bonuses and camera, and Hud builds the HUD's windows and widgets. ShipPrefab assembles one
 * ship's body, movement, energy and weapons. Every part goes through Prefab or Child, which add
 * the component, run its setup and then let Scenes.Fill create whatever inspector references are
 * still null, so anything set in a setup is kept.
 */
using System;
using System.Linq;
using UnityEngine;

// A track scene (named after its track): the race's scene services, the checkpoints and the LevelLoader with the
// prefabs it spawns (cutscene, race with its start grid and bonuses, camera, HUD), and the ship prefabs of the boot.
public static class RaceScenes
{
    /// <summary>
    /// Checkpoints sit CheckpointSpacing apart along +z from the origin, so with 4 and 100 the last
    /// one is at z = 300; Bonus places its pickups on the same scale.
    /// </summary>
    public const int CheckpointCount = 4;
    public const float CheckpointSpacing = 100f;

    /// <summary>
    /// A scene counts as a track when GameManager's tracks list holds an object of exactly that
    /// name. Scenes.Build asks this only after its own table of named scenes misses.
    /// </summary>
    public static bool IsTrack(string name) { return GameManager.Instance.tracks.Any(t => t.name == name); }

    public static void Track()
    {
        EngineHost.CreateAsset<EventSoundManager>(null);
        Scenes.Add<PoolManager>(null, "PoolManager");
        Scenes.Add<RaceSfxPlayer>(null, "RaceSfxPlayer");
        Scenes.Add<HelperObjectmanager>(null, "HelperObjectmanager", h => h.externalCoroutinePrefab = Prefab<ExternalCoroutineHandler>("ExternalCoroutine"));
        for (int i = 0; i < CheckpointCount; i++)
        {
            // Each checkpoint's setup lambda reads its own copy of the counter, so checkpoint i
            // gets index i and z = 100 * i; for example, Checkpoint2 is at z = 200.
            int index = i;
            Scenes.Add<RaceCheckpoint>(null, "Checkpoint" + i, c =>
            {
                c.index = index;
                c.transform.position = Vector3.forward * CheckpointSpacing * index;
                c.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            });
        }
        Scenes.Add<LevelLoader>(null, "LevelLoader", l =>
        {
            l.cutscenePrefab = Prefab<CutsceneManager>("Cutscene", Intro);
            // RacePrefab also builds the camera and HUD prefabs, so this one call assembles most
            // of the race's UI.
            l.raceRulesPrefab = Prefab<Race>("Race", RacePrefab);
            l.quickShopPrefab = Prefab<QuickShop>("QuickShop");
        });
    }

    // A ship model as its prefab holds it; PlayerProfile / RacerProfile add the Ship or PlayerShip on the instance.
    public static GameObject ShipPrefab(string name)
    {
        GameObject ship = EngineHost.CreatePrefab(name);
        ship.AddComponent<Rigidbody>();
        ship.AddComponent<BoxCollider>();
        var body = Child<ModelFloatingAnimation>(ship.transform, "Body");
        Child<ShipSkinChanger>(body.transform, "ship01").gameObject.AddComponent<MeshRenderer>();
        Child<BonusRingEffect>(ship.transform, "BonusRing");
        AimSystem aim = Child<AimSystem>(ship.transform, "Aim");
        aim.gameObject.AddComponent<BoxCollider>().isTrigger = true;

        var movement = ship.AddComponent<Movement>();
        movement.modelAnimation = body;
        // Passing typeof(Ship) keeps Fill from creating a child for any Ship-typed field of
        // Movement. Energy and Fight are filled the same way below.
        Scenes.Fill(movement, typeof(Ship));
        var energy = ship.AddComponent<Energy>();
        // The health bar, alarm and effects are assigned before Scenes.Fill runs. Fill leaves
        // non-null fields alone, so these children are kept rather than replaced.
        energy.healthBar = Child<AtlasHealthBar>(ship.transform, "HealthBar", h => h.tiling = new Vector2(1f, 0.1f));
        energy.healthBar.gameObject.AddComponent<MeshRenderer>();
        energy.alarmAudioSource = Child<AudioSource>(ship.transform, "Alarm");
        energy.explosion = Effect(ship.transform, "Explosion");
        energy.MineExplosionEffect = Effect(ship.transform, "MineExplosion");
        energy.GunHitEffect = Effect(ship.transform, "GunHit");
        energy.RocketHitEffect = Effect(ship.transform, "RocketHit");
        Scenes.Fill(energy, typeof(Ship));

        var fight = ship.AddComponent<Fight>();
        fight.aiming = aim;
        fight.gun.damage = 4f;
        fight.rockets.damage = 35f;
        fight.rockets.shotDelay = 1f;
        fight.rockets.rocket = Prefab<Rocket>("Rocket", r => { r.gameObject.AddComponent<Rigidbody>(); r.gameObject.AddComponent<BoxCollider>(); });
        fight.mines.damage = 30f;
        fight.mines.shotDelay = 1f;
        fight.mines.mine = Prefab<Mine>("Mine", m => m.gameObject.AddComponent<BoxCollider>().isTrigger = true);
        fight.mines.playerMine = fight.mines.mine;
        Scenes.Fill(fight, typeof(Ship));
        return ship;
    }

    static void Intro(CutsceneManager cutscene)
    {
        CameraAnimation fly = Child<CameraAnimation>(cutscene.transform, "IntroCamera");
        fly.gameObject.AddComponent<Camera>();
        fly.gameObject.AddComponent<Animation>().clip = new AnimationClip { length = 2f };
        cutscene.beforeQuickShopAnimations.animations = new[] { fly };
        // The quick shop's backdrop replays the fly; an online race's intro ends with it.
        cutscene.quickShopAnimations.animations = new[] { fly };
    }

    static void RacePrefab(Race race)
    {
        // The start grid's root is the Ships child, and its ShipStartPosition holds five slots.
        Transform grid = Child<AudioSource>(race.transform, "Ships").transform;
        race.shipsRoot = grid.gameObject.AddComponent<ShipStartPosition>();
        race.shipsRoot.positions = new Transform[5];
        for (int i = 0; i < race.shipsRoot.positions.Length; i++)
        {
            // Slots are named in reverse and staggered in two columns behind z = 0, because i % 2
            // * 6 - 3 alternates -3 and 3 and each slot is 8 further back. So i = 0 gives
            // Position5 at (-3, 0, -10), i = 1 gives Position4 at (3, 0, -18), and i = 4 gives
            // Position1 at (-3, 0, -42).
            race.shipsRoot.positions[i] = Node(grid, "Position" + (5 - i));
            race.shipsRoot.positions[i].localPosition = new Vector3(i % 2 * 6f - 3f, 0f, -10f - 8f * i);
        }
        race.bonusesNode = Node(race.transform, "Bonuses").gameObject;
        // Pickups are placed by checkpoint fraction. 0.5 gives z = 50, halfway from Checkpoint0 to
        // Checkpoint1, and 3.5 gives z = 350, past the last checkpoint at 300. Only the points
        // bonus gets a setup, with smallPoints 25.
        Bonus<SmallPointsBonus>(race, 0.5f, b => b.smallPoints = 25);
        Bonus<RocketsBonus>(race, 1.5f, null);
        Bonus<ShieldBonus>(race, 2.5f, null);
        Bonus<NitroBonus>(race, 3.5f, null);
        // The trailing typeof(Transform) keeps Fill from giving RaceCamera's Transform fields
        // fresh children, so those stay null.
        race.camPrefab = Prefab<RaceCamera>("RaceCamera", c =>
        {
            c.gameObject.AddComponent<Camera>();
            c.gameObject.AddComponent<Skybox>().material = new Material(Shader.Find("Skybox"));
        }, typeof(Transform));
        race.hudPrefab = Prefab<HUD>("HUD", Hud);
        race.qMenuPrefab = Prefab<QuickMenu>("QuickMenu");
    }

    static void Hud(HUD hud)
    {
        hud.gameObject.AddComponent<Camera>();
        hud.gameObject.AddComponent<UICamera>();
        hud.counting = Child<HUDLabel>(hud.transform, "Counting", l => l.gameObject.AddComponent<TweenAlpha>());
        hud.playerDestroyedShipLabel = Child<HUDLabel>(hud.transform, "DestroyedShip", l => l.gameObject.AddComponent<TweenAlpha>());
        hud.QuickShop = Child<QuickShop>(hud.transform, "QuickShop", q =>
        {
            // Each item name is both the button object's name and its ItemName. The start amounts
            // and caps below pair up; for example, 100 gun ammo of at most 300 and 3 rockets of at
            // most 10.
            q.Buttons = new[] { "ammo", "rockets", "mines", "nitros", "shields", "quick respawns" }
                .Select(item => Child<QuickShopButton>(q.transform, item, b => b.ItemName = item)).ToArray();
            q.StartGun = 100;
            q.StartRockets = 3;
            q.StartMines = 2;
            q.StartNitros = 2;
            q.StartShields = 1;
            q.MaxGun = 300;
            q.MaxRockets = q.MaxMines = q.MaxNitros = q.MaxShields = 10;
            q.ExchangeDiamondsMessage = "doYouWantToExchangeDiamonds";
        });
        hud.SingleRaceSummary = Child<SingleRaceSummaryWindow>(hud.transform, "SingleRaceSummary",
            w =>
            {
                w.PlacePrefab = Prefab<SingleRaceSummaryPlace>("SummaryPlace").gameObject;
                w.AddedHard = Child<UILabel>(Node(w.transform, "HardRow"), "AddedHard");
            });
        hud.VesrusRaceSummary = Child<VersusRaceSummaryWindow>(hud.transform, "VersusRaceSummary", w =>
        {
            w.PlacePrefab = Prefab<SingleRaceSummaryPlace>("SummaryPlace").gameObject;
            w.PlayerWonText = "versusWon";
            w.PlayerLostText = "versusLost";
        });
        hud.DestructionRaceSumUp = Child<DestructionRaceSumUp>(hud.transform, "DestructionRaceSumUp",
            d => d.LabelPrefab = Prefab<DestructionRaceSumUpLabel>("SumUpLabel").gameObject);
        hud.EnemyInfoController = Child<NearEnemyInfoController>(hud.transform, "EnemyInfo",
            c => c.NearEnemyInfoPrefab = Prefab<NearEnemyInfo>("EnemyInfo").gameObject);
        // Child returns the QuickRespawnPanel, but the HUD field takes the UIPanel added in the
        // setup on the same object.
        hud.QuickRespawnPanel = Child<QuickRespawnPanel>(hud.transform, "QuickRespawnPanel",
            p => { p.gameObject.AddComponent<UIPanel>(); p.gameObject.AddComponent<TweenAlpha>(); }).GetComponent<UIPanel>();
        hud.gunSplashes = Splashes(hud, "GunSplash");
        hud.rocketSplashes = Splashes(hud, "RocketSplash");
        // Fill runs after the explicit children, so it keeps them and only creates what is still
        // null. That includes fields such as QuickMenu that the lines below use, so those lines
        // must stay after this call.
        Scenes.Fill(hud);
        hud.QuickMenu.QuitRaceMessage = "doQuitRace";
        // All summary windows and the quick menu start hidden; the pause button's tween shows the
        // quick menu.
        foreach (Component window in new Component[] { hud.SingleRaceSummary, hud.TimeTrialRaceSummary, hud.VesrusRaceSummary, hud.DestructionRaceSumUp, hud.QuickMenu })
            window.gameObject.SetActive(false);
        hud.pauseButton.gameObject.AddComponent<UIButtonTween>().tweenTarget = hud.QuickMenu.gameObject;
        // HUD labels and bars draw through the NGUI widget on their own object.
        foreach (HUDLabel label in hud.GetComponentsInChildren<HUDLabel>(true))
            if (label.GetComponent<UILabel>() == null) label.gameObject.AddComponent<UILabel>();
        // Bars get a UIFilledSprite the same way, and only where none is present, so a second
        // widget is never stacked on one object.
        foreach (HUDBar bar in hud.GetComponentsInChildren<HUDBar>(true))
            if (bar.GetComponent<UIFilledSprite>() == null) bar.gameObject.AddComponent<UIFilledSprite>();
    }

    // Full-screen hit splashes, hidden until a hit and faded through their material.
    static GameObject[] Splashes(HUD hud, string name)
    {
        // Range(1, 2) yields 1 and 2, so each kind gets two splashes, such as GunSplash1 and
        // GunSplash2. Each has its own material instance.
        return Enumerable.Range(1, 2).Select(i =>
        {
            var splash = Child<MeshRenderer>(hud.transform, name + i, r => r.sharedMaterial = new Material(Shader.Find("Splash")));
            splash.gameObject.SetActive(false);
            return splash.gameObject;
        }).ToArray();
    }

    static void Bonus<T>(Race race, float atCheckpoint, Action<T> setup) where T : ABonus
    {
        // The bonus object is named after its type, for example RocketsBonus, and sits under the
        // race's Bonuses node; setup may be null.
        T bonus = Child(race.bonusesNode.transform, typeof(T).Name, setup);
        bonus.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        bonus.transform.position = Vector3.forward * CheckpointSpacing * atCheckpoint;
    }

    static ExplosionEffect Effect(Transform parent, string name)
    {
        return Child<ExplosionEffect>(parent, name, e => e.gameObject.AddComponent<AudioSource>());
    }

    public static T Prefab<T>(string name, Action<T> setup = null, params Type[] leave) where T : Component
    {
        // With a null name, Child puts the component on the new prefab's root object itself, so
        // the returned component's gameObject is the prefab.
        return Child(EngineHost.CreatePrefab(name).transform, null, setup, leave);
    }

    // A component on a new child of a prefab part (or, with a null name, on that part itself): filled, never awoken.
    static T Child<T>(Transform parent, string name, Action<T> setup = null, params Type[] leave) where T : Component
    {
        T c = (name == null ? parent : Node(parent, name)).gameObject.AddComponent<T>();
        if (setup != null) setup(c);
        Scenes.Fill(c, leave);
        return c;
    }

    static Transform Node(Transform parent, string name)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        return go.transform;
    }
}
