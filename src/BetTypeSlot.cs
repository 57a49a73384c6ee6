/*
 * Makes a difficulty bet button selectable. Awake caches its HUDButton and its colour and scale
 * effects, and finds the JoystickButton4 binding on SelectOnLeft and the JoystickButton5 binding
 * on SelectOnRight. SetActive forces the hovered look on or off. When it activates a slot, it also
 * leaves just those two neighbour bindings enabled.
 */
using UnityEngine;

public class BetTypeSlot : MonoBehaviour
{
    public int DifficultyIndex;

    private UIButtonColorEx[] _buttonColors;

    private UIButtonScaleEx[] _buttonScales;

	public GameObject SelectOnLeft;

	public GameObject SelectOnRight;

	private UIButtonKeyBinding left;

	private UIButtonKeyBinding right;

    [HideInInspector]
    public HUDButton Button;

	private void Awake()
	{
        this.Button = base.GetComponent<HUDButton>();
		this._buttonColors = base.GetComponents<UIButtonColorEx>();
		this._buttonScales = base.GetComponents<UIButtonScaleEx>();

		GetProperBindings();
	}

	/// <summary>
	/// SelectOnLeft and SelectOnRight must each carry a binding with the matching key, because
	/// SetActive(true) enables left and right. Only the first match is kept.
	/// </summary>
	private void GetProperBindings()
	{
		var comps = this.SelectOnLeft.GetComponents<UIButtonKeyBinding>();
		foreach (var c in comps)
		{
			if
				(c.PcController == KeyCode.JoystickButton4)
			{
				left = c;
				break;
			}
		}

		comps = this.SelectOnRight.GetComponents<UIButtonKeyBinding>();
		foreach (var c in comps)
		{
			if
				(c.PcController == KeyCode.JoystickButton5)
			{
				right = c;
				break;
			}
		}
	}

	/// <summary>
	/// Disables every binding on this object and on both neighbours.
	/// </summary>
	private void DisableAllKeyBindings()
	{
		var all = gameObject.GetComponents<UIButtonKeyBinding>();
		foreach (var b in all)
		{
			b.enabled = false;
		}

		all = this.SelectOnLeft.GetComponents<UIButtonKeyBinding>();
		foreach (var b in all)
		{
			b.enabled = false;
		}

		all = this.SelectOnRight.GetComponents<UIButtonKeyBinding>();
		foreach (var b in all)
		{
			b.enabled = false;
		}
	}

    /// <summary>
    /// KeepState together with ForceHover holds the hover effects while the slot is active.
    /// Deactivating only drops the look and leaves key bindings as they are.
    /// </summary>
    public void SetActive(bool active)
    {
        UIButtonScaleEx[] buttonScales = this._buttonScales;
        for (int i = 0; i < buttonScales.Length; i++)
        {
            UIButtonScaleEx buttonScale = buttonScales[i];
            buttonScale.KeepState = active;
            buttonScale.ForceHover(active);
        }
        UIButtonColorEx[] buttonColors = this._buttonColors;
        for (int j = 0; j < buttonColors.Length; j++)
        {
            UIButtonColorEx buttonColor = buttonColors[j];
            buttonColor.KeepState = active;
            buttonColor.ForceHover(active);
        }

		if (active)
		{
			DisableAllKeyBindings();

			right.enabled = active;
			left.enabled = active;
		}
    }
}
