/*
 * Opens the configured url when the sibling HUDButton is released; a null or empty url does
 * nothing.
 */
using UnityEngine;

[RequireComponent(typeof(HUDButton))]
public class OpenURLButton : MonoBehaviour {

    HUDButton button;
    public string url;

	// Use this for initialization
	void Awake () {
        button = GetComponent<HUDButton>();
        button.OnButtonUp += OpenSite;
	}
	

	void OpenSite()
	{
	    if (!string.IsNullOrEmpty(url))
	    {
                Application.OpenURL(url);
	    }
	}
}
