using System.Collections.Generic;
using UnityEngine;

// The tools' part of the boot prefab (the tutorial) and of their scenes (debug menus, comic, demo), and the boot
// values of the demo and time-limited builds.
public static class ExtraScenes
{
    // The tutorial asset keeps its tasks as the bytes TutorialContainer.Serialize writes; OnEnable reads them back.
    // The debug race's ship prefab carries its PlayerShip.
    public static void Fill(GameManager gm)
    {
        TutorialManager manager = gm.TutorialManagers[0];
        manager.Tutorials = EngineHost.CreateAsset<TutorialContainer>(t =>
        {
            t.TutorialName = "Tutorial";
            t.Enemies = 1;
            t.Tasks = new List<TutorialTask>
            {
                Task("tutorialCheckpoint", new CheckpointReached { CheckpointIndex = 1 }),
                Task("tutorialPoints", new PointsTaken(), new GivePlayerRockets { Ammo = 5 }),
                Task("tutorialLap", new LapFinished()),
            };
            t.Serialize();
            t.Tasks = null;
        });
        manager.TutorialRootCameraPrefab = RaceScenes.Prefab<UICamera>("TutorialCamera", c => c.gameObject.AddComponent<Camera>()).gameObject;
        foreach (TutorialTask task in manager.Tutorials.Tasks)
            manager.TutorialDescriptionPanels.Add(RaceScenes.Prefab<TutorialDescriptionPanel>(task.TaskDescriptionPanelName).gameObject);
        gm.singlePlayer.tutorialModel.tutorialEnemies = new[] { gm.singlePlayer.enemies[0] };
        gm.singlePlayer.debugPlayer = RaceScenes.ShipPrefab("DebugShip").AddComponent<PlayerShip>();
    }

    static TutorialTask Task(string name, TutorialCondition condition, params TutorialAction[] onBegin)
    {
        condition.OnConditionFulfillActions.Add(new NextTutorialTask());
        var task = new TutorialTask { name = name, TaskDescriptionPanelName = name + "Panel" };
        task.Conditions.Add(condition);
        task.OnBeginActions.AddRange(onBegin);
        return task;
    }

    // The main menu's intro comic (played once, before the career opens) and its scene: two frames, the first
    // changing by itself, the second waiting for a tap.
    public const string IntroComicScene = "comic_intro";

    public static ComicDefinition IntroComic() { return new ComicDefinition { UseComic = true, ComicScene = IntroComicScene }; }

    public static void IntroComicScenery()
    {
        Scenes.Add<Comic>(null, "Comic", c =>
        {
            Animator panel1 = Scenes.Add<Animator>(c.transform, "panel1"), panel2 = Scenes.Add<Animator>(c.transform, "panel2");
            Frame first = Frame(Pair(panel1, "panel1_in"), true), second = Frame(Pair(panel2, "panel2_in"), false);
            first.OnShowSounds = new[] { new ComicSound { Clip = Resources.Load<AudioClip>("full/Theme") } };
            second.WaitForFrameToHide = true;
            second.OnHideAnimations = new[] { Pair(panel2, "panel2_out") };
            c.ComicFrames = new[] { first, second };
        });
    }

    static Frame Frame(ComicAnimationPair show, bool autochange)
    {
        return new Frame
        {
            TimeOfAutoChange = 2f, Skipable = true, Autochange = autochange,
            OnShowAnimations = new[] { show }, OnStayAnimations = new ComicAnimationPair[0], OnHideAnimations = new ComicAnimationPair[0],
            OnShowSounds = new ComicSound[0], OnStaySounds = new ComicSound[0], OnHideSounds = new ComicSound[0],
        };
    }

    static ComicAnimationPair Pair(Animator root, string clip)
    {
        return new ComicAnimationPair { AnimationRoot = root, ClipToPlay = new AnimationClip { name = clip, length = 1f } };
    }

    // The time-limited build's boot object carries the trial lock beside the GameManager.
    public static void TimeLimitedBuild(GameManager gm) { gm.gameObject.AddComponent<TrialGameLock>(); }

    // The demo build's boot prefab runs the demo; its scene loops the movie until a key or touch.
    public static void DemoBuild(GameManager gm) { gm.singlePlayer.RunInDemo = true; }

    public static void Demo() { Scenes.Add<DemoMenu>(null, "DemoMenu"); }

    // The debug build's boot scene holds the debug tools beside the GameManager, whose object outlives the loads: the
    // on-screen log, the server test pointed at the game's server, and the IMGUI test menu.
    public static void DebugBuild(GameManager gm)
    {
        Scenes.Add<OnScreenConsole>(gm.transform, "OnScreenConsole");
        Scenes.Add<ServerTest>(gm.transform, "ServerTest", s => s.Server = (PhotonServer)gm.server);
        Scenes.Add<TestMenu>(gm.transform, "TestMenu");
    }
}
