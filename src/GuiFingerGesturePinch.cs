/*
 * Zooms this transform with pinch gestures, keeping x and y scale between 1 and 2 and z at 1. It
 * steers a UIScrollView: scrolling is off between a pinch's Started and Ended states. When zoomed
 * in the view pans freely, and at scale 1 it is vertical-only and recentered horizontally. OnReset
 * restores the unzoomed state.
 */
using UnityEngine;

public class GuiFingerGesturePinch : MonoBehaviour {

    [SerializeField]
    private UIScrollView scrollView;

	public float sensitivity = 1.0f;

	void Start () {
	
	}
	
	public void OnPinch(PinchGesture pinchGesture) {
        
        // Delta times sensitivity is added to x and y, so scale 1.8, Delta 0.5 and sensitivity 1
        // give 2.3, which the clamp below cuts back to 2.
        transform.localScale += new Vector3(sensitivity * pinchGesture.Delta, sensitivity * pinchGesture.Delta);
        transform.localScale = new Vector3(Mathf.Clamp(transform.localScale.x, 1, 2), 
            Mathf.Clamp(transform.localScale.y, 1, 2), 
            1);

        if(pinchGesture.State == GestureRecognitionState.Started)
            scrollView.enabled = false;
        if(pinchGesture.State == GestureRecognitionState.Ended)
            scrollView.enabled = true;

        if (transform.localScale.x > 1)
            scrollView.movement = UIScrollView.Movement.Unrestricted;
        else
        {
            scrollView.movement = UIScrollView.Movement.Vertical;
            scrollView.transform.localPosition = new Vector3(0, scrollView.transform.localPosition.y);
        }

    }

    public void OnReset()
    {
        transform.localScale = new Vector3(1,1,1);
        scrollView.movement = UIScrollView.Movement.Vertical;
        scrollView.transform.localPosition = new Vector3(0, scrollView.transform.localPosition.y);
    }

}
