/*
 * Spins the globe about its up axis in one of four states: automatic spin, user drag, an eased
 * turn to a chosen location, and resting there. Drag gestures rotate both the globe and the
 * skybox. GoToLocation starts the eased turn, which Update advances each frame. Drags are ignored
 * until that turn reaches its target.
 */
using UnityEngine;

[RequireComponent(typeof(DragRecognizer))]
public class RotateGlobeHorizontal : MonoBehaviour
{
    public Transform skybox;
    public State state;
    private float accumulatedRotation;
	private float targetYRotation;
    public float rotationSpeed;
    private DragRecognizer dragRecognizer;
    Vector2 lastFingerPos;

    void Start()
    {
        accumulatedRotation = 0;
        state = State.AutoSpin;
    }

    void OnEnable()
    {
        dragRecognizer = GetComponent<DragRecognizer>();
        dragRecognizer.OnGesture += FingerGestures_OnGestureEvent;
    }

    void OnDisable()
    {
        dragRecognizer.OnGesture -= FingerGestures_OnGestureEvent;
    }

    public void GoToLocation(float locationRotation)
    {
        state = State.AnimateToLocation;
		targetYRotation = locationRotation;
		if (accumulatedRotation > Mathf.PI*2 || accumulatedRotation < -Mathf.PI*2)
		{
			accumulatedRotation = accumulatedRotation % (Mathf.PI * 2);
		}
        accumulatedRotation = locationRotation;
    }

    void FingerGestures_OnGestureEvent(DragGesture gesture)
    {
        if (gesture.State == GestureRecognitionState.Started)
        {
            // Starting from the touch-down point makes the first in-progress delta measure the
            // whole initial movement.
            lastFingerPos = gesture.StartPosition;
        }
        else if (gesture.State == GestureRecognitionState.InProgress)
        {
            // During AnimateToLocation dragging is ignored; otherwise each pixel of horizontal
            // movement turns 0.1 degree, so 40 px turns 4 degrees.
            if (state != State.AnimateToLocation)
            {
                Vector2 delta = gesture.Position - lastFingerPos;
                state = State.UserControl;
                float curAngle = delta.x * 0.100f;
                accumulatedRotation += curAngle;
                transform.Rotate(Vector3.up, curAngle);
                // The skybox turns about its own forward axis by the same angle so it follows the
                // globe.
                skybox.transform.Rotate(Vector3.forward, curAngle);
                lastFingerPos = gesture.Position;
            }
        }
        else if (gesture.State == GestureRecognitionState.Ended)
        {
            // Releasing returns to auto spin, which includes a drag that began from the OnLocation
            // state.
            if (state != State.AnimateToLocation) 
            {
                state = State.AutoSpin;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (state == State.AutoSpin)
        {

            float curAngle = rotationSpeed * Time.deltaTime;
            accumulatedRotation += curAngle;
            transform.Rotate(Vector3.up, curAngle);

        }
        else if (state == State.AnimateToLocation)
        {
            Vector3 currentRotation = transform.localEulerAngles;
			float angleDiff = Mathf.Abs(Mathf.DeltaAngle(currentRotation.y, targetYRotation));
			if (angleDiff > 1)
			{
				// With t = deltaTime, each frame covers that fraction of the remaining gap (about
				// 1/60 at 60 fps), easing out until the gap is within 1 degree.
				currentRotation.y = Mathf.LerpAngle(currentRotation.y, targetYRotation, Time.deltaTime);
				transform.localEulerAngles = currentRotation;
			}
			else
			{
				state = State.OnLocation;
                Debug.Log("Finished horizontal rotation: " + angleDiff);
			}
        }
    }
}
