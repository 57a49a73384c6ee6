/*
 * Compares NGUI's selected object with this GameObject every frame. When selection is lost, or
 * gained if playOnFocusGain is set, it plays the tween forward and invokes the button's
 * OnButtonUp. Start records the initial state, so an object selected from the start does not count
 * as a gain.
 */
using UnityEngine;

public class TriggerTweenOnFocus : MonoBehaviour
{
    public UIButtonTween targetButtonTween;

    public HUDButton button;

    public bool playOnFocusGain;

    public bool playOnFocusLost = true;

    private bool hadFocusLastFrame;

    private void Start()
    {
        hadFocusLastFrame = (gameObject == UICamera.selectedObject);
    }

    private void Update()
    {
        bool hasFocus = gameObject == UICamera.selectedObject;
        // Only one branch can run per frame, because a loss and a gain cannot happen on the same
        // frame.
        if (playOnFocusLost && hadFocusLastFrame && !hasFocus)
        {
            if (null != targetButtonTween)
            {
                targetButtonTween.Play(true);
            }
            if (null != button)
            {
                button.OnButtonUp();
            }
        }
        else if (playOnFocusGain && !hadFocusLastFrame && hasFocus)
        {
            if (null != targetButtonTween)
            {
                targetButtonTween.Play(true);
            }
            if (null != button)
            {
                button.OnButtonUp();
            }
        }
        hadFocusLastFrame = hasFocus;
    }
}
