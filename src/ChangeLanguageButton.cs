/*
 * A language button. On release it switches to its language index, then reloads the current scene
 * so everything is rebuilt in the new language.
 */
using UnityEngine;

public class ChangeLanguageButton : MonoBehaviour
{
    public HUDButton Button;
    public int LanguageIndex; 

    void Start ()
    {
        Button.OnButtonUp += () =>
                                 {
                                     LanguageManager.Instance.changeLanguage(LanguageIndex);
                                     GameManager.Instance.LoadScene(Application.loadedLevelName);
                                 };
	}
}
