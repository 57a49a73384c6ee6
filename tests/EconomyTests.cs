using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 20-22 in the single player menu scene: the garage, the shop through each store wrapper, achievements.
public class EconomyTests : GameTest
{
    /// <summary>
    /// Every garage purchase asks first; this clicks the control and then Yes on the garage popup.
    /// </summary>
    static void Confirm(Component c) { Click(c); Click(Find<GarageMenu>().PopupWindow.YesButton); }
    static ShopItemSlot Slot(string id) { return Find<ShopMenu>().MoneySlots.First(s => s.ItemId == id); }

    /// <summary>
    /// Written before the boot, these become the player's starting coins and diamonds.
    /// </summary>
    static void Saved(int soft, int hard)
    {
        PreferencesWrapper.savePropery("smallPoints", soft);
        PreferencesWrapper.savePropery("bigPoints", hard);
    }

    // A start of the game (not the first) that goes on to the single player menu.
    static GameManager StartMenu(Action<GameManager> build = null)
    {
        GameManager game = StartLaterRun(build);
        EngineHost.RunFrames(120);
        Click(Find<ChoseMenu>().SinglePlayerButton);
        EngineHost.RunFrames(20);
        return game;
    }

    [Fact]
    public void GarageBuysShipAndUpgradesThatStayAndApplyAtSpawn()
    {
        Saved(20000, 30);
        GameManager game = StartMenu();
        GarageMenu garage = Find<GarageMenu>();
        Click(garage.NextShipBtn);
        Click(garage.BuyBtn);
        Assert.Equal("Buy this ship for 5000?", garage.PopupWindow.Text.text);
        Click(garage.PopupWindow.YesButton);
        Confirm(garage.GunUpgradeSlot);
        Confirm(garage.GunUpgradeSlot);
        Confirm(garage.SpeedUpgradeSlot);
        Confirm(garage.PointsUpgradeSlot);
        // The ship's 5000 plus 1000, 2000 and 3000 for the upgrades leave 9000 coins, and 10 of
        // the 30 diamonds are spent.
        Assert.Equal(20000 - 5000 - 1000 - 2000 - 3000, game.player.SmallPoints);
        Assert.Equal(30 - 10, game.player.BigPoints);

        game = StartMenu();
        PlayerShipProfile raven = game.player.Current;
        Assert.Equal(1, raven.shipIndex);
        Assert.Equal(2, ((GradualUpgrade)raven.Upgrades["gundmg"]).UpgradeLevel);
        Assert.True(raven.Upgrades["speed"].IsBought && game.player.playerShips[0].Upgrades["spoints"].IsBought);
        GameObject prefab = game.ships[1].ship;
        PlayerShip ship = RaceKit.Start(game.singlePlayer.singleRaceModel).Player;
        // The last argument is the number of decimal places compared; two gun levels add 0.2 to
        // the prefab's damage multiplier and the speed upgrade adds 5 to its top speed.
        Assert.Equal(prefab.GetComponent<Fight>().gun.DamageMultiplier + 0.2f, ship.ShipFight.gun.DamageMultiplier, 3);
        Assert.Equal(prefab.GetComponent<Movement>().mode.maxSpeed + 5, ship.ShipMovement.mode.maxSpeed, 3);
    }

    [Fact]
    public void ShortfallBuysAPackFromGoogleCreditedOnlyWhenPaidAndUnlocksSell()
    {
        Saved(2000, 0);
        GameManager game = StartMenu();
        GarageMenu garage = Find<GarageMenu>();
        Click(garage.NextShipBtn);
        // 2000 coins fall short of the 5000 ship, so Buy offers a coin pack; unpaid, it credits
        // nothing.
        Confirm(garage.BuyBtn);
        Assert.Equal(2000, game.player.SmallPoints);
        GoogleIAB.SetNextPurchasePaid();
        Confirm(garage.BuyBtn);
        Assert.Equal(2000 + 5000, game.player.SmallPoints);
        // The paid pack raised coins to 7000, and this Buy spends 5000 on the ship, leaving 2000.
        Confirm(garage.BuyBtn);
        Assert.True(game.player.Selected.IsUnlocked);
        Assert.Equal(2000, game.player.SmallPoints);

        GoogleIAB.SetNextPurchasePaid();
        Click(Slot("world1"));
        Assert.Equal(2000 + 5000, game.player.SmallPoints);
        // Unpaid, the unlock leaves the game locked; the paid unlocks are checked after the next
        // boot.
        Click(Slot("unlock_game"));
        Assert.True(game.DemoLockManager.IsGameLocked);
        GoogleIAB.SetNextPurchasePaid();
        Click(Slot("unlock_game"));
        GoogleIAB.SetNextPurchasePaid();
        Click(Slot("unlocklevels"));

        game = StartMenu();
        Assert.False(game.DemoLockManager.IsGameLocked);
        Assert.True(game.tracks.All(t => t.IsUnlocked));
    }

    [Theory]
    [InlineData("TStore", "world3")]
    [InlineData("Olleh", "world3")]
    [InlineData("MMBilling", "1")]
    [InlineData("Unicom", "1")]
    [InlineData("Telecom", "1")]
    public void JavaStoreWrapperCreditsAPackOnlyWhenPaid(string store, string pack)
    {
        GameManager game = StartMenu(store);
        MoneyItem item = game.MicropaymentsManager.moneys.First(m => m.id == pack);
        Click(Slot(pack));
        // No wallet is saved here, so both balances start at 0 and stay there while unpaid.
        Assert.Equal(0, game.player.SmallPoints + game.player.BigPoints);
        JavaStores.SetNextPurchasePaid();
        Click(Slot(pack));
        Assert.Equal(new[] { item.softMoney, item.hardMoney }, new[] { game.player.SmallPoints, game.player.BigPoints });
    }

    static GameManager StartMenu(string store)
    {
        // StartGame runs the build action before activating the game object, so the plugin is set
        // before the game starts; First throws if no plugin has that name.
        return StartMenu(g => g.MicropaymentsManager.CurrentPlugin = g.MicropaymentsManager.Micropayments.First(p => p.Name == store));
    }

    [Fact]
    public void MMBillingUnlocksTheGameOnlyWhenPaid()
    {
        GameManager game = StartMenu("MMBilling");
        Click(Slot("unlock_game"));
        Assert.True(game.DemoLockManager.IsGameLocked);
        JavaStores.SetNextPurchasePaid();
        Click(Slot("unlock_game"));
        Assert.False(game.DemoLockManager.IsGameLocked);
    }

    [Fact]
    public void TelecomSellsTheUnlockForCoins()
    {
        Saved(30000, 0);
        GameManager game = StartMenu("Telecom");
        Click(Slot("unlock_game"));
        Assert.False(game.DemoLockManager.IsGameLocked);
        // 30000 coins pay for the unlock exactly, leaving 0.
        Assert.Equal(0, game.player.SmallPoints);
    }

    [Fact]
    public void DiamondsExchangeForCoinsAtAHundredEach()
    {
        Saved(0, 30);
        GameManager game = StartGame();
        EngineHost.RunFrames(3);
        // 2550 coins need 26 diamonds: the cheapest pack the 30 diamonds cover (10) is exchanged.
        Assert.Equal(string.Empty, game.shop.ExchangeDiamondsToCoins(2550, 0));
        // 10 diamonds at a hundred each give 1000 coins and leave 20; the call returns an empty
        // string.
        Assert.Equal(new[] { 1000, 20 }, new[] { game.player.SmallPoints, game.player.BigPoints });
    }

    [Fact]
    public void AchievementsAreKeptAndUnlockOnGooglePlay()
    {
        // The list is static and outlives each test, so it is emptied first.
        GPGSUnityPlugin.UnlockedAchievements.Clear();
        PreferencesWrapper.savePropery("GoldenAvatarAchievement.Gold", 480000);
        GameManager game = StartMenu();
        GoogleIAB.SetNextPurchasePaid();
        Click(Slot("world3"));
        // The world3 pack raised the gold counter by 30000, from 480000 to 510000, and the golden
        // avatar is the only achievement unlocked.
        Assert.Equal(510000, PreferencesWrapper.loadIntPropery("GoldenAvatarAchievement.Gold", 0));
        Assert.Equal(new[] { game.AchievementManager.GoldenAvatar.GetGooglePlayId() }, GPGSUnityPlugin.UnlockedAchievements);

        // The Facebook button makes the player a fan.
        Click(Find<MainMenu>().FacebookBtn);
        Assert.Contains(game.AchievementManager.WeldedexFan.GetGooglePlayId(), GPGSUnityPlugin.UnlockedAchievements);
        Assert.True(StartMenu().AchievementManager.WeldedexFan.Liked);
    }
}
