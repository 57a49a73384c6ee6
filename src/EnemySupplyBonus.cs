/*
 * Pickup that gives one random living AI ship in the scene a refill of gun, rocket or mine ammo,
 * whatever ship touched it. It still hides afterwards, including when execute returns early.
 */
using UnityEngine;
using System.Linq;

public class EnemySupplyBonus : ABonus {
    public bool UseInVersus = false;
    public int GunAmmount = 100, RocketsAmmount = 5, MinesAmmount = 5;
    public override void execute() {
        // On versus tracks the pickup has no effect unless UseInVersus is set.
        if (!UseInVersus && GameManager.Instance.CurrentModel.CurrentTrackComponent is VersusTrackComponent) {
            return;
        }

        // Only AI ships with HP above zero are candidates; if there are none, nothing is granted.
        Ship[] availibleShips = ((Ship[])FindObjectsOfType(typeof(Ship))).
            Where(s => s.Control is AiControl && s.ShipEnergy.HP > 0).ToArray();
        if(availibleShips == null || availibleShips.Count() == 0) {
            return;
        }

        Ship aiShip = availibleShips[UnityEngine.Random.Range(0, availibleShips.Count())];
        // Values 0, 1 and 2 are equally likely, one for each item type.
        int itemToGrant = UnityEngine.Random.Range(0, 3);
        switch (itemToGrant) {
            case 0:
                aiShip.ShipFight.gun.Ammo += GunAmmount;
                break;
            case 1:
                aiShip.ShipFight.rockets.Ammo += RocketsAmmount;
                break;
            case 2:
                aiShip.ShipFight.mines.Ammo += MinesAmmount;
                break;
            default: break;
        }
    }
}
