using System;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test gets a fresh engine and its own PlayerPrefs file; the game and mail server stand-ins run once for all tests
// (the mail server at the host and port of the mail settings, player/App.config).
public abstract class GameTest : IDisposable
{
    protected static GameServerApp server;
    protected static MailServer mail;
    readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");

    protected GameTest()
    {
        EngineHost.Reset();
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", prefs);
    }

    // A start of the game as the player makes it: the last run's objects are gone, its PlayerPrefs stay.
    // build, if given, changes the boot prefab's values first (another build of the game).
    protected static GameManager StartGame(Action<GameManager> build = null)
    {
        EngineHost.Reset();
        GoogleIAB.Reset();
        GameManager game = Boot.Create();
        if (build != null) build(game);
        var photon = (PhotonServer)game.server;
        if (server == null) server = GameServerApp.Start(photon.ServerAdress, photon.ApplicationName);
        if (mail == null) mail = MailServer.Start(new SmtpClient().Host, new SmtpClient().Port);
        game.gameObject.SetActive(true);
        return game;
    }

    // A later start: the language is chosen and the first run (the benchmark) is over.
    protected static GameManager StartLaterRun(Action<GameManager> build = null)
    {
        PreferencesWrapper.savePropery(GameManager.LANGUAGE_SELECTED_KEY, true);
        PreferencesWrapper.savePropery("FIRSTRUNEVER", true);
        return StartGame(build);
    }

    // Photon's service threads run in real time, the engine's clock per frame.
    protected static void RunUntil(Func<bool> done, int seconds = 20)
    {
        for (var end = DateTime.Now.AddSeconds(seconds); !done() && DateTime.Now < end; Thread.Sleep(1))
        {
            foreach (Rival rival in Rival.All.ToArray()) rival.Service();
            EngineHost.RunFrame();
        }
        Assert.True(done());
    }

    protected static T Find<T>() where T : UnityEngine.Object { return (T)UnityEngine.Object.FindObjectOfType(typeof(T)); }

    protected static void Click(Component button, int frames = 3) { UICamera.HostClick(button.gameObject); EngineHost.RunFrames(frames); }

    protected static T Loads<T>(string scene) where T : Component
    {
        RunUntil(() => Application.loadedLevelName == scene && Find<T>() != null);
        EngineHost.RunFrame();
        return Find<T>();
    }

    // Every text the test's last scene shows has its key in the language files (but the benchmark race's description,
    // whose key the code leaves empty).
    public void Dispose()
    {
        bool benchmark = GameManager.Instance != null && GameManager.Instance.CurrentModel is BenchmarkRaceModel;
        string[] undefined = UnityEngine.Object.FindObjectsOfType<UILabel>().Where(l => l.text == "not defined" && !benchmark).Select(l => l.name).ToArray();
        EngineHost.Reset();
        File.Delete(prefs);
        Assert.Empty(undefined);
    }
}
