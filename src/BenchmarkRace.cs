/*
 * Sets up a benchmark run: it places the player's current ship and enemy ships on the start grid,
 * shows the loading screen with a benchmark label, and creates a Benchmark object that drives the
 * loader's progress bar. Once the player HUD is ready, it disables the HUD's UI camera and keeps
 * the quick shop from staying open. No lap events are subscribed, so this race never ends itself.
 */
using System.Linq;
using UnityEngine;

public class BenchmarkRace : ARace
{
    public BenchmarkRace()
    {
    }

    public override void init(ShipStartPosition shipsRoot)
    {
        PositionChecker = new RacePositionChecker();

        player = (PlayerShip) GameManager.Instance.player.initCurrentShip();
        shipsRoot.setElementToPosition(1, player);
        // Enemies fill grid slots 2 and up and reuse the enemy list in a cycle. For example, with
        // three enemies, slot 5 takes enemy (5 - 2) % 3 = 0.
        for (var i = 2; i < shipsRoot.positions.Length; i++)
        {
            var profile = GameManager.Instance.singlePlayer.Enemies[(i - 2)%GameManager.Instance.singlePlayer.Enemies.Count()];
            Ship enemy = profile.initCurrentShip();
            shipsRoot.setElementToPosition(i, enemy);
        }

        // This collects every Ship under the start root, player included, so each one is
        // initialised with the same difficulty.
        ships = shipsRoot.GetComponentsInChildren<Ship>();
        foreach (Ship sh in ships)
        {
            sh.init(difficultLevel);
        }

        var loadScreen = (GameObject) UnityEngine.Object.Instantiate(GameManager.Instance.LoadingScreenPrefab);
        var loader = loadScreen.GetComponent<LoadingScreen>();
        loader.ShowLoader(true);

        var benchmarkObject = new GameObject("_Benchmark", typeof (Benchmark));
        loader.ShowBenchmarkLabel();
        // The Benchmark component reports progress through the loader's bar, so the bar must be
        // assigned before the benchmark starts reporting.
        benchmarkObject.GetComponent<Benchmark>().ProgressBar = loader.LoadingBar;


        LevelLoader.Instance.RaceRules.setRaceRuleReady(true);
        LevelLoader.Instance.RaceRules.PlayerHudReady += HandlePlayerHudReady;
    }

    private void HandlePlayerHudReady(object sender, System.EventArgs e)
    {
        player.Hud.QuickShop.OnShowChangeEvent += ForceQuickshopToClose;
        var camera = player.Hud.GetComponentInChildren<UICamera>();
        camera.enabled = false;
    }

    /// <summary>
    /// On the first show this handler unsubscribes itself and then hides the shop again.
    /// </summary>
    private void ForceQuickshopToClose(bool show)
    {
        if (show)
        {
            LevelLoader.Instance.QuickShop.OnShowChangeEvent -= ForceQuickshopToClose;
            LevelLoader.Instance.QuickShop.Show = false;
        }
    }

    public override void start()
    {
        foreach (Ship sh in ships)
        {
            sh.start();
        }
    }

    public override void endRace()
    {
        if (OnEndRaceEvent != null) OnEndRaceEvent();

        foreach (Ship sh in ships)
        {
            sh.stop();
        }
    }

    /// <summary>
    /// An empty filter list leaves the quick shop with no items during a benchmark.
    /// </summary>
    public override string[] getQuickShopFilters()
    {
        return new string[0];
    }
}
