// Stand-in for NGUI's UIWidget: a rectangle (centre pivot) with colour, alpha, size and aspect ratio,
// which follows its anchors. Draws nothing.
using UnityEngine;

public class UIWidget : UIRect
{
    public enum AspectRatioSource
    {
        Free,
        BasedOnWidth,
        BasedOnHeight,
    }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected AspectRatioSource mKeepAspect = AspectRatioSource.Free;
    [SerializeField] protected float mAspectRatio = 1f;

    public virtual int minWidth { get { return 2; } }
    public virtual int minHeight { get { return 2; } }

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { mColor.a = Mathf.Clamp01(value); }
    }

    public int width
    {
        get { return mWidth; }
        set
        {
            mWidth = Mathf.Max(value, minWidth);
            if (mKeepAspect == AspectRatioSource.BasedOnWidth) mHeight = Mathf.Max(Mathf.RoundToInt(mWidth / mAspectRatio), minHeight);
        }
    }

    public int height
    {
        get { return mHeight; }
        set
        {
            mHeight = Mathf.Max(value, minHeight);
            if (mKeepAspect == AspectRatioSource.BasedOnHeight) mWidth = Mathf.Max(Mathf.RoundToInt(mHeight * mAspectRatio), minWidth);
        }
    }

    // Width / height. With a kept aspect, setting it resizes the dependent side.
    public float aspectRatio
    {
        get { return mAspectRatio; }
        set
        {
            if (value <= 0f || float.IsNaN(value) || float.IsInfinity(value)) return;
            mAspectRatio = value;
            if (mKeepAspect == AspectRatioSource.BasedOnWidth) mHeight = Mathf.Max(Mathf.RoundToInt(mWidth / mAspectRatio), minHeight);
            else if (mKeepAspect == AspectRatioSource.BasedOnHeight) mWidth = Mathf.Max(Mathf.RoundToInt(mHeight * mAspectRatio), minWidth);
        }
    }

    // Switching to a kept aspect takes the ratio of the current size.
    public AspectRatioSource keepAspectRatio
    {
        get { return mKeepAspect; }
        set
        {
            if (mKeepAspect == value) return;
            mKeepAspect = value;
            if (value != AspectRatioSource.Free && mHeight > 0) mAspectRatio = (float)mWidth / mHeight;
        }
    }

    public Vector2 localSize
    {
        get { return new Vector2(mWidth, mHeight); }
    }

    // Left, bottom, right, top of the drawn area in local space.
    public virtual Vector4 drawingDimensions
    {
        get { return new Vector4(-0.5f * mWidth, -0.5f * mHeight, 0.5f * mWidth, 0.5f * mHeight); }
    }

    // Local corners: bottom-left, top-left, top-right, bottom-right.
    public Vector3[] localCorners
    {
        get
        {
            float x = 0.5f * mWidth, y = 0.5f * mHeight;
            return new Vector3[] { new Vector3(-x, -y, 0f), new Vector3(-x, y, 0f), new Vector3(x, y, 0f), new Vector3(x, -y, 0f) };
        }
    }

    public override Vector3[] worldCorners
    {
        get
        {
            Vector3[] c = localCorners;
            for (int i = 0; i < 4; ++i) c[i] = transform.TransformPoint(c[i]);
            return c;
        }
    }

    // Snaps the position to whole units.
    public virtual void MakePixelPerfect()
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
    }

    protected override void OnAnchor()
    {
        Transform space = transform.parent;
        Vector3 pos = transform.localPosition;
        Vector3 scale = transform.localScale;
        float sx = Mathf.Approximately(scale.x, 0f) ? 1f : scale.x;
        float sy = Mathf.Approximately(scale.y, 0f) ? 1f : scale.y;
        float left = pos.x - 0.5f * mWidth * sx, right = pos.x + 0.5f * mWidth * sx;
        float bottom = pos.y - 0.5f * mHeight * sy, top = pos.y + 0.5f * mHeight * sy;
        GetAnchoredEdges(space, ref left, ref bottom, ref right, ref top);
        int w = Mathf.Max(Mathf.RoundToInt((right - left) / sx), minWidth);
        int h = Mathf.Max(Mathf.RoundToInt((top - bottom) / sy), minHeight);
        if (mKeepAspect == AspectRatioSource.BasedOnWidth) h = Mathf.Max(Mathf.RoundToInt(w / mAspectRatio), minHeight);
        else if (mKeepAspect == AspectRatioSource.BasedOnHeight) w = Mathf.Max(Mathf.RoundToInt(h * mAspectRatio), minWidth);
        mWidth = w;
        mHeight = h;
        Vector3 np = new Vector3(0.5f * (left + right), 0.5f * (bottom + top), pos.z);
        if (np != pos) transform.localPosition = np;
    }
}
