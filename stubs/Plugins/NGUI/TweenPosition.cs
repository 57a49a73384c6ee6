// Stand-in for NGUI's TweenPosition (moves a transform locally), written for this project's callers.
using UnityEngine;

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Apply(float f)
    {
        transform.localPosition = Vector3.Lerp(from, to, f);
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition t = Prepare<TweenPosition>(go, duration);
        t.from = go.transform.localPosition;
        t.to = pos;
        return t.Launch<TweenPosition>();
    }
}
