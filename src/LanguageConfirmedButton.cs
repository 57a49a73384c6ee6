/*
 * Confirms the language choice with a yes/no popup: plain text when PopupTextKey is empty, a
 * localized key otherwise. Confirming applies the deploy setting and language chosen in
 * ChooseLanguageMenu, saves that a language was selected and starts the game.
 */
using UnityEngine;

public class LanguageConfirmedButton : MonoBehaviour
{

    PopupWindow popup;
    ChooseLanguageMenu parent;

    public string PopupTextKey = string.Empty;
    public string DefaultPopupText = "Are you sure ?";

    private void Start()
    {
        popup = FindObjectOfType<PopupWindow>();
        parent = FindObjectOfType<ChooseLanguageMenu>();
    }

    private void OnClick()
    {
        if (string.IsNullOrEmpty(PopupTextKey))
        {
            popup.ShowPopup(ConfirmAction, CancelAcion, DefaultPopupText);
        }
        else
        {
            popup.ShowLocalizedPopup(ConfirmAction, CancelAcion, PopupTextKey);
        }
    }

    private void ConfirmAction()
    {
        // Reads the values that a LanguageButton click last wrote into the menu.
        DeployManager.Settings.CurrentDeployIndex = parent.deploySetting;
        LanguageManager.Instance.changeLanguage(parent.chosenLanguage);
        PreferencesWrapper.savePropery("WasLanguageSelected", true);
        GameManager.Instance.StartGame();
    }

    private void CancelAcion()
    {
        Debug.Log("Cancelled");
    }
}
