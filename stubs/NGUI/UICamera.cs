// Stand-in for NGUI's UICamera: turns the engine's mouse input into NGUI's messages. Each frame the
// first enabled UICamera raycasts (Physics.Raycast against the colliders on its camera's layers) under
// the mouse, keeps hoveredObject/lastHit/lastWorldPosition, and sends OnHover, OnPress, OnSelect,
// OnClick, OnDragStart/OnDrag/OnDragEnd to the objects hit (fallThrough when nothing is hit).
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 lastPos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public GameObject last;
        public GameObject pressed;
        public GameObject dragged;
        public bool dragStarted;
    }

    // The enabled UI cameras; the first one handles the input.
    public static BetterList<UICamera> list = new BetterList<UICamera>();
    // The mouse's state (never null here, so handlers may use it outside of an event too).
    public static MouseOrTouch currentTouch = new MouseOrTouch();
    // Gets the events that hit no collider.
    public static GameObject fallThrough;
    public static GameObject hoveredObject;
    public static RaycastHit lastHit;
    public static Vector2 lastTouchPosition = Vector2.zero;
    public static Vector3 lastWorldPosition = Vector3.zero;

    private static GameObject mSelected;

    public bool useMouse = true;
    // Screen pixels the mouse must move while pressed before a drag starts.
    public float mouseDragThreshold = 4f;

    public Camera cachedCamera
    {
        get { return GetComponent<Camera>(); }
    }

    // The camera of the first UICamera.
    public static Camera mainCamera
    {
        get
        {
            for (int i = 0; i < list.size; ++i)
            {
                if (list.buffer[i] != null) return list.buffer[i].cachedCamera;
            }
            return null;
        }
    }

    // Setting it sends OnSelect(false) to the old object and OnSelect(true) to the new one.
    public static GameObject selectedObject
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value) return;
            GameObject old = mSelected;
            mSelected = value;
            Notify(old, "OnSelect", false);
            Notify(value, "OnSelect", true);
        }
    }

    // Raycasts from each UI camera through the screen position; on a hit, sets lastHit, hoveredObject and
    // lastWorldPosition.
    public static bool Raycast(Vector3 inPos)
    {
        for (int i = 0; i < list.size; ++i)
        {
            UICamera cam = list.buffer[i];
            if (cam == null || !cam.enabled || !cam.gameObject.activeInHierarchy) continue;
            Camera c = cam.cachedCamera;
            if (c == null) continue;
            Ray ray = c.ScreenPointToRay(inPos);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, float.PositiveInfinity, c.cullingMask))
            {
                lastHit = hit;
                lastWorldPosition = hit.point;
                hoveredObject = hit.collider.gameObject;
                return true;
            }
        }
        return false;
    }

    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null || !go.activeInHierarchy) return;
        go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    protected virtual void OnEnable()
    {
        if (!list.Contains(this)) list.Add(this);
    }

    protected virtual void OnDisable()
    {
        list.Remove(this);
    }

    protected virtual void Update()
    {
        if (!useMouse || list.size == 0 || list.buffer[0] != this) return;
        ProcessMouse();
    }

    private void ProcessMouse()
    {
        MouseOrTouch m = currentTouch;
        Vector3 mp = Input.mousePosition;
        Vector2 pos = new Vector2(mp.x, mp.y);
        m.lastPos = m.pos;
        m.pos = pos;
        m.delta = pos - m.lastPos;
        lastTouchPosition = pos;

        GameObject hit = Raycast(pos) ? hoveredObject : fallThrough;
        hoveredObject = hit;

        bool down = Input.GetMouseButtonDown(0);
        bool up = Input.GetMouseButtonUp(0);
        bool held = Input.GetMouseButton(0);

        if (!held && !down && !up && m.last != hit)
        {
            Notify(m.last, "OnHover", false);
            m.last = hit;
            Notify(hit, "OnHover", true);
        }
        if (down)
        {
            m.pressed = hit;
            m.dragged = null;
            m.dragStarted = false;
            m.totalDelta = Vector2.zero;
            Notify(hit, "OnPress", true);
            selectedObject = hit;
        }
        else if (held && m.pressed != null && m.delta.sqrMagnitude > 0f)
        {
            m.totalDelta += m.delta;
            if (!m.dragStarted && m.totalDelta.magnitude > mouseDragThreshold)
            {
                m.dragStarted = true;
                m.dragged = m.pressed;
                Notify(m.dragged, "OnDragStart", null);
            }
            if (m.dragStarted) Notify(m.dragged != null ? m.dragged : m.pressed, "OnDrag", m.delta);
        }
        if (up)
        {
            if (m.dragStarted) Notify(m.dragged, "OnDragEnd", null);
            GameObject pressed = m.pressed;
            Notify(pressed, "OnPress", false);
            if (pressed != null && pressed == hit && !m.dragStarted) Notify(pressed, "OnClick", null);
            m.pressed = null;
            m.dragged = null;
            m.dragStarted = false;
        }
    }
}
