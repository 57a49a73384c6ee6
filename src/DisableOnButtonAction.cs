/*
 * Deactivates toDisable when its HUDButton reports up, down or hover, each gated by its own flag.
 * Handlers are attached in OnEnable and removed in OnDisable, so they fire only while this
 * component is enabled. useNGUI picks NGUITools.SetActive over plain SetActive.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(HUDButton))]
public class DisableOnButtonAction : MonoBehaviour 
{
	public bool onDown;
	public bool onUp;
	public bool onHover;
	public bool useNGUI = true;
	public bool delayDisable = true;
	public float delayTime = 0.1f;
	public GameObject toDisable;
	public bool playTweenForTargetBeforeDisable;
	UIButtonTween toPlayBeforeDisabled;

	HUDButton button;
	
	void Awake()
	{
		// Fetched in Awake so it is set before OnEnable subscribes to it.
		button = GetComponent<HUDButton>();
		if ( playTweenForTargetBeforeDisable )
		{
			// Looks for the UIButtonTween on this object whose target is toDisable; if several
			// match, the last one wins.
			UIButtonTween[] tws = GetComponents<UIButtonTween>();
			foreach ( var t in tws )
				if ( t.tweenTarget == toDisable )
					toPlayBeforeDisabled = t;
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
		if ( onUp && toDisable != null && null != toDisable )
		{
			if ( useNGUI )
				NGUITools.SetActive( toDisable, false );
			else
				toDisable.SetActive( false );
		}
	}
	void Down()
	{
		if ( onDown && toDisable != null && null != toDisable )
		{
			if ( useNGUI )
				NGUITools.SetActive( toDisable, false );
			else
				toDisable.SetActive( false );
		}
	}
	void Hover()
	{
		if ( onHover && toDisable != null && null != toDisable )
		{
			if ( useNGUI )
				NGUITools.SetActive( toDisable, false );
			else
				toDisable.SetActive( false );
		}
	}
	/// <summary>
	/// Plays the matching tween first, when Awake found one, then disables the target either after
	/// delayTime seconds or at once.
	/// </summary>
	void DisableGameObject()
	{
		if ( null != toDisable )
		{
			if ( null != toPlayBeforeDisabled ) toPlayBeforeDisabled.Play( true );
			if ( delayDisable )
				StartCoroutine( DelayedDisable() );
			else
				DisableInstantly();
		}
	}
	void DisableInstantly()
	{
		if ( useNGUI )
			NGUITools.SetActive( toDisable, false );
		else
			toDisable.SetActive( false );
	}

	IEnumerator DelayedDisable()
	{
		yield return new WaitForSeconds( delayTime );
		DisableInstantly();
	}
}
