/*
 * Keeps this object permanently highlighted in a pale blue (80% of the way from blue to white)
 * until it is destroyed.
 */
using UnityEngine;

public class HighlightObject : MonoBehaviour {

	protected HighlightableObject highLight;

	void Start () {
		highLight = GetComponent<HighlightableObject>();
		// Permanent look
		highLight.ConstantOn(Color.Lerp(Color.blue, Color.white, 0.8f));
	}
	void OnDestroy()
	{
		// Turn off permanent look
		highLight.ConstantOff();
	}
}
