/*
 * Holds two serialized track lists and serves the ChinaF2P one in that build, the world one
 * otherwise. init turns each clip into a resource path and unloads the clip. Index, next and
 * random then choose the current track within whichever list Tracks returns.
 */
using System;
using UnityEngine;

[System.Serializable]
public class MusicPlaylist
{
#region Music Tracks

	[SerializeField]
	private MusicTrack[] tracks;

	[SerializeField]
	private MusicTrack[] tracksForChina;

#endregion

	public MusicTrack[] Tracks 
	{
		get {
			MusicTrack[] retVal = null;
			if (GameManager.Instance.GameDeployType == GameType.ChinaF2P)
			{
				retVal = tracksForChina;
			}
			else
			{
				retVal = tracks;
			}
			return retVal;
		}
	}

	public MusicTrack[] ChinaTracks
	{
		get 
		{
			return tracksForChina;
		}
	}

	public MusicTrack[] WorldTracks
	{
		get 
		{
			return tracks;
		}
	}

	private int index;

	public int Index
	{
		get {
			// Both get and set wrap by Tracks.Length: with 5 tracks, next() from index 4 gives 0.
			// An empty list makes the modulo divide by zero.
			return index % Tracks.Length;
		}

		set {
			// Choosing an index by hand turns random mode off.
			IsRandom = false;
			index = value % Tracks.Length;
		}
	}

	public void init()
	{
		// Each path becomes "full/<clip name>". Null entries and entries without a clip are
		// skipped, and the clip is unloaded once its name is taken.
		musicResourcesPath = "full";
		
		foreach( MusicTrack track in tracks )
		{
			if( track == null )
				continue;
			
			if( null == track.resource )
				continue;
			
			track.path = musicResourcesPath + "/" + track.resource.name;
			
			Resources.UnloadAsset( track.resource );
		}
		
		foreach( MusicTrack track in tracksForChina )
		{
			if( track == null )
				continue;
			
			if( null == track.resource )
				continue;
			
			track.path = musicResourcesPath + "/" + track.resource.name;
			
			Resources.UnloadAsset( track.resource );
		}
	}

	public bool IsRandom
	{
		get;
		private set;
	}

	public MusicTrack getCurrentTrack()
	{
		return Tracks[Index];
	}

	public void next()
	{
		Index = Index + 1;
	}
	
	public void random()
	{
		IsRandom = true;
		
		// Writes the field directly so IsRandom stays true; the integer Range excludes its
		// maximum, giving 0 to Length-1.
		index = UnityEngine.Random.Range( 0, Tracks.Length );
	}
	
	private string musicResourcesPath = "full";
}
