// Stand-in for NGUI's UITweener (base of the tweens: timing, direction, style, finish callback), written for this project's callers.
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public delegate void OnFinished(UITweener tween);

    public OnFinished onFinished;
    public Style style = Style.Once;
    public float duration = 1f;
    public int tweenGroup;

    float factor;
    float direction = 1f;
    float lastTime;

    // The value at factor 0 (from) .. 1 (to).
    protected abstract void Apply(float f);

    public void Play()
    {
        Play(true);
    }

    public void Play(bool forward)
    {
        direction = forward ? 1f : -1f;
        enabled = true;
    }

    public void Reset()
    {
        factor = direction < 0f ? 1f : 0f;
        Apply(factor);
    }

    public void Toggle()
    {
        direction = factor > 0f ? -1f : 1f;
        enabled = true;
    }

    protected static T Prepare<T>(GameObject go, float duration) where T : UITweener
    {
        T t = go.GetComponent<T>();
        if (t == null) t = go.AddComponent<T>();
        t.duration = duration;
        t.factor = 0f;
        t.direction = 1f;
        t.enabled = true;
        return t;
    }

    // A tween begun with no duration jumps to its end at once.
    protected T Launch<T>() where T : UITweener
    {
        if (duration <= 0f)
        {
            factor = 1f;
            Apply(1f);
            enabled = false;
        }
        return (T)this;
    }

    protected void OnEnable()
    {
        lastTime = Time.realtimeSinceStartup;
    }

    // Runs on real time, so a paused game (timeScale 0) still animates its UI.
    protected void Update()
    {
        float now = Time.realtimeSinceStartup, dt = now - lastTime;
        lastTime = now;
        factor += duration > 0f ? direction * dt / duration : direction;
        if (style == Style.Loop)
        {
            if (factor > 1f || factor < 0f) factor -= (float)Math.Floor(factor);
        }
        else if (style == Style.PingPong && (factor > 1f || factor < 0f))
        {
            factor = Mathf.Clamp01(factor > 1f ? 2f - factor : -factor);
            direction = -direction;
        }

        if (style == Style.Once && (factor > 1f || factor < 0f))
        {
            factor = Mathf.Clamp01(factor);
            Apply(factor);
            if (onFinished != null) onFinished(this);
            // A callback may have turned the tween round (Toggle, Play); then it keeps running.
            if ((factor == 1f && direction > 0f) || (factor == 0f && direction < 0f)) enabled = false;
        }
        else Apply(factor);
    }
}
