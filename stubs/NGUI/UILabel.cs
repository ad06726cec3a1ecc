// Stand-in for NGUI's UILabel: keeps the text (with its [..] markup) and the font size; draws nothing.
// Links ([url=...]) are found by laying the visible characters out in fixed-width cells.
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField] protected string mText = "";
    [SerializeField] protected int mFontSize = 16;

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set { mFontSize = Mathf.Clamp(value, 0, 256); }
    }

    // The [url=...] under a world position. Characters are laid out from the top-left corner in cells of
    // fontSize/2 by fontSize, wrapping at the width and at line breaks. A point outside the label (no
    // hit on it) gives the label's first link; plain text under the point gives null.
    public string GetUrlAtPosition(Vector3 worldPos)
    {
        if (string.IsNullOrEmpty(mText) || mText.IndexOf("[url=", System.StringComparison.Ordinal) < 0) return null;
        Vector3 lp = transform.InverseTransformPoint(worldPos);
        float x = lp.x + 0.5f * mWidth;
        float y = 0.5f * mHeight - lp.y;
        if (x < 0f || y < 0f || x > mWidth || y > mHeight) return FirstUrl();

        float cellW = Mathf.Max(1f, mFontSize * 0.5f), cellH = Mathf.Max(1f, mFontSize);
        int col = Mathf.FloorToInt(x / cellW), row = Mathf.FloorToInt(y / cellH);
        int perLine = Mathf.Max(1, Mathf.FloorToInt(mWidth / cellW));
        int r = 0, c = 0;
        string url = null;
        for (int i = 0; i < mText.Length;)
        {
            string link;
            int len = NGUIText.ParseSymbol(mText, i, out link);
            if (len > 0)
            {
                if (link != null) url = link.Length > 0 ? link : null;
                i += len;
                continue;
            }
            char ch = mText[i++];
            if (ch == '\n')
            {
                ++r;
                c = 0;
                continue;
            }
            if (c >= perLine)
            {
                ++r;
                c = 0;
            }
            if (r == row && c == col) return url;
            if (r > row) return null;
            ++c;
        }
        return null;
    }

    private string FirstUrl()
    {
        for (int i = 0; i < mText.Length;)
        {
            string link;
            int len = NGUIText.ParseSymbol(mText, i, out link);
            if (len > 0 && !string.IsNullOrEmpty(link)) return link;
            i += len > 0 ? len : 1;
        }
        return null;
    }
}
