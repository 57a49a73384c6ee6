// Stand-in for NGUI's UIInput (text entry field), written for this project's callers.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    [SerializeField] string mText = "";

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }
}
