/*
 * Shows a loading screen with a repeating bar and a label chosen by deployment type, then removes
 * itself once the next scene loads. If DestroyAfter is below 0.001, Start destroys it at once;
 * otherwise sound stays muted for DestroyAfter seconds before the object is destroyed.
 */
using System;

using UnityEngine;
using System.Collections;

public class SceneCourtainController : MonoBehaviour 
{
	public UILabel LoadingLabel;
	public UISprite ChinesseTutorialSprite;
	public UISlider LoadingBar;
	public float DestroyAfter = 2.5f;
	public float SliderLoadingTime = 30f;
    
    void Start()
    {
        if (0.001f > DestroyAfter)
        {
            UnityEngine.Object.Destroy(gameObject);
        }

		if (GameManager.Instance.GameDeployType == GameType.WorldPaid) 
		{
			ChinesseTutorialSprite.gameObject.SetActive (false);
			LoadingLabel.SetLocalizationFont ();
			LoadingLabel.SetLocalizedText ("loading");
		} 
		else 
		{
			LoadingLabel.text = string.Empty;
		}
    }

	void Update () 
	{
		// With the default 30 s, at 45 s since startup the bar reads 15/30 = 0.5 and then wraps to
		// empty.
		float progressValue = Time.realtimeSinceStartup % SliderLoadingTime;
		LoadingBar.sliderValue = progressValue / SliderLoadingTime ;
	}

    void OnLevelWasLoaded()
    {
        StartCoroutine(DelayedDestroy());
    }

    IEnumerator DelayedDestroy()
    {

        // Skipped for tiny delays, so sound is never muted without also being unmuted.
        if (0.001f < DestroyAfter)
        {
               
            GameManager.Instance.settings.IsSoundTemporaryMuted = true;
            yield return new WaitForSeconds(DestroyAfter);
            GameManager.Instance.settings.IsSoundTemporaryMuted = false;
        }

        UnityEngine.Object.Destroy(gameObject);
    }
}
