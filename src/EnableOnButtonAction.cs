/*
 * Activates toEnable when its HUDButton reports up, down or hover, each gated by a flag, and can
 * then play a UIButtonTween aimed at that target. Handlers are attached while this component is
 * enabled and detached when it is disabled.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(HUDButton))]
public class EnableOnButtonAction : MonoBehaviour 
{
	public bool onDown;
	public bool onUp;
	public bool onHover;
	public bool useNGUI = true;
	public bool playTweenForTargetAfterEnable;
    public bool delayPlay = true;
	
	UIButtonTween toPlayAfterEnable;
	HUDButton button;
	public GameObject toEnable;

	void Awake()
	{
		button = GetComponent<HUDButton>();
		if ( playTweenForTargetAfterEnable )
		{
			// Takes the UIButtonTween on this object whose target is toEnable; with several
			// matches the last one is kept.
			UIButtonTween[] tws = GetComponents<UIButtonTween>();
			foreach ( var t in tws )
				if ( t.tweenTarget == toEnable )
					toPlayAfterEnable = t;
		}
	}
	
	void OnEnable()
	{
		Register();
	}
	void OnDisable()
	{
		Unregister();
	}
	void Register()
	{
		button.OnButtonUp += Up;
		button.OnButtonDown += Down;
		button.OnButtonHover += Hover;
	}
	void Unregister()
	{
		button.OnButtonUp -= Up;
		button.OnButtonDown -= Down;
		button.OnButtonHover -= Hover;
	}
	void Up()
	{
		if ( onUp && toEnable != null && null != toEnable )
		{
			EnableGameObject();
		}
	}
	void Down()
	{
		if ( onDown && toEnable != null && null != toEnable )
		{
			EnableGameObject();
		}
	}
	void Hover()
	{
		// Unlike Up and Down there is no target check here; EnableGameObject does its own.
		if ( onHover )
		{
			EnableGameObject();
		}
	}
	void EnableGameObject()
	{
		if ( null != toEnable )
		{
			if ( useNGUI )
				NGUITools.SetActive( toEnable, true );
			else
				toEnable.SetActive( true );
			if ( null != toPlayAfterEnable ) {
		        // With delayPlay the tween starts 0.1 seconds after the object has been activated.
		        if (delayPlay) {
		            StartCoroutine(PlayDelayed());
		        }
            else {
                    toPlayAfterEnable.Play( true );
                }
            }
        }
    }

    System.Collections.IEnumerator PlayDelayed()
    {
        yield return new WaitForSeconds(0.1f);
        
        toPlayAfterEnable.Play(true);
    }
}
