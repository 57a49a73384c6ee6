/*
 * Runs a tutorial race on a single serialized track with one lap at the first difficulty level,
 * using the single-player AI speed modifier.
 */
using System;

[Serializable]
public class TutorialModel : AModeModel{
  
    #region TRACK COMPONENT

    public TutorialTrackComponent trackComponent;
    
    #endregion
	
	#region LOCAL DATA
	public RacerProfile[] tutorialEnemies;
	#endregion

    #region GAMEMODEL
    public override void init()
    {
        trackComponent.init("TutorialModel");
        RaceRules.LapPerRace = 1;
        RaceRules.DifficultLevel = GameManager.Instance.singlePlayer.diffLevels[0];
    }

	public override int getTrackComponentSize()
    {
		// Always one track.
		return 1;
    }
	
	public override ATrackComponent CurrentTrackComponent{
		get{ return trackComponent;}
	}
    

    /// <summary>
    /// Tells the tutorial race rules to quit before the base quit; RaceRules must be a TutorialRace
    /// for the cast to succeed.
    /// </summary>
    public override void quit()
    {
        ((TutorialRace)RaceRules).quitTutorial();
        base.quit();
    }


    public override void loadLevel()
    {
        GA.API.Design.NewEvent("Tutorial Race Started", CurentTrackIndex); // design
        
        base.loadLevel();
    }

    public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier() {
        return GameManager.Instance.singlePlayer.AiModifier;
    }
    #endregion

}
