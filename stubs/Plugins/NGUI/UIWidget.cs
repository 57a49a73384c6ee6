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

    // There is no art to measure here, so the current size is kept.
    public virtual void MakePixelPerfect() { }

    public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) { }

    // A changed widget rebuilds its geometry once per frame, as the panel would before drawing; nothing draws it.
    protected void LateUpdate()
    {
        if (!mChanged) return;
        mChanged = false;
        OnFill(new BetterList<Vector3>(), new BetterList<Vector2>(), new BetterList<Color32>());
    }
}
