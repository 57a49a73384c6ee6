/*
 * Shows a popup that closes and runs its action either when OK is pressed or when the given time
 * elapses, whichever comes first. Hide stops the timer coroutine and removes the button handler,
 * so for one ShowPopup call the action runs once.
 */
using System;
using UnityEngine;

public class FullScreenTimePopup : MonoBehaviour
{
    public HUDButton OkButton;
    public GameObject Root;

    private Action _okAction;

    public void ShowPopup(Action okAction, float time)
    {
        Show(okAction);
        // The timeout goes through the same handler as the OK button, so closing behaves the same
        // way either way.
        StartCoroutine(CallAfterSeconds(time, () => { HandleOkButtonClicked(); }));
    }
    
    private System.Collections.IEnumerator CallAfterSeconds(float time, Action callback)
    {
        yield return new WaitForSeconds(time);
        if (callback != null)
        {
            callback();    
        }
    }

    private void Show(Action okAction)
    {
        Root.SetActive(true);
        _okAction = okAction;
        OkButton.OnButtonUp += HandleOkButtonClicked;
    }

    private void HandleOkButtonClicked()
    {
        // Hide runs before the action, so the timer and button handler are already released if the
        // action shows the popup again.
        Hide();
        if (_okAction != null) { _okAction(); }
    }

    public void Hide()
    {
        // Stops a pending timer so a popup closed by OK does not fire its action again later.
        StopAllCoroutines();
        OkButton.OnButtonUp -= HandleOkButtonClicked;
        Root.SetActive(false);
    }
}
