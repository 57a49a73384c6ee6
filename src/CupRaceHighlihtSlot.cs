/*
 * Toggles a race row between highlighted and plain: the highlight sprite is shown or hidden, and
 * the label takes the matching color.
 */
using UnityEngine;

public class CupRaceHighlihtSlot : MonoBehaviour {

    public UISprite Highlight;
    public UILabel RaceNameLabel;

    public Color HighlightOnLabelColor;
    public Color HighlightOffLabelColor;

    /// <summary>
    /// true shows the sprite with the on color; false hides it with the off color.
    /// </summary>
    public void SetHighlight(bool highlight)
    {
        if (highlight)
        {
            Highlight.gameObject.SetActive(true);
            RaceNameLabel.color = HighlightOnLabelColor;
        }
        else
        {
            Highlight.gameObject.SetActive(false);
            RaceNameLabel.color = HighlightOffLabelColor;
        }
    }
}
