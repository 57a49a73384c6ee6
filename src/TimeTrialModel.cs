/*
 * Runs the time trial mode. Its track components come from serialized data and are only
 * initialized here, and the AI always uses the single-player speed modifier.
 */
using System;

[Serializable]
public class TimeTrialModel : AModeModel
{

	#region TRACK COMPONENT
    public TimeTrialTrackComponent[] trackComponents;
    #endregion



    #region GAMEMODEL
    public override void init()
    {
        foreach (var t in trackComponents) {
            t.init("TimeTrialModel");
        }
    }

    public override ATrackComponent CurrentTrackComponent
    {
        get { return trackComponents[currentTrack]; }
    }

	public override int getTrackComponentSize()
    {
		return trackComponents.Length;
    }
    

    public override void loadLevel()
    {
        // The start event is logged only for unlocked tracks, but base loading runs either way.
        if (CurrentTrack.IsUnlocked)
        {
            GA.API.Design.NewEvent("Time Trial Race Started", CurentTrackIndex); // design
        }
        base.loadLevel();
        
    }
	
	public override void checkScore(){
		// The place event is logged after the base scoring.
		base.checkScore();
        GA.API.Design.NewEvent(string.Format("Place Obtained In Time Trial {0}", CurentTrackIndex), RaceRules.Player.Stats.Place); // design
    }

    public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier() {
        return GameManager.Instance.singlePlayer.AiModifier;
    }
    #endregion

}
