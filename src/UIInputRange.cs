/*
 * Clamps a UIInput's submitted number to the range min to max. Start must run first to find the
 * input and hook up OnSubmit.
 */
using UnityEngine;
public class UIInputRange : MonoBehaviour
{
	public float min;
	public float max;
	private UIInput input;
	private string lastValidValue = "0";
	private void Start()
	{
		this.input = base.GetComponent<UIInput>();
		if (this.input != null)
		{
			this.input.onSubmit.Add(new EventDelegate(new EventDelegate.Callback(this.OnSubmit)));
		}
		this.max = Mathf.Max(this.min, this.max);
	}
	public void OnSubmit()
	{
		float value;
		if (float.TryParse(this.input.value, out value))
		{
			// With min 0 and max 100, the text 250.7 becomes "100" and 42.6 becomes "43". Text
			// that does not parse restores lastValidValue.
			this.input.value = Mathf.Clamp(value, this.min, this.max).ToString("F0");
			this.lastValidValue = this.input.value;
		}
		else
		{
			this.input.value = this.lastValidValue;
		}
	}
}
