// Stand-in for NGUI's UISlider (0..1 value control), written for this project's callers.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public delegate void OnValueChange(float val);

    public OnValueChange onValueChange;
    [SerializeField] float mValue = 1f;

    // Kept within 0..1; the listeners hear only real changes.
    public float sliderValue
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == mValue) return;
            mValue = v;
            if (onValueChange != null) onValueChange(v);
        }
    }
}
