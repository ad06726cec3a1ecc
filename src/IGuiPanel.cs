/*
 * Minimal panel contract with Show and Hide.
 */
using UnityEngine;

public interface IGuiPanel {
	void Show();
	void Hide();
}
