/*
 * Shows a three-choice prompt whose Yes, No and Later buttons each close the window and then run
 * their own optional callback. Showing saves the current UI selection and focuses Yes. Closing
 * restores that selection, detaches the button handlers and deactivates Root. PopupShowChanged
 * reports true on show and false when a button closes the window.
 */
using System;
using UnityEngine;

public class RatingWindow : MonoBehaviour
{
    public HUDButton YesButton;
    public HUDButton NoButton;
    public HUDButton LaterButton;

    public UILabel Text;

    private Action _yesAction;
    private Action _noAction;
    private Action _laterAction;
    public GameObject Root;

    private GameObject _savedFocusedObject;

    public event Action<bool> PopupShowChanged;

    protected virtual void OnPopupShowChanged(bool isShowing)
    {
        Action<bool> handler = PopupShowChanged;
        if (handler != null) handler(isShowing);
    }

    public void ShowLocalizedPopup(Action YesAction, Action NoAction, Action LaterAction, string key)
    {
        Text.SetLocalizedText(key);
        Show(YesAction, NoAction, LaterAction);
    }

    public void ShowPopup(Action YesAction, Action NoAction, Action LaterAction, string text)
    {
        Text.text = text;
        Show(YesAction, NoAction, LaterAction);
    }

    /// <summary>
    /// Handlers attached here are detached in Hide, so each Show needs a Hide before the next, or
    /// one press would run its handler twice.
    /// </summary>
    void Show(Action YesAction, Action NoAction, Action LaterAction)
    {
        SaveFocusedObject();
        UICamera.selectedObject = YesButton.gameObject;
        Root.SetActive(true);
        OnPopupShowChanged(true);
        _yesAction = YesAction;
        _noAction = NoAction;
        _laterAction = LaterAction;
        YesButton.OnButtonUp += HandleYesButtonClicked;
        NoButton.OnButtonUp += HandleNoButtonclicked;
        LaterButton.OnButtonUp += HandleLaterButtonclicked;
    }

    void HandleYesButtonClicked()
    {
        // Closing first means the callback sees the window hidden and focus restored, and it may
        // reopen the window.
        Hide();
        OnPopupShowChanged(false);
        if (_yesAction != null) _yesAction();
    }

    void HandleNoButtonclicked()
    {
        Hide();
        OnPopupShowChanged(false);
        if (_noAction != null) _noAction();
    }

    void HandleLaterButtonclicked()
    {
        Hide();
        OnPopupShowChanged(false);
        if (_laterAction != null) _laterAction();
    }

    /// <summary>
    /// Calling Hide directly skips PopupShowChanged(false).
    /// </summary>
    public void Hide()
    {
        RestoreFocusedObject();
        YesButton.OnButtonUp -= HandleYesButtonClicked;
        NoButton.OnButtonUp -= HandleNoButtonclicked;
        LaterButton.OnButtonUp -= HandleLaterButtonclicked;
        Root.SetActive(false);
    }

    void SaveFocusedObject()
    {
        _savedFocusedObject = UICamera.selectedObject;
    }

    void RestoreFocusedObject()
    {
        UICamera.selectedObject = _savedFocusedObject;
    }
}
