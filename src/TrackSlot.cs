/*
 * Holds the view of one track tile. Awake caches the LockableButton and every UIButtonColorEx and
 * UIButtonScaleEx on the same object. The setters update the lock icons, the star, the sprite and
 * the localized name, and SetActive passes its flag to the cached effects so a chosen tile keeps
 * its highlighted look.
 */
using UnityEngine;

[RequireComponent(typeof(HUDButton))]
public class TrackSlot : MonoBehaviour
{
    private const float SELECTED_SIZE = 1.1f;

    public GameObject LockSprite;
    public GameObject SmallLock;

    public int TrackIndex;

    public LockableButton Button;

    public RaceStar Star;

    private UIButtonColorEx[] _buttonColors;
    private UIButtonScaleEx[] _buttonScales;

    public UISprite TrackSprite;
    public UILabel TrackNameLabel;
    public UILabel HardCostLabel;
    public UILabel SoftCostLabel;

    void Awake()
    {
        // Button is taken from the component here, which replaces any value set in the Inspector.
        Button = GetComponent<LockableButton>();
        _buttonColors = GetComponents<UIButtonColorEx>();
        _buttonScales = GetComponents<UIButtonScaleEx>();
    }

    public void SetUnlocked(bool unlock)
    {
        // This overload leaves SmallLock as it is.
        LockSprite.SetActive(!unlock);
    }
    public void SetUnlocked(bool unlock, bool showLock)
    {
        LockSprite.SetActive(!unlock);
        SmallLock.SetActive(showLock);
    }

    public void SetStarLevel(int level)
    {
        // Star is optional; without one the star level is not shown.
        if (Star != null)
        {
            Star.SetStarLevel(level);
        }
    }

    public void SetActive(bool active)
    {
        // The same flag goes to KeepState and ForceHover on each cached scale and colour effect.
        foreach (UIButtonScaleEx bs in _buttonScales)
        {
            bs.KeepState = active;
            bs.ForceHover(active);
        }
        foreach (UIButtonColorEx bc in _buttonColors)
        {
            bc.KeepState = active;
            bc.ForceHover(active);
        }
        
    }

    public void SetTrackSprite(string spriteName)
    {
        TrackSprite.spriteName = spriteName;
    }

    public void SetTrackName(string trackName)
    {
        TrackNameLabel.SetLocalizedText(trackName);
    }
}
