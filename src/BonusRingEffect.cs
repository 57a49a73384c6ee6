/*
 * Starts the attached bonus-ring particle system unless it is already playing, and logs a warning
 * naming the ship when none is attached.
 */
using System;
using UnityEngine;

public class BonusRingEffect : AEffect
{
	public ParticleSystem bonusRing;
	
	public override void play()
	{
		if(bonusRing != null)
		{
			if(false == isPlaying())
			{
				bonusRing.Play();
			}
		}else
		{
			Debug.LogWarning(String.Format("Ship {0} hasn't got attached bonus ring", transform.name));
		}
	}
	
	public override bool isPlaying()
	{
		return bonusRing.isPlaying;
	}
	
}
