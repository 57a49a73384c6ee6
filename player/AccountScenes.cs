using System.Linq;
using UnityEngine;

// The objects of the online login scene and of the online main menu, with the values their prefabs hold.
public static class AccountScenes
{
    public static void Login()
    {
        var menu = Scenes.Add<LoginMenu>(null, "LoginMenu", m =>
        {
            m.UnsuccessfulLoginMessage = "unsuccessfulLogin";
            m.LoginWaitMessage = "loggingIn";
            m.MultiplayerMenuSceneName = GameManager.Instance.MultiplayerMenuSceneName;
            m.GameTypeSelectSceneName = GameManager.Instance.MainMenuSceneName;
        });
        // The account panel shares the menu's popup and hands the new account back to the menu.
        CreateAccountMenu create = menu.CreateAccountMenu;
        create.LoginMenu = menu;
        create.Info = menu.Info;
        create.RegisterWaitMessage = "registering";
        create.UnsuccessfulRegisterMessage = "unsuccessfulRegister";
    }

    public static void MultiplayerMenu()
    {
        Scenes.Add<MultiplayerMainMenu>(null, "MultiplayerMainMenu", m =>
        {
            var garage = EngineHost.CreatePrefab("Garage").AddComponent<Garage>();
            garage.TransformToRotate = garage.transform;
            garage.ShipModels = GameManager.Instance.ships.Select(s =>
            {
                var model = new GameObject(s.MultiplayerShip.name);
                model.transform.parent = garage.transform;
                model.SetActive(false);
                return model;
            }).ToArray();
            m.GaragePrefab = garage.gameObject;
            m.QuitMessage = "doQuitGame";
            m.TutorialMessage = "doYouWantToPlayTutorial";
            m.ExchangeDiamondsMessage = "doYouWantToExchangeDiamonds";
            m.PlaylistMenu = MenuScenes.Playlist(m.transform);
            Scenes.Fill(m);
            // The rows walked with keys or a pad carry UIButtonKeys.
            foreach (HUDButton b in new[] { m.MultiplayerModeBtn, m.TutorialBtn, m.GooglePlayMatchModeBtn, m.FacebookBtn, m.WeldedexGamesBtn,
                m.MoreGamesBtn, m.GameCenterBtn, m.MusicBtn, m.FeedbackButton, m.GarageBtn })
                b.gameObject.AddComponent<UIButtonKeys>();
        });
    }
}
