/*
 * Binds a BaseUnit to a GUI element using a world offset and a GUI offset.
 */
using UnityEngine;

public interface IGuiBaseUnit {
	void SetBaseUnit (BaseUnit bu, Vector3 unitWorldOffset, Vector3 unitGuiOffset);
}
