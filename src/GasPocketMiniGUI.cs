/*
 * Places this object at a normalized point inside the rectangle between two anchors, e.g. (0.5,
 * 0.25) is halfway across and a quarter of the way up.
 */
using UnityEngine;

public class GasPocketMiniGUI : MonoBehaviour
{
	public void Setup(Transform bottomLeftAnchor, Transform topRightAnchor, Vector2 normalizedPosition)
	{
		Vector3 diffAnchors = topRightAnchor.localPosition - bottomLeftAnchor.localPosition;

		Vector3 pos = new Vector3(
			diffAnchors.x*normalizedPosition.x, 
			diffAnchors.y*normalizedPosition.y,
			bottomLeftAnchor.localPosition.z);

		this.transform.localPosition = bottomLeftAnchor.localPosition + pos;
	}
}
