/*
 * Blocks or unblocks a set of key bindings when the required HUDButton fires the chosen press,
 * release or hover events, either at once or after a delay. The handler is subscribed on enable
 * and removed on disable, so it only responds while the component is active.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(HUDButton))]
public class SetBindingOnButtonAction : MonoBehaviour
{
	public bool onDown;
	public bool onUp;
	public bool onHover;

	/// <summary>
	/// When true, each trigger blocks every binding; when false, it unblocks them.
	/// </summary>
	public bool block		= true;
	public bool delay;
	public float delayTime	= 0.1f;

	public UIButtonKeyBinding[] keyBindings = new UIButtonKeyBinding[0];

	private HUDButton button;

	private void Awake ()
	{
		button = GetComponent <HUDButton> ();
	}

	private void OnEnable ()
	{
		Register ();
	}

	private void OnDisable ()
	{
		Unregister ();
	}

	private void Register ()
	{
		if (onUp)
			button.OnButtonUp += Action;
		if (onDown)
			button.OnButtonDown += Action;
		if (onHover)
			button.OnButtonHover += Action;
	}

	private void Unregister ()
	{
		if (onUp)
			button.OnButtonUp -= Action;
		if (onDown)
			button.OnButtonDown -= Action;
		if (onHover)
			button.OnButtonHover -= Action;
	}

	private void Action ()
	{
		if (delay)
			StartCoroutine (DelayedAction ());
		else
			InstantAction ();
	}

	private void InstantAction ()
	{
		if (block) {
			foreach (var keyBinding in keyBindings)
				if (null != keyBinding)
					keyBinding.Block ();
		} 
		else {
			foreach (var keyBinding in keyBindings)
				if (null != keyBinding)
					keyBinding.Unblock ();
		}
	}

	IEnumerator DelayedAction ()
	{
		// Each trigger starts its own coroutine, so rapid triggers each schedule a separate
		// delayed pass.
		yield return new WaitForSeconds (delayTime);

		if (null != gameObject)
			InstantAction ();
	}
}
