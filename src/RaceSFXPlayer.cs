/*
 * Plays race sound effects on a fixed pool of AudioSources added to this object in Awake, and
 * keeps their mute state and volume in step with the game settings through event subscriptions
 * that OnDestroy removes. playSound picks a slot in three tiers, letting important clips take over
 * busy slots. Only the first instance is exposed through Instance.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class RaceSfxPlayer : MonoBehaviour
{
	
	/// <summary>
	/// One pooled source plus an important flag; playSound checks this flag before reusing a slot.
	/// </summary>
	protected struct AudioSlot
	{
		public AudioSource aSorce;
		public bool imprtant;
	}	
	
	public int audioSourceNr = 4;
	public float soundDistance = 100f;
	
	// Singleton
	private static RaceSfxPlayer instance;
	
	private System.Collections.Generic.IEnumerable<AudioSource> audioSources;
	protected AudioSlot[] audioS;
	
	public static RaceSfxPlayer Instance 
	{ 
		get {return instance; }	
	}
	#region init, switch etc
	
	void Awake ()
	{
		// singleton assign
		if (instance == null)
			instance = this;		
		
		audioS = new AudioSlot[audioSourceNr];
		
		for(int i=0; i<audioS.Length; i++) {
			AudioSource a = gameObject.AddComponent<AudioSource>();

			a.playOnAwake = false;
			a.loop = false;
			a.priority = GameManager.Instance.settings.VoicesSoundPriority;
			// With the default 100, sounds stay at full volume up to 50 units and fade linearly to
			// silence at 100.
			a.minDistance = soundDistance/2;
			// play with 50% of volume as att center
			a.maxDistance = soundDistance; // but fade till soundDistance
			a.rolloffMode = AudioRolloffMode.Linear;
			a.velocityUpdateMode = AudioVelocityUpdateMode.Fixed;
			
			audioS[i].aSorce = a;
			audioS[i].imprtant = false;
		}

		GameManager.Instance.settings.OnMusicSwitchEvent += musicSwitch;
		GameManager.Instance.settings.OnMusicVolumeEvent += musicVolume;
		GameManager.Instance.settings.OnSoundSwitchEvent += soundSwitch;
		GameManager.Instance.settings.OnSoundVolumeEvent += soundVolume;
		
		if(MusicPlayer.Instance != null) {
			MusicPlayer.Instance.PlayedInRace = true;
		}
		// The playlist is reshuffled for each race except benchmark runs, and the music player is
		// refreshed so it picks up the new order.
		if ( GameManager.Instance.playlist.IsRandom && !(GameManager.Instance.CurrentModel is BenchmarkRaceModel))
		{
			GameManager.Instance.playlist.random();
			if(MusicPlayer.Instance != null) {
				MusicPlayer.Instance.Refresh();
			}
		}


		// sound volume settings
		soundSwitch(GameManager.Instance.settings.IsPermanentSoundOn);
		soundVolume(GameManager.Instance.settings.soundVolume);

	}//END ################################################## Awakening
		
	/// <summary>
	/// Removes the four handlers added in Awake so the settings no longer call into this destroyed
	/// object.
	/// </summary>
	void OnDestroy() {
		GameManager.Instance.settings.OnMusicSwitchEvent -= musicSwitch;
		GameManager.Instance.settings.OnMusicVolumeEvent -= musicVolume;
		GameManager.Instance.settings.OnSoundSwitchEvent -= soundSwitch;
		GameManager.Instance.settings.OnSoundVolumeEvent -= soundVolume;
	}//END ############################################### OnDestroy
	
	
	public void RefreshSounds() {

		RefreshAudioSources();
		musicSwitch(GameManager.Instance.settings.isMusicOn);
		soundSwitch(GameManager.Instance.settings.IsSoundOn);
		soundVolume(GameManager.Instance.settings.soundVolume);
		musicVolume(GameManager.Instance.settings.musicVolume);
		
	}//END ################################################# RefreashSounds
	
	
	#region Settings callbacks
	
	public void musicSwitch(bool isOn) {
		if( isOn ) {
			musicVolume(GameManager.Instance.settings.MusicVolume);
		}
		else {	
		}
	}//END ############################################### musicSwitch
	
	public void musicVolume(float volume) {
	}//END ######################################### set music volume
	
	public void soundSwitch(bool isOn) {
		// Mute is set on every slot; turning sound on also reapplies the current volume.
		if(audioS != null){
			for(int i=0; i<audioS.Length; i++) {
				audioS[i].aSorce.mute = !isOn;
			}
		}
		if(isOn) {
			soundVolume(GameManager.Instance.settings.SoundVolume);
		}
	}
	
	public void soundVolume(float volume) {
		for(int i=0; i<audioS.Length; i++) {
			audioS[i].aSorce.volume = volume;
		}
        // NGUI's global interface volume follows the same setting.
        NGUITools.soundVolume = volume;

	}//END ########################################## set sound volume
	
	private void RefreshAudioSources()
	{
		// The LINQ query is deferred, so the scene is searched when audioSources is enumerated,
		// not here.
		audioSources = from AudioSource a in FindObjectsOfType(typeof( AudioSource )) where a != MusicPlayer.Instance.audio select a;
	}//END ############################################# RefreashSounds
	
	#endregion
	
	#endregion	
	
	
	
	#region Race SFX
	
	private void PlayOnSlot(AudioSlot slot, AudioClip clip, float vol, bool importent)
	{
		if (slot.aSorce.isPlaying) slot.aSorce.Stop();
		slot.aSorce.clip = clip;
		slot.imprtant = importent;
		// Clip volume is scaled by the sound setting, e.g. vol 0.5 at soundVolume 0.8 plays at
		// 0.4.
		slot.aSorce.volume = vol * GameManager.Instance.settings.soundVolume;
		slot.aSorce.Play();	
	}//END ##################################################
	
	
	private void playSound(AudioClip clip, float vol, bool importent) {
		bool played = false;
		short i = 0;

		// Nothing plays for a null clip or while sound is off.
		if(clip != null && GameManager.Instance.settings.IsSoundOn) {

			for(i=0; i<audioS.Length; i++) {
				// First tier: any idle slot not flagged important.
				if( !audioS[i].aSorce.isPlaying && !audioS[i].imprtant ) {
					PlayOnSlot(audioS[i],clip,vol,importent);
					played = true;
					break;
				}
			}
			
			if(!played) {
				for(i=0; i<audioS.Length; i++) {
					// Second tier, important clips only: interrupt a playing slot that is not
					// flagged important.
					if( importent && audioS[i].aSorce.isPlaying && !audioS[i].imprtant) {
						PlayOnSlot(audioS[i],clip,vol,importent);
						played = true;
						break;
					}
				}
			}

			if(!played) {
				for(i=0; i<audioS.Length; i++) {
					// Last tier: an important clip may replace an important one that has played
					// over 2 seconds; if none qualifies, the clip is dropped.
					if( importent && audioS[i].aSorce.isPlaying && audioS[i].imprtant && audioS[i].aSorce.time > 2) {
						PlayOnSlot(audioS[i],clip,vol,importent);
						break;
					}
				}
			}


		}
	}//END ############################################### playSound
	
	
	/// <summary>
	/// Both public entry points forward unchanged to playSound.
	/// </summary>
	public void playInterruptedSound(AudioClip clip, float vol, bool importent = false) {
		playSound(clip, vol, importent);
	}//END ##################################### playInterruptedSound
	
	public void playIContinuedSound(AudioClip clip, float vol, bool importent = false) {
		playSound(clip, vol, importent);
	}//END ##################################### playInterruptedSound

	
	#endregion
	
	
	public void StopPlaying ()
	{
		Debug.Log("Cease playing sounds on RaceSFXPlayer");
		// Stops playing slots but leaves their clips and flags as they are.
		for(int i=0; i<audioS.Length; i++)
		{
			if( audioS[i].aSorce.isPlaying )
			{
				audioS[i].aSorce.Stop();
			}
		}
	}//############################### Stop playing
	
}
