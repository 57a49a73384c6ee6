// Stand-in for NGUI's UIButtonScale (scales a button on hover and press), written for this project's callers.
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
    public Transform tweenTarget;
    public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
    public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
    public float duration = 0.2f;

    Vector3 normal;
    bool ready;

    protected virtual void OnHover(bool isOver)
    {
        if (enabled) ScaleTo(isOver ? hover : Vector3.one);
    }

    protected virtual void OnPress(bool isPressed)
    {
        if (enabled) ScaleTo(isPressed ? pressed : UICamera.hoveredObject == gameObject ? hover : Vector3.one);
    }

    // Factors apply to the target's scale when first touched.
    void ScaleTo(Vector3 factor)
    {
        Transform t = tweenTarget != null ? tweenTarget : transform;
        if (!ready)
        {
            ready = true;
            normal = t.localScale;
        }
        TweenScale.Begin(t.gameObject, duration, Vector3.Scale(normal, factor));
    }
}
