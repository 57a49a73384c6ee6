// Stand-in for NGUI's UIButtonKeys (keyboard/pad navigation between buttons), written for this project's callers.
using UnityEngine;

public class UIButtonKeys : MonoBehaviour
{
    public UIButtonKeys selectOnClick;
    public UIButtonKeys selectOnUp;
    public UIButtonKeys selectOnDown;
    public UIButtonKeys selectOnLeft;
    public UIButtonKeys selectOnRight;
    // This game's addition: a button reached by the keys is also clicked.
    public bool notifyHUDButtonOnClickWhenSelection;

    void OnKey(KeyCode key)
    {
        if (!enabled || !NGUITools.GetActive(gameObject)) return;
        UIButtonKeys next = key == KeyCode.UpArrow ? selectOnUp
            : key == KeyCode.DownArrow ? selectOnDown
            : key == KeyCode.LeftArrow ? selectOnLeft
            : key == KeyCode.RightArrow ? selectOnRight : null;
        if (next == null) return;
        UICamera.selectedObject = next.gameObject;
        if (next.notifyHUDButtonOnClickWhenSelection) UICamera.Notify(next.gameObject, "OnClick", null);
    }

    void OnClick()
    {
        if (enabled && selectOnClick != null) UICamera.selectedObject = selectOnClick.gameObject;
    }
}
