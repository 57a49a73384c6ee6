using System.Linq;
using UnityEngine;

// The online menu's ghost race and bet race panels with the helper object their servers run coroutines on, and
// the values the boot prefab holds for both modes (prizes, bets, the opponents that fill a ghost race).
public static class GhostBetScenes
{
    public static void Fill(GameManager gm)
    {
        GhostModel ghosts = gm.multiplayer.ghosts;
        ghosts.HardFirstPrize = 2;
        ghosts.SoftFirstPrize = 600;
        ghosts.SoftSecondPrize = 300;
        ghosts.EasyPrizeMultiplayer = ghosts.NormalPrizeMultiplayer = ghosts.HardPrizeMultiplayer = 1f;
        gm.multiplayer.fakeGhostModels = Racers("Drone", 4);
        gm.multiplayer.betMode.DificultyLevels = new[] { 100, 250, 500 }.Select((cost, i) => new BetRaceModel.BetRaceDifficultyLevel
            { Cost = cost, FirstPrize = 3 * cost, SecondPrize = 2 * cost, ThirdPrize = cost, Enemies = Racers("Bettor" + i, 4) }).ToArray();
    }

    static RacerProfile[] Racers(string name, int count)
    {
        return Enumerable.Range(0, count).Select(i => new RacerProfile { name = name + i, shipIndex = i % 2 }).ToArray();
    }

    // Each panel sits under its hierarchy root, hidden until the mode's button tweens the root in.
    public static void Menus()
    {
        var menu = (MultiplayerMainMenu)Object.FindObjectOfType(typeof(MultiplayerMainMenu));
        Scenes.Add<HelperObjectmanager>(null, "HelperObjectmanager", h => h.externalCoroutinePrefab = RaceScenes.Prefab<ExternalCoroutineHandler>("ExternalCoroutine"));
        // The menu's yes/no popup (which confirms a bet) is hidden until shown.
        menu.PopupWindow.Root.SetActive(false);
        GameObject slot = RaceScenes.Prefab<MultiplayerTrackSlot>("MultiplayerTrackSlot", s => s.Button = s.gameObject.AddComponent<LockableButton>()).gameObject;

        GhostRaceMenu ghost = menu.GhostRaceMenu;
        ghost.MainMenu = menu;
        ghost.infoWindow = menu.InfoWindow;
        ghost.MultiplayerTrackSlotPrefab = slot;
        Panel(ghost, menu.GhostHierarchyRoot, menu.GhostModeBtn);

        BetRaceMenu bets = Scenes.Add<BetRaceMenu>(menu.BetHierarchyRoot.transform, "BetRaceMenu", bet =>
        {
            bet.MainMenu = menu;
            bet.infoWindow = menu.InfoWindow;
            bet.PopupWindow = menu.PopupWindow;
            bet.betMsg = "doYouWantToBet";
            bet.MultiplayerTrackSlotPrefab = slot;
            // The shoulder buttons step through the bets.
            GameObject left = Scenes.Add<UIButtonKeyBinding>(bet.transform, "BetLeft", k => k.PcController = KeyCode.JoystickButton4).gameObject;
            GameObject right = Scenes.Add<UIButtonKeyBinding>(bet.transform, "BetRight", k => k.PcController = KeyCode.JoystickButton5).gameObject;
            bet.BetSlots = Enumerable.Range(0, 3).Select(i => Scenes.Add<BetTypeSlot>(bet.transform, "Bet" + i, s =>
            {
                s.DifficultyIndex = i;
                s.SelectOnLeft = left;
                s.SelectOnRight = right;
                s.gameObject.AddComponent<HUDButton>();
            })).ToArray();
        });
        Panel(bets, menu.BetHierarchyRoot, menu.BetModeBtn);
    }

    static void Panel(Component mode, GameObject root, HUDButton open)
    {
        mode.transform.parent = root.transform;
        root.SetActive(false);
        open.gameObject.AddComponent<UIButtonTween>().tweenTarget = root;
    }
}
