// Stand-in for NGUI's UIInput: keeps the typed value and shows it (or the default text) on its label;
// onChange runs when the value changes, onSubmit on Submit() or Return while selected. UIInputOnGUI is
// NGUI's OnGUI keyboard helper, empty here.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    // The input whose onChange/onSubmit is running.
    public static UIInput current;
    // The selected input.
    public static UIInput selection;

    public UILabel label;
    public Color activeTextColor = Color.white;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected string mValue = "";
    [SerializeField] protected string mDefaultText;
    [System.NonSerialized] protected Color mDefaultColor = Color.white;
    [System.NonSerialized] protected bool mInitDone;

    public string value
    {
        get { return mValue; }
        set
        {
            string v = value ?? "";
            if (v == mValue) return;
            mValue = v;
            UpdateLabel();
            ExecuteOnChange();
        }
    }

    // Shown on the label while the value is empty; taken from the label's text at start.
    public string defaultText
    {
        get
        {
            Init();
            return mDefaultText;
        }
        set
        {
            Init();
            mDefaultText = value;
            UpdateLabel();
        }
    }

    public bool isSelected
    {
        get { return selection == this; }
        set
        {
            if (value)
            {
                UICamera.selectedObject = gameObject;
                OnSelect(true);
            }
            else if (selection == this)
            {
                if (UICamera.selectedObject == gameObject) UICamera.selectedObject = null;
                OnSelect(false);
            }
        }
    }

    protected void Init()
    {
        if (mInitDone || label == null) return;
        mInitDone = true;
        if (mDefaultText == null) mDefaultText = label.text;
        mDefaultColor = label.color;
    }

    protected virtual void Start()
    {
        Init();
        UpdateLabel();
    }

    protected virtual void OnDisable()
    {
        if (selection == this) OnSelect(false);
    }

    // Sent by UICamera when the selection changes.
    protected virtual void OnSelect(bool isSelected)
    {
        if (isSelected)
        {
            if (selection == this) return;
            if (selection != null) selection.OnSelect(false);
            selection = this;
        }
        else
        {
            if (selection != this) return;
            selection = null;
        }
        UpdateLabel();
    }

    protected virtual void Update()
    {
        if (selection == this && Input.GetKeyDown(KeyCode.Return)) Submit();
    }

    public void Submit()
    {
        if (current != null) return;
        current = this;
        try
        {
            EventDelegate.Execute(onSubmit);
        }
        finally
        {
            current = null;
        }
    }

    // The value in the active colour, or (empty and not selected) the default text in its own colour.
    public void UpdateLabel()
    {
        if (label == null) return;
        Init();
        if (string.IsNullOrEmpty(mValue) && selection != this)
        {
            label.text = mDefaultText ?? "";
            label.color = mDefaultColor;
        }
        else
        {
            label.text = mValue;
            label.color = activeTextColor;
        }
    }

    protected void ExecuteOnChange()
    {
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
}

public class UIInputOnGUI : MonoBehaviour
{
}
