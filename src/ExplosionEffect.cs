using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExplosionEffect : AEffect
{
    public ParticleSystem[] particles;
    public bool playing = false;

    
    public override void play()
    {
		// Volume is the settings volume scaled by the pool's explosion factor when a pool exists.
		audio.volume = GameManager.Instance.settings.SoundVolume;
		if (null != PoolManager.Instance)
		{
			audio.volume *= PoolManager.Instance.explosionEffectVol;
		}
		
		if (GameManager.Instance.settings.IsSoundOn && false == audio.isPlaying)
		{
			audio.Play();
		}
        
        foreach (ParticleSystem ps in particles)
        {
            ps.Play();
        }
        
        playing = true;
        // The coroutine resets the playing flag once the explosion ends.
        StartCoroutine(WaitForExplosoionEnd());
    }
	
	/// <summary>
	/// Plays the explosion particles and plays the sound through the given ship.
	/// When no clip is provided, the clip of this effect's own audio source is played instead.
	/// </summary>
	public void playOnShip(Ship shp, AudioClip clip)
	{
		float soundVol = 1.0f;
		if (null != PoolManager.Instance)
		{
			soundVol = GameManager.Instance.settings.SoundVolume * PoolManager.Instance.explosionEffectVol;
		}
		if(GameManager.Instance.settings.IsSoundOn)
		{
			if (null == clip)
			{			
				shp.playSingleSound(audio.clip, soundVol);
			}else
			{
				shp.playSingleSound(clip, soundVol);
			}
		}
			
		foreach (ParticleSystem ps in particles)
		{
			ps.Play();
		}
		
		playing = true;
		StartCoroutine(WaitForExplosoionEnd());
	}

    public override bool isPlaying()
    {
        return playing;
    }

    /// <summary>
    /// The callback runs once isPlaying returns false, checked every 0.1 seconds.
    /// </summary>
    public void play(Action callback)
    {
        play();
        StartCoroutine(CallOnStopPlaying(callback));
    }

    private IEnumerator WaitForExplosoionEnd()
    {
        yield return new WaitForSeconds(0.1f);
        playing = false;
    }

    private IEnumerator CallOnStopPlaying(Action callback)
    {
        while (isPlaying())
        {
            yield return new WaitForSeconds(0.1f);
        }
        callback();
    }
}
