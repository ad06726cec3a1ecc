/*
 * Shows or hides this sprite from a parent slider's value each time UpdateSlider runs: the Left
 * end shows only once the slider is full, and the Right end whenever it is above zero.
 */
using UnityEngine;

public class DrillBitProgressBar : MonoBehaviour
{
	public enum Side
	{
		Left,
		Right
	}
	
	public Side side;
	private UISlider slider;
	private UISprite sprite;
	
	private void Start()
	{
		slider = GetComponentInParent<UISlider>();
		sprite = GetComponent<UISprite>();
	}
	
	public void UpdateSlider()
	{
		if(slider != null)
		{
			switch(side)
			{
				case Side.Left:
					if(slider.value >= 1.0f && !sprite.enabled)
					{
						sprite.enabled = true;
					}
					else if(slider.value < 1.0f && sprite.enabled)
					{
						sprite.enabled = false;
					}
				break;
				
				case Side.Right:
					if(slider.value > 0.0f && !sprite.enabled)
					{
						sprite.enabled = true;
					}
					else if(slider.value <= 0.0f && sprite.enabled)
					{
						sprite.enabled = false;
					}
				break;
			}
		}
		else
		{
			// With no slider found yet, this call only retries the lookup and changes nothing.
			slider = GetComponentInParent<UISlider>();
		}
	}
}
