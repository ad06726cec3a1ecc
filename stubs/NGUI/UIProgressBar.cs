// Stand-in for NGUI's UIProgressBar, UISlider and UIScrollBar: a value clamped to 0..1 with onChange
// (UIProgressBar.current set), a thumb moved along the bar's widget, dragging by the touch, and
// onDragFinished when the press ends. Draws nothing.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
    public enum FillDirection
    {
        LeftToRight,
        RightToLeft,
        BottomToTop,
        TopToBottom,
    }

    public delegate void OnDragFinished();

    // The bar whose onChange is running.
    public static UIProgressBar current;

    public OnDragFinished onDragFinished;
    public Transform thumb;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    public FillDirection fillDirection = FillDirection.LeftToRight;
    [SerializeField] protected float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == mValue) return;
            mValue = v;
            UpdateThumb();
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

    private bool IsHorizontal
    {
        get { return fillDirection == FillDirection.LeftToRight || fillDirection == FillDirection.RightToLeft; }
    }

    private bool IsInverted
    {
        get { return fillDirection == FillDirection.RightToLeft || fillDirection == FillDirection.TopToBottom; }
    }

    // Puts the thumb at the value's place along the bar's own widget.
    protected void UpdateThumb()
    {
        UIWidget w = GetComponent<UIWidget>();
        if (thumb == null || w == null) return;
        Vector4 d = w.drawingDimensions;
        float f = IsInverted ? 1f - value : value;
        Vector3 world = IsHorizontal
            ? transform.TransformPoint(new Vector3(Mathf.Lerp(d.x, d.z, f), 0.5f * (d.y + d.w), 0f))
            : transform.TransformPoint(new Vector3(0.5f * (d.x + d.z), Mathf.Lerp(d.y, d.w, f), 0f));
        thumb.position = world;
    }

    // The value at the touch's world position on the bar's widget.
    protected void SetFromTouch()
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w == null) return;
        Vector4 d = w.drawingDimensions;
        Vector3 lp = transform.InverseTransformPoint(UICamera.lastWorldPosition);
        float f = IsHorizontal ? Mathf.InverseLerp(d.x, d.z, lp.x) : Mathf.InverseLerp(d.y, d.w, lp.y);
        value = IsInverted ? 1f - f : f;
    }

    protected virtual void OnPress(bool isPressed)
    {
        if (isPressed) SetFromTouch();
        else if (onDragFinished != null) onDragFinished();
    }

    protected virtual void OnDrag(Vector2 delta)
    {
        SetFromTouch();
    }
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
    [SerializeField] protected float mSize = 1f;

    // 0..1, the part of the content that is visible.
    public float barSize
    {
        get { return mSize; }
        set { mSize = Mathf.Clamp01(value); }
    }
}
