/*
 * Applies the player's chosen ship skin texture to this renderer's main texture.
 */
using UnityEngine;

public class ShipSkinChanger : MonoBehaviour
{
    public void changeSkin()
    {
        renderer.material.SetTexture("_MainTex", GameManager.Instance.player.getCurrentShipSkin());
    }
}
