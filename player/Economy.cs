/*
 * Adds the economy to a boot GameManager and builds the garage menus. Fill installs the store
 * plugins, adds a GooglePlay child, extends the money catalog and store list, and replaces the
 * upgrade prices of each player ship. It must run after Boot has made the MicropaymentsManager and
 * playerShips, whose values it extends or overwrites. MenuParts and MultiplayerGarage each add a
 * garage menu that shares its menu's popups, with three stars on each of its four upgrade slots.
 */
using System.Linq;
using UnityEngine;

// The economy's part of the boot prefab (shop catalog, the store plugins on offer, upgrade prices, the Google Play
// object achievements report through) and of the main menu scene (the garage, the shop's money slots). The Java
// store plugins are there as on a device.
public static class Economy
{
    /// <summary>
    /// Each id names a shop slot and must match a catalog item: world1, world3, world7 and 1 are
    /// money packs, unlocklevels is the unlock item and unlock_game the game unlock.
    /// </summary>
    public static readonly string[] ShopSlots = { "world1", "world3", "world7", "1", "unlocklevels", "unlock_game" };

    public static void Fill(GameManager gm)
    {
        JavaStores.Install();
        var play = new GameObject("GooglePlay");
        play.transform.parent = gm.transform;
        gm.GooglePlay = play.AddComponent<GooglePlayManager>();
        MicropaymentsManager m = gm.MicropaymentsManager;
        // Concat keeps Boot's items first, giving five packs in the order world1, world2, world3,
        // world7, 1.
        m.moneys = m.moneys.Concat(new[] { Money("world3", 30000, 25), Money("world7", 600000, 500), Money("1", 0, 100) }).ToArray();
        m.exchangeablePacks = new[] { new ExchangeableMoneyItem { id = "ex01", isConsumable = true, softMoney = 10000, hardMoney = 100 } };
        m.unlocks = new[] { new UnlockLevelsItem { id = "unlocklevels" } };
        m.Micropayments.Add(Plugin("AppleStore", "AppleStoreMenuShop", "AppleStoreQuickShop"));
        m.Micropayments.Add(Plugin("TStore", "TStoreMenuShop", "TStoreQuickShop", "appID", "tstore-app"));
        m.Micropayments.Add(Plugin("Olleh", "OllehMenuShop", "OllehQuickShop", "appID", "olleh-app"));
        m.Micropayments.Add(Plugin("MMBilling", "MMBillingMenuShop", "MMBillingQuickShop", "appID", "mm-app", "appKey", "mm-key"));
        m.Micropayments.Add(Plugin("Unicom", "UnicomMenuShop", "UnicomQuickShop"));
        m.Micropayments.Add(Plugin("Telecom", "TelecomMenuShop", "TelecomQuickShop"));

        foreach (PlayerShipProfile ship in gm.player.playerShips)
        {
            foreach (GradualUpgrade up in new[] { ship.armor, ship.gunDmg, ship.rocketDmg, ship.mineDmg })
            {
                // The third level costs 5 hard besides its 3000 soft.
                up.price = new[] { new Price { softPrice = 1000 }, new Price { softPrice = 2000 }, new Price { softPrice = 3000, hardPrice = 5 } };
                up.upgradeValue = new[] { 10, 20, 30 };
                up.PricePerGameType = new PriceListPerGameType[0];
            }
            // The points multiplier costs 3000 soft, speed 10 hard and the skin 1000 soft.
            Simple(ship.softPointsMultiplier, 3000, 0, 1);
            Simple(ship.speed, 0, 10, 5);
            Simple(ship.skinUpgrade, 1000, 0, 0);
        }
    }

    // The main menu's garage and shop panels, sharing the menu's popups.
    public static void MenuParts(MainMenu menu)
    {
        // Each slot's object is named by its item id.
        menu.ShopMenu.MoneySlots = ShopSlots.Select(id => Scenes.Add<ShopItemSlot>(menu.ShopMenu.transform, id, s => s.ItemId = id)).ToArray();
        GarageMenu garage = Scenes.Add<GarageMenu>(menu.GarageHierarchyRoot.transform, "GarageMenu", g =>
        {
            g.MainMenu = menu;
            g.PopupWindow = menu.PopupWindow;
            g.InfoWindow = menu.InfoWindow;
            g.BuyMessage = "doYouWantToBuyShip";
            g.BoughtMessage = "shipBought";
            g.FormatUpgradeMessage = "doYouWantToBuyUpgrade";
        });
        Stars(garage.ArmorUpgradeSlot, garage.GunUpgradeSlot, garage.RocketUpgradeSlot, garage.MineUpgradeSlot);
    }

    // The online menu's garage.
    public static void MultiplayerGarage()
    {
        // Needs the online menu scene already built; with no MultiplayerMainMenu found, menu is
        // null and the next line throws.
        var menu = (MultiplayerMainMenu)Object.FindObjectOfType(typeof(MultiplayerMainMenu));
        MultiplayerGarageMenu garage = Scenes.Add<MultiplayerGarageMenu>(menu.GarageHierarchyRoot.transform, "MultiplayerGarageMenu", g =>
        {
            g.MainMenu = menu;
            g.PopupWindow = menu.PopupWindow;
            g.InfoWindow = menu.InfoWindow;
            g.BuyMessage = "doYouWantToBuyShip";
            g.BoughtMessage = "shipBought";
            g.FormatUpgradeMessage = "doYouWantToBuyUpgrade";
        });
        Stars(garage.ArmorUpgradeSlot, garage.GunUpgradeSlot, garage.RocketUpgradeSlot, garage.MineUpgradeSlot);
    }

    // A star per upgrade level.
    static void Stars(params UpgradeSlot[] slots)
    {
        foreach (UpgradeSlot slot in slots)
            slot.StarSprites = Enumerable.Range(0, 3).Select(i => Scenes.Add<UISprite>(slot.transform, "Star" + i)).ToArray();
    }

    static MoneyItem Money(string id, int soft, int hard)
    {
        return new MoneyItem { id = id, isConsumable = true, softMoney = soft, hardMoney = hard };
    }

    static void Simple(SimpleUpgrade up, int soft, int hard, int value)
    {
        up.price = new Price { softPrice = soft, hardPrice = hard };
        up.PricePerGameType = new PricePerGameType[0];
        up.upgradeValue = value;
    }

    static MicropaymentPluginInfo Plugin(string name, string menuShop, string quickShop, params string[] data)
    {
        var plugin = new MicropaymentPluginInfo { Name = name, MenuShopWrapperName = menuShop, QuickShopWrapperName = quickShop };
        // Reads data as key, value pairs, so it needs an even length: four strings make two pairs.
        for (int i = 0; i < data.Length; i += 2) plugin.AdditionalData.Add(new MicropaymentPluginInfo.AdditionalDataPair { Key = data[i], Value = data[i + 1] });
        return plugin;
    }
}
