// Stand-in for NGUI's example script ChatInput (with the appendString the game reads): on submit of
// the UIInput on the same object it adds "appendString + text" to textList and then empties the input.
using UnityEngine;

[RequireComponent(typeof(UIInput))]
public class ChatInput : MonoBehaviour
{
    public UITextList textList;

    // Put in front of each line this player sends (the lobby sets the coloured player name here).
    public string appendString = "";

    private UIInput mInput;
    private bool mClear;

    private void Start()
    {
        mInput = GetComponent<UIInput>();
        if (mInput != null) mInput.onSubmit.Add(new EventDelegate(OnSubmit));
    }

    public void OnSubmit()
    {
        if (mInput == null || textList == null) return;
        string text = NGUIText.StripSymbols(mInput.value);
        if (string.IsNullOrEmpty(text)) return;
        textList.Add(appendString + text);
        // Emptied after this frame, so other submit handlers still read what was typed.
        mClear = true;
    }

    private void LateUpdate()
    {
        if (!mClear) return;
        mClear = false;
        mInput.value = "";
        mInput.isSelected = false;
    }
}
