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
    /// <summary>
    /// mOuterUV stays the whole texture here, while NGUI works it out from the sprite's rectangle
    /// in its atlas.
    /// </summary>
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
}
