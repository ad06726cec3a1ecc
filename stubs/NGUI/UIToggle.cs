// Stand-in for NGUI's UIToggle: an on/off value; toggles of the same non-zero group are exclusive.
// onChange runs with UIToggle.current set; an OnClick message flips it. Draws nothing.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
    // The enabled toggles.
    public static BetterList<UIToggle> list = new BetterList<UIToggle>();
    // The toggle whose onChange is running.
    public static UIToggle current;

    public int group = 0;
    public bool optionCanBeNone = false;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected bool mIsActive;

    // The first enabled toggle of the group that is on.
    public static UIToggle GetActiveToggle(int group)
    {
        for (int i = 0; i < list.size; ++i)
        {
            UIToggle t = list.buffer[i];
            if (t != null && t.group == group && t.mIsActive) return t;
        }
        return null;
    }

    // Setting it off is refused for a group member unless the group may be left with none on.
    public bool value
    {
        get { return mIsActive; }
        set
        {
            if (group == 0 || value || optionCanBeNone) Set(value);
        }
    }

    public bool isColliderEnabled
    {
        get
        {
            Collider col = GetComponent<Collider>();
            return col == null || col.enabled;
        }
    }

    public void Set(bool state)
    {
        if (mIsActive == state) return;
        if (state && group != 0)
        {
            UIToggle[] all = list.ToArray();
            for (int i = 0; i < all.Length; ++i)
            {
                if (all[i] != null && all[i] != this && all[i].group == group) all[i].Set(false);
            }
        }
        mIsActive = state;
        if (current != null) return;
        current = this;
        try
        {
            EventDelegate.Execute(onChange);
        }
        finally
        {
            current = null;
        }
    }

    protected virtual void OnEnable()
    {
        if (!list.Contains(this)) list.Add(this);
    }

    protected virtual void OnDisable()
    {
        list.Remove(this);
    }

    protected virtual void OnClick()
    {
        if (enabled && isColliderEnabled) value = !value;
    }
}
