/*
 * While enabled, blocks the listed key bindings and hides the listed objects; disabling unblocks
 * those bindings and reactivates the objects, skipping null entries.
 */
using UnityEngine;

public class KeyBindingBlocker : MonoBehaviour
{
    private float _lastEnabled = 0;
    private float _lastDisabled = 0;

    /// <summary>
    /// Empty arrays by default, so an unconfigured blocker does nothing.
    /// </summary>
    public UIButtonKeyBinding[] toBlock = new UIButtonKeyBinding[0];
    public GameObject[] toDeactivate = new GameObject[0];

    public float LastEnabled { get { return _lastEnabled; } }
    public float LastDisabled { get { return _lastDisabled; } }

    void OnEnable() { Block(); }

    void OnDisable() { Unblock(); }

    private void Block()
    {
        foreach (var item in toBlock)
        {
            if (null != item)
            {
                item.Block();
            }
        }
        foreach (var item in toDeactivate)
        {
            if (null != item)
            {
                item.SetActive(false);
            }
        }
    }

    private void Unblock()
    {
        foreach (var item in toBlock)
        {
            if (null != item)
            {
                item.Unblock();
            }
        }
        foreach (var item in toDeactivate)
        {
            if (null != item)
            {
                // Objects are reactivated whether or not they were active before Block ran.
                item.SetActive(true);
            }
        }
    }
}
