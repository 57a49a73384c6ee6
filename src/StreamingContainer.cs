/*
 * Shows or hides a group of child renderers, lens flares and listed GameObjects, spreading the
 * work over several frames. Start records every child Renderer and LensFlare, together with each
 * flare's fade speed, and then applies the startHidden state. Both hide and show launch three
 * coroutines. One toggles the listed objects and their bonuses, one per frame. One toggles
 * renderers, one per frame. The third ramps flare fade speeds over a duration. Only the flare
 * coroutine is tracked, so a new call stops a running flare fade but not the other two.
 */
using System.Collections.Generic;

using UnityEngine;
using System.Collections;

public class StreamingContainer:MonoBehaviour {

	public GameObject [] ObjectsToActivate;
	public bool startHidden = false;
	private List<Renderer> objects = new List<Renderer> ();
	private List<LensFlare> flares = new List<LensFlare> ();
	/// <summary>
	/// Holds the fade speeds found in Start, which every ramp uses as its full value.
	/// </summary>
	private Dictionary<LensFlare,float> baseFlareSpeeds = new Dictionary<LensFlare, float>();
	private Coroutine flareFade;
	/// <summary>
	/// Sets the duration in seconds of the flare ramps, and StreamingTrigger passes it to show and
	/// hide.
	/// </summary>
	public float flareSpeedChandge = 1f;

	void Start(){
		foreach (Renderer ren in GetComponentsInChildren<Renderer> ()) {
			objects.Add (ren);
		}
		foreach (LensFlare flare in GetComponentsInChildren<LensFlare> ()) {
			flares.Add (flare);
			baseFlareSpeeds [flare] = flare.fadeSpeed;
		}
		if(startHidden) hide (flareSpeedChandge);
		else show (flareSpeedChandge);
	}

	public void hide(float duration){
		StartCoroutine (SetObjectsActive (false));
		StartCoroutine (SetVisibleRenderers (false));
		if (flareFade != null) StopCoroutine (flareFade);
		flareFade = StartCoroutine (SetVisibleFlares(false, duration));
	}

	public void show(float duration){
		// Ignores show while this GameObject is inactive, because Unity cannot start coroutines on
		// an inactive object.
		if (!gameObject.activeSelf) {
			return;
		}
		StartCoroutine (SetObjectsActive (true));
		StartCoroutine (SetVisibleRenderers (true));
		if (flareFade != null) StopCoroutine (flareFade);
		flareFade = StartCoroutine ( SetVisibleFlares (true, duration));
	}

	private IEnumerator SetVisibleRenderers(bool show) {
		foreach(Renderer obj in objects) {
			obj.enabled = show;
			yield return new WaitForEndOfFrame();

		}
	}

	private IEnumerator SetVisibleFlares(bool show, float duration) {
		// Takes the speeds recorded in Start, so a hide that ends restores them to their
		// original values.
		Dictionary<LensFlare,float> flareSpeeds = new Dictionary<LensFlare, float>();
		foreach (LensFlare flare in flares) {
			flareSpeeds.Add (flare, baseFlareSpeeds [flare]);
		}
		if (show) {
			foreach (LensFlare flare in flares) {
				flare.enabled=true; 
				flare.fadeSpeed=0;
			}
			float start = Time.timeSinceLevelLoad;
			while (Time.timeSinceLevelLoad <=  start + duration) {
				foreach (LensFlare flare in flares) {
					// For example, a base speed of 4 and a duration of 2 give 4 * 0.25 = 1 when
					// 0.5 seconds have passed.
					flare.fadeSpeed = flareSpeeds [flare] * ((Time.timeSinceLevelLoad - start) / duration);
				}
				yield return new WaitForEndOfFrame ();
			}
		}
		else {
			float start = Time.timeSinceLevelLoad;
			while (Time.timeSinceLevelLoad <=  start + duration) {
				foreach (LensFlare flare in flares) {	
				flare.fadeSpeed = flareSpeeds [flare] * (1-((Time.timeSinceLevelLoad - start) / duration));	
				}
				yield return new WaitForEndOfFrame ();
			}
			foreach (LensFlare flare in flares) {
				flare.enabled=false; 
				flare.fadeSpeed = flareSpeeds [flare];
			}
		}
	}
	
	private IEnumerator SetObjectsActive(bool show) {
		foreach(GameObject obj in ObjectsToActivate) {
			obj.SetActive(show);
			ABonus bonus = obj.GetComponent<ABonus>();
			if (bonus != null) {
				if(show)
					bonus.show();
				else
					bonus.hide();
			}
			yield return new WaitForEndOfFrame();
			
		}
	}
}
