using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test gets a fresh engine and its own PlayerPrefs file; the game server stand-in runs once for all tests.
public abstract class GameTest : IDisposable
{
    protected static GameServerApp server;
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
        game.gameObject.SetActive(true);
        return game;
    }

    public void Dispose()
    {
        EngineHost.Reset();
        File.Delete(prefs);
    }
}
