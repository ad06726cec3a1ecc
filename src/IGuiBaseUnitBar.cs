using UnityEngine;

/// <summary>
/// Bar attached to a unit. Callers pass a fraction, not an absolute amount.
/// </summary>
public interface IGuiBaseUnitBar {
	void SetBarValue (float value); //0.0f --- 1.0f	
}
