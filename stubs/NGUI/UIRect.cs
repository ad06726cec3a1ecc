// Stand-in for NGUI's UIRect: the base of widgets and panels. Keeps the alpha and the four edge anchors,
// and moves/resizes the rectangle to its anchor targets when the anchors are updated. Draws nothing.
using UnityEngine;

public class UIRect : MonoBehaviour
{
    [System.Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative = 0f;
        public int absolute = 0;

        public AnchorPoint()
        {
        }

        public AnchorPoint(float relative)
        {
            this.relative = relative;
        }

        public void Set(float relative, float absolute)
        {
            this.relative = relative;
            this.absolute = Mathf.FloorToInt(absolute + 0.5f);
        }

        public void Set(Transform target, float relative, float absolute)
        {
            this.target = target;
            Set(relative, absolute);
        }
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    [SerializeField] protected float mAlpha = 1f;

    public virtual float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    // The nearest UIRect above this one.
    public UIRect parent
    {
        get { return transform.parent != null ? NGUITools.FindInParents<UIRect>(transform.parent) : null; }
    }

    public UIRoot root
    {
        get { return NGUITools.FindInParents<UIRoot>(transform); }
    }

    public bool isAnchored
    {
        get { return leftAnchor.target || rightAnchor.target || bottomAnchor.target || topAnchor.target; }
    }

    // World-space corners: bottom-left, top-left, top-right, bottom-right.
    public virtual Vector3[] worldCorners
    {
        get
        {
            Vector3 p = transform.position;
            return new Vector3[] { p, p, p, p };
        }
    }

    // Stretches the rectangle over the target, keeping each anchor's relative and absolute offsets.
    public void SetAnchor(Transform t)
    {
        leftAnchor.target = t;
        rightAnchor.target = t;
        bottomAnchor.target = t;
        topAnchor.target = t;
        ResetAndUpdateAnchors();
    }

    public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
    {
        Transform t = go != null ? go.transform : null;
        leftAnchor.Set(t, 0f, left);
        rightAnchor.Set(t, 1f, right);
        bottomAnchor.Set(t, 0f, bottom);
        topAnchor.Set(t, 1f, top);
        ResetAndUpdateAnchors();
    }

    public void ResetAndUpdateAnchors()
    {
        UpdateAnchors();
    }

    public void UpdateAnchors()
    {
        if (isAnchored) OnAnchor();
    }

    // Moves/resizes to the anchors; each rect kind applies the edges its own way.
    protected virtual void OnAnchor()
    {
    }

    protected virtual void Start()
    {
        ResetAndUpdateAnchors();
    }

    protected virtual void Update()
    {
        if (isAnchored) OnAnchor();
    }

    // The edge positions (left, bottom, right, top) that the anchors ask for, in the local space of
    // 'space' (null = world); an edge without a target keeps the value passed in.
    protected void GetAnchoredEdges(Transform space, ref float left, ref float bottom, ref float right, ref float top)
    {
        if (leftAnchor.target) left = Edge(leftAnchor, space, true) + leftAnchor.absolute;
        if (rightAnchor.target) right = Edge(rightAnchor, space, true) + rightAnchor.absolute;
        if (bottomAnchor.target) bottom = Edge(bottomAnchor, space, false) + bottomAnchor.absolute;
        if (topAnchor.target) top = Edge(topAnchor, space, false) + topAnchor.absolute;
    }

    private static float Edge(AnchorPoint a, Transform space, bool horizontal)
    {
        Vector3[] c = CornersOf(a.target);
        Vector3 lo = c[0], hi = c[2];
        if (space != null)
        {
            lo = space.InverseTransformPoint(lo);
            hi = space.InverseTransformPoint(hi);
        }
        return horizontal ? Mathf.Lerp(lo.x, hi.x, a.relative) : Mathf.Lerp(lo.y, hi.y, a.relative);
    }

    // World corners of an anchor target: a UIRect's rectangle, the screen area of a UIRoot, else the point.
    public static Vector3[] CornersOf(Transform t)
    {
        UIRect r = t.GetComponent<UIRect>();
        if (r != null) return r.worldCorners;
        UIRoot uiRoot = t.GetComponent<UIRoot>();
        if (uiRoot != null) return uiRoot.worldCorners;
        Vector3 p = t.position;
        return new Vector3[] { p, p, p, p };
    }
}
