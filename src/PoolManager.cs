/*
 * Scene singleton built in Awake from inspector arrays. It instantiates a fixed number of each
 * effect and bonus into named pools and maps sound clips by name. spawnEffect returns an idle
 * effect, spawnBonus cycles through a bonus pool, and getSound looks up clips and can hold off
 * later unforced requests for a while. The public volume and pitch values are settings that other
 * classes pass to the sound player. Awake must run before anything uses Instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolManager : MonoBehaviour {
	
	[System.Serializable]
	public class PoolObject {
		public string name;
		public int amount;
	}
	
	[System.Serializable]
	public class EffectPoolObject : PoolObject {
		public AEffect effect;
	}
	
	[System.Serializable]
	public class BonusPoolObject : PoolObject {
		public ABonus bonus;
	}
	
	[System.Serializable]
	public class SoundPoolObject {
		public string name;
		public AudioClip sound;
	}
	
	public EffectPoolObject[] effects;
	public BonusPoolObject[] bonuses;
	public SoundPoolObject[] sounds;
	
	static PoolManager instance;
	/// <summary>
	/// Each effect pool is a fixed list; nothing is added after Awake.
	/// </summary>
	protected Dictionary<string,List<AEffect>> effectDictionary = new Dictionary<string, List<AEffect>>();
	protected Dictionary<string,BonusDictionary> bonusDictionary = new Dictionary<string, BonusDictionary>();
	protected Dictionary<string,AudioClip> soundDictionary = new Dictionary<string, AudioClip>();

    // Sounds
    public float shipSoundMaxDistance = 3f;
    /// <summary>
    /// These values are not read inside this class; bonuses and markers pass, for example,
    /// bonusTakedVoiceVol or targetingEffectVol to RaceSfxPlayer.
    /// </summary>
    public float engineLoopVol = 1f;
    public float engineLoopPitch = 1f;
    public float engineLoopVolPlayer = 1f;
    public float engineLoopPitchPlayer = 1f;
    public float engineDopplerEffects = 1f;

    public float effectsVol = 1f;
    public float effectsPitch = 1f;
    public float effectsVolPlayer = 1f;
    public float effectsPitchPlayer = 1f;

    public float weaponsVol = 1f;
    public float weaponsPitch = 1f;
    public float weaponsVolPlayer = 1f;
    public float weaponsPitchPlayer = 1f;

    public float collisionVol = 1f;
    public float collisionWallVol = 1f;
    public float collisionPitch = 1f;
    
    public float collisionVolPlayer = 1f;
    public float collisionWallVolPlayer = 1f;
    public float collisionPitchPlayer = 1f;

    public float explosionEffectVol = 1f;
    public float targetingEffectVol = 1f;
    public float smallPointBonusVol = 1f;
    public float raceCountdownVol = 1f;
    public float bonusTakedVoiceVol = 1f;

    /// <summary>
    /// Realtime timestamp until which getSound returns null for calls with forceGetSound false.
    /// </summary>
    float blockSoundUntil;
    
    public static PoolManager Instance
    {
        get { return instance; }
    }

    void Awake() {
        instance = this;
		
		foreach(EffectPoolObject effectPoolObject in effects) {
			List<AEffect> tempEffectList = new List<AEffect>();
			for(int i = 0;i < effectPoolObject.amount;i++) {
				tempEffectList.Add(Instantiate(effectPoolObject.effect) as AEffect);
			}
			// Dictionary.Add throws on a duplicate name, so pool names must be unique within each
			// array.
			effectDictionary.Add(effectPoolObject.name,tempEffectList);
		}
		
		foreach(BonusPoolObject bonusPoolObject in bonuses) {
			List<ABonus> tempBonusList = new List<ABonus>();
			for(int i = 0;i < bonusPoolObject.amount;i++) {
				tempBonusList.Add(Instantiate(bonusPoolObject.bonus) as ABonus);
			}
			bonusDictionary.Add(bonusPoolObject.name, new BonusDictionary(tempBonusList));
		}
		
		foreach(SoundPoolObject soundPoolObject in sounds) {
			soundDictionary.Add(soundPoolObject.name, soundPoolObject.sound);
		}
    }
	
    public AEffect spawnEffect(string name) {
		List<AEffect> tempEffectList = null;
		effectDictionary.TryGetValue(name, out tempEffectList);
		
		if(tempEffectList == null) {
			return null;
		}
		
		// Returns the first copy that is not playing; null when all copies are busy, the amount
		// was 0 or the name is unknown.
		foreach(AEffect effect in tempEffectList) {
			if(!effect.isPlaying()) {
				return effect;
			}
		}
		
		return null;
	}
	
	public ABonus spawnBonus(string name) {
		if(name == null || name == string.Empty) {
			return null;
		}
		
		BonusDictionary tempBonusList = null;
		bonusDictionary.TryGetValue(name, out tempBonusList);
		
		if(tempBonusList != null) {
			// Returns the next copy in rotation, whether or not it is currently shown, so a copy
			// already placed can be taken and moved.
			return tempBonusList.getNext();
		}
		
		return null;
	}

    public AudioClip getSound(string name, bool forceGetSound = true, float blockSoundTime = 0f)
    {
        // Forced calls, the default, ignore the block window.
        if (blockSoundUntil >= Time.realtimeSinceStartup && !forceGetSound)
        {
            return null;
        }
        if (name == null || name == string.Empty)
        {
            return null;
        }

        AudioClip result = null;
        soundDictionary.TryGetValue(name, out result);

        if(result != null)
        {
            // The block never outlasts the clip: blockSoundTime 2 with a 0.5-second clip blocks
            // for 0.5 seconds. With the default 0, any earlier block is cleared.
            float blockAmmount = Mathf.Min(blockSoundTime, result.length);
            blockSoundUntil = Time.realtimeSinceStartup + blockAmmount;
            return result;
        }

        return null;
    }
}
