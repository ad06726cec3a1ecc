// Stand-in for FingerGestures' per-finger events and detectors: FingerDownDetector, FingerUpDetector and
// FingerMotionDetector read UnityEngine.Input each frame (touches, else mouse button 0 as finger 0) and
// send OnFingerDown / OnFingerUp / OnFingerMove / OnFingerStationary with the event to their object.
using UnityEngine;

/// <summary>
/// The events carry no finger, position or other data in this stub, while FingerGestures' events
/// report the finger and its position. Handlers here learn only which message arrived.
/// </summary>
public class FingerEvent
{
}

public class FingerDownEvent : FingerEvent
{
}

public class FingerUpEvent : FingerEvent
{
}

public class FingerMotionEvent : FingerEvent
{
}

public abstract class FingerDetector : MonoBehaviour
{
    public bool UseSendMessage = true;
    public const int MaxFingers = 5;

    protected readonly bool[] down = new bool[MaxFingers];
    protected readonly Vector2[] positions = new Vector2[MaxFingers];

    protected void Send(string message, FingerEvent e)
    {
        if (UseSendMessage)
        {
            gameObject.SendMessage(message, e, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void Update()
    {
        var now = new bool[MaxFingers];
        var pos = new Vector2[MaxFingers];
        int n = Input.touchCount;
        if (n > 0)
        {
            for (int i = 0; i < n; i++)
            {
                Touch t = Input.GetTouch(i);
                int id = Mathf.Clamp(t.fingerId, 0, MaxFingers - 1);
                now[id] = true;
                pos[id] = t.position;
            }
        }
        else if (Input.GetMouseButton(0))
        {
            Vector3 m = Input.mousePosition;
            now[0] = true;
            pos[0] = new Vector2(m.x, m.y);
        }
        for (int i = 0; i < MaxFingers; i++)
        {
            Detect(i, now[i], pos[i]);
            down[i] = now[i];
            if (now[i])
            {
                positions[i] = pos[i];
            }
        }
    }

    /// <summary>Called for every finger slot each frame, before the slot's stored state is updated.</summary>
    protected abstract void Detect(int finger, bool isDown, Vector2 position);
}

public class FingerDownDetector : FingerDetector
{
    protected override void Detect(int finger, bool isDown, Vector2 position)
    {
        if (isDown && !down[finger])
        {
            Send("OnFingerDown", new FingerDownEvent());
        }
    }
}

public class FingerUpDetector : FingerDetector
{
    protected override void Detect(int finger, bool isDown, Vector2 position)
    {
        if (!isDown && down[finger])
        {
            Send("OnFingerUp", new FingerUpEvent());
        }
    }
}

public class FingerMotionDetector : FingerDetector
{
    protected override void Detect(int finger, bool isDown, Vector2 position)
    {
        if (isDown && down[finger])
        {
            bool moving = position != positions[finger];
            Send(moving ? "OnFingerMove" : "OnFingerStationary", new FingerMotionEvent());
        }
    }
}
