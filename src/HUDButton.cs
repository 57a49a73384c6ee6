/*
 * Turns the press, hover, click and select messages sent to this object into delegate and event
 * calls. OnPress records the pressed state and raises OnButtonDown. OnClick raises OnButtonUp only
 * when isDown is already false, so a release has to be recorded first. IsDown reports a press only
 * while the object is active and its collider, if any, is enabled.
 */
using System;
using UnityEngine;

public class HUDButton : MonoBehaviour
{
    /////////////////////////////////////////////////////////////////////////////////////////////
    // Public Action
    /////////////////////////////////////////////////////////////////////////////////////////////
    public delegate void OnButtonDownHandler();
    public delegate void OnButtonUpHandler();
    public delegate void OnHoverHandler();
    public event Action<GameObject, bool> SelectionChanged;

    public OnButtonDownHandler OnButtonDown;
    public OnButtonUpHandler OnButtonUp;
    public OnHoverHandler OnButtonHover;
    public UILabel label;

    protected bool isDown = false;
    private Collider _collider;

    protected bool isDragged = false;

    protected virtual void OnSelectionChanged(GameObject sender, bool isSelected)
    {
        if(SelectionChanged != null)
            SelectionChanged(sender, isSelected);
    }


    private void Start()
    {
        _collider = GetComponent<Collider>();
    }

    protected void OnPress(bool isDown)
    {
        if (!enabled) { return; }

        // The state is stored before the collider and activity checks, so a press on a disabled
        // collider is still recorded and only the IsDown property filters it out.
        this.isDown = isDown;
        if ((_collider != null) && (_collider.enabled == false) || (gameObject.activeInHierarchy == false)) return;
       
        if(isDown == true && OnButtonDown != null)
            OnButtonDown();
    }

    private void OnHover(bool isOver)
    {
        if(isOver && OnButtonHover != null)
            OnButtonHover();
    }

    private void OnClick()
    {
        if (!enabled) { return; }

        if ((_collider != null) && (_collider.enabled == false)) return;

        if ((gameObject.activeInHierarchy == true) && (isDown == false) && OnButtonUp != null )
        {
            isDown = false;
            OnButtonUp();
        }
    }

    public bool IsDown
    {
        get { return (isDown && gameObject.activeInHierarchy && ((_collider == null) || (_collider.enabled == true))); }
    }

    private void OnDisable()
    {
        // Clears the press so a button disabled while held does not report IsDown after being
        // enabled again.
        isDown = false;
    }

    private void OnSelect(bool select)
    {
        if (!enabled) { return; }

        OnSelectionChanged(gameObject, select);
    }

    private void Select()
    {
        if (!enabled) { return; }

        OnSelectionChanged(gameObject, true);
    }

    public void setText(string text)
    {
        if (label != null)
        {
            label.text = text;
        }
    }

    public void setText(int number)
    {
        if (label != null)
        {
            label.text = string.Format("{0}", number);
        }
    }
}
