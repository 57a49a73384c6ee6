// Stand-in for NGUI's TweenAlpha (fades a widget), written for this project's callers.
using UnityEngine;

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    UIWidget Widget
    {
        get
        {
            UIWidget w = GetComponent<UIWidget>();
            return w != null ? w : GetComponentInChildren<UIWidget>();
        }
    }

    protected override void Apply(float f)
    {
        UIWidget w = Widget;
        if (w != null) w.alpha = Mathf.Lerp(from, to, f);
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha t = Prepare<TweenAlpha>(go, duration);
        UIWidget w = t.Widget;
        t.from = w != null ? w.alpha : 1f;
        t.to = alpha;
        return t.Launch<TweenAlpha>();
    }
}
