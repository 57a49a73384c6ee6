/*
 * Holds the labels, final time and kills for one race summary place.
 */
using UnityEngine;

public class SingleRaceSummaryPlace : MonoBehaviour {

    public UILabel PlaceLabel;
    public UILabel NameLabel;
    public UILabel TimeLabel;
    public float timeOnEnd;
    public int killsOnEnd; 
}
