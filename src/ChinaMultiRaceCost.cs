/*
 * Fills a bet label with the entry cost and prize of one difficulty level of a multiplayer match,
 * and on click passes that level to a target object. Start finds the label child by name and reads
 * kill-match values by default. It replaces them with speed-match values when raceType is
 * SpeedMatch.
 */
using System;
using UnityEngine;

public class ChinaMultiRaceCost : MonoBehaviour
{
    public GameObject target;
    public int dificultLev;
    public RaceType raceType;

    public enum RaceType
    {
        SpeedMatch,
        KillMatch
    }
    
    private string CostLabelName
    {
        get { return "bet_info_label"; }
    }
    
    // Use this for initialization
    void Start ()
    {
        var betLabelTransform = HandyUtilities.FindChildRecursively(transform, CostLabelName);
        var lab = betLabelTransform.GetComponent<UILabel>();
        // Kill-match figures are read first as the default. Only the SpeedMatch case below
        // overrides them, so KillMatch needs no case of its own.
        int cost = GameManager.Instance.multiplayer.killMatch.difficulty[dificultLev].Cost;
        int prize = GameManager.Instance.multiplayer.killMatch.difficulty[dificultLev].Prize;
  
        switch (raceType) {
            case RaceType.SpeedMatch:
                {
                    cost = GameManager.Instance.multiplayer.speedMatch.difficulty[dificultLev].Cost;
                    prize = GameManager.Instance.multiplayer.speedMatch.difficulty[dificultLev].Prize;
                    break;
                }
        }       

         // The "(cost)" and "(price)" placeholders are replaced in turn. For example, a cost of 50
         // turns "(cost)" into "50 (h)".
         lab.text = lab.text.Replace("(cost)", cost + " (h)");
         lab.text = lab.text.Replace("(price)", prize + " (h)");
    }
    
    void OnClick()
    {
        // Only levels 0 to 2 are forwarded. With DontRequireReceiver, no error is raised if the
        // target has no SetRaceDiff method.
        if (dificultLev >= 0 && dificultLev < 3)
        {
            target.SendMessage("SetRaceDiff", dificultLev, SendMessageOptions.DontRequireReceiver);            
        }
    }
    

}
