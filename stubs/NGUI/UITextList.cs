// Stand-in for NGUI's UITextList: keeps the last paragraphs added (chat lines) and shows them, one a
// line, on its label. Draws nothing.
using System.Collections.Generic;
using UnityEngine;

public class UITextList : MonoBehaviour
{
    public UILabel textLabel;
    public int paragraphHistory = 100;

    [System.NonSerialized] protected List<string> mParagraphs = new List<string>();

    public void Clear()
    {
        mParagraphs.Clear();
        UpdateLabel();
    }

    public void Add(string text)
    {
        mParagraphs.Add(text ?? "");
        while (paragraphHistory > 0 && mParagraphs.Count > paragraphHistory) mParagraphs.RemoveAt(0);
        UpdateLabel();
    }

    protected void UpdateLabel()
    {
        if (textLabel != null) textLabel.text = string.Join("\n", mParagraphs);
    }
}
