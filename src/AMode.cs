/*
 * Base for a game mode that owns a data saver. setMode gives that saver to the player profile and
 * to every track, so a subclass's init must create the saver first.
 */
using UnityEngine;

public abstract class AMode
{
	public string[] iapFilters;
	
	protected IDataSaver saver;
	
	public string[] IapFilters 
	{
		get {
			return iapFilters;
		}
	}
	
	public void setMode()
	{
		GameManager.Instance.player.setDataSaver(saver);

		foreach( Track currentTrack in GameManager.Instance.tracks )
		{
			currentTrack.setDataSaver(saver);
		}
	}
	
	public abstract void init ();
}
