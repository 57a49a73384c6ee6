// Stand-in for NGUI's TweenScale (scales a transform), written for this project's callers.
using UnityEngine;

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void Apply(float f)
    {
        transform.localScale = Vector3.Lerp(from, to, f);
    }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale t = Prepare<TweenScale>(go, duration);
        t.from = go.transform.localScale;
        t.to = scale;
        return t.Launch<TweenScale>();
    }
}
