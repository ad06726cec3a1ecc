/*
 * Shows its own sprite once the parent slider's value passes 0.99, keeping it hidden before then.
 */
using UnityEngine;

public class UISliderRoundedEnd : MonoBehaviour
{
	private UISlider slider;

	private EventDelegate funcDelegate;

	private UISprite mySprite;

	private void Start()
	{
		this.slider = base.GetComponentInParent<UISlider>();
		this.mySprite = base.GetComponent<UISprite>();
		this.mySprite.enabled = false;
		this.funcDelegate = new EventDelegate(new EventDelegate.Callback(this.SliderChanged));
		this.slider.onChange.Add(this.funcDelegate);
	}

	private void SliderChanged()
	{
		// Once shown, the sprite stays on even if the value drops again; only OnDestroy hides it
		// and detaches the handler.
		if (this.slider.value > 0.99f)
		{
			this.mySprite.enabled = true;
		}
	}

	private void OnDestroy()
	{
		this.mySprite.enabled = false;
		this.slider.onChange.Remove(this.funcDelegate);
	}
}
