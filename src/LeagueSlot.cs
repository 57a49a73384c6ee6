using UnityEngine;

/// <summary>
/// Career league slot with the three states of CupRaceSlot. The slot stays clickable when locked
/// (the career menu offers the purchase or the "finish previous league" notice); the prices show
/// only on a locked league whose previous league is unlocked, the one that can be bought.
/// </summary>
public class LeagueSlot : MonoBehaviour
{
    public HUDButton Button;
    public UILabel SoftMoneyCostLabel;
    public UILabel HardMoneyCostLabel;
    public UILabel[] LeagueNameLabels;
    public UISprite LockedSprite;
    public UISprite UnlockedSprite;

    public void SetLeagueActive()
    {
        LockedSprite.gameObject.SetActive(false);
        UnlockedSprite.gameObject.SetActive(false);
        ShowPrice(false);
    }

    public void SetLeagueUnlocked()
    {
        LockedSprite.gameObject.SetActive(false);
        UnlockedSprite.gameObject.SetActive(true);
        ShowPrice(false);
    }

    public void SetLeagueLocked(bool prevUnlocked)
    {
        LockedSprite.gameObject.SetActive(true);
        UnlockedSprite.gameObject.SetActive(false);
        ShowPrice(prevUnlocked);
    }

    private void ShowPrice(bool show)
    {
        SoftMoneyCostLabel.gameObject.SetActive(show);
        HardMoneyCostLabel.gameObject.SetActive(show);
    }
}
