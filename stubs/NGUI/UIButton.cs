// Stand-in for NGUI's UIWidgetContainer, UIButtonColor (the state of the tween target) and UIButton
// (enabled state, state sprites, onClick run by the OnClick message). Draws nothing.
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}

public class UIButtonColor : UIWidgetContainer
{
    public enum State
    {
        Normal,
        Hover,
        Pressed,
        Disabled,
    }

    [System.NonSerialized] private GameObject mTweenTarget;
    [System.NonSerialized] protected State mState = State.Normal;

    // The object whose look follows the button's state (the button itself unless set).
    public GameObject tweenTarget
    {
        get { return mTweenTarget != null ? mTweenTarget : gameObject; }
        set { mTweenTarget = value; }
    }

    public virtual bool isEnabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    public virtual void SetState(State state, bool instant)
    {
        mState = state;
    }

    protected virtual void OnHover(bool isOver)
    {
        if (isEnabled) SetState(isOver ? State.Hover : State.Normal, false);
    }

    protected virtual void OnPress(bool isPressed)
    {
        if (!isEnabled) return;
        if (isPressed) SetState(State.Pressed, false);
        else SetState(UICamera.hoveredObject == gameObject ? State.Hover : State.Normal, false);
    }
}

public class UIButton : UIButtonColor
{
    // The button whose onClick is running.
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    [SerializeField] protected bool mIsEnabled = true;
    [SerializeField] protected string mNormalSprite;
    [SerializeField] protected string mHoverSprite;
    [SerializeField] protected string mPressedSprite;

    // Clickable: the component is enabled, not switched off, and its collider (if any) is enabled.
    // Setting it also switches the collider.
    public override bool isEnabled
    {
        get
        {
            if (!enabled || !mIsEnabled) return false;
            Collider col = GetComponent<Collider>();
            return col == null || col.enabled;
        }
        set
        {
            mIsEnabled = value;
            Collider col = GetComponent<Collider>();
            if (col != null) col.enabled = value;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    // The target sprite's name when not set.
    public string normalSprite
    {
        get
        {
            if (mNormalSprite == null)
            {
                UISprite sp = TargetSprite();
                if (sp != null) mNormalSprite = sp.spriteName;
            }
            return mNormalSprite;
        }
        set
        {
            mNormalSprite = value;
            if (mState == State.Normal) SetSprite(value);
        }
    }

    public string hoverSprite
    {
        get { return mHoverSprite; }
        set { mHoverSprite = value; if (mState == State.Hover) SetSprite(value); }
    }

    public string pressedSprite
    {
        get { return mPressedSprite; }
        set { mPressedSprite = value; if (mState == State.Pressed) SetSprite(value); }
    }

    public override void SetState(State state, bool instant)
    {
        string normal = normalSprite;
        base.SetState(state, instant);
        switch (state)
        {
            case State.Hover: SetSprite(string.IsNullOrEmpty(mHoverSprite) ? normal : mHoverSprite); break;
            case State.Pressed: SetSprite(string.IsNullOrEmpty(mPressedSprite) ? normal : mPressedSprite); break;
            default: SetSprite(normal); break;
        }
    }

    private UISprite TargetSprite()
    {
        GameObject target = tweenTarget;
        return target != null ? target.GetComponent<UISprite>() : null;
    }

    private void SetSprite(string sprite)
    {
        if (string.IsNullOrEmpty(sprite)) return;
        UISprite sp = TargetSprite();
        if (sp != null) sp.spriteName = sprite;
    }

    // Sent by UICamera (or the start's "click"): runs onClick with UIButton.current set.
    protected virtual void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try
        {
            EventDelegate.Execute(onClick);
        }
        finally
        {
            current = null;
        }
    }
}
