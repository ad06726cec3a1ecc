/*
 * Rotates a hud marker to an oil angle, in degrees about z, and fades it out or back in with its
 * UITweener.
 */
using UnityEngine;

public class DrillOilAngleGUI : MonoBehaviour {

	public float OilAngle {
		set {
			transform.localRotation = Quaternion.Euler(0, 0, value);
		}
	}

	public void Hide()
	{
		UITweener opacity = gameObject.GetComponent<UITweener>();
		opacity.ResetToBeginning();
		opacity.PlayForward();
	}

	public void Show()
	{
		UITweener opacity = gameObject.GetComponent<UITweener>();
		// Plays the tween in reverse from its current point, so Show undoes a Hide.
		opacity.PlayReverse();
	}
	
}
