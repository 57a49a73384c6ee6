// Stand-in for NGUI's UIWidget (base of every drawn UI element), written for this project's callers.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [SerializeField] protected Color mColor = Color.white;
    protected bool mChanged = true;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; mChanged = true; }
    }

    public float alpha
    {
        get { return mColor.a; }
        set { Color c = mColor; c.a = value; color = c; }
    }

    public Transform cachedTransform { get { return transform; } }

    // Size in local units before the transform's scale (1 x 1 for a plain quad).
    public virtual Vector2 relativeSize { get { return new Vector2(1f, 1f); } }

    // Geometry made by the last rebuild (OnFill), for whoever inspects what would be drawn.
    public BetterList<Vector3> verts { get; private set; }
    public BetterList<Vector2> uvs { get; private set; }
    public BetterList<Color32> cols { get; private set; }

    // There is no art to measure here, so the current size is kept.
    public virtual void MakePixelPerfect() { }

    public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) { }

    // A changed widget rebuilds its geometry once per frame, as the panel would before drawing.
    protected void LateUpdate()
    {
        if (!mChanged) return;
        mChanged = false;
        var v = new BetterList<Vector3>();
        var u = new BetterList<Vector2>();
        var c = new BetterList<Color32>();
        OnFill(v, u, c);
        verts = v;
        uvs = u;
        cols = c;
    }
}
