// Stand-in for NGUI's UIButtonKeyBinding (a key that presses and clicks its button), written for this project's callers.
using UnityEngine;

public class UIButtonKeyBinding : MonoBehaviour
{
    // This game's addition: a key for pad controllers.
    public KeyCode PcController = KeyCode.None;

    bool blocked;
    bool pressed;

    // This game's addition: while blocked, the keys are ignored.
    public void Block()
    {
        blocked = true;
        pressed = false;
    }

    public void Unblock()
    {
        blocked = false;
    }

    // Key down presses the button; key up releases it and, after a press it saw, clicks it.
    void Update()
    {
        if (blocked || PcController == KeyCode.None) return;
        if (Input.GetKeyDown(PcController))
        {
            pressed = true;
            UICamera.Notify(gameObject, "OnPress", true);
        }
        if (Input.GetKeyUp(PcController))
        {
            UICamera.Notify(gameObject, "OnPress", false);
            if (pressed) UICamera.Notify(gameObject, "OnClick", null);
            pressed = false;
        }
    }
}
