// Stand-in for NGUI's SpringPanel (springs a scroll panel to a local position), written for this project's callers.
using System;
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
    public Vector3 target;
    public float strength = 10f;

    float lastTime;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }

    void OnEnable()
    {
        lastTime = Time.realtimeSinceStartup;
    }

    // Closes a share of the gap each frame (on real time) and snaps to the target when near;
    // the panel's clip area moves the other way so the visible window stays put.
    void Update()
    {
        float now = Time.realtimeSinceStartup, dt = now - lastTime;
        lastTime = now;
        Transform t = transform;
        Vector3 before = t.localPosition;
        Vector3 after = Vector3.Lerp(before, target, 1f - (float)Math.Exp(-strength * dt));
        if ((after - target).magnitude < 0.01f)
        {
            after = target;
            enabled = false;
        }
        t.localPosition = after;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            Vector4 cr = panel.clipRange;
            cr.x -= after.x - before.x;
            cr.y -= after.y - before.y;
            panel.clipRange = cr;
        }
    }
}
