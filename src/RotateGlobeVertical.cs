/*
 * Tilts the globe about its right axis with vertical drags, limited to a band around level, and
 * can ease to a given tilt. Drags are ignored while the eased tilt runs.
 */
using UnityEngine;

[RequireComponent(typeof(DragRecognizer))]
public class RotateGlobeVertical : MonoBehaviour
{
	public float sensitivity;

	public  float StartAngle = 0.25f;
	public float MaxAngle = 20;
	
	private bool isAnimating;
	private DragRecognizer dragRecognizer;
	Vector2 lastFingerPos;
	private float targetXRotation;

	// Use this for initialization
	void Start () 
	{
		transform.Rotate(Vector3.right, StartAngle);
		isAnimating = false;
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
		targetXRotation = locationRotation;
		isAnimating = true;
	}
	
	void FingerGestures_OnGestureEvent(DragGesture gesture)
	{
		if (gesture.State == GestureRecognitionState.Started)
		{
			lastFingerPos = gesture.StartPosition;
		}
		else if (gesture.State == GestureRecognitionState.InProgress)
		{
			if (!isAnimating)
			{
				Vector2 delta = gesture.Position - lastFingerPos;
				// The y delta is negated and scaled by 0.1 degree per pixel, so a 30 px move gives
				// 3 degrees in the opposite sign.
				float curAngle = -delta.y * 0.100f;

				transform.Rotate(Vector3.right, curAngle);
				
				// Don't rotate too low, or too high
				if (transform.eulerAngles.x > MaxAngle + (StartAngle*100))
				{
					// With the defaults the limit is 20 + 0.25*100 = 45, so an x angle ending
					// between 45 and 315 degrees is undone by rotating back the same step.
					if (transform.eulerAngles.x < 360 - MaxAngle - (StartAngle*100))
					{
						transform.Rotate(Vector3.right, -curAngle);
					}
				}
				lastFingerPos = gesture.Position;
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (isAnimating)
		{
			Vector3 currentRotation = transform.localEulerAngles;
			float angleDiff = Mathf.Abs(Mathf.DeltaAngle(currentRotation.x, targetXRotation));
			if (angleDiff > 1)
			{
				// This uses the same easing as the horizontal spin: each frame moves a deltaTime
				// fraction of the way and stops within 1 degree.
				currentRotation.x = Mathf.LerpAngle(currentRotation.x, targetXRotation, Time.deltaTime);
				transform.localEulerAngles = currentRotation;
			}
			else
			{
				isAnimating = false;
                Debug.Log("Finished vertical rotation: " + angleDiff);
			}
		}
	}
}
