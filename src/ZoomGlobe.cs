/*
 * Moves the camera along its forward axis with pinch gestures, bounded by its local x position. It
 * can also animate toward minDistance on request.
 */
using UnityEngine;

[RequireComponent(typeof(PinchRecognizer))]
public class ZoomGlobe : MonoBehaviour {

	public float minDistance = 100;
	public float maxDistance = 1000;

	public float sensitivity;

	private bool isAnimating;
	private PinchRecognizer pinchRecognizer;

	// Use this for initialization
	void Start () 
	{
		isAnimating = false;
	}

	void OnEnable()
	{
        pinchRecognizer = GetComponent<PinchRecognizer>();
        pinchRecognizer.OnGesture += FingerGestures_OnPinchMove;
	}
	
	void OnDisable()
	{
        pinchRecognizer.OnGesture -= FingerGestures_OnPinchMove;
	}


	void FingerGestures_OnPinchMove(PinchGesture gesture)
	{
		if (gesture.Delta > 0)
		{
			// The bound is checked before the move, so a single pinch step can pass minDistance or
			// maxDistance.
			if (transform.localPosition.x > minDistance)
			{
				transform.position += transform.forward * gesture.Delta*sensitivity;
			}
		}
		else
		{
			if (transform.localPosition.x < maxDistance)
			{
				transform.position += transform.forward * gesture.Delta * sensitivity;
			}
		}
	}
	
	public void AnimateToLocation()
	{
		isAnimating = true;
	}

	// Update is called once per frame
	void Update()
	{
		if (isAnimating)
		{
			if (transform.localPosition.x > minDistance)
			{
				// Each frame steps along forward by a tenth of (localPosition.z - minDistance)
				// times deltaTime; animation stops once x is at or below minDistance.
				transform.position -= transform.forward * (transform.localPosition.z - minDistance) * Time.deltaTime * 0.10f;
			}
			else
			{
				isAnimating = false;
			}
		}
	}
}
