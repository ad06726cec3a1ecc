/*
 * Location marker contract: two visibility flags, a selection state, a toggle callback and a
 * start-button callback that receives an Int32.
 */
using System;

public interface IGuiLocationMarker {
	void CanBeVisible(bool state);
	void ShouldShowIfVisible(bool state);
	void SetOnToggleChanged(Action<bool> callback);
	void SetStartButtonCallback (Action<Int32> callback);
	bool IsSelected { get; set; }
}
