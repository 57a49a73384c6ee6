/*
 * Holds the clips for race events and plays them through RaceSfxPlayer. Awake stores the instance
 * in a static field, so Instance stays null until an asset of this type is loaded, and the most
 * recently loaded one wins. Every play method forwards its clip with the shared totalVolume and
 * the same true flag.
 */
using UnityEngine;

public class EventSoundManager : ScriptableObject {
	public AudioClip FinalLap;
    public AudioClip BronzeAwarded;
    public AudioClip SilverAwarded;
    public AudioClip GoldAwarded;
    public AudioClip Eliminated;
    public AudioClip ContestantEliminated;
    public AudioClip RaceComplete;

	/// <summary>
	/// Shared by every clip; values above 1 are passed on unchanged.
	/// </summary>
	public float totalVolume = 1.8f;
	
	static EventSoundManager _instance = null;

	static public EventSoundManager Instance {
		get{
			return _instance;
		}
	}
	
	void Awake () 
	{
		_instance = this;
	}
	
	
	public void playFinalLap(){
		RaceSfxPlayer.Instance.playIContinuedSound(FinalLap, totalVolume, true);
	}

    public void playBronzeAwarded()
    {
        RaceSfxPlayer.Instance.playIContinuedSound(BronzeAwarded, totalVolume, true);
    }

    public void playSilverAwarded()
    {
        RaceSfxPlayer.Instance.playIContinuedSound(SilverAwarded, totalVolume, true);
    }

    public void playGoldAwarded()
    {
        RaceSfxPlayer.Instance.playIContinuedSound(GoldAwarded, totalVolume, true);
    }

    public void playEliminated()
    {
        RaceSfxPlayer.Instance.playIContinuedSound(Eliminated, totalVolume, true);
    }

    public void playContestantEliminated()
    {
        RaceSfxPlayer.Instance.playIContinuedSound(ContestantEliminated, totalVolume, true);
    }

    public void playRaceComplete()
    {
        RaceSfxPlayer.Instance.playIContinuedSound(RaceComplete, totalVolume, true);
    }		
}
