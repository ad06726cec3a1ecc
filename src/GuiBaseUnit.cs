/*
 * Binds a GUI overlay to a unit, keeping the unit and following its transform at the given
 * offsets.
 */
using UnityEngine;

public class GuiBaseUnit : GuiWorldTransform, IGuiBaseUnit
{
	protected BaseUnit baseUnit;

	public void SetBaseUnit(BaseUnit bu, Vector3 unitWorldOffset, Vector3 unitGuiOffset)
	{
		this.baseUnit = bu;

		// set transform values
		this.Setup (baseUnit.transform, unitWorldOffset, unitGuiOffset);
	}
}
