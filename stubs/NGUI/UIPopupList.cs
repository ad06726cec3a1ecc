// Stand-in for NGUI's UIPopupList: a list of items (with optional data); setting the value chooses an
// item and runs onChange with UIPopupList.current set. Nothing opens on screen.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : UIWidgetContainer
{
    // The list whose onChange is running.
    public static UIPopupList current;

    public List<string> items = new List<string>();
    public List<object> itemData = new List<object>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected string mSelectedItem;
    [System.NonSerialized] private bool mExecuting;

    // Setting it (even to the same item) runs onChange; null is ignored.
    public string value
    {
        get { return mSelectedItem; }
        set
        {
            if (value == null) return;
            mSelectedItem = value;
            TriggerCallbacks();
        }
    }

    // The data stored with the chosen item.
    public object data
    {
        get
        {
            int i = items.IndexOf(mSelectedItem);
            return i >= 0 && i < itemData.Count ? itemData[i] : null;
        }
    }

    protected void TriggerCallbacks()
    {
        if (mExecuting) return;
        mExecuting = true;
        UIPopupList before = current;
        current = this;
        try
        {
            EventDelegate.Execute(onChange);
        }
        finally
        {
            current = before;
            mExecuting = false;
        }
    }

    // With nothing chosen yet, the first item is chosen.
    protected virtual void Start()
    {
        if (string.IsNullOrEmpty(mSelectedItem) && items.Count > 0) value = items[0];
    }
}
