// Stand-in for NGUI's UIButtonColor (tints a widget on hover and press), written for this project's callers.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public GameObject tweenTarget;
    public Color hover = new Color(0.9f, 0.8f, 0.6f, 1f);
    public Color pressed = new Color(0.7f, 0.6f, 0.5f, 1f);

    UIWidget widget;
    Color normal;
    bool ready;

    public virtual void OnHover(bool isOver)
    {
        if (enabled && Ready()) widget.color = isOver ? hover : normal;
    }

    public virtual void OnPress(bool isPressed)
    {
        if (enabled && Ready())
            widget.color = isPressed ? pressed : UICamera.hoveredObject == gameObject ? hover : normal;
    }

    // The widget's colour when first touched is its normal colour.
    bool Ready()
    {
        if (!ready)
        {
            ready = true;
            widget = (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UIWidget>();
            if (widget != null) normal = widget.color;
        }
        return widget != null;
    }
}
