/*
 * Two pooled effects: ParticleEffect plays a fixed list of particle systems, and
 * RespawnTriggerEffect plays every animation and particle system under it and keeps its meshes
 * visible until all of them stop.
 */
using UnityEngine;
using System.Collections;

public class ParticleEffect : AEffect {
	public ParticleSystem[] particles;
	
	public override void play() {
		foreach (ParticleSystem particle in particles) {
			particle.Play();
		}
	}
	
	/// <summary>
	/// True while any one of the systems is still playing.
	/// </summary>
	public override bool isPlaying() {
		foreach (ParticleSystem particle in particles) {
			if(particle.isPlaying) {
				return true;
			}
		}
		
		return false;
	}
}

public class RespawnTriggerEffect : AEffect {
	Component[] animations, particles, meshRenderers;
	bool _play;
	
	public override void play() {
		// Children are gathered only on the first play and reused after that.
		if(animations == null && particles == null && meshRenderers == null) {
			animations = gameObject.GetComponentsInChildren(typeof(Animation));
			particles = gameObject.GetComponentsInChildren(typeof(ParticleSystem));
			meshRenderers = gameObject.GetComponentsInChildren(typeof(MeshRenderer));
		}
		
		if(meshRenderers != null) {
		foreach(MeshRenderer meshRenderer in meshRenderers) {
				meshRenderer.enabled = true;
			}
		}
		
		if(animations != null) {
			foreach(Animation anim in animations) {
				if(anim) {
					anim.Play();
				}
			}
		}
		
		if(particles != null) {
			foreach(ParticleSystem particle in particles) {
				if(particle) {
					particle.Play();
				}
			}
		}
		
		// StartCoroutine runs DoPlay up to its first yield, so isPlaying is already true when play
		// returns and the pool will not hand this effect out again.
		StartCoroutine(DoPlay());
	}
	
	public override bool isPlaying() {
		return _play;
	}
	
	IEnumerator DoPlay() {
		_play = true;
		while(_play) {
			// Reset every frame and set again only if some animation or particle system is still
			// playing, so the loop ends on the first frame where all have stopped.
			_play = false;
			if(animations != null) {
				foreach(Animation anim in animations) {
					if(anim && anim.isPlaying) {
						_play = true;
					}
				}
			}
			
			if(particles != null) {
				foreach(ParticleSystem particle in particles) {
					if(particle && particle.isPlaying) {
						_play = true;
					}
				}
			}
			
			yield return null;
		}
		
		// Meshes shown in play are hidden again once playback ends.
		foreach(MeshRenderer meshRenderer in meshRenderers) {
			meshRenderer.enabled = false;
		}
	}
}
