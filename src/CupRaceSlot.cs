/*
 * Switches a cup race slot between three looks. While locked it shows the locked sprite and its
 * collider is off, so it takes no clicks.
 */
using UnityEngine;

public class CupRaceSlot : MonoBehaviour
{
    public UISprite LockedSprite;
    public UISprite UnlockedSprite;
    
    /// <summary>
    /// Active shows neither sprite but stays clickable; unlocked shows the unlocked sprite.
    /// </summary>
    public void SetLeagueActive()
    {
        LockedSprite.gameObject.SetActive(false);
        UnlockedSprite.gameObject.SetActive(false);
        gameObject.GetComponent<Collider>().enabled = true;
    }

    public void SetLeagueUnlocked()
    {
        LockedSprite.gameObject.SetActive(false);
        UnlockedSprite.gameObject.SetActive(true);
        gameObject.GetComponent<Collider>().enabled = true;
    }

    public void SetLeagueLocked()
    {
        LockedSprite.gameObject.SetActive(true);
        UnlockedSprite.gameObject.SetActive(false);
        gameObject.GetComponent<Collider>().enabled = false;
    }
}
