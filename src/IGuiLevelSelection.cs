/*
 * Sets a level entry's id, title and description, and its Vector2 position.
 */
using UnityEngine;

public interface IGuiLevelSelection {
	void SetData(int levelID, string titleText, string descriptionText);
	void SetPosition(Vector2 x);
}
