// Stand-in for NGUI's UILabel (text widget), written for this project's callers.
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField] UIFont mFont;
    [SerializeField] string mText = "";

    public UIFont font
    {
        get { return mFont; }
        set { mFont = value; mChanged = true; }
    }

    public string text
    {
        get { return mText; }
        set
        {
            string t = value ?? "";
            if (t == mText) return;
            mText = t;
            mChanged = true;
        }
    }

    // No glyph data here: a character is taken as half a line wide, lines are one unit high.
    public Vector2 relativeSize
    {
        get
        {
            string[] lines = mText.Split('\n');
            int longest = 0;
            foreach (string l in lines) longest = Mathf.Max(longest, l.Length);
            return new Vector2(longest * 0.5f, lines.Length);
        }
    }
}
