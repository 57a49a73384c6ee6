/*
 * Builds each scene's objects in code when the host loads a scene by name. Build looks the name up
 * in the builders table first, then tries track names and comic names, and otherwise only logs.
 * Add creates a component on an inactive object, runs its setup and Fill, then activates it, so
 * Awake sees its inspector fields already set. Fill walks a component's fields by reflection,
 * gives each empty reference a new child, and recurses into that child.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// The objects each scene holds, put in by the host when the code loads that scene by name.
public static class Scenes
{
    /// <summary>
    /// Fill stops once the chain of types from the first component is longer than this. With an
    /// empty leave list the chain starts at one type, so three levels of children get created
    /// beneath it; each leave type also counts and makes the fill shallower.
    /// </summary>
    const int FillDepth = 3;

    static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>
    {
        { "language", () =>
            {
                var menu = Add<ChooseLanguageMenu>(null, "ChooseLanguageMenu");
                Add<LanguageButton>(menu.transform, "eng");
                Add<LanguageButton>(menu.transform, "pl");
                Add<LanguageConfirmedButton>(menu.transform, "LanguageConfirmedButton");
                Add<PopupWindow>(null, "PopupWindow").Root.SetActive(false);
            } },
        { "pre_splash", () => Add<PreSplashScreen>(null, "PreSplashScreen") },
        { "main", () => Add<ChoseMenu>(null, "ChoseMenu", m =>
            {
                m.SingleplayerMenuSceneName = GameManager.Instance.SingleplayerMenuSceneName;
                m.MultiplayerLoginMenuscene = GameManager.Instance.MultiplayerLoginMenuSceneName;
                m.LoadingScreenPrefab = GameManager.Instance.LoadingScreenPrefab.GetComponent<LoadingScreen>();
            }) },
        { "test_scene_P", () => { MainMenu menu = Add<MainMenu>(null, "MainMenu", MenuScenes.MainMenu); Economy.MenuParts(menu); CareerScenes.Menu(menu); } },
        { "test_multiplayer_login", AccountScenes.Login },
        { "test_multiplayer", () => { AccountScenes.MultiplayerMenu(); Economy.MultiplayerGarage(); OnlineScenes.Menus(); GhostBetScenes.Menus(); } },
        { "demo", ExtraScenes.Demo },
        { ExtraScenes.IntroComicScene, ExtraScenes.IntroComicScenery },
    };

    public static void Build(string name)
    {
        Console.WriteLine("scene: " + name);
        Action build;
        if (builders.TryGetValue(name, out build)) build();
        else if (RaceScenes.IsTrack(name)) RaceScenes.Track();
        else if (CareerScenes.IsComic(name)) ExtraScenes.IntroComicScenery();
        else Debug.Log("nothing built for scene " + name);
    }

    // A scene object: its inspector values (setup, then Fill) are in place before Awake, as a saved scene's are.
    public static T Add<T>(Transform parent, string name, Action<T> setup = null) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.parent = parent;
        var c = go.AddComponent<T>();
        if (setup != null) setup(c);
        Fill(c);
        go.SetActive(true);
        return c;
    }

    // Gives each null inspector reference to a GameObject or a concrete component a fresh child object of that type
    // (none of the types in leave, which the code sets itself).
    public static void Fill(Component c, params Type[] leave) { Fill(c, new List<Type>(leave) { c.GetType() }); }

    static void Fill(Component c, List<Type> path)
    {
        // The walk climbs from the runtime type through its bases and stops at the first type from
        // the engine's own assembly, so engine fields are never filled.
        for (Type t = c.GetType(); t.Assembly != typeof(Component).Assembly; t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                Type type = f.FieldType;
                bool reference = type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract);
                // Only fields the inspector would show count: public or [SerializeField], and
                // neither [HideInInspector] nor [NonSerialized].
                bool inspected = (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                    && !f.IsDefined(typeof(HideInInspector), false) && !f.IsDefined(typeof(NonSerializedAttribute), false);
                // The cast makes the null test use UnityEngine.Object's comparison, so a destroyed
                // object also counts as empty. A type already on the path, such as the component's
                // own, is skipped so the recursion cannot loop forever.
                if (!reference || !inspected || path.Contains(type) || path.Count > FillDepth || (UnityEngine.Object)f.GetValue(c) != null)
                    continue;
                var go = new GameObject(f.Name);
                go.transform.parent = c.transform;
                if (type == typeof(GameObject)) { f.SetValue(c, go); continue; }
                // A GameObject already carries its Transform, so a Transform field takes that one
                // rather than adding a second.
                Component child = type == typeof(Transform) ? go.transform : go.AddComponent(type);
                f.SetValue(c, child);
                // The type stays on the path only while its child is being filled, so it blocks
                // descendants but not sibling fields of the same type.
                path.Add(type);
                Fill(child, path);
                path.RemoveAt(path.Count - 1);
            }
    }
}
