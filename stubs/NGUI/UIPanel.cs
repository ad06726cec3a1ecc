// Stand-in for NGUI's UIPanel (alpha, depth, clip region), UIRoot (the list of roots and the virtual
// screen height) and UIScrollView (movement, reset to the start position). Draws nothing.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
    [SerializeField] protected int mDepth = 0;
    [SerializeField] protected Vector4 mClipRange = new Vector4(0f, 0f, 0f, 0f);
    [SerializeField] protected Vector2 mClipOffset = Vector2.zero;

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    // Centre x, y and size z, w of the clipped area in local space; a zero size means no clipping.
    public Vector4 baseClipRegion
    {
        get { return mClipRange; }
        set { mClipRange = value; }
    }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set { mClipOffset = value; }
    }

    public bool hasClipping
    {
        get { return mClipRange.z > 0f && mClipRange.w > 0f; }
    }

    // The clip area (moved by the clip offset), or without clipping the screen area around the panel.
    public override Vector3[] worldCorners
    {
        get
        {
            float cx, cy, hw, hh;
            if (hasClipping)
            {
                cx = mClipRange.x + mClipOffset.x;
                cy = mClipRange.y + mClipOffset.y;
                hw = 0.5f * mClipRange.z;
                hh = 0.5f * mClipRange.w;
            }
            else
            {
                UIRoot r = root;
                float h = r != null ? r.activeHeight : Screen.height;
                cx = mClipOffset.x;
                cy = mClipOffset.y;
                hh = 0.5f * h;
                hw = Screen.height > 0 ? hh * Screen.width / Screen.height : hh;
            }
            return new Vector3[]
            {
                transform.TransformPoint(new Vector3(cx - hw, cy - hh, 0f)),
                transform.TransformPoint(new Vector3(cx - hw, cy + hh, 0f)),
                transform.TransformPoint(new Vector3(cx + hw, cy + hh, 0f)),
                transform.TransformPoint(new Vector3(cx + hw, cy - hh, 0f)),
            };
        }
    }

    // A clipped panel fits its clip region to the anchors.
    protected override void OnAnchor()
    {
        if (!hasClipping) return;
        float left = mClipRange.x + mClipOffset.x - 0.5f * mClipRange.z, right = left + mClipRange.z;
        float bottom = mClipRange.y + mClipOffset.y - 0.5f * mClipRange.w, top = bottom + mClipRange.w;
        GetAnchoredEdges(transform, ref left, ref bottom, ref right, ref top);
        mClipRange = new Vector4(0.5f * (left + right) - mClipOffset.x, 0.5f * (bottom + top) - mClipOffset.y,
            Mathf.Max(2f, right - left), Mathf.Max(2f, top - bottom));
    }
}

public class UIRoot : MonoBehaviour
{
    public enum Scaling
    {
        PixelPerfect,
        FixedSize,
    }

    public static List<UIRoot> list = new List<UIRoot>();

    public Scaling scalingStyle = Scaling.PixelPerfect;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;

    // The height of the virtual screen, in UI units.
    public int activeHeight
    {
        get
        {
            int h = Mathf.Max(2, Screen.height);
            return Mathf.RoundToInt(h * GetPixelSizeAdjustment(h));
        }
    }

    // UI units per screen pixel for a screen of that height.
    public float GetPixelSizeAdjustment(int height)
    {
        height = Mathf.Max(2, height);
        if (scalingStyle == Scaling.FixedSize) return (float)manualHeight / height;
        if (height < minimumHeight) return (float)minimumHeight / height;
        if (height > maximumHeight) return (float)maximumHeight / height;
        return 1f;
    }

    // The virtual screen around the root, in world space.
    public Vector3[] worldCorners
    {
        get
        {
            float hh = 0.5f * activeHeight;
            float hw = Screen.height > 0 ? hh * Screen.width / Screen.height : hh;
            return new Vector3[]
            {
                transform.TransformPoint(new Vector3(-hw, -hh, 0f)),
                transform.TransformPoint(new Vector3(-hw, hh, 0f)),
                transform.TransformPoint(new Vector3(hw, hh, 0f)),
                transform.TransformPoint(new Vector3(hw, -hh, 0f)),
            };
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
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted,
    }

    public Movement movement = Movement.Horizontal;

    [System.NonSerialized] private bool mHasStart;
    [System.NonSerialized] private Vector3 mStartPosition;
    [System.NonSerialized] private Vector2 mStartOffset;

    protected virtual void Awake()
    {
        Remember();
    }

    private void Remember()
    {
        if (mHasStart) return;
        mHasStart = true;
        mStartPosition = transform.localPosition;
        UIPanel panel = GetComponent<UIPanel>();
        mStartOffset = panel != null ? panel.clipOffset : Vector2.zero;
    }

    // Back to the position the view had when it woke up (the top of its content).
    public void ResetPosition()
    {
        Remember();
        transform.localPosition = mStartPosition;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null) panel.clipOffset = mStartOffset;
    }
}
