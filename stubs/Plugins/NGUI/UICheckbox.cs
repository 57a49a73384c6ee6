// Stand-in for NGUI's UICheckbox (toggle switch), written for this project's callers.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
    public delegate void OnStateChange(bool state);

    public OnStateChange onStateChange;
    [SerializeField] bool mChecked;

    // The listeners hear only real changes.
    public bool isChecked
    {
        get { return mChecked; }
        set
        {
            if (mChecked == value) return;
            mChecked = value;
            if (onStateChange != null) onStateChange(value);
        }
    }

    void OnClick()
    {
        if (enabled) isChecked = !isChecked;
    }
}
