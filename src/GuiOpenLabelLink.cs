/*
 * Opens the URL found in this label at the point of the last UI hit.
 */
using UnityEngine;

public class GuiOpenLabelLink : MonoBehaviour {

	void OnClick()
	{
		UILabel label = GetComponent<UILabel>();

		string url = label.GetUrlAtPosition(UICamera.lastHit.point);
		if (url != null && url != string.Empty) {
			Application.OpenURL(url);
		}
	}
	
}
