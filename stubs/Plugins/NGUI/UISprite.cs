// Stand-in for NGUI's UISprite (atlas sprite widget, also the filled/sliced/tiled kinds), written for this project's callers.
using UnityEngine;

public class UISprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled }
    public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }

    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName = "";
    [SerializeField] Type mType = Type.Simple;
    [SerializeField] protected FillDirection mFillDirection = FillDirection.Radial360;
    [SerializeField] protected float mFillAmount = 1f;
    [SerializeField] protected bool mInvert;
    protected Rect mOuterUV = new Rect(0f, 0f, 1f, 1f);

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set { mAtlas = value; mChanged = true; }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; mChanged = true; }
    }

    public virtual Type type
    {
        get { return mType; }
        set { mType = value; mChanged = true; }
    }

    public FillDirection fillDirection
    {
        get { return mFillDirection; }
        set { mFillDirection = value; mChanged = true; }
    }

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); mChanged = true; }
    }

    // One quad over the sprite's UV rect; a filled sprite is cut along x or y (radial fills stay whole).
    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        float x1 = 1f, y1 = -1f, u1 = mOuterUV.xMax, v0 = mOuterUV.yMin;
        if (type == Type.Filled)
        {
            if (mFillAmount < 0.001f) return;
            if (mFillDirection == FillDirection.Horizontal)
            {
                x1 = mFillAmount;
                u1 = mOuterUV.xMin + mOuterUV.width * mFillAmount;
            }
            else if (mFillDirection == FillDirection.Vertical)
            {
                y1 = -mFillAmount;
                v0 = mOuterUV.yMax - mOuterUV.height * mFillAmount;
            }
        }
        Color32 c = color;
        verts.Add(new Vector3(0f, 0f, 0f)); uvs.Add(new Vector2(mOuterUV.xMin, mOuterUV.yMax)); cols.Add(c);
        verts.Add(new Vector3(x1, 0f, 0f)); uvs.Add(new Vector2(u1, mOuterUV.yMax)); cols.Add(c);
        verts.Add(new Vector3(x1, y1, 0f)); uvs.Add(new Vector2(u1, v0)); cols.Add(c);
        verts.Add(new Vector3(0f, y1, 0f)); uvs.Add(new Vector2(mOuterUV.xMin, v0)); cols.Add(c);
    }
}
