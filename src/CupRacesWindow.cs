/*
 * Lists the current cup's races in a grid and shows the cup's hard and soft prizes. The list is
 * rebuilt from scratch on Start and whenever the base class's enable hook fires. One row is made
 * per league track plus a final row for the versus race. The row for the race the player is on is
 * highlighted, and its description is shown. A current cup must exist, since it is read without a
 * null check.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CupRacesWindow : RefreshAfterActivate
{
    public GameObject CupRaceHighlightPrefab;
    public UIGrid Races;
    public UILabel Description;
    public UILabel HardPrizeLabel;
    public UILabel SoftPrizeLabel;

    List<GameObject> _races = new List<GameObject>();

    void Start ()
    {
        RefreshRaceList();

        OnEnableAction = RefreshRaceList;
    }

    void RefreshRaceList()
    {
        CupModel currentCup = GameManager.Instance.singlePlayer.career.CurrentCup;
        
        HardPrizeLabel.text = currentCup.hardPrize.ToString(GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Empty : "N0");
        SoftPrizeLabel.text = currentCup.softPrize.ToString(GameManager.Instance.GameDeployType == GameType.ChinaF2P ? string.Empty : "N0");

        // DestroyImmediate removes old rows at once; Destroy would wait until the frame ends, and
        // Reposition below would still lay them out.
        for (int i = 0; i < _races.Count(); i++ )
            DestroyImmediate(_races[i]);
        _races.Clear();
        
        Dictionary<int, ATrackComponent> trackComponents = currentCup.league.TrackComponents;
        // Runs Count + 1 times. For example, 4 tracks give rows "000" to "003" for tracks and
        // "004" for versus. Tracks are looked up by key i, so keys must run 0 to Count - 1.
        for (int i = 0; i <= trackComponents.Count(); i++)
        {
            if (i != trackComponents.Count)
            {
                _races.Add(NGUITools.AddChild(Races.gameObject, CupRaceHighlightPrefab));
                _races[i].name = i.ToString("D3");
                
                CupRaceHighlihtSlot crhs = _races[i].GetComponent<CupRaceHighlihtSlot>();

                crhs.SetHighlight(!currentCup.league.isLeagueEnded() && trackComponents[i] == currentCup.league.CurrentTrackComponent);
                crhs.RaceNameLabel.SetLocalizedText(trackComponents[i].Name());

                // If no row is current, Description keeps whatever text it had before.
                if (!currentCup.league.isLeagueEnded() && trackComponents[i] == currentCup.league.CurrentTrackComponent)
                {
                    Description.SetLocalizedText(trackComponents[i].description());
                }
            }
            else
            {
                _races.Add(NGUITools.AddChild(Races.gameObject, CupRaceHighlightPrefab));
                _races[i].name = i.ToString("D3");

                CupRaceHighlihtSlot crhs = _races[i].GetComponent<CupRaceHighlihtSlot>();

                // The versus row is highlighted only once the player is ready for versus and
                // versus is the cup's current component.
                crhs.SetHighlight(currentCup.league.isPlayerReadyForVersus() && currentCup.versus == currentCup.CurrentTrackComponent);
                crhs.RaceNameLabel.SetLocalizedText(currentCup.versus.Name());

                if (currentCup.league.isPlayerReadyForVersus() && currentCup.versus == currentCup.CurrentTrackComponent)
                {
                    Description.SetLocalizedText(currentCup.versus.description());
                }
            }
        }

        Races.Reposition();
    }
}
