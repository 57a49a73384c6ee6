/*
 * Colours a star sprite by race result level: 1 bronze, 2 silver, 3 gold.
 */
using UnityEngine;

public class RaceStar : MonoBehaviour {

    public UISprite StarSprite;
    public Color NoStarColor;
    public Color BronzeStarColor;
    public Color SilverStarColor;
    public Color GoldStarColor;

    public void SetStarLevel(int level)
    {
        switch (level)
        {
            case 1: SetStarColor(BronzeStarColor);
                break;
            case 2:
                SetStarColor(SilverStarColor);
                break;
            case 3:
                SetStarColor(GoldStarColor);
                break;
            // Any other level, such as 0, a negative number or 4, shows the no-star colour.
            default:
                SetStarColor(NoStarColor);
                break;
        }
    }

    private void SetStarColor(Color color)
    {
        StarSprite.color = color;
    }

}
