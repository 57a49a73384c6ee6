/*
 * Single-button modal popup. Each Show variant sets the text and button label, saves the focused
 * UI object, moves focus to OK and activates Root. Pressing OK hides the window, restores focus
 * and then runs the stored action. The OK handler is added in Show and removed in Hide, so Show
 * and Hide need to alternate for one press to run the action once.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class InfoWindow : MonoBehaviour
{
    public HUDButton OkButton;

    public event Action<bool> PopupShowChanged;
    protected virtual void OnPopupShowChanged(bool isShowing)
    {
        Action<bool> handler = PopupShowChanged;
        if (handler != null) handler(isShowing);
    }

    public UILabel Text;
    private Action _okAction;
    public GameObject Root;

    /// <summary>
    /// pars fill the placeholders of the localized text; the button key is localized without
    /// arguments.
    /// </summary>
    public void ShowLocalizedPopup(Action okAction, string text, string buttonTextKey, params object[] pars)
    {
        Text.SetLocalizedText(text, pars);
        OkButton.label.SetLocalizedText(buttonTextKey);

        Show(okAction);
    }

    public void ShowLocalizedPopup(Action okAction, string text, string buttonTextKey)
    {
        Text.SetLocalizedText(text);
        OkButton.label.SetLocalizedText(buttonTextKey);

        Show(okAction);
    }

    public void ShowPopup(Action okAction, string text, string buttonText = "OK")
    {

        Text.text = text;
        OkButton.setText(buttonText);

        Show(okAction);
    }

    GameObject _savedFocusedObject;

    private void Show(Action okAction)
    {
        // Focus is saved before it moves to OK so that Hide can hand it back to whatever was
        // selected before the popup opened.
        SaveFocusedObject();
        UICamera.selectedObject = OkButton.gameObject;
        Root.SetActive(true);

        _okAction = okAction;

        OkButton.OnButtonUp += HandleOkButtonClicked;
    }



    private void HandleOkButtonClicked()
    {
        // Hide runs before the action, so an action that reopens this window is not closed again
        // straight afterwards.
        Hide();
        if (_okAction != null)
        {
            _okAction();
        }
    }

    public void Hide()
    {
        RestoreFocusedObject();
        OkButton.OnButtonUp -= HandleOkButtonClicked;
        Root.SetActive(false);
    }

    private void SaveFocusedObject()
    {
        _savedFocusedObject = UICamera.selectedObject;
    }

    private void RestoreFocusedObject()
    {
        UICamera.selectedObject = _savedFocusedObject;
    }

}
