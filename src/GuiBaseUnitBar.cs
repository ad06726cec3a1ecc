/*
 * Ties a slider bar to a unit's transform; SetBarValue writes to the child UISlider cached in
 * Awake, so it works only after Awake has run.
 */
using UnityEngine;

public class GuiBaseUnitBar : GuiWorldTransform, IGuiBaseUnitBar
{
	UISlider sliderProgress;

	void Awake()
	{
		this.sliderProgress = GetComponentInChildren<UISlider> ();
	}

	public  void SetBaseUnit(BaseUnit bu, Vector3 unitWorldOffset, Vector3 unitGuiOffset)
	{
		// set transform values
		this.Setup(bu.transform, unitWorldOffset, unitGuiOffset);
		name = "guiBar " + bu.gameObject.name;
	}
	
	public void SetBarValue(float value)
	{
		this.sliderProgress.value = value;
	}
}
