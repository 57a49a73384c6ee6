/*
 * Raises ClosePanel when the close button is released or when JoystickButton0 is pressed on any
 * frame while the panel is enabled; the panel does not hide itself. Close only runs the given
 * callback.
 */
using System;
using UnityEngine;

public class TutorialDescriptionPanel : MonoBehaviour
{
    public HUDButton CloseButton;

    public event EventHandler ClosePanel;

    protected virtual void OnClosePanel(EventArgs e)
	{
		if (this.ClosePanel != null)
		{
			this.ClosePanel(this, e);
		}
	}

    private void Awake()
    {
        CloseButton.OnButtonUp += HandleCloseButtonClicked;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.JoystickButton0))
        {
            this.OnClosePanel(new EventArgs());
        }
    }

    private void HandleCloseButtonClicked()
    {
        this.OnClosePanel(new EventArgs());
    }

    public void Close(Action callback)
    {
        if (callback != null)
        {
            callback();
        }
    }
}
