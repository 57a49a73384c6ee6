/*
 * Writes formatted values into a UILabel on the same object and raises LabelTextChanged after
 * every write. A value set while no label is found is kept in _cachedText and replayed by the
 * Label setter once a non-null label is assigned.
 */
using UnityEngine;
using System;

public class HUDLabel : MonoBehaviour
{

    public UILabel Label
    {
        get
        {
            if (null == label)
            {
                // Assigning through the property, not the field, lets a cached value be replayed.
                Label = GetComponent<UILabel>();
            }
            return label;
        }
        set
        {
            label = value;

            if (_cachedText != null && value != null)
            {
                // we found cached text
                // lets recall the method now that the label is not null

                this.setText(_cachedText);
            }
        }
    }

    protected UILabel label;

    private object _cachedText;
    private void Awake()
    {
        Label = GetComponent<UILabel>();
    }

    public void setText<T>(T text)
    {
        if (Label != null)
        {
            Label.text = string.Format("{0}", text);
        }
        else
        {
            _cachedText = text;
        }

        OnLabelTextChanged(EventArgs.Empty);
    }

    public void setText<T>(T text, string format)
    {
        if (Label != null)
        {
            Label.text = string.Format(format, text);
        }
        else
        {
            // Only the value is cached, so a replay uses the plain "{0}" form, not this format.
            _cachedText = text;
        }

        OnLabelTextChanged(EventArgs.Empty);
    }

    protected virtual void OnLabelTextChanged(EventArgs e)
    {
        EventHandler handler = LabelTextChanged;
        if (handler != null)
            handler(this, e);
    }

    public event EventHandler LabelTextChanged;
}
