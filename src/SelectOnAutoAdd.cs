/*
 * Fills the navigation targets of a UIButtonKeys on this object from lists of sibling names at
 * Start. For click and each direction it tries the names in order and keeps the first sibling
 * carrying a UIButtonKeys. A target changes only when it is unset or overrite is true.
 */
using UnityEngine;

public class SelectOnAutoAdd : MonoBehaviour
{
    private UIButtonKeys buttonKeys;
    public bool overrite = false;
    public string[] OnClick = new string[0];
    public string[] OnUp = new string[0];
    public string[] OnDown = new string[0];
    public string[] OnLeft = new string[0];
    public string[] OnRight = new string[0];

    void Start()
    {
        buttonKeys = GetComponent<UIButtonKeys>();
        // Without a UIButtonKeys here nothing is assigned.
        if(null != buttonKeys)
        {
            if (buttonKeys.selectOnClick == null || overrite)
            {
                // Each failed lookup writes null, so with overrite on and no usable name an
                // existing target is cleared, while an empty list leaves it unchanged; names A and
                // B where only B has UIButtonKeys end on B.
                foreach (string item in OnClick)
                {
                    buttonKeys.selectOnClick = findButton(item);
                    if (null != buttonKeys.selectOnClick)
                    {
                        break;
                    }
                }
            }
            if (buttonKeys.selectOnUp == null || overrite)
            {
                foreach (string item in OnUp)
                {
                    buttonKeys.selectOnUp = findButton(item);
                    if (null != buttonKeys.selectOnUp)
                    {
                        break;
                    }
                }
            }
            if (buttonKeys.selectOnDown == null || overrite)
            {
                foreach (string item in OnDown)
                {
                    buttonKeys.selectOnDown = findButton(item);
                    if (null != buttonKeys.selectOnDown)
                    {
                        break;
                    }
                }
            }
            if (buttonKeys.selectOnLeft == null || overrite)
            {
                foreach (string item in OnLeft)
                {
                    buttonKeys.selectOnLeft = findButton(item);
                    if (null != buttonKeys.selectOnLeft)
                    {
                        break;
                    }
                }
            }
            if (buttonKeys.selectOnRight == null || overrite)
            {
                foreach (string item in OnRight)
                {
                    buttonKeys.selectOnRight = findButton(item);
                    if (null != buttonKeys.selectOnRight)
                    {
                        break;
                    }
                }
            }
        }
    }

    private UIButtonKeys findButton(string name)
    {
        UIButtonKeys button = null;
        // Only direct children of this object's parent are searched, so the object needs a parent;
        // a missing child or one without UIButtonKeys gives null.
        Transform t = transform.parent.FindChild(name);
        if(null != t)
        {
            button = t.GetComponent<UIButtonKeys>();
        }
        return button;
    }
}
