using UnityEngine;

// The online menu's Google Play match panel: its menu, popup and track slot prefab.
public static class GooglePlayScenes
{
    public static void Menus()
    {
        var menu = (MultiplayerMainMenu)Object.FindObjectOfType(typeof(MultiplayerMainMenu));
        GameObject slot = RaceScenes.Prefab<MultiplayerTrackSlot>("MultiplayerTrackSlot", s => s.Button = s.gameObject.AddComponent<LockableButton>()).gameObject;
        GooglePlayMatchMenu play = menu.GooglePlayMatchMenu;
        play.MainMenu = menu;
        play.InfoWindow = menu.InfoWindow;
        play.MultiplayerTrackSlotPrefab = slot;
    }
}
