/*
 * Sets up a test race with a single ship copied from the debug player prefab and no enemies or lap
 * tracking. Once the HUD is ready, it shows a fixed lap count, and the pause and quick shop
 * buttons pause the game.
 */
using System;

[Serializable]
public class DebugRace : ARace
{
    public DebugRace()
    {
    }

    public override void init(ShipStartPosition shipsRoot)
    {
        PositionChecker = new RacePositionChecker();

        player = UnityEngine.Object.Instantiate(GameManager.Instance.singlePlayer.debugPlayer) as PlayerShip;
        shipsRoot.setElementToPosition(0, player);


        // This array holds only the player ship, so getShipCount counts that ship alone.
        ships = shipsRoot.GetComponentsInChildren<Ship>();

        player.init(new DifficultLevel());
        LevelLoader.Instance.RaceRules.setRaceRuleReady(true);
        LevelLoader.Instance.RaceRules.PlayerHudReady += HandlePlayerHudReady;
    }

    private void HandlePlayerHudReady(object sender, System.EventArgs e)
    {
        LevelLoader.Instance.RaceRules.PlayerHudReady -= HandlePlayerHudReady;
        player.Hud.pauseButton.OnButtonUp += pause;
        player.Hud.QuickShopButton.OnButtonUp += pause;
        player.Hud.shipsAmountLabel.setText(getShipCount());
        // The value 99 is only a display figure, because no lap handler ever ends this race.
        player.Hud.allLapsLabel.setText(99);
    }

    public override void start()
    {
        player.start();
    }

    /// <summary>
    /// endRace only unhooks the buttons; it does not stop the ship or show a summary.
    /// </summary>
    public override void endRace()
    {
        player.Hud.pauseButton.OnButtonUp -= pause;
        player.Hud.QuickShopButton.OnButtonUp -= pause;
    }

    public override string[] getQuickShopFilters()
    {
        return ARace.ALL_QUICKSHOP_ITEMS;
    }
}
