/*
 * Describes a ship's prefabs, name, skins and difficulty category, and clones the right prefab
 * when a ship is spawned. The China variants are used only when GameManager reports the Chinese
 * ship model and that variant is assigned; otherwise the regular prefab is used.
 */
using System;
using UnityEngine;

[Serializable]
public class ShipProfile {
    public GameObject ship;
    public GameObject MultiplayerShip;
    public GameObject shipChina;
    public GameObject MultiplayerShipChina;
    public string shipName;
    public string shipAdditionalName;
    public Texture[] skins;
    public MULTIPAYER_DIFF_CATEGORY multiplayerDiffCategory;

    public enum MULTIPAYER_DIFF_CATEGORY 
    {
        EASY,
        NORMAL,
        HARD
    }

    public bool useChina 
    {
        get
        {
            return GameManager.Instance.ChineseShipsModel;
        }
    }

    public GameObject getShipInstance() {
        GameObject ship = null;

        // A missing China prefab falls back to the regular one rather than leaving the result
        // null.
        if (useChina && shipChina != null) 
        {
            ship = UnityEngine.Object.Instantiate (this.shipChina) as GameObject;
        } 
        else 
        {
            ship = UnityEngine.Object.Instantiate (this.ship) as GameObject;
        }

        return ship;
    }

    public GameObject getMultiplayerShipInstance()
    {
        GameObject ship = null;

        if (useChina && MultiplayerShipChina != null) 
        {
            ship = UnityEngine.Object.Instantiate (this.MultiplayerShipChina) as GameObject;
        } 
        else 
        {
            ship = UnityEngine.Object.Instantiate (this.MultiplayerShip) as GameObject;
        }

        return ship;
    }
}
