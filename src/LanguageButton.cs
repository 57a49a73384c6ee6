/*
 * Language choice button. On Start it finds the shared ChooseLanguageMenu and takes the first
 * entry in langs that its object name contains as its language index. It then picks a deploy tag
 * from that menu, and a click writes both values into the menu.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageButton : MonoBehaviour
{

    private int languageIndex = -1;
    private int deployIndex = 4;

    private static string[] langs = new string[] { 
            "eng",
            "ch",
            "sp",
            "fr",
            "ger",
            "it",
            "pl",
            "pt",
            "jp",
            "rus",
            "kor",
            ""
    };

    /// <summary>
    /// Static, so every button shares this list; only the first button to start fills it, from the
    /// menu's children.
    /// </summary>
    private static List<ReadLocalizedText> localizedTexts = new List<ReadLocalizedText>();

    /// <summary>
    /// Static and shared: only the first button to start looks up the menu.
    /// </summary>
    private static ChooseLanguageMenu parent = null;

    private void Start()
    {
        if (null == parent)
        {
            parent = FindObjectOfType<ChooseLanguageMenu>();
        }

        for (int i = 0; i < langs.Length; ++i)
        {
            if (name.Contains(langs[i]))
            {
                languageIndex = i;
                break;
            }
        }

        // Indices 1, 8 and 9 are "ch", "jp" and "rus" in langs; they get JP_RUS_DEPLOY_TAG, and
        // every other index gets WORLD_DEPLOY_TAG.
        if (1 == languageIndex || 8 == languageIndex || 9 == languageIndex)
        {
            deployIndex = parent.JP_RUS_DEPLOY_TAG;
        }
        else
        {
            deployIndex = parent.WORLD_DEPLOY_TAG;
        }

        if (localizedTexts.Count < 1)
        {
            localizedTexts.AddRange(parent.gameObject.GetComponentsInChildren<ReadLocalizedText>());
        }
    }

    private void OnClick()
    {
        // A disabled MonoBehaviour can still receive OnClick as a message, so this check stops it
        // from changing the choice.
        if (!enabled)
        {
            return;
        }
        parent.chosenLanguage = languageIndex;
        parent.deploySetting = deployIndex;
    }
}
