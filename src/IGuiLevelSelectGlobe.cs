/*
 * Level-select globe contract: returns location markers for a requested count, sets the advisor
 * texts and destroys its GUI.
 */
using UnityEngine;

public interface IGuiLevelSelectGlobe {
	IGuiLocationMarker[] InitiateLevelSelection(uint count);
	void SetAdvisorText(string text);
	void SetAdvisorHeadline(string headline);
	void SetAdvisorTitle(string title);
	void DestroyGUI();
}
