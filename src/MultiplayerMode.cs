/*
 * Sets up the multiplayer mode's models with a local data saver. The ChinaF2P build adds the kill
 * and speed match models. A Google Play model is created only when the payment plugin's name
 * matches. IsActive is left false after init.
 */
using System;
using UnityEngine;

[System.Serializable]
public class MultiplayerMode : AMode
{
#region Models

	public GhostModel ghosts;

	public GhostDebugModel ghostDebug;
	public RacerProfile[] fakeGhostModels;
	
	public MultiplayerModel multiplayer;
	public BetRaceModel betMode;
	public MultiDestructionRaceModel destructionM;
	public ChinaKillMatchModel killMatch;
	public ChinaSpeedMatchModel speedMatch;
	
	private GameCenterModel _gameCenter;

	public GooglePlayModel GooglePlayModel;

#endregion
	
#region Game Center
	
	[SerializeField] private bool useGameCenter = true;
	
	public bool UseGameCenter {
		// Always false, so GameCenter returns null, init never builds a Game Center model, and
		// assignments are ignored.
		get { return false; }
		set {	}
	}
	
	public GameCenterModel GameCenter
	{
		get { return UseGameCenter ? _gameCenter : null; }
		protected set { _gameCenter = value; }
	}
	
	public bool IsActive { get; set; }

#endregion
	
	public override void init()
	{		
		saver = new LocalDataSaver();

		ghosts.init();
		ghostDebug.init();
		multiplayer.init();
		betMode.init();
		destructionM.init();

		// The kill and speed match models are initialised only in the ChinaF2P build.
		if( GameManager.Instance.GameDeployType == GameType.ChinaF2P )
		{
			killMatch.init();
			speedMatch.init();
		}
		
		if( UseGameCenter ) {
			GameCenter = new GameCenterModel();
			GameCenter.init();
		}
		
		// A new GooglePlayModel replaces any serialized one, only when the current payment
		// plugin's name is exactly "GooglePlayStore".
		if( GameManager.Instance.MicropaymentsManager.CurrentPlugin.Name == "GooglePlayStore" )
		{
			GooglePlayModel = new GooglePlayModel();
			GooglePlayModel.init();
		}
		
		IsActive = false;
	}
}
