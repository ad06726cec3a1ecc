// Stand-in for FingerGestures' gesture recognizers (Drag, Pinch, Tap, LongPress): MonoBehaviours that
// read UnityEngine.Input every frame (touches, else mouse button 0 as one finger; the mouse wheel
// emulates a pinch), raise OnGesture and send the gesture's message (OnDrag, OnPinch, OnTap,
// OnLongPress) to their object.
using UnityEngine;

internal static class FingerInput
{
    /// <summary>Number of fingers down and the position of the first two.</summary>
    public static int Read(out Vector2 p0, out Vector2 p1)
    {
        p0 = p1 = Vector2.zero;
        int n = Input.touchCount;
        if (n > 0)
        {
            p0 = Input.GetTouch(0).position;
            if (n > 1)
            {
                p1 = Input.GetTouch(1).position;
            }
            return n;
        }
        if (Input.GetMouseButton(0))
        {
            Vector3 m = Input.mousePosition;
            p0 = new Vector2(m.x, m.y);
            return 1;
        }
        return 0;
    }
}

public abstract class GestureRecognizer<T> : MonoBehaviour where T : Gesture, new()
{
    public delegate void GestureEventHandler(T gesture);

    public event GestureEventHandler OnGesture;

    public bool UseSendMessage = true;
    public string EventMessageName;
    /// <summary>How far (pixels) a finger may move before a press stops counting as stationary.</summary>
    public float MoveTolerance = 20f;

    protected abstract string DefaultMessageName { get; }

    protected void Raise(T gesture)
    {
        if (OnGesture != null)
        {
            OnGesture(gesture);
        }
        if (UseSendMessage)
        {
            // The message always goes to this recognizer's own object. FingerGestures also lets an
            // EventMessageTarget object receive it, which this stub does not offer.
            gameObject.SendMessage(string.IsNullOrEmpty(EventMessageName) ? DefaultMessageName : EventMessageName, gesture, SendMessageOptions.DontRequireReceiver);
        }
    }

    protected T Make(GestureRecognitionState state, Vector2 start, Vector2 position)
    {
        var g = new T();
        g.State = state;
        g.StartPosition = start;
        g.Position = position;
        return g;
    }
}

public class DragRecognizer : GestureRecognizer<DragGesture>
{
    private bool down;
    private Vector2 downPos;
    private Vector2 last;
    private DragGesture gesture;

    protected override string DefaultMessageName
    {
        get { return "OnDrag"; }
    }

    private void Update()
    {
        Vector2 pos, p1;
        int n = FingerInput.Read(out pos, out p1);
        if (n == 1)
        {
            if (!down)
            {
                down = true;
                downPos = last = pos;
            }
            else if (gesture == null)
            {
                if ((pos - downPos).magnitude > MoveTolerance)
                {
                    gesture = Make(GestureRecognitionState.Started, downPos, pos);
                    last = pos;
                    Raise(gesture);
                }
            }
            else if (pos != last)
            {
                gesture.Position = last = pos;
                gesture.State = GestureRecognitionState.InProgress;
                Raise(gesture);
            }
            return;
        }
        if (gesture != null)
        {
            gesture.Position = last;
            gesture.State = GestureRecognitionState.Ended;
            Raise(gesture);
        }
        gesture = null;
        down = false;
    }
}

public class PinchRecognizer : GestureRecognizer<PinchGesture>
{
    /// <summary>Gap change (pixels) before a two-finger press counts as a pinch.</summary>
    public float MinDistance = 5f;
    /// <summary>Pinch delta for one unit of the "Mouse ScrollWheel" axis.</summary>
    public float WheelScale = 100f;

    private bool tracking;
    private float startGap;
    private float lastGap;
    private PinchGesture gesture;

    protected override string DefaultMessageName
    {
        get { return "OnPinch"; }
    }

    private void Update()
    {
        Vector2 p0, p1;
        int n = FingerInput.Read(out p0, out p1);
        if (n >= 2)
        {
            float gap = Vector2.Distance(p0, p1);
            Vector2 mid = (p0 + p1) * 0.5f;
            if (!tracking)
            {
                tracking = true;
                startGap = lastGap = gap;
            }
            else if (gesture == null)
            {
                if (Mathf.Abs(gap - startGap) >= MinDistance)
                {
                    gesture = Make(GestureRecognitionState.Started, mid, mid);
                    Emit(gap, mid);
                }
            }
            else if (gap != lastGap)
            {
                gesture.State = GestureRecognitionState.InProgress;
                Emit(gap, mid);
            }
            return;
        }
        tracking = false;

        float axis = Input.GetAxis("Mouse ScrollWheel");
        if (axis != 0f)
        {
            Vector3 m = Input.mousePosition;
            var at = new Vector2(m.x, m.y);
            if (gesture == null)
            {
                gesture = Make(GestureRecognitionState.Started, at, at);
            }
            else
            {
                gesture.State = GestureRecognitionState.InProgress;
            }
            gesture.Position = at;
            gesture.Delta = axis * WheelScale;
            Raise(gesture);
            return;
        }
        if (gesture != null)
        {
            gesture.Delta = 0f;
            gesture.State = GestureRecognitionState.Ended;
            Raise(gesture);
        }
        gesture = null;
    }

    private void Emit(float gap, Vector2 mid)
    {
        gesture.Delta = gap - lastGap;
        gesture.Position = mid;
        lastGap = gap;
        Raise(gesture);
    }
}

public class TapRecognizer : GestureRecognizer<TapGesture>
{
    /// <summary>Longest press (seconds) that still counts as a tap.</summary>
    public float MaxDuration = 0.5f;

    private bool down;
    private bool failed;
    private float downTime;
    private Vector2 downPos;
    private Vector2 last;

    protected override string DefaultMessageName
    {
        get { return "OnTap"; }
    }

    private void Update()
    {
        Vector2 pos, p1;
        int n = FingerInput.Read(out pos, out p1);
        if (n > 0)
        {
            if (!down)
            {
                down = true;
                failed = false;
                downTime = Time.realtimeSinceStartup;
                downPos = pos;
            }
            if (n > 1 || (pos - downPos).magnitude > MoveTolerance)
            {
                failed = true;
            }
            last = pos;
            return;
        }
        if (down && !failed && Time.realtimeSinceStartup - downTime <= MaxDuration)
        {
            Raise(Make(GestureRecognitionState.Recognized, downPos, last));
        }
        down = false;
    }
}

public class LongPressRecognizer : GestureRecognizer<LongPressGesture>
{
    /// <summary>How long (seconds) a finger must stay down and still.</summary>
    public float Duration = 1f;

    private bool down;
    private bool done;
    private float downTime;
    private Vector2 downPos;

    protected override string DefaultMessageName
    {
        get { return "OnLongPress"; }
    }

    private void Update()
    {
        Vector2 pos, p1;
        int n = FingerInput.Read(out pos, out p1);
        if (n != 1)
        {
            down = false;
            return;
        }
        if (!down)
        {
            down = true;
            done = false;
            downTime = Time.realtimeSinceStartup;
            downPos = pos;
        }
        if ((pos - downPos).magnitude > MoveTolerance)
        {
            done = true;
        }
        if (!done && Time.realtimeSinceStartup - downTime >= Duration)
        {
            done = true;
            Raise(Make(GestureRecognitionState.Recognized, downPos, pos));
        }
    }
}
