// Stand-in for FingerGestures' gesture data classes (Gesture, ContinuousGesture, DiscreteGesture, Drag/
// Pinch/Tap/LongPress gestures) and their state enums. PinchGesture carries this project's settable
// SetDelta/SetPosition, used to make a pinch from keyboard zoom.
using UnityEngine;

public enum GestureRecognitionState
{
    Ready,
    Started,
    InProgress,
    Failed,
    Ended,
    Recognized = Ended,
}

public enum ContinuousGesturePhase
{
    None,
    Started,
    Updated,
    Ended,
}

public abstract class Gesture
{
    public Vector2 Position;
    public Vector2 StartPosition;
    public GestureRecognitionState State = GestureRecognitionState.Ready;
}

public abstract class DiscreteGesture : Gesture
{
}

public abstract class ContinuousGesture : Gesture
{
    public ContinuousGesturePhase Phase
    {
        get
        {
            switch (State)
            {
                case GestureRecognitionState.Started: return ContinuousGesturePhase.Started;
                case GestureRecognitionState.InProgress: return ContinuousGesturePhase.Updated;
                case GestureRecognitionState.Ended:
                case GestureRecognitionState.Failed: return ContinuousGesturePhase.Ended;
                default: return ContinuousGesturePhase.None;
            }
        }
    }
}

public class DragGesture : ContinuousGesture
{
}

public class PinchGesture : ContinuousGesture
{
    /// <summary>Change of the gap between the two fingers since the last event (positive = apart).</summary>
    public float Delta;

    public float SetDelta
    {
        set { Delta = value; }
    }

    public Vector2 SetPosition
    {
        set { Position = value; }
    }
}

public class TapGesture : DiscreteGesture
{
}

public class LongPressGesture : DiscreteGesture
{
}
