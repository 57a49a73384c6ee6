/*
 * At Start, switches the UILabel on this object, if it has one, to the current language's font.
 * Refresh is private and called only from Start, so later language changes are not applied.
 */
using UnityEngine;

public class LocalizeFont : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        Refresh();
    }

    void Refresh()
    {
        if (gameObject.GetComponent<UILabel>() != null)
        {
            UILabel label = gameObject.GetComponent<UILabel>();
            UIFont font = LanguageManager.Instance.GetFont();
            if(label.font != font)
            {
                label.font = font;
            }
        }
    }
}
