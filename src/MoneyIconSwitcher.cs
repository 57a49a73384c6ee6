/*
 * Sets the money icon's sprite, local scale and local position once at Start. It uses the
 * multiplayer values when GameManager's multiplayer mode is active and the singleplayer values
 * otherwise, and nothing here changes them after Start.
 */
using UnityEngine;

public class MoneyIconSwitcher : MonoBehaviour
{
    public string SingleplayerSpriteName;
    public string MultiplayerSpriteName;

    public Vector3 SingleplayerSpritePos;
    public Vector3 MultiplayerSpritePos;

    public Vector3 SingleplayerSpriteScale;
    public Vector3 MultiplayerSpriteScale;

    void Start()
    {
        // Expects a UISprite on this GameObject, and each of the three lines reads IsActive again.
        GetComponent<UISprite>().spriteName = GameManager.Instance.multiplayer.IsActive ? MultiplayerSpriteName : SingleplayerSpriteName;
        transform.localScale = GameManager.Instance.multiplayer.IsActive ? MultiplayerSpriteScale : SingleplayerSpriteScale;
        transform.localPosition = GameManager.Instance.multiplayer.IsActive ? MultiplayerSpritePos : SingleplayerSpritePos;
    }
}
