/*
 * Holds the last sub-menu type on an object kept alive across scene loads, so the value outlasts
 * each level change.
 */
using UnityEngine;

public class MultiplayerMenuSurvival : MonoBehaviour
{
    public enum SubMenuType
    {
        None = 0,
        Multiplayer = 1,
        Ghost = 2,
        Bet = 3,
        GameCenter = 4,
        GooglePlay = 5,
        ChinaBet = 6,
        ChinaKill = 7,
        Destrucion = 8,
        Tutorial = 9,
    }

    public MultiplayerMenuSurvival.SubMenuType LastMenu;

    private void Start()
    {
        DontDestroyOnLoad(this.gameObject);
    }
}
